/*
 * Opens one shared friend-application window, loading its prefab asynchronously on first use and
 * refreshing it in place when it is already open. The static friendInfo is the hand-off:
 * ShowWindow stores it and FriendApplyTipWindow.UpdateFriend reads it. The window counts down from
 * allTime seconds and destroys itself at zero or after Agree or Reject. OnDisable then clears the
 * static reference, so the next ShowWindow loads a fresh prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendApplyTipUiMsgBox
{
    private static string PrefabPath = "ResUIPrefabs/FriendWindow/FriendApplyPrefab";

    public static GameObject gObjFriendApplyView = null;
    public static FriendApplyInfo friendInfo = null;

    public static void ShowWindow(FriendApplyInfo info, System.Action Callback = null)
    {
        friendInfo = info;
        // Callback is attached only when the prefab finishes loading; a call made while the window
        // is open keeps the earlier callback.
        if (gObjFriendApplyView != null)
        {
            gObjFriendApplyView.GetComponent<FriendApplyTipWindow>().UpdateFriend();
        }
        else
        {
            UtilsEx.LoadPrefabAsyn(PrefabPath, null, (tran) =>
            {
                gObjFriendApplyView = tran.gameObject;
                gObjFriendApplyView.GetComponent<FriendApplyTipWindow>().CallBack = Callback;
                gObjFriendApplyView.GetComponent<FriendApplyTipWindow>().UpdateFriend();
            });
        }
    }

    public static void HideWindow()
    {
        // Does nothing while no window exists.
        if (gObjFriendApplyView == null)
        {
            return;
        }
        gObjFriendApplyView.GetComponent<FriendApplyTipWindow>().Close();
    }
}

public class FriendApplyTipWindow : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel timeLabel;

    private FriendApplyInfo friendInfo = null;

    /// <summary>
    /// Countdown length in seconds; countTime holds the seconds remaining and is recomputed every
    /// frame.
    /// </summary>
    public float allTime = 10f;
    public float countTime = 0f;

    private float deadline = 0f;

    public System.Action CallBack = null;

    public void UpdateFriend()
    {
        friendInfo = FriendApplyTipUiMsgBox.friendInfo;
        nameLabel.text = ColorPresets.FormatColorKey("玩家 [#10]{0}[-]", friendInfo.name);

        // 贵族颜色
        if (SvipData.isSvip(friendInfo.nobleGrade, friendInfo.noblelevel))
        {
            string nameColor = ColorPresets.ColorToHexString(SvipData.SvipNameColor(SceneId.None));
            nameLabel.text = string.Format("玩家 [{0}]{1}[-]", nameColor, friendInfo.name);
        }
        else
        {
            nameLabel.text = ColorPresets.FormatColorKey("玩家 [#10]{0}[-]", friendInfo.name);
        }
        // Sets an absolute deadline, so refreshing the open window resets it to allTime seconds
        // from now.
        deadline = allTime + Time.time;
    }

    public void Update()
    {
        // Example: with allTime 10 and 3.2 seconds left, the label shows 4, because the value is
        // rounded up.
        this.countTime = deadline - Time.time;

        if (countTime <= 0)
            Close();
        else
            this.timeLabel.text = ColorPresets.FormatColorKey("[#2]窗口将在[-][#12] {0}[-][#2]秒后自动关闭[-]", (int)Mathf.Ceil(countTime));
    }

    public void OnDisable()
    {
        // Unity also calls this when the object is destroyed, so every Close leaves ShowWindow
        // free to load the window again.
        FriendApplyTipUiMsgBox.gObjFriendApplyView = null;
    }

    /// <summary>
    /// Agree加好友
    /// </summary>
    public void OnClickAgree()
    {
        FriendSendData.RequestAddFriendGroupMember(friendInfo.id);

        if (CallBack != null)
        {
            // Agree runs the callback after sending the request; Reject never runs it.
            CallBack();
        }

        this.Close();
    }

    /// <summary>
    /// 拒绝加好友
    /// </summary>
    public void OnClickReject()
    {
        // The refuse request takes a list of ids; here the list holds only the single applicant.
        List<int> tmp = new List<int>();
        tmp.Add(friendInfo.id);
        FriendSendData.RequestRefuseApplyAddFriend(tmp);
        this.Close();
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void Close()
    {
        GameObject.Destroy(this.gameObject);
    }
}
