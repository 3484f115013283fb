/*
 * Drives the guild weekly-mileage panel: it builds the view, fills labels, reward boxes and
 * welfare rows from the shared UIGuildMileageDate singleton, and reacts to clicks on the five
 * milestone points. Awake copies the milestone thresholds into pointList, hands them to the car
 * marker, and registers GuildModel callbacks that route server replies to InitInfo and
 * SetWeekMilePointInfo. Each time the panel is enabled it clears the contribution rows and sends
 * two requests whose replies come back through those callbacks. The week tab choice is kept in a
 * field, so every refresh recolors the welfare rows against either last or current mileage.
 */
using UnityEngine;
using NetModule;
using System.Linq;
using System.Collections.Generic;
using System;

public class UIGuildMileage : MonoBehaviour
{
    /// <summary>
    /// Set by Show from its onClose argument once the instance exists.
    /// </summary>
    [HideInInspector]
    public System.Action OnCloseCallback;
    UISprite _btnWeek;
    UISprite _btnNextWeek;
    public UISprite doubleItem;
    UILabel _lbWeek;
    UILabel _lbNextWeek;
    public UILabel _lbNextMileage;
    public UILabel _lbTotalMileage;
    public UILabel LabelMileageGifeSetting;

    public GameObject WeekWelfareItem;
    public GameObject WeekWelfareTable;

    /// <summary>
    /// PointInfo indexes this by the 1-based point number, so point 3 prints character '3' as the
    /// goal number.
    /// </summary>
    string strChnNames = "0123456789";

    public GameObject MsgBox;

    /// <summary>
    /// Selected week tab; UpdateButtonWeekType reads it on every data refresh, so the choice
    /// survives incoming updates.
    /// </summary>
    GuildMileageWeekType _btnWeektype;

    /// <summary>
    /// One slot per milestone 0-4; a slot stays null when that milestone has no welfare
    /// description, and UpdateWeekInfo skips exactly those slots.
    /// </summary>
    Transform[] _listWeekLabelInfo = new Transform[5];

    public UILabel[] listLabel = new UILabel[5];
    public UIGuildMileagePointCarSet MileagePointCar;
    /// <summary>
    /// Six thresholds: index 0 is 0 and indices 1-5 hold the milestones of table ids 1-5, so
    /// pointList[i] to pointList[i+1] bounds segment i.
    /// </summary>
    int[] pointList;
    bool first;
    public GameObject contributionItem;
    public GameObject[] PointStatus;
    public GameObject[] boxStatus;
    public GameObject setting;
    public GameObject helpBox;
    public UITable contributionTable;
    /// <summary>
    /// Running counter used as the name of each contribution row; it only grows, so names stay
    /// unique and ordered by arrival.
    /// </summary>
    int p = 0;

