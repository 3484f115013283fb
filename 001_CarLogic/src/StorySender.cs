/*
 * Records a story's start or end in the player's local story states and reports it to the server
 * as a packet with storyId and storySt fields. The local state is written first, so it changes
 * even when no NetManager instance exists and nothing is sent.
 */
using NetModule;
using CarRaceGlobal;

public static class StorySender
{
    /// <summary>
    /// 发送开始剧情给服务器，同时修改本地剧情状态
    /// </summary>
    /// <param name="storyId"></param>
    public static void SendStartStory(int storyId)
    {
        GlobalData.Instance.PlayerInfo.StoryStates[storyId] = (int)StoryState.Start;
        SendStoryState(storyId, (int)StoryState.Start);
    }

    /// <summary>
    /// 发送结束剧情给服务器，同时修改本地剧情状态
    /// </summary>
    /// <param name="storyId"></param>
    public static void SendEndStory(int storyId)
    {
        GlobalData.Instance.PlayerInfo.StoryStates[storyId] = (int)StoryState.End;
        SendStoryState(storyId, (int)StoryState.End);
    }

    // 发送剧情状态给服务器
    private static void SendStoryState(int storyId, int state)
    {
        // "storyId"      I4   故事id         否
        // "storySt"      I4   故事状态:0开始,1结束   否

        NetPacket pack = new NetPacket();

        pack.SetField("storyId", storyId); 
        pack.SetField("storySt", state);

        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pack, 10, 132);
        }
    }
}
