/*
 * Static senders for couple-race requests: each builds a packet, fills named fields and sends it
 * under the couple-race main protocol with its own sub-protocol. Replies are not handled here;
 * some senders show a loading indicator or raise a flag on the scene class before sending.
 * checkFriend is the one method that waits for a reply, through a one-shot listener.
 */
using System;
using NetModule;

public class TheLoveOfCupidSend
{
    /// <summary>
    /// Set to true by CancelMakePair; nothing in this class resets it.
    /// </summary>
    public static bool isRequestCancelMakePair = false;
    /// <summary>
    /// 创建组队房间
    /// </summary>
    public static void CreateTeamRoom()
    {
        Loading.ShowSimple();
        // The scene flag is raised before the send, so it is already set when any reply arrives.
        SceneTheLoveOfCupid.isCreateTeemRoom = true;
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_CreateTeamRoom);
    }

    /// <summary>
    /// 进入组队房间
    /// </summary>
    /// <param name="roomId">房间ID</param>
    public static void EnterTeamRoom(int roomId)
    {
        Loading.ShowSimple();
        NetPacket packet = new NetPacket();
        packet.SetField("roomId", roomId);
        SceneTheLoveOfCupid.isEnterTeemRoom = true;
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_EnterTeamRoom);
    }

    /// <summary>
    /// 退出组队房间
    /// </summary>
    /// <param name="roomId"></param>
    public static void QuitTeamRoom(int roomId)
    {
        // Unlike create and enter, leaving shows no loading indicator and sets no scene flag.
        NetPacket packet = new NetPacket();
        packet.SetField("roomId", roomId);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_QuitTeamRoom);
    }

    /// <summary>
    /// 快速找队友
    /// </summary>
    public static void QuickFindTeammate()
    {
        // Sends an empty packet; only the sub-protocol tells it apart from the cancel request.
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_QuickFindTeammate);
    }

    /// <summary>
    /// 取消快速配对
    /// </summary>
    public static void QuickCancelFindTeammate()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_CancelFindTeammate);
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    public static void GameReady(int roomId, bool isReady)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("roomId", roomId);
        // The ready flag travels with the room id, so the same call sends both true and false.
        packet.SetField("isReady", isReady);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_GameReady);
    }

    /// <summary>
    /// 牵手
    /// </summary>
    public static void MakePair()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_MakePair);
    }

    /// <summary>
    /// 取消牵手
    /// </summary>
    public static void CancelMakePair()
    {
        isRequestCancelMakePair = true;
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_CancelMakePair);
    }

    /// <summary>
    /// 赠送鲜花
    /// </summary>
    public static void GifeFlower(int count, int targetPlayerId)
    {
        NetPacket packet = new NetPacket();
        // The target goes in first, then the count, which is passed through unchanged.
        packet.SetField("targetPlayerId", targetPlayerId);
        packet.SetField("count", count);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_Flowers);
    }

    /// <summary>
    /// 点赞
    /// </summary>
    public static void Likes(int targetPlayerId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("targetPlayerId", targetPlayerId);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_Like);
    }

    /// <summary>
    /// 开启每日宝箱
    /// </summary>
    public static void OpenDailyBox(int boxId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("boxId", boxId);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_OpenDailyBox);
    }

    /// <summary>
    /// 请求模式切换
    /// </summary>
    public static void ReqChangeMode()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_ReqChangeMode);
    }

    /// <summary>
    /// 确认模式切换 
    /// </summary>
    /// <param name="confirm">是否同意/确认维持当前模式</param>
    public static void ConfirmChangeMode(bool confirm)
    {
        NetPacket packet = new NetPacket();
        // ReqChangeMode asks for the switch; this call answers it with the confirm flag.
        packet.SetField("confirm", confirm);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_ConfirmChangeMode);
    }

    /// <summary>
    /// 请求执行动作。
    /// </summary>
    /// <param name="actionId">动作的ID</param>
    /// <param name="targetPlayerId">动作的目标，若不需要制定目标，传-1。</param>
    public static void ReqAction(int actionId, int targetPlayerId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("actionId", actionId);
        // The value is sent unchanged, so -1 reaches the server as the no-target marker.
        packet.SetField("targetPlayerId", targetPlayerId);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_ReqAction);
    }

    public static void CheakHandShake()
    {
        // Sent only while the current scene's parent is the couple-race scene or the common race
        // scene; otherwise the call does nothing.
        if (Singleton<SceneManager>.Instance.CurrentScene.ParentSceneId == SceneId.TheLoveOfCupid || Singleton<SceneManager>.Instance.CurrentScene.ParentSceneId == SceneId.CommonRace)
        {
            NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_HandShake);
        }
    }
    /// <summary>
    /// 好友数据请求和下发
    /// </summary>

    public static void checkFriend(int otherPlayerId)
    {
        // Declared as null first so the lambda can refer to itself when unsubscribing.
        Action<int> onReceive = null;
        onReceive = (int result) =>
        {
            // Unsubscribing on the first reply makes the listener one-shot, so repeated checks do
            // not stack handlers.
            FriendAction.Instance.onReceiveCheckFriend -= onReceive;
            if (TheLoveOfCupidControl.Instance != null)
            {
                // Any result other than 1 offers to add the player as a friend; a result of 1, or
                // no control instance, does nothing.
                if (result != 1)
                {
                    TheLoveOfCupidControl.Instance.ShowAddFriend();
                }
            }
        };
        // Subscribes before requesting so the reply cannot arrive before the listener exists.
        FriendAction.Instance.onReceiveCheckFriend += onReceive;
        FriendSendData.RequestCheckFriend(otherPlayerId);
    }

    /// <summary>
    /// 新模式快速开始
    /// </summary>
    public static void checkNewCupidMode()
    {
        Loading.ShowForNet();
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_ReqNewState);

    }

    public static void findTeammateNew()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_FindTeammateNew);
    }

    public static void cancelTeammateNew()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_CancelFindTeammateNew);
    }

    /// <summary>
    /// 其他模式发邀请--设置状态
    /// </summary>
    /// <param name="state"></param>
    public static void setCanInviteOnOtherMode(int state)
    {
        // Shows the network loading indicator before the new invite state is sent.
        Loading.ShowForNet();
        NetPacket packet = new NetPacket();
        packet.SetField("state", state);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_SetInviteState);
    }
    /// <summary>
    /// 其他模式发邀请
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="zoneId"></param>
    public static void coupleInvite(int playerId, int zoneId)
    {
        NetPacket packet = new NetPacket();
        // These field names use snake case and lower case, unlike the camel case of the other
        // requests.
        packet.SetField("player_id", playerId);
        packet.SetField("zoneid", zoneId);
        NetManager.Instance.GSend(packet, Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_Invite);
    }
}
