/*
 * Panel that lists incoming friend requests and lets the player accept one, reject one, or reject
 * all. Showing the panel subscribes to FriendManager and fetches the list, and hiding it or
 * destroying it removes those hooks. Every request follows one pattern: subscribe to a
 * FriendAction reply, send through FriendSendData, and show a 15-second overlay whose timeout
 * handler unsubscribes. listApply is the single source for the table, and updateTable pushes its
 * count to the table, the buttons and FriendManager's pending-request flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFriendApply : MonoBehaviour
{
    public UIWrapTable tableApply;

    public GameObject buttonAllReject;
    public UILabel labelAllReject;
    public UILabel labelNoApplyList;

    /// <summary>
    /// Rows come from this list by index, so any change to it must be followed by updateTable.
    /// </summary>
    public List<FriendApplyInfo> listApply = new List<FriendApplyInfo>();

    void Awake()
    {
        labelAllReject.text = Singleton<UIText>.Instance.GetTextValue("Friend_AllReject");
        // UIWrapTable reuses cells, so each cell is filled again from listApply whenever it is
        // bound to a new index.
        tableApply.OnItemChange = onItemChange;
    }

    void OnDestroy()
    {
        FriendManager.GetInstance().addNewFriend -= receiveNewFriend;
        // FriendApplyRefresh is a single assignment, not +=, so only the panel that last set it
        // receives refreshes. Clearing it here stops calls into a destroyed panel.
        FriendManager.GetInstance().FriendApplyRefresh = null;
    }

    public void setDisplay(bool isDisplay)
    {
        if (isDisplay)
        {
            // Kept hidden until the list arrives, so "reject all" can't run on a stale or empty
            // list.
            buttonAllReject.SetActive(false);
            requestApplyList();
            FriendManager.GetInstance().addNewFriend += receiveNewFriend;
            FriendManager.GetInstance().FriendApplyRefresh = requestApplyList;
        }
        else
        {
            FriendManager.GetInstance().addNewFriend -= receiveNewFriend;
            FriendManager.GetInstance().FriendApplyRefresh = null;
        }

        this.gameObject.SetActive(isDisplay);
    }

    private void receiveNewFriend(int playerId)
    {
        // A request accepted elsewhere arrives through addNewFriend, and its row is removed here.
        removeApplyId(playerId);
        updateTable();
    }

    private void onItemChange(int idx, Transform tran)
    {
        UICellFriendHead head = tran.GetComponent<UICellFriendHead>();
        head.ButtonClickEvent = ButtonClickEvent;
        head.SetButtonStyle(FriendListType.Apply);
        // The cell gets a FriendVO built from the request record, so the ids used by
        // ButtonClickEvent come from that conversion.
        head.FriendInfo = listApply[idx].ToFriendVo();
    }

    private void ButtonClickEvent(UICellFriendHead.ActionType actionType, FriendVO friendVo, UICellFriendHead head)
    {
        if (actionType == UICellFriendHead.ActionType.Yes)
        {
            requestApplyAdd(friendVo.id);
        }
        else if (actionType == UICellFriendHead.ActionType.No)
        {
            List<int> listId = new List<int>();
            listId.Add(friendVo.id);
            requestRefuseApply(listId);
        }
    }

    private void updateTable()
    {
        tableApply.ItemCount = listApply.Count;

        buttonAllReject.SetActive(listApply.Count > 0);
        labelNoApplyList.gameObject.SetActive(listApply.Count <= 0);

        // Sets FriendManager's pending-request flag from the list count.
        FriendManager.GetInstance().setHasApplyAddFriend(listApply.Count > 0);
    }

    public void onAllReject()
    {
        List<int> listId = new List<int>();

        for (int i = 0; i < listApply.Count; i++)
        {
            listId.Add(listApply[i].id);
        }

        requestRefuseApply(listId);
    }

    #region 请求 同意申请 与 接受
    private void requestApplyAdd(int applyId)
    {
        // A successful accept does not touch listApply directly. The row is removed through
        // receiveNewFriend.
        FriendAction.Instance.onReceiveAddFriend += requestApplyAddSuccess;

        FriendSendData.RequestAddFriendGroupMember(applyId);

        Loading.ShowSimple(15, false, requestApplyAddFail);
    }

    /// <summary>
    /// Runs on overlay timeout and detaches the handler so a late reply is ignored.
    /// </summary>
    private void requestApplyAddFail()
    {
        FriendAction.Instance.onReceiveAddFriend -= requestApplyAddSuccess;
    }

    private void requestApplyAddSuccess()
    {
        FriendAction.Instance.onReceiveAddFriend -= requestApplyAddSuccess;
        Loading.DismissSimple();
    }
    #endregion

    #region 请求申请列表

    private void requestApplyList()
    {
        FriendAction.Instance.onReceiveApplyList += requestApplyListSuccess;

        FriendSendData.RequestFriedApplyList();

        Loading.ShowSimple(15f, false, requestApplyListFail);
    }

    private void requestApplyListFail()
    {
        FriendAction.Instance.onReceiveApplyList -= requestApplyListSuccess;
    }

    private void requestApplyListSuccess(List<FriendApplyInfo> list)
    {
        FriendAction.Instance.onReceiveApplyList -= requestApplyListSuccess;
        // Replaces the whole list rather than merging it, so rows for requests the server no
        // longer reports disappear.
        listApply.Clear();
        listApply.AddRange(list);
        updateTable();
        Loading.DismissSimple();
    }

    #endregion

    #region 请求拒绝申请
    private void requestRefuseApply(List<int> listId)
    {
        // Stops an empty request, for example when "reject all" is pressed with no rows.
        if (listId.Count == 0)
        {
            return;
        }

        FriendAction.Instance.onReceiveRefuseApplyAddFriend += requestRefuseApplySuccess;

        FriendSendData.RequestRefuseApplyAddFriend(listId);

        Loading.ShowSimple(15f, false, requestRefuseApplyFail);
    }

    private void requestRefuseApplyFail()
    {
        FriendAction.Instance.onReceiveRefuseApplyAddFriend -= requestRefuseApplySuccess;
    }

    private void requestRefuseApplySuccess(List<int> listId)
    {
        FriendAction.Instance.onReceiveRefuseApplyAddFriend -= requestRefuseApplySuccess;

        // Only the ids the server echoes back are removed, so any it did not confirm stay listed.
        for (int i = 0; i < listId.Count; i++)
        {
            removeApplyId(listId[i]);
        }

        updateTable();

        Loading.DismissSimple();
    }
    #endregion

    /// <summary>
    /// Removes only the first entry with a matching id. Returns without change if there is none.
    /// </summary>
    public void removeApplyId(int plyayerId)
    {
        for (int i = 0; i < listApply.Count; i++)
        {
            if (plyayerId == listApply[i].id)
            {
                listApply.RemoveAt(i);
                break;
            }
        }
    }
}