    /// <summary>
    /// Loads the prefab asynchronously, instantiates a copy and passes it to onLoadFinished before
    /// activating it and attaching onClose, so the callback runs while OnCloseCallback is still
    /// unset.
    /// </summary>
    public static void Show(System.Action<GameObject> onLoadFinished, System.Action onClose = null)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/SocialityScene/GuildPrefabs/GuildMileage", (GameObject objInt, object data) =>
        {
            var obj = Instantiate(objInt) as GameObject;
            onLoadFinished(obj);
            if (obj != null)
            {
                obj.SetActive(true);
                obj.GetComponent<UIGuildMileage>().OnCloseCallback = onClose;
            }
        });
    }


    void Awake()
    {
        contributionTable.sorting = UITable.Sorting.Custom;
        // Rows are named by the increasing counter p, so comparing rhs to lhs sorts them
        // descending (12, 11, 10...), newest first; a non-numeric child name would make int.Parse
        // throw.
        contributionTable.onCustomSort = (Transform lhs, Transform rhs) =>
        {
            return int.Parse(rhs.name).CompareTo(int.Parse(lhs.name));
        };
        // Plain assignment replaces whatever handler was stored on the shared model, so only the
        // most recently awakened panel receives these replies.
        GuildModel.Instance.OnGetWeekTargetStatus = InitInfo;
        GuildModel.Instance.SetWeekMilePointInfo = SetWeekMilePointInfo;
        GuildModel.Instance.UpdateWeekMilePointInfo = InitInfo;
        _btnWeek = transform.Find("RootTween/Content/RPoint/buttonWeek").GetComponent<UISprite>();
        _btnNextWeek = transform.Find("RootTween/Content/RPoint/buttonNextWeek").GetComponent<UISprite>();
        _lbWeek = transform.Find("RootTween/Content/RPoint/buttonWeek/Label").GetComponent<UILabel>();
        _lbNextWeek = transform.Find("RootTween/Content/RPoint/buttonNextWeek/Label").GetComponent<UILabel>();
        pointList = new int[6];
        pointList[0] = 0;
        // Table ids 1-5 must exist or the dictionary indexer throws. Each path sprite gets one
        // click delegate passing its 1-based number to PointInfo; clearing first keeps handlers
        // from stacking.
        for (int i = 0; i < 5; i++)
        {
            listLabel[i] = transform.Find(string.Format("RootTween/Content/LPoint/PathPoint/Sprite{0}/Labelname", i + 1)).GetComponent<UILabel>();
            UIEventTrigger eventTrigger = transform.Find(string.Format("RootTween/Content/LPoint/PathPoint/Sprite{0}", i + 1)).GetComponent<UIEventTrigger>();
            eventTrigger.onClick.Clear();
            EventDelegate buttonDelegate = new EventDelegate(this, "PointInfo");
            buttonDelegate.parameters[0] = new EventDelegate.Parameter(i + 1);
            eventTrigger.onClick.Add(buttonDelegate);
            listLabel[i].text = UIGuildMileageDate.Instance.ListGuildMileageDate[i + 1].name;
            pointList[i + 1] = UIGuildMileageDate.Instance.ListGuildMileageDate[i + 1].milestone;
        }
        // The car marker keeps this same array and reads it on every physics step.
        MileagePointCar.SetListPoint(pointList);
        first = true;
        // Welfare rows are created once here; later refreshes only recolor them.
        InstantiateAllWeekInfo(5);
    }
    void OnEnable()
    {
        // Rows left from a previous opening are removed before fresh messages are requested.
        for (int i = contributionTable.transform.childCount - 1; i >= 0; i--)
        {
            GameObject go = contributionTable.transform.GetChild(i).gameObject;
            Destroy(go);
        }
        contributionTable.repositionNow = true;

        // Replies arrive through the GuildModel callbacks set in Awake.
        GuildSendData.GetWeekTargetStatus();
        GuildSendData.GetSetWeekMilePointInfo();
    }
    void OnDisable()
    {
        // Removes the contribution rows again when the panel closes, skipping entries already
        // gone.
        List<Transform> list = contributionTable.GetChildList();
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i] != null && list[i].gameObject != null)
            {
                Destroy(list[i].gameObject);
            }
        }
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Contribution reply: the data object updates curTarget and returns the message list; a null
    /// list adds no rows, but the week tabs still recolor against the new mileage.
    /// </summary>
    public void SetWeekMilePointInfo(NetPacket pack)
    {
        List<string> list = UIGuildMileageDate.Instance.SetWeekMilePointInfo(pack);
        if (list != null)
        {
            SetContributionItem(list.Count, list.ToArray());
        }
        UpdateButtonWeekType();
    }


    /// <summary>
    /// Rebuilds the status view from the data singleton: remaining distance, first-time help,
    /// weekly total, double marker, setting access, reward condition text, box states, milestone
    /// label colors and week tab.
    /// </summary>
    public void InitInfo()
    {
        if (GetNextPointMileage() > 0)
        {
            // The localized template's {0} receives the remaining distance; a result of 0 selects
            // the completed text instead.
            _lbNextMileage.text = string.Format(Singleton<UIText>.Instance.GetTextValue("距离下一个目标：{0}公里"), GetNextPointMileage());
        }
        else
        {
            _lbNextMileage.text = Singleton<UIText>.Instance.GetTextValue("本周目标已完成");
        }
        // The key joins server name and player id, so the help box opens automatically once per
        // player per server on this device; writing the key right after makes later refreshes skip
        // it.
        string helpKey = NetManager.GateWay.ServerName + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId + "GuildMileageHelpRedPoint";
        bool helpShown = PlayerPrefs.HasKey(helpKey);
        if (!helpShown)
        {
            ShowHelp();
        }
        PlayerPrefs.SetInt(helpKey, 1);


        _lbTotalMileage.text = Singleton<UIText>.Instance.GetTextValue("本周里程") + ":" + UIGuildMileageDate.Instance.curTarget;

        // The double marker shows only when multi is exactly 1.
        doubleItem.gameObject.SetActive(UIGuildMileageDate.Instance.multi == 1);
        setting.gameObject.SetActive(UIGuildMileageDate.Instance.canSetting);

        LabelMileageGifeSetting.text = UIGuildMileageDate.Instance.GetCurMileageGifeSetting();

        // Status 0 hides the box, 1 shows the claimable marker with the normal box sprite, any
        // other value shows the box with the hover sprite and no marker; milestones absent from
        // statusDictionary hide both.
        for (int i = 0; i < 5; i++)
        {
            if (UIGuildMileageDate.Instance.statusDictionary.ContainsKey(i + 1))
            {
                PointStatus[i].SetActive(UIGuildMileageDate.Instance.statusDictionary[i + 1] == 1);
                boxStatus[i].SetActive(!(UIGuildMileageDate.Instance.statusDictionary[i + 1] == 0));
                boxStatus[i].GetComponent<UISprite>().spriteName = UIGuildMileageDate.Instance.statusDictionary[i + 1] == 1 ? "Common2_lingqubaoxiangtubiao_Background_Normal" : "Common2_lingqubaoxiangtubiao_Background_Hover";
            }
            else
            {
                PointStatus[i].SetActive(false);
                boxStatus[i].SetActive(false);
            }
        }

        for (int i = 0; i < 5; i++)
        {
            // Reached milestones turn white, others gray; e.g. with curTarget 250 a 200 milestone
            // is white and a 300 milestone gray.
            if (UIGuildMileageDate.Instance.ListGuildMileageDate[i + 1].milestone <= UIGuildMileageDate.Instance.curTarget)
            {
                transform.Find(string.Format("RootTween/Content/LPoint/PathPoint/Sprite{0}/Labelname", i + 1)).GetComponent<UILabel>().color = Color.white;
            }
            else
            {
                transform.Find(string.Format("RootTween/Content/LPoint/PathPoint/Sprite{0}/Labelname", i + 1)).GetComponent<UILabel>().color = Color.gray;
            }
        }

        UpdateButtonWeekType();
    }

    public void InitInfo(NetPacket pack)
    {
        UIGuildMileageDate.Instance.InitInfo(pack);
        InitInfo();
    }

    /// <summary>
    /// Finds the half-open segment holding curTarget and returns the distance to its upper end;
    /// with points 0, 100, 300 and curTarget 150 it returns 150. At or past the last milestone, or
    /// below 0, no segment matches and it returns 0.
    /// </summary>
    public int GetNextPointMileage()
    {
        int cur = UIGuildMileageDate.Instance.curTarget;
        for (int i = 0; i < 5; i++)
        {
            if (cur >= pointList[i] && cur < pointList[i + 1])
            {
                return pointList[i + 1] - cur;
            }
        }
        if (pointList[5] < cur)
        {
            return 0;
        }
        return 0;
    }

    public void ButtonThisWeek()
    {
        _btnWeektype = GuildMileageWeekType.ThisWeek;
        UpdateButtonWeekType();
    }
    public void ButtonNextWeek()
    {
        _btnWeektype = GuildMileageWeekType.NextWeek;
        UpdateButtonWeekType();
    }

    /// <summary>
    /// NextWeek colors welfare rows against curTarget and ThisWeek against lastTarget; any other
    /// value leaves buttons and rows unchanged.
    /// </summary>
    void UpdateButtonWeekType()
    {
        switch (_btnWeektype)
        {
            case GuildMileageWeekType.NextWeek:
                _btnWeek.spriteName = "SocialityScene_shehuan_Button_Normal";
                _lbWeek.color = Color.black;
                _btnNextWeek.spriteName = "SocialityScene_shehuan_Button_Pressed";
                _lbNextWeek.color = Color.white;
                UpdateWeekInfo(UIGuildMileageDate.Instance.curTarget, 5);
                break;
            case GuildMileageWeekType.ThisWeek:
                _btnWeek.spriteName = "SocialityScene_shehuan_Button_Pressed";
                _lbWeek.color = Color.white;
                _btnNextWeek.spriteName = "SocialityScene_shehuan_Button_Normal";
                _lbNextWeek.color = Color.black;
                UpdateWeekInfo(UIGuildMileageDate.Instance.lastTarget, 5);
                break;
        }
    }

    /// <summary>
    /// Adds a row for each of the first count milestones that has a welfare description and stores
    /// it in that milestone's slot; count must not exceed 5, the array length.
    /// </summary>
    public void InstantiateAllWeekInfo(int count)
    {
        _listWeekLabelInfo = new Transform[5];
        for (int i = 0; i < count; i++)
        {
            if (!string.IsNullOrEmpty(UIGuildMileageDate.Instance.ListGuildMileageDate[i + 1].welfare_desc))
            {
                var o = NGUITools.AddChild(WeekWelfareTable, WeekWelfareItem);
                o.SetActive(true);
                o.transform.FindChild("Label").GetComponent<UILabel>().text = ColorPresets.FormatColor(UIGuildMileageDate.Instance.ListGuildMileageDate[i + 1].welfare_desc);
                _listWeekLabelInfo[i] = o.transform;
            }
        }
        WeekWelfareTable.GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// Reached milestones get opaque white text, others white at alpha 100/255; only slots with a
    /// description are touched, matching those filled by InstantiateAllWeekInfo.
    /// </summary>
    public void UpdateWeekInfo(int Mileage, int maxCount)
    {
        for (int i = 0; i < maxCount; i++)
        {
            if (!string.IsNullOrEmpty(UIGuildMileageDate.Instance.ListGuildMileageDate[i + 1].welfare_desc))
            {
                var Points = UIGuildMileageDate.Instance.ListGuildMileageDate[i + 1].milestone;
                if (Points <= Mileage)
                {
                    _listWeekLabelInfo[i].FindChild("Label").GetComponent<UILabel>().color = Color.white;
                }
                else
                {
                    _listWeekLabelInfo[i].FindChild("Label").GetComponent<UILabel>().color = new Color(1, 1, 1, 100f / 255);
                }
            }
        }
    }
    /// <summary>
    /// A point whose status is 1 requests its reward; any other point, including one with no
    /// status, opens the message box with goal number, name, required mileage and package plus
    /// welfare text.
    /// </summary>
    public void PointInfo(int point)
    {
        if (UIGuildMileageDate.Instance.statusDictionary.ContainsKey(point) && UIGuildMileageDate.Instance.statusDictionary[point] == 1)
        {
            GuildSendData.GetWeekMileReward(point);
        }
        else
        {
            ///点击查看目标等的具体信息           

            this.MsgBox.SetActive(true);
            MsgBox.transform.Find("RootTween/Title").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("里程目标奖励") + " ";
            MsgBox.transform.Find("RootTween/Message1").GetComponent<UILabel>().text = string.Format("{0} {1} {2}", Singleton<UIText>.Instance.GetTextValue("目标"), strChnNames[point], UIGuildMileageDate.Instance.ListGuildMileageDate[point].name);
            MsgBox.transform.Find("RootTween/Message2").GetComponent<UILabel>().text = string.Format("{0} {1} {2}", Singleton<UIText>.Instance.GetTextValue("里程要求"), UIGuildMileageDate.Instance.ListGuildMileageDate[point].milestone, Singleton<UIText>.Instance.GetTextValue("里程"));
            MsgBox.transform.Find("RootTween/Message3").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("达成奖励") + ' ';
            MsgBox.transform.Find("RootTween/Message4").GetComponent<UILabel>().text = ColorPresets.FormatColor(UIGuildMileageDate.Instance.ListGuildMileageDate[point].package_desc + '\n' + UIGuildMileageDate.Instance.ListGuildMileageDate[point].welfare_desc);
        }
    }

    /// <summary>
    /// Blanks all five labels before hiding, so the next opening shows empty text until PointInfo
    /// fills it.
    /// </summary>
    public void CloseThisMsgBox()
    {
        MsgBox.transform.Find("RootTween/Title").GetComponent<UILabel>().text = string.Empty;
        MsgBox.transform.Find("RootTween/Message1").GetComponent<UILabel>().text = string.Empty;
        MsgBox.transform.Find("RootTween/Message2").GetComponent<UILabel>().text = string.Empty;
        MsgBox.transform.Find("RootTween/Message3").GetComponent<UILabel>().text = string.Empty;
        MsgBox.transform.Find("RootTween/Message4").GetComponent<UILabel>().text = string.Empty;
        this.MsgBox.SetActive(false);
    }

    public void SettingConditions()
    {
        // Opens the condition editor with the reward type currently stored from the last status
        // packet.
        GuildMileageConditions.Show(UIGuildMileageDate.Instance.rewardType);
    }

    /// <summary>
    /// Adds messages from last to first, each named with the next counter value, so msg[0] gets the
    /// highest number and sorts to the top. Then rows lagging the counter by more than 31 are
    /// destroyed, keeping the 31 newest: with p at 40, rows 0-8 go and 9-39 stay.
    /// </summary>
    public void SetContributionItem(int Value, string[] msg)
    {
        for (int i = Value - 1; i >= 0; i--)
        {
            GameObject go = NGUITools.AddChild(contributionTable.gameObject, contributionItem);
            go.SetActive(true);
            go.name = p.ToString();
            go.transform.FindChild("Label").GetComponent<UILabel>().text = ColorPresets.FormatColor(msg[i] + "");
            p++;
        }
        contributionTable.repositionNow = true;
        List<Transform> list = contributionTable.GetChildList();
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i] != null && list[i].gameObject != null)
            {
                if (p - int.Parse(list[i].name) > 31)
                {
                    Destroy(list[i].gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Also opened by InitInfo the first time a player sees the panel.
    /// </summary>
    public void ShowHelp()
    {
        helpBox.SetActive(true);
    }
    public void HideHelp()
    {
        helpBox.SetActive(false);
    }
}
