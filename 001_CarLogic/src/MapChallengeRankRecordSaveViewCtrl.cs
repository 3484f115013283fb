/*
 * Lets the player save a finished race's recording to a named file and pick among saved files. The
 * recording arrives through RecordData, which reloads a single CarShadowRecor instance. A dynamic
 * table shows file names, and each row carries a delete handler and a select handler. The save
 * button is wired in OnRegister, and showing the view refreshes it through UpdateUI.
 */
using System;
using System.Collections.Generic;
using CarRaceLogic;
using CarRaceGlobal;
using UnityEngine;

public class MapChallengeRankRecordSaveViewCtrl : UIBehaviour
{
    /// <summary>
    /// Both formats take three values: the date format joins them with dots inside parentheses, and
    /// the time format joins them with colons.
    /// </summary>
    public const string c_formatRaceDate = "({0}.{1}.{2})";
    public const string c_formatRaceTime = "{0}:{1}:{2}";
    private UIEventCollections ec;
    private UIDynamicTable _tableRecord;
    private GameObject _btnSaveRecord;
    /// <summary>
    /// Created with the component and reused: each new recording replaces its contents instead of
    /// creating a new instance.
    /// </summary>
    private CarShadowRecor carRecor = new CarShadowRecor();
    private UIMap _rootMap;
    private UILabel _lblRaceCar;
    private UILabel _lblRaceTime;
    private UILabel _lblRaceDate;
    private List<string> fileNames;
    private byte[] _RecordData;
    private string selectedFile = string.Empty;

    public override void OnInit()
    {
        base.OnInit();
        ec = gameObject.GetComponent<UIEventCollections>();
        _tableRecord = ec["ClipPanel"].GetComponent<UIDynamicTable>();
        _rootMap = ec["LeftSide"].GetComponent<UIMap>();
        _lblRaceCar = ec["LabelCarName"].GetComponent<UILabel>();
        _lblRaceTime = ec["LabelRaceTime"].GetComponent<UILabel>();
        _lblRaceDate = ec["LabelRaceDate"].GetComponent<UILabel>();
        _btnSaveRecord = ec["ButtonSaveRecord"];
    }

    protected override void OnRegister()
    {
        base.OnRegister();
        UIEventListener btnEvent = UIEventListener.Get(_btnSaveRecord);
        btnEvent.onClick = OnButtonSaveRecordClick;
        _tableRecord.OnItemChange = OnItemChange;
    }

    public override bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            // The base gets the value, so setting false hides this view; only true
            // refreshes the UI.
            base.Visable = value;
            if (value)
            {
                UpdateUI(false);
            }
        }
    }

    public byte[] RecordData
    {
        get
        {
            return _RecordData;
        }
        set
        {
            _RecordData = value;
            // The previous recording is torn down before the new one loads, so these two calls
            // must stay in this order; assigning the same array again still reloads it.
            carRecor.OnDestroy();
            carRecor.Load(_RecordData);
        }
    }

    public void UpdateUI(bool force = false)
    {

    }

    /// <summary>
    /// Sorts dash-separated names ascending by the integer in the third field (0 when it does not
    /// parse), then by the fourth field in reverse string order. For example, 'm-1-50-x' sorts
    /// before 'm-1-80-x' because 50 - 80 is negative.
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
        UILabel lblFileName = target.Find("LabelFileName").GetComponent<UILabel>();
        UISprite spriteDelete = target.Find("SpriteDelete").GetComponent<UISprite>();
        UIToggle itemToggle = target.GetComponent<UIToggle>();

        // The row's name is stored as the listener parameter on both the delete sprite and the
        // row, so each handler knows which file it acts on after the table recycles the row.
        string sz = fileNames[index];
        lblFileName.text = sz;
        
        itemToggle.Set(selectedFile == sz);
        UIEventListener event_Delete = UIEventListener.Get(spriteDelete.gameObject);
        event_Delete.parameter = sz;
        event_Delete.onClick = OnSpriteDeteteClick;
        UIEventListener event_Item = UIEventListener.Get(target.gameObject);
        event_Item.parameter = sz;
        event_Item.onClick = OnItemClick;
    }

    private void OnButtonSaveRecordClick(GameObject target)
    {

    }

    private void OnSpriteDeteteClick(GameObject target)
    {
    }

    private void OnItemClick(GameObject target)
    {
        UIToggle toggle = target.GetComponent<UIToggle>();
        // GetComponent finds the listener because OnItemChange already attached it through
        // UIEventListener.Get. A checked row becomes selectedFile; an unchecked one leaves the
        // selection as it was.
        UIEventListener eventer = target.GetComponent<UIEventListener>();
        if (toggle.value)
        {
            selectedFile = (string)(eventer.parameter);
        }
    }
}
