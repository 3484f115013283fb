/*
 * Shows a window of recommended friends. It uses the newcomer recommendation list while the tip
 * for FocusId.GrabParkFocus is at step 5, and the normal one otherwise. When that tip is at step
 * 6, selecting a player hands them to GrabParkingDataManager and points the tip at the close
 * button as step 7. Otherwise selecting sends a friend request and focuses the entry. Closing
 * reports step 7 to the tip and destroys the window.
 */
using UnityEngine;
using System;

public class UIFriendRecommendWindow : UIBase {

    public UIFriendList FriendList;
    FriendListType _currentListType;

    UnityEngine.GameObject _btnClose;

    Tip tipGrabPark;

    public override void OnInit()
    {
        base.OnInit();

        _btnClose = UIHelper.FindNodeByPath<UnityEngine.GameObject>("TweenRoot/RootCenter/BtnClose", this.transform);

        tipGrabPark = Singleton<TipManager>.Instance.GetTip(FocusId.GrabParkFocus);
        if (tipGrabPark.CurStep == 5)
        {
            setCurrentListType(FriendListType.NewBeeRecommend);
        }
        else {
            setCurrentListType(FriendListType.Recommend);
        }

    }

    void setCurrentListType(FriendListType friendListType)
    {
        _currentListType = friendListType;
        refreshFriendList();
    }

    /// <summary>
    /// Reapplies the select callback on every refresh and does nothing while FriendList is unset or
    /// destroyed.
    /// </summary>
    void refreshFriendList()
    {
        if (FriendList)
        {
            FriendList.selectFriendCallBack = onSelectFriend;
            FriendList.SetListType(_currentListType);
        }
    }

    public override void OnRelease()
    {
        if (FriendList)
        {
            FriendList.release();
            FriendList = null;
        }
    }

    /// <summary>
    /// Step 7 is reported on every close, whatever step the tip is at.
    /// </summary>
    public void onClose()
    {
        tipGrabPark.Click(7, true);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public void onSelectFriend(FriendVO info)
    {
        if (tipGrabPark.CurStep == 6)
        {
            tipGrabPark.Click(6, false);
            tipGrabPark.Register(_btnClose.gameObject, 7);
            tipGrabPark.Display(7);
            GrabParkingDataManager.Instance.AddFriend(info);
            
        }
        else
        {
            FriendUtily.Instance.AddFriend(info.id);

            if (FriendList)
            {
                FriendList.AddFocus(info);
            }
        }
    }
}
