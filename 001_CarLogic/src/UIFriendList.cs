/*
 * Shows one scrollable list of player rows inside the friend screen, for a list type chosen
 * through SetListType. SetListType hides the list, then RequestList either sends a server request
 * or uses cached or local data. The results come back through FriendAction events into
 * SetFriendList, which orders them and redraws the wrap table through UpdateFriendList and
 * UpdateTable. Row buttons go to ButtonClickEvent, which confirms the action, sends a request and
 * attaches a handler that removes itself after the reply. listFriends is the one shared buffer
 * that every row index refers to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIFriendList : MonoBehaviour
{
    public UIWrapTable tableFriendList;
    public UILabel labelListTitle;
    public UILabel labelNotFriend;
    public UILabel labelFriendCount;
    public GameObject cellFriendHeadTemplate;
    public UIButton ButtonBlacklist;
    private FriendListType _listType;
    /// <summary>
    /// Backs every row of tableFriendList by index, so any change here must be followed by a table
    /// refresh.
    /// </summary>
    private List<FriendVO> listFriends = new List<FriendVO>();
    /// <summary>
    /// Starts true so the first Friend request goes to the server; after that, valid cached manager
    /// data is used instead.
    /// </summary>
    private bool needRequestFriendList = true;

    public Action<FriendVO> selectFriendCallBack;

    private Tip tipGrabPark;

    public void OnClickBlacklist()
    {
        UIBlacklistWindow.OpenWindow(vo =>
        {
            var friendVo = FriendManager.GetInstance().getFriendVO(vo.id);
            if (friendVo != null)
            {
                // Updates the cached friend record before the row redraws, so the row shows it as
                // no longer blacklisted.
                friendVo.black = 0;
                // The row index is looked up from the player id; a player not in this list is skipped.
                var index = listFriends.FindIndex(f => f.id == vo.id);
                if (index >= 0)
                    tableFriendList.UpdateItemByIndex(index);
            }
        });
    }

    private void UpdateTable()
    {
        // Each row that scrolls into view is filled by OnItemChange from listFriends at the same
        // index.
        tableFriendList.OnItemChange = OnItemChange;
        tableFriendList.ItemCount = listFriends.Count;

        if (_listType == FriendListType.Friend)
        {
            // Shows the count against the limit, for example 12 friends with a maximum of 50 reads
            // " 12/50" after the localized prefix.
            labelFriendCount.text = UIText.Str("好友数量") + string.Format(" {0}/{1}", listFriends.Count, SocialityData.Data.FriendMax);
            labelFriendCount.gameObject.SetActive(true);
        }
        else
        {
            labelFriendCount.gameObject.SetActive(false);

        }

    }

    private void OnItemChange(int index, Transform item)
    {
        var head = item.GetComponent<UICellFriendHead>();
        // The click handler and button style are set each time a row is rebound, because the wrap
        // table reuses row objects for different indices.
        head.ButtonClickEvent = ButtonClickEvent;
        head.SetButtonStyle(_listType);
        head.FriendInfo = listFriends[index];
    }

    public void SetListType(FriendListType type)
    {
        _listType = type;
        // The list stays hidden until UpdateFriendList shows it, so stale rows from the previous
        // type never show while data loads.
        gameObject.SetActive(false);

        if (_listType == FriendListType.Near)
        {
            // Near clears and redraws at once, so an empty list shows while the GPS location is
            // being resolved; the request is sent only from the location callback.
            listFriends.Clear();
            UpdateFriendList();
            GPSManager.Instance.InitGPSLocation(loc =>
            {
                RequestList();
            });

        }
        else
        {
            // Search, Apply and BlackList have their own views and send no list request here.
            if (_listType != FriendListType.Search && _listType != FriendListType.Apply && _listType != FriendListType.BlackList)
            {
                RequestList();
            }
        }


        // Removing the handler first means repeated calls never leave more than one subscription;
        // only the Friend list reloads on friend status changes.
        FriendManager.GetInstance().friendStatusChange -= RequestList;
        if (_listType == FriendListType.Friend)
            FriendManager.GetInstance().friendStatusChange += RequestList;
    }


    private void RequestList()
    {

        // Shows a loading indicator with a 15 second timeout, which shows a network error toast.
        // SetFriendList dismisses it.
        Loading.ShowSimple(15f, false, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct);
        });


        // Subscribed before the switch; the cached Friend branch removes it again because it calls
        // SetFriendList directly.
        FriendAction.Instance.onReceiveFriendList += SetFriendList;
        if (ButtonBlacklist)
            ButtonBlacklist.gameObject.SetActive(_listType == FriendListType.Friend);
        switch (_listType)
        {
            case FriendListType.Friend:
                if (needRequestFriendList == false && FriendManager.GetInstance().isValid() == true)
                {
                    FriendAction.Instance.onReceiveFriendList -= SetFriendList;
                    SetFriendList(FriendManager.GetInstance().getFriendList());
                }
                else
                {
                    FriendManager.GetInstance().RequestFriend();
                    needRequestFriendList = false;
                }
                break;
            case FriendListType.Online:
                // Asks for the first page of online players, up to 50 entries.
                FriendSendData.RequestOnlinePlayerList(1, 50, 0);
                break;
                case FriendListType.Near:
                // A city of 0 sends an empty city string; any other value sends
                // PersonInfoData.TrueCity.
                if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.City == 0)
                {
                FriendSendData.RequestNearPlayerList(string.Empty, 1, 50);
                 }
                 else
                 {
                    FriendSendData.RequestNearPlayerList(PersonInfoData.TrueCity, 1, 50);
                }
                break;
            case FriendListType.Recent:
                var list = FriendRecently.RequestRecentlyPlayer();
                var ids = new int[list.Count];
                for (var i = 0; i < list.Count; i++)
                {
                    ids[i] = list[i].id;
                }
                // With no recent players, no request is sent and an empty list is applied at once.
                if (ids.Length > 0)
                {
                    FriendSendData.RequestPlayerRecent(ids);
                }
                else
                {
                    SetFriendList(new List<FriendVO>());
                }
                // A one-shot handler: it removes itself from onReceiveInviteeList after its first
                // call. It is attached whether or not a request was sent.
                Action<List<FriendVO>> onreceiveAction = null;
                onreceiveAction = friendVos =>
                 {
                     SetFriendList(friendVos);
                     FriendAction.Instance.onReceiveInviteeList -= onreceiveAction;
                 };
                FriendAction.Instance.onReceiveInviteeList += onreceiveAction;

                break;
            case FriendListType.Search:
            // Search and Recommend both ask for recommended friends.
            case FriendListType.Recommend:
                FriendSendData.RequestRecommendFriend();
                break;
            case FriendListType.NewBeeRecommend:
                // Builds a single local entry from GrabParkingNewBee's values; no server call is
                // made.
                var newbeefriend = new List<FriendVO>();
                var friend = new FriendVO();
                friend.id = GrabParkingNewBee.FriendId;
                friend.name = GrabParkingNewBee.FriendName;
                friend.level = GrabParkingNewBee.FriendLevel;
                friend.online = GrabParkingNewBee.FriendOnline;
                friend.sex = GrabParkingNewBee.FriendSex;
                newbeefriend.Add(friend);
                SetFriendList(newbeefriend);
                break;
        }

    }

    private void SetFriendList(List<FriendVO> list)
    {
        D.Log("setFriendList");
        // The loading indicator is dismissed after a 0.1 second delay, not at once.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
        {

            Loading.DismissSimple();
        }, 0.1f);
        FriendAction.Instance.onReceiveFriendList -= SetFriendList;
        if (null != listFriends)
            listFriends.Clear();
        if (list != null)
        {
            // Two passes put online players first, then offline ones, each group in its input
            // order: [A offline, B online, C offline] becomes [B, A, C].
            for (var i = 1; i <= list.Count; i++)
            {
                if (list[i - 1].online)
                {
                    listFriends.Add(list[i - 1]);
                }
            }
            for (var i = 1; i <= list.Count; i++)
            {
                if (!list[i - 1].online)
                {
                    listFriends.Add(list[i - 1]);
                }
            }
        }
        if (listFriends != null)
        {
            // The entry whose id matches SocialityData.Data.fereId is moved to index 0, so it
            // shows above the online/offline order.
            for (var i = 0; i < listFriends.Count; i++)
            {
                if (listFriends[i].id.Equals(SocialityData.Data.fereId))
                {
                    var temp = listFriends[i];
                    listFriends.Remove(listFriends[i]);
                    listFriends.Insert(0, temp);
                }
            }
        }

        UpdateFriendList();
    }


    private void UpdateFriendList()
    {
        if (labelNotFriend != null)
        {
            // The empty-list label shows only for the Friend type when the list is empty.
            labelNotFriend.gameObject.SetActive(_listType == FriendListType.Friend && listFriends.Count == 0);
        }
        // Search and Apply never make this list visible, so it stays hidden while those views are
        // shown.
        if (_listType != FriendListType.Search && _listType != FriendListType.Apply)
        {
            UpdateTable();
            gameObject.SetActive(true);
        }
    }

    public void release()
    {
        FriendManager.GetInstance().friendStatusChange -= RequestList;
        FriendAction.Instance.onReceiveFriendList -= SetFriendList;
        selectFriendCallBack = null;
        listFriends.Clear();
        // After release the list is null, so this object cannot be reused.
        listFriends = null;
    }

    public void AddFocus(FriendVO info)
    {
        // Only Online and Recommend rows are marked as applied. The table is redrawn for every
        // type.
        if (_listType == FriendListType.Online || _listType == FriendListType.Recommend)
        {
            for (var i = 0; i < listFriends.Count; i++)
            {
                if (listFriends[i].id == info.id)
                {
                    listFriends[i].isApply = true;
                }
            }
        }
        tableFriendList.WrapValue();
    }

    public void DelFocus(FriendVO info)
    {
        if (_listType == FriendListType.Friend)
        {
            // Removes only the first entry with a matching id, then redraws and updates the
            // empty-state label.
            for (var i = 1; i <= listFriends.Count; i++)
            {
                if (listFriends[i - 1].id == info.id)
                {
                    listFriends.RemoveAt(i - 1);
                    break;
                }
            }
        }

        UpdateFriendList();
    }


    private void ButtonClickEvent(UICellFriendHead.ActionType actionType, FriendVO friendVo, UICellFriendHead head)
    {
        switch (actionType)
        {

            case UICellFriendHead.ActionType.Yes:
                DoAddFriend(friendVo);
                break;
            case UICellFriendHead.ActionType.Delete:
                if (_listType == FriendListType.Friend)
                {
                    // A friend whose id equals fereId cannot be deleted; a toast shows instead.
                    if (friendVo.id.Equals(SocialityData.Data.fereId))
                    {
                        Toast.MakeKeyText("对方是你的情侣，不能解除好友关系");

                    }
                    else
                    {
                        DoDeleteFriend(friendVo);
                    }
                }

                break;
            case UICellFriendHead.ActionType.InBlacklist:
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("加入黑名单询问语"), MsgBoxType.OK_CANCEL, (e) =>
                {
                    switch (e)
                    {
                        case MsgBoxEvent.OK:
                            FriendSendData.RequestAddBlackList(friendVo.id, true, friendVo.serverid);

                            Action<int, int> action = null;
                            // A one-shot reply handler. A count of 0 counts as success: the row
                            // shows as blacked and the friend is added to the manager's blacklist.
                            action = (cout, max) =>
                            {
                                FriendAction.Instance.onReceiveAddBlackLisk -= action;
                                if (cout == 0)
                                {
                                    head.SetBlacked(true);
                                    FriendManager.GetInstance().AddToBlacklist(friendVo);
                                }
                            };
                            FriendAction.Instance.onReceiveAddBlackLisk += action;
                            break;
                        default:

                            break;
                    }
                });
                break;
            case UICellFriendHead.ActionType.OutBlacklist:
                FriendSendData.RequestRemoveBlackList(friendVo.id);
                Action<int, int> blackAction = null;
                // Results 0 and -1 both unblack the row. A reply for another player's id returns
                // before the handler removes itself, so it keeps waiting for this player's reply.
                // Any other code keeps the row blacked and logs the code.
                blackAction = (result, id) =>
                {
                    if (result == 0 || result == -1)
                    {
                        if (friendVo.id != id)
                            return;
                        head.SetBlacked(false);
                    }
                    else
                    {
                        head.SetBlacked(true);
                        Toast.Debug("服务器返回未知错误码: {0}", result);
                    }
                    FriendAction.Instance.onReceiveRemoveBlackLisk -= blackAction;
                };
                FriendAction.Instance.onReceiveRemoveBlackLisk += blackAction;

                break;
        }
    }

    public void DoAddFriend(FriendVO friendVo, bool isSearchType = false)
    {
        Action<FriendApplyResponseType> onUpdateList = null;
        // Whatever the response type, the handler dismisses the overlay, detaches itself and marks
        // the row as applied through AddFocus.
        onUpdateList = (b) =>
             {
                 Loading.DismissTransparent();
                 FriendAction.Instance.onReceiveApplyAddFriend -= onUpdateList;
                 AddFocus(friendVo);
             };
        FriendAction.Instance.onReceiveApplyAddFriend += onUpdateList;
        Loading.ShowTransparent();
        // Search results also send the player's server id along with the player id.
        if (isSearchType == true)
        {
            FriendSendData.RequestRequestApplyAddFriend(friendVo.id, friendVo.serverid);
        }
        else
        {
            FriendSendData.RequestRequestApplyAddFriend(friendVo.id);
        }
    }
    void DoDeleteFriend(FriendVO friendVo)
    {
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Friend_IsSureDelThisFriend"), MsgBoxType.OK_CANCEL,
       (e) =>
       {
           switch (e)
           {
               case MsgBoxEvent.OK:
                   Action<bool> onUpdateList = null;
                   // The reply's bool is ignored; the row is always removed through DelFocus.
                   onUpdateList = (b) =>
                  {
                      Loading.DismissTransparent();
                      FriendAction.Instance.onReceiveRemoveFriend -= onUpdateList;
                      DelFocus(friendVo);

                  };
                   FriendAction.Instance.onReceiveRemoveFriend += onUpdateList;
                   Loading.ShowTransparent();
                   FriendSendData.RequestDelFriendGroupMember(friendVo);
                   break;

               default:

                   break;
           }
       });
    }

    public List<FriendVO> getListFriends()
    {
        // Returns the live list, not a copy, so callers see and affect the rows shown.
        return listFriends;
    }

}
