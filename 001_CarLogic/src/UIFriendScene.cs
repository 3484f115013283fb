/*
 * Controls the friend screen: it switches tabs between the shared UIFriendList, the search panel,
 * the apply panel and the blacklist view. It also keeps the pending-apply dot and the "block
 * friend requests" toggle up to date. Each toggle handler calls setCurrentListType, which hands
 * the type to the list and shows only the matching panel. The be-added status is read from the
 * server in Awake and changed in OnClickBeAddFriendOff; both use one-shot FriendAction handlers.
 * CanBeAddFriendOff holds the last status the server reported.
 */
using System;
using UnityEngine;

public class UIFriendScene : UIBase
{

    public UIFriendList friendList;
    public UIFriendSearch friendSearch;
    public UIFriendApply friendApply;
    public GameObject conChangeList;
    public GameObject blackListView;
    public UISprite spriteApplyPoint;
    public UISprite spriteAddFriendSelected;
    public UISprite spriteAddFriendLock;
    public UILabel labelFriend;
    public UILabel labelSearch;
    public UILabel labelOnline;
    public UILabel labelRecent;
    public UILabel labelApply;

    private FriendListType _currentListType;
    /// <summary>
    /// true when the server last reported status 0, meaning friend requests are accepted.
    /// </summary>
    private bool CanBeAddFriendOff;

    void Awake()
    {
        labelFriend.text = Singleton<UIText>.Instance.GetTextValue("Friend_FriendCommunity");
        labelSearch.text = Singleton<UIText>.Instance.GetTextValue("Friend_FindPlayer");
        labelOnline.text = Singleton<UIText>.Instance.GetTextValue("Friend_OnlinePlayer");
        labelRecent.text = Singleton<UIText>.Instance.GetTextValue("Friend_RecentPlayer");
        labelApply.text = Singleton<UIText>.Instance.GetTextValue("Friend_FriendApply");

        updateApplyFriendStatus();
        // OnRelease removes this subscription.
        FriendManager.GetInstance().applyFriendStatusChange += updateApplyFriendStatus;
        GetBeAddFriendStatus();
    }

    public void updateApplyFriendStatus()
    {
        spriteApplyPoint.gameObject.SetActive(FriendManager.GetInstance().hasApplyAddFriend());
    }

    public void onToggleFriend()
    {
        // A toggle handler also runs when its toggle is switched off; only the newly selected
        // toggle changes the tab.
        if (!UIToggle.current.value) return;

        setCurrentListType(FriendListType.Friend);
    }

    public void onToggleOnline()
    {
        if (!UIToggle.current.value) return;

        setCurrentListType(FriendListType.Online);
    }
    public void onToggleNear()
    {
        if (!UIToggle.current.value) return;

        setCurrentListType(FriendListType.Near);
    }
    public void onToggleRecent()
    {
        if (!UIToggle.current.value) return;

        setCurrentListType(FriendListType.Recent);
    }

    public void onToggleSearch()
    {
        if (!UIToggle.current.value) return;

        setCurrentListType(FriendListType.Search);
    }

    public void onToggleApply()
    {
        if (!UIToggle.current.value) return;

        setCurrentListType(FriendListType.Apply);
    }

    public void onToggleRecommend()
    {
        if (!UIToggle.current.value) return;

        setCurrentListType(FriendListType.Recommend);
    }

    public void onToggleBlackList()
    {
        if (!UIToggle.current.value) return;

        setCurrentListType(FriendListType.BlackList);
    }
    public void onChangeList()
    {
        // Re-applying the current type sends its request again, for example to get a new set of
        // recommendations.
        setCurrentListType(_currentListType);
    }

    

    void setCurrentListType(FriendListType friendListType)
    {
        _currentListType = friendListType;
        if (friendList)
            friendList.SetListType(_currentListType);
        // Exactly one of the search, apply, change-list and blacklist views can be visible,
        // matching the selected type.
        friendSearch.setDisplay(_currentListType == FriendListType.Search);
        friendApply.setDisplay(_currentListType == FriendListType.Apply);
        conChangeList.SetActive(_currentListType == FriendListType.Recommend);
        blackListView.SetActive(_currentListType == FriendListType.BlackList);
    }

    public override void OnRelease()
    {
        FriendManager.GetInstance().applyFriendStatusChange -= updateApplyFriendStatus;
        if (friendList)
        {
            friendList.release();
            friendList = null;
        }
    }


    public void GetBeAddFriendStatus()
    {
        FriendSendData.RequestBeAddFriendState();
        // Shows a loading indicator with a 5 second timeout that shows a debug toast if no reply
        // arrives.
        Loading.ShowSimple(5.0f, false, () =>
        {
            Toast.Debug("服务器无返回27 42", 0);
        });
        Action<int> action = null;
        action = (status) =>
        {
            // Status 0 means requests are accepted: the lock is hidden. Status 1 means they are
            // blocked: the lock is shown. Any other status leaves the state as it was.
            if (status == 0)
            {
                SetBeAddFriendOff(false);
                CanBeAddFriendOff = true;
            }
            else if (status == 1)
            {
                SetBeAddFriendOff(true);
                CanBeAddFriendOff = false;
            }
            else
            {
                Toast.Debug("服务器返回未知错误码: {0}", status);
            }
            Loading.DismissSimple();
            FriendAction.Instance.onReceiveBeAddFriendStatus -= action;
        };
        FriendAction.Instance.onReceiveBeAddFriendStatus += action;
    }

    /// <summary>
    /// true: 可接收好友请求，无锁       CanBeAddFriendOff == true
    /// fasle：拒绝接收，锁定             CanBeAddFriendOff == false
    /// </summary>
    public void OnClickBeAddFriendOff()
    {

        // Asks for the opposite of the current state: when requests are accepted (true), 1 is
        // sent. The reply then updates CanBeAddFriendOff in the same way as GetBeAddFriendStatus.
        int setAccept = CanBeAddFriendOff ? 1 : 0;
        FriendSendData.RequestBeAddFriendOff(setAccept);
        Loading.ShowSimple(5.0f, false, () =>
        {
            Toast.Debug("服务器无返回", 0);
        });
        Action<int> action = null;
        action = (status) =>
        {
            if (status == 0)
            {
                SetBeAddFriendOff(false);
                CanBeAddFriendOff = true;
            }
            else if (status == 1)
            {
                SetBeAddFriendOff(true);
                CanBeAddFriendOff = false;
            }
            else
            {
                Toast.Debug("服务器返回未知错误码: {0}", status);
            }
            PlayerPrefs.Save();
            Loading.DismissSimple();
            FriendAction.Instance.onReceiveBeAddFriendOff -= action;
        };
        FriendAction.Instance.onReceiveBeAddFriendOff += action;
    }

    public void SetBeAddFriendOff(bool b)
    {
        // true shows both the selected mark and the lock; false hides both.
        spriteAddFriendSelected.gameObject.SetActive(b);
        spriteAddFriendLock.gameObject.SetActive(b);
    }
}
