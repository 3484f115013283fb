/*
 * Drives the report panel: a set of reason toggles, the reported player's name and a mask that
 * covers the submit area until at least one reason is checked. It reads its target from
 * ReportWindow's static fields each time it is enabled, and it resets the toggles both on enable
 * and on disable. Submitting sends the checked toggle indices to the server. The server's reply
 * closes the panel and shows a toast. PvP invitation alerts are paused while the panel is visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReportViewCtrl : MonoBehaviour 
{
    [SerializeField]
    private List<UIToggle> toggles;
    [SerializeField]
    private UILabel labelPlayerName;
    [SerializeField]
    private GameObject gObjMask;
    
    #region 面板打开与选择项
    private void OnEnable()
    {
        // Unsubscribing before subscribing keeps a single handler if the panel is enabled again.
        FriendAction.Instance.onReceiveReportPlayer -= OnResponseReport;
        FriendAction.Instance.onReceiveReportPlayer += OnResponseReport;

        // ReportWindow.Show sets the static fields before it activates or loads this object, so
        // the values read here belong to the current target.
        labelPlayerName.text = ReportWindow.PlayerName;
        ResetItemSelect();
        OnReportItemClick();

        PvpInvitationAlert.Pause("ReportWindow");
    }

    private void OnDisable()
    {
        ResetItemSelect();
        OnReportItemClick();
        FriendAction.Instance.onReceiveReportPlayer -= OnResponseReport;

        PvpInvitationAlert.Resume("ReportWindow");
    }

    private void OnDestroy()
    {
        // Clearing the shared reference makes the next ReportWindow.Show load the prefab again
        // instead of activating a destroyed object.
        ReportWindow.gObjReportView = null;
    }

    /// <summary>
    /// 重置选择项
    /// </summary>
    private void ResetItemSelect()
    {
        // The toggle list must not be empty, because one toggle is always checked afterwards: the
        // last one when reporting a head, otherwise the first.
        gObjMask.SetActive(true);
        for(int i = 0; i < toggles.Count; i++)
        {
            toggles[i].value = false;
        }

        int idx = 0;
        if(ReportWindow.IsReportHead)
        {
            idx = toggles.Count - 1;        // 屏蔽头部行为
        }
        else
        {
            idx = 0;        // 默认勾选最简单的
        }

        toggles[idx].value = true;
    }

    public void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The mask is hidden as soon as any toggle is checked and shown again when none are.
    /// </summary>
    public void OnReportItemClick()
    {
        bool flagSelect = false;
        for (int i = 0; i < toggles.Count; i++)
        {
            if (toggles[i].value)
            {
                flagSelect = true;
                break;
            }
        }

        gObjMask.SetActive(!flagSelect);
    }
    #endregion

    #region 举报事件响应
    /// <summary>
    /// The reason is each checked toggle's index followed by "|". For example, toggles 0 and 2
    /// checked give "0|2|".
    /// </summary>
    public void OnReport()
    {
        string strReason = string.Empty;
        
        for(int i = 0; i < toggles.Count; i ++)
        {
            if(toggles[i].value)
            {
                strReason += i.ToString() + "|";
            }
        }
        D.Log("======= strReason = " + strReason);
        
        Loading.ShowSimple(15, false);
        FriendSendData.RequestReportPlayer(ReportWindow.PlayerId, ReportWindow.ZoneId, strReason);
    }

    /// <summary>
    /// The panel closes whether the report succeeded or failed. A result of 0 counts as success.
    /// </summary>
    private void OnResponseReport(int result, int toPlayerId)
    {
        Loading.DismissSimple();
        OnClose();
        if (result == 0)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Report_information_has_been_uploaded"), 2f, ToastMark.correct);
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Report_failure"), 2f, ToastMark.correct);
        }
    }
    #endregion

    #region 黑名单添加事件
    /// <summary>
    /// 添加黑名单的结果回调
    /// </summary>
    /// <param name="result"></param>
    /// <param name="toPlayerId"></param>
    private void OnReceiveAddBlackList(int result, int toPlayerId)
    {
        FriendAction.Instance.onReceiveAddBlackLisk -= OnReceiveAddBlackList;
        if (result == 0)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Add_to_mask_list"), 2f, ToastMark.correct);
        }
        else if (result == -1)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Text_Blocked_list"), 2f, ToastMark.correct);
        }
        else if (result == -2)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Mask_list_is_full"), 2f, ToastMark.correct);
        }
        else
        {
            D.LogError("========= 找服务器");
        }
    }
    #endregion

}
