/*
 * Guild operation history popup that pages records from the server 20 at a time into a wrap table.
 * OnEnable clears the list and asks for the first page. OnGetOperationRecord drops duplicates by
 * Time, appends the rest and grows the table, and drawing the last row of a full page asks for the
 * next page. OnDisable empties the table and drops any pending handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NGUITools = global::NGUITools;
using CarRaceGlobal;

public class UIGuildHistory : MonoBehaviour
{
    public UIWrapTable WrapTable;
    public Transform RootTween;
    private List<GuildHistoryVo> listHistoryVo;
    public UIEventNotify BtnClose;
    public UIEventNotify BtnBg;

    protected void Awake()
    {
        WrapTable.OnItemChange = OnItemChange;
        BtnClose.onClick = new EventDelegate(OnClickButtonClose);
    }

    protected void OnEnable()
    {
        UIGuildScene.Instance.GenerateBgMsgbox(this.transform);

        listHistoryVo = new List<GuildHistoryVo>();
        // Pages start at 1; after 20 rows, the next request starts at 21.
        SendGetOperationRecord(1, 20);
        UITopWidget.Current.GoBackVisable = false;

        UIHelper.PingPongShow(RootTween, () => { });
    }

    private void OnDisable()
    {
        WrapTable.ItemCount = 0;
        GuildModel.Instance.OnGetOperationRecord -= OnGetOperationRecord;
    }

    private void OnGetOperationRecord(List<GuildHistoryVo> listHistory, int result)
    {
        GuildModel.Instance.OnGetOperationRecord -= OnGetOperationRecord;
        Loading.DismissSimple();
        if (result == 0)
        {
            // An incoming record whose Time equals one already held is dropped, so overlapping
            // pages are not listed twice; only the first match per held record is removed.
            foreach (var vo in listHistoryVo)
            {
                int i = listHistory.FindIndex(historyVo => vo.Time == historyVo.Time);
                if (i >= 0)
                {
                    listHistory.RemoveAt(i);
                }
            }
            listHistoryVo.AddRange(listHistory);
            if (WrapTable.ItemCount != listHistoryVo.Count)
            {
                WrapTable.ItemCount = listHistoryVo.Count;
            }
        }
        else
        {
            GuildErrorKey.HandleErrorKey(result);
        }
    }


    private void OnItemChange(int index, Transform t)
    {
        UILabel labelContant = t.Find<UILabel>("LabelContant");
        labelContant.text = listHistoryVo[index].ToString();

        int operateNumber = WrapTable.ItemCount;
        // More records load only when the last row is drawn and the count is a multiple of 20. For
        // example, 20 rows with index 19 requests from 21, while a short page ends paging.
        if (index > 0 && index + 1 == operateNumber && operateNumber % 20 == 0)
        {
            SendGetOperationRecord(operateNumber + 1, 20);
        }
    }


    private void SendGetOperationRecord(int startIndex, int count)
    {
        // Remove-then-add keeps one subscription; the handler removes itself when the reply
        // arrives.
        GuildModel.Instance.OnGetOperationRecord -= OnGetOperationRecord;
        GuildModel.Instance.OnGetOperationRecord += OnGetOperationRecord;
        GuildSendData.GetOperationRecord(startIndex, count);
        Loading.ShowSimple(-1, true, null);
    }

    public void PlayHideTween()
    {
        this.gameObject.SetActive(false);
    }

    private void OnClickButtonClose()
    {
        PlayHideTween();
        // Restores the top widget's back button, which OnEnable hid.
        UITopWidget.Current.GoBackVisable = true;
    }
}
