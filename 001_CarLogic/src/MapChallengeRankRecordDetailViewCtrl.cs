/*
 * Drives a list of record file names in a wrapping table and tracks one selected name. Each time
 * the table recycles a row, OnItemChange binds it to a name and sets its toggle and click
 * handlers. Clicking a row updates the selection. Setting MapId can run initialisation lazily, and
 * disabling the view tells the sibling rank list view to reset.
 */
using System;
using System.Collections.Generic;
using CarRaceLogic;
using CarRaceGlobal;
using UnityEngine;

public class MapChallengeRankRecordDetailViewCtrl : UIBehaviour
{
    private UIEventCollections ec;
    private UIWrapTable tableRecord ;
    private MapChallengeRankViewCtrl _rootMainView;
    private List<string> fileNames;
    private int _MapId;
    private string selectedFile = string.Empty;

    public int MapId
    {
        get
        {
            return _MapId;
        }
        set
        {
            // Only a changed value does anything; since _MapId starts at 0, assigning 0 first is
            // ignored.
            if (_MapId != value)
            {
                _MapId = value;
                // A null ec means OnInit has not run yet, so the setter initialises and registers
                // the table callback itself before refreshing.
                if (ec == null)
                {
                    OnInit();
                    OnRegister();
                }
                UpdateUI(true);
            }
        }
    }

    public override void OnInit()
    {
        ec = GetComponent<UIEventCollections>();
        tableRecord = ec.GetTargetComponent<UIWrapTable>("DynamicTable");
        // Needs a sibling object named MapChallengeRankListPrefab under the same parent; OnDisable
        // calls Reset on it.
        _rootMainView = transform.parent.Find("MapChallengeRankListPrefab").GetComponent<MapChallengeRankViewCtrl>();
    }

    protected override void OnRegister()
    {
        tableRecord.OnItemChange = OnItemChange;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _rootMainView.Reset();
    }

    private void UpdateUI(bool force = false)
    {

    }

    /// <summary>
    /// Orders dash-separated names by their third field as an integer, ascending, with an
    /// unparsable field counting as 0. Ties are broken by the fourth field in reverse string order.
    /// For example, 'a-b-120-x' against 'a-b-95-y' gives 25, so the first sorts later. Names that
    /// are empty or have fewer than four fields compare as equal.
    /// </summary>
    private int SortCompareByScore(string str1, string str2)
    {
        int ret = 0;
        if (!string.IsNullOrEmpty(str1) && !string.IsNullOrEmpty(str2))
        {
            string[] str1Items = str1.Split('-');
            string[] str2Items = str2.Split('-');
            if (str1Items.Length > 3 && str2Items.Length > 3)
            {
                int str1Value = 0;
                if (!int.TryParse(str1Items[2], out str1Value))
                {
                    str1Value = 0;
                }
                int str2Value = 0;
                if (!int.TryParse(str2Items[2], out str2Value))
                {
                    str2Value = 0;
                }
                ret = str1Value - str2Value;
                if (ret == 0)
                {
                    ret = str2Items[3].CompareTo(str1Items[3]);
                }
            }
        }
        return ret;
    }

    private void OnItemChange(int index, Transform target)
    {
        if (fileNames == null)
        {
            D.LogError("MapChallengeRankRecordDetailViewCtrl.OnItemChange() this.fileNames = null");
            return;
        }
        UIToggle toggleItem = target.GetComponent<UIToggle>();
        UILabel lblFileName = target.Find("LabelFileName").GetComponent<UILabel>();
        UISprite spriteDelete = target.Find("SpriteDelete").GetComponent<UISprite>();

        // Rows are reused, so every binding, including the listener parameters, is rewritten for
        // the new index each time.
        string fileName = fileNames[index];
        lblFileName.text = fileName;
        toggleItem.Set(fileName == selectedFile);
        UIEventListener event_Delete = UIEventListener.Get(spriteDelete.gameObject);
        event_Delete.parameter = fileName;
        event_Delete.onClick = OnSpriteDeleteClick;

        UIEventListener event_Item = UIEventListener.Get(toggleItem.gameObject);
        event_Item.parameter = fileName;
        event_Item.onClick = OnItemClick;
    }

    private void OnSpriteDeleteClick(GameObject target)
    {
    }

    private void OnItemClick(GameObject target)
    {
        UIToggle toggle = target.GetComponent<UIToggle>();
        UIEventListener eventer = target.GetComponent<UIEventListener>();
        // Unchecking a row leaves selectedFile unchanged; only a checked toggle changes the
        // selection.
        if (toggle.value)
        {
            selectedFile = (string)(eventer.parameter);
        }
    }
}
