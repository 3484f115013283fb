/*
 * Wraps three friend server requests so a caller gets one loading overlay and a single reply. Each
 * method checks the id, registers a handler on a FriendAction event, sends the packet through
 * FriendSendData, and the handler removes itself when the first reply arrives. Ids of 0 and -1 are
 * rejected before anything is sent.
 */
using CarRaceGlobal;
using NetModule;
using UnityEngine;
public class FriendUtily
{
    private static FriendUtily instance;
    private FriendUtily() { }
    /// <summary>
    /// Created lazily on first access. There is no locking, so this assumes access from one thread.
    /// </summary>
    public static FriendUtily Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FriendUtily();
            }
            return instance;
        }
    }
    #region 发送同意添加好友申请
    /********************************************
  * 按这个逻辑
  * 全部同意：刷新申请列表，刷新好友列表
  * 申请单个好友：刷新好友列表
  * 全部拒绝 ：刷新申请列表
  * 所有关于服务器请求的数据逻辑全部在这一层处理
*************************************************/
    public void AddFriend(int playerId, System.Action<FriendApplyResponseType> callback = null, int serverId = -100)
    {
        if (playerId == -1 || playerId == 0)
        {
            D.Log(">>>>>>>>>>>>>>Player ID is null<<<<<<<<<<<<<<<<<");
            return;
        }
        // Shows a 15-second overlay. If no reply arrives in time, a network-failure toast is
        // shown.
        Loading.ShowSimple(15f, false, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct);
        });
        // The variable must be assigned before the next lambda can refer to itself in order to
        // unsubscribe.
        System.Action<FriendApplyResponseType> onAdd = (FriendApplyResponseType type)=>{};
        onAdd = (FriendApplyResponseType type) =>
        {
            // Unsubscribing first makes the handler one-shot, so later replies of the same kind
            // don't reach this caller.
            FriendAction.Instance.onReceiveApplyAddFriend -= onAdd;
            if (callback != null)
            {
                callback(type);
            }
            Loading.DismissSimple();
        };
        FriendAction.Instance.onReceiveApplyAddFriend += onAdd;
        // -100 means no zone was given, and the call without a zone id omits the zoneId field.
        if (serverId != -100)
        {
            FriendSendData.RequestRequestApplyAddFriend(playerId, serverId);
        }
        else
        {
            FriendSendData.RequestRequestApplyAddFriend(playerId);
        }
    }
    #endregion
    #region 发送确认添加好友
    public void ConfirmAddFriend(int playerId)
    {
        if (playerId == -1 || playerId == 0)
        {
            D.Log(">>>>>>>>>>>>>>Player ID is null<<<<<<<<<<<<<<<<<");
            return;
        }
        Loading.ShowSimple(15f, false, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct);
        });
        System.Action onAdd = ()=>{};
        onAdd = () =>
        {
            FriendAction.Instance.onReceiveAddFriend -= onAdd;
            Loading.DismissSimple();
        };
        FriendAction.Instance.onReceiveAddFriend += onAdd;
        // Unlike AddFriend, this sends the add-group-member request, and the reply only closes the
        // overlay.
        FriendSendData.RequestAddFriendGroupMember(playerId); 
    }
    #endregion

    #region 查看玩家是否为好友

    public void CheckPlayerIsMyFriend(int playerId_other, System.Action<bool> callback)
    {
        if (playerId_other == -1 || playerId_other == 0)
        {
            D.Log(">>>>>>>>>>>>>>Player ID is null<<<<<<<<<<<<<<<<<");
            return;
        }
        // Without a callback, the method returns before sending, because nothing could use the
        // answer.
        if (callback == null)
        {
            D.Log(">>>>>>>>>>>>>>CallBack is null<<<<<<<<<<<<<<<<<");
            return;
        }
        FriendSendData.RequestCheckFriend(new FriendVO() { id = playerId_other });
        System.Action<int> onReceive = null;
        onReceive = (int result) =>
        {
            FriendAction.Instance.onReceiveCheckFriend -= onReceive;
            // The server answers 1 for a friend, and any other code is reported as not a friend.
            if (result == 1)
            {
                callback(true);
            }
            else
            {
                callback(false);
            }
        };
        FriendAction.Instance.onReceiveCheckFriend += onReceive;
    }

    #endregion
}
