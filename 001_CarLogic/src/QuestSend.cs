/*
 * Static senders for the QUEST module. Each builds a packet with a player id and the
 * request-specific fields, then calls NetManager.Instance.GSend without waiting; the answers come
 * back through QuestReceive.Process under the matching S2C sub-protocols. RequestList reads the
 * player id from GlobalData, while the other methods take it as an argument.
 */
using UnityEngine;

public class QuestSend
{
    public QuestSend()
    {
    }

    /// <summary>
    /// 获取任务信息列表
    /// </summary>
    public static void RequestList()
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        NetManager.Instance.GSend(pkg, (int)ModuleId.QUEST,(int)Quest_Protocal.QUEST_GET_LIST_C2S);
    }

    /// <summary>
    /// 获取任务状态信息
    /// </summary>
    public static void RequestStatusInfo(int playerId)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId", playerId);
        NetManager.Instance.GSend(pkg, (int)ModuleId.QUEST, (int)Quest_Protocal.QUEST_GET_STATUS_INFO_C2S);
        D.Log("RequestStatusInfo");
    }

    /// <summary>
    /// 提交任务
    /// </summary>
    /// <param name="reqId"></param>
    public static void RequestFinish(int playerId,int reqId)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId", playerId);
        // RequestAward sends the same two fields under QUEST_GET_AWARD_C2S. A failed award returns
        // as QUEST_GET_AWARD_FAILED_S2C, which QuestReceive shows as a toast.
        pkg.SetField("reqId", reqId);
        NetManager.Instance.GSend(pkg, (int)ModuleId.QUEST, (int)Quest_Protocal.QUEST_FINISH_C2S);
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="reqId"></param>
    public static void RequestAward(int playerId, int reqId)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId", playerId);
        pkg.SetField("reqId", reqId);
        NetManager.Instance.GSend(pkg, (int)ModuleId.QUEST, (int)Quest_Protocal.QUEST_GET_AWARD_C2S);
    }


    /// <summary>
    /// 设置任务进度
    /// </summary>
    public static void RequestUpdate(int playerId,int condId,int value)
    {
        NetModule.NetPacket pkg = new NetModule.NetPacket();
        pkg.SetField("playerId", playerId);
        // condId names one quest condition and value is the progress written for it, matching the
        // condIds and progs fields in status replies.
        pkg.SetField("condId", condId);
        pkg.SetField("value", value);
        NetManager.Instance.GSend(pkg, (int)ModuleId.QUEST, (int)Quest_Protocal.QUEST_UPDATE_C2S);
    }
}
