/*
 * Controls the record list for racing against a saved run. A dynamic table shows file names with a
 * single selectable entry, and two buttons are wired in OnRegister. It also holds a handler for
 * the server's start-challenge reply. Once a reply matches the current MapId, the handler unhooks
 * itself, dismisses the loading indicator and starts the race on success. OnRelease clears that
 * reply hook.
 */
using System;
using System.Collections.Generic;
using CarRaceLogic;
using CarRaceGlobal;
using UnityEngine;

public class MapChallengeRankRecordRaceViewCtrl : UIBehaviour
{
    private UIEventCollections ec;
    private GameObject btnChallengeRecord;
    private GameObject btnAiStart;
    private UIDynamicTable tableRecord ;
    private List<string> fileNames;
    private int _MapId;
    private string SelectedFile = string.Empty;

    public int MapId
    {
        get
        {
            return _MapId;
        }
        set
        {
            // Unlike the detail view's setter, a change here only stores the id and triggers no
            // refresh.
            if (_MapId != value)
            {
                _MapId = value;
            }
        }
    }

    public override void OnInit()
    {
        ec = GetComponent<UIEventCollections>();
        btnChallengeRecord = ec["ButtonChallengeRecord"];
        btnAiStart = ec["ButtonAIRecord"];
        tableRecord = ec["ClipPanel"].GetComponent<UIDynamicTable>();
    }

    public override void OnRelease()
    {
        Rank_Action.Instance.onRankResponseStartChallenge = null;
    }

    protected override void OnRegister()
    {
        base.OnRegister();
        tableRecord.OnItemChange = OnItemChange;
        UIEventListener eventer = UIEventListener.Get(btnChallengeRecord);
        eventer.onClick = OnButtonChallengeRecord;
        eventer = UIEventListener.Get(btnAiStart);
        eventer.onClick = OnButtonAiStart;
    }

    public virtual bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            base.Visable = value;
            // Only showing the view refreshes it; hiding just passes the value to the base.
            if (value)
            {
                UpdateUI();
            }
        }
    }

    private void UpdateUI()
    {

    }

    /// <summary>
    /// Third dash field as an integer, ascending, with 0 when it does not parse; ties go by the
    /// fourth field in reverse order. For example, 'r-m-300-b' sorts before 'r-m-300-a' because
    /// "a".CompareTo("b") is negative. Empty or short names compare equal.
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
        UIToggle itemToggle = target.GetComponent<UIToggle>();

        string sz = fileNames[index];
        lblFileName.text = sz;
        itemToggle.Set(SelectedFile == sz);
        UIEventListener event_Item = UIEventListener.Get(target.gameObject);
        event_Item.parameter = sz;
        event_Item.onClick = OnItemClick;
    }

    private void OnRankResponseStartChallenge(int _raceMode, int _mapId, int _mapLap, int _result)
    {
        // A reply for another map is ignored with a warning, and the handler stays hooked to wait
        // for the matching reply.
        if (MapId != _mapId)
        {
            D.LogWarning("串号延迟");
            return;
        }
        // Unhooked before acting, so a later duplicate reply does nothing.
        Rank_Action.Instance.onRankResponseStartChallenge = null;
        Loading.DismissSimple();
        // Only result 0 starts the race; any other result just closes the loading indicator.
        if (_result == 0)
        {
            Singleton<CarRaceGlobal.GlobalData>.Instance.MapRankData.StartRace(MapId);
        }
    }

    private void OnButtonChallengeRecord(GameObject target)
    {

    }

    private void OnButtonAiStart(GameObject target)
    {

    }

    private void OnItemClick(GameObject target)
    {
        UIEventListener eventer = UIEventListener.Get(target);
        UIToggle toggle = target.GetComponent<UIToggle>();
        string str = (string)(eventer.parameter);
        if (toggle.value)
        {
            SelectedFile = str;
        }
        // Unchecking the selected row clears the selection, while unchecking another row changes
        // nothing: with 'x' selected, unchecking 'y' keeps 'x'.
        if (!toggle.value && SelectedFile == str)
        {
            SelectedFile = string.Empty;
        }
    }
}
