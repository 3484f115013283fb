/*
 * Shows the daily and weekly activeness reward boxes and reports which ones the server says can be
 * claimed. Awake reads the box table and splits it into daily and weekly sets, each with an id
 * list sorted ascending. Start binds each grid slot to the id at the same index and sends one info
 * request per period. The two static callbacks then set each slot's state, and clicking a
 * claimable slot sends a claim request. TaskList is a separate id-keyed quest collection with a
 * fixed sort order by state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ClientServerCommon;

public class ActivenessView : MonoBehaviour
{
    /// <summary>
    /// Optional; ShowDailyTaskHelpView does nothing while it is unassigned.
    /// </summary>
    public GameObject _dailyTaskHelpView;//每日任务帮助界面

    /// <summary>
    /// Filled in Start from the grid's children; child i is bound to TodayActivenessid[i], so the
    /// grid must not have more children than there are daily ids.
    /// </summary>
    private List<Transform> _dailyTaskActivenessGroup;//每日任务活跃度集合
    /// <summary>
    /// Filled the same way as the daily list; child i is bound to WeekActivenessid[i].
    /// </summary>
    private List<Transform> _weekDailyTaskActivenessGroup;//一周任务活跃度集合

    private UILabel _activenessLabel;//当前的活跃度标签
    private UILabel _weekActivenessLabel;//本周活跃度标签
    private UISlider _activenessProgressBar;//活跃度进度条

    /// <summary>
    /// Start passes this code to GSend for both info requests; the packet's "type" field tells the
    /// two periods apart.
    /// </summary>
    public const int ACTIVITY_RequestLivenessInfo = 29;//请求服务器返回领取情况
    public const int ACTIVITY_RequestLivenessInfoCallBack = 30;//服务器返回领取情况
    /// <summary>
    /// getGife passes this code to GSend when it sends a claim request.
    /// </summary>
    public const int ACTIVITY_RequestLivenessGife = 31;//请求领取
    public const int ACTIVITY_RequestLivenessGifeCallBack = 32;//服务器返回领取情况
    public const int ACTIVITY_RequestLivenessCount = 33; // 活跃度的值

    /// <summary>
    /// 获得服务器返回领取情况{id:state}
    /// </summary>
    public static Action<Dictionary<int, int>> theTodayActivenessInfoCallback = null;//当日活跃度奖宝信息回调

    /// <summary>
    /// 本周活跃度奖宝信息回调
    /// </summary>
    public static Action<Dictionary<int, int>> theWeekActivenessInfoCallback = null;

    //属性

    public int liveness;//当前的活跃度
    /// <summary>
    /// Read by WeekActivenessInfoCallback, which uses it to decide whether a weekly box without a
    /// server entry can be claimed.
    /// </summary>
    private int weekLiveness;//一周内活跃度
    /// <summary>
    /// 当前的活跃度
    /// </summary>
    public int Liveness
    {
        get { return liveness; }
        set
        {
            // The setter redraws only the label and progress bar; box states are recomputed only
            // when an info callback runs, for example with no argument so the cached info is
            // reused.
            liveness = value;
            updateActiveness();
        }
    }
    /// <summary>
    /// 一周活跃度
    /// </summary>
    public int WeekLiveness
    {
        get { return weekLiveness; }
        set
        {
            // Redraws only the weekly label, which has no progress bar.
            weekLiveness = value;
            updateWeekActiveness();
        }
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no view is alive.
    /// </summary>
    public static ActivenessView Instance
    {
        get
        {
            return m_Instance;
        }
    }

    /// <summary>
    /// 本周所有的活跃度信息集合
    /// </summary>
    private Dictionary<int, Liveness> WeekActivenessData = new Dictionary<int, Liveness>();
    /// <summary>
    /// 当日所有活跃度信息集合
    /// </summary>
    private Dictionary<int, Liveness> TodayActivenessData = new Dictionary<int, Liveness>();
    /// <summary>
    /// 本周活跃度ID
    /// </summary>
    private List<int> WeekActivenessid = new List<int>();
    /// <summary>
    /// 当日活跃度ID
    /// </summary>
    private List<int> TodayActivenessid = new List<int>();
    /// <summary>
    /// 本周活跃度领取信息{id:state}
    /// </summary>
    public Dictionary<int, int> WeekActivenessInfo;
    /// <summary>
    /// 当日活跃度领取信息
    /// </summary>
    public Dictionary<int, int> TodayActivenessInfo;

    private static ActivenessView m_Instance;

    /// <summary>
    /// 活跃度清除回调
    /// </summary>
    public static void ClearActions()
    {
    }
    private void OnDestroy()
    {
        // The static delegates would otherwise keep referencing this component and call into it
        // after it is destroyed.
        theWeekActivenessInfoCallback -= WeekActivenessInfoCallback;
        theTodayActivenessInfoCallback -= TodayActivenessInfoCallback;

        m_Instance = null;
    }

    private void Awake()
    {
        // The subscriptions below route server results to this instance; the table data is built
        // here so that it is ready before Start binds the slots.
        m_Instance = this;
        theWeekActivenessInfoCallback += WeekActivenessInfoCallback;
        theTodayActivenessInfoCallback += TodayActivenessInfoCallback;
        List<XmlActivityBoxInfo> datas = TableReader.GetInfos<XmlActivityBoxInfo>(null);
        foreach (XmlActivityBoxInfo info in datas)
        {
            Liveness lin = new Liveness();
            lin.id = info.id;
            lin.activity_needed = info.activity_needed;
            lin.activity_type = info.activity_type;
            lin.rewardbox_id = info.rewardbox_id;
            // Box name and description come from the item template of the reward box, not from the
            // activity table.
            lin.box_desc = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(lin.rewardbox_id).m_description;
            lin.box_name = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(lin.rewardbox_id).m_itemName;
            // Rows whose type is neither daily nor weekly are skipped; a duplicate id within one
            // period makes Dictionary.Add throw.
            switch (lin.activity_type)
            {
                case (int)ActivenessType.DayActiveness:
                    TodayActivenessid.Add(lin.id);
                    TodayActivenessData.Add(lin.id, lin);
                    break;
                case (int)ActivenessType.WeekActiveness:
                    WeekActivenessid.Add(lin.id);
                    WeekActivenessData.Add(lin.id, lin);
                    break;
                default:
                    break;
            }
        }
        // Sorting ascending by id fixes the slot order, and updateActiveness treats that order as
        // rising activity_needed thresholds.
        WeekActivenessid.Sort();
        TodayActivenessid.Sort();
    }



    // Use this for initialization
    private void Start()
    {
        _dailyTaskActivenessGroup = null;

        _weekDailyTaskActivenessGroup = null;

        // Grid children come back in grid order, which is matched index by index to the sorted id
        // lists.
        _dailyTaskActivenessGroup = this.gameObject.transform.FindChild("TOP/ProgressBar/Grid").GetComponent<UIGrid>().GetChildList();
        _weekDailyTaskActivenessGroup = this.gameObject.transform.FindChild("Bottom/WeekBox").GetComponent<UIGrid>().GetChildList();

        _activenessLabel = this.gameObject.transform.FindChild("TOP/Anchor/ActivenessBackground/LabelName").GetComponent<UILabel>();
        _weekActivenessLabel = this.gameObject.transform.FindChild("Bottom/ActivenessBackground/LabelNumber").GetComponent<UILabel>();

        _activenessProgressBar = this.gameObject.transform.FindChild("TOP/ProgressBar").GetComponent<UISlider>();

        for (int i = 0; i < _dailyTaskActivenessGroup.Count; i++)
        {
            Transform icon = _dailyTaskActivenessGroup[i].transform.FindChild("Icon");
            UILabel _activenessRequirementNumber = _dailyTaskActivenessGroup[i].transform.FindChild("Labelvalue").GetComponent<UILabel>();
            // Literal 1 marks a daily slot, both here and in the claim delegate's type argument
            // below.
            _dailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>().Init(1, TodayActivenessData[TodayActivenessid[i]].box_name, TodayActivenessData[TodayActivenessid[i]].box_desc);
            // NGUI resolves "getGife" by name; parameters 0 to 2 fill tag, type and gifeId, so the
            // slot, its period and its id are bound at setup time.
            EventDelegate onClickGift = new EventDelegate(this, "getGife");
            onClickGift.parameters[0] = new EventDelegate.Parameter(_dailyTaskActivenessGroup[i]);
            onClickGift.parameters[1] = new EventDelegate.Parameter(1);
            onClickGift.parameters[2] = new EventDelegate.Parameter(TodayActivenessid[i]);
            icon.GetComponent<UIEventTrigger>().onClick.Add(onClickGift);
            // Pressing shows the box description and releasing hides it.
            icon.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(_dailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>(), "ShowSkillDes"));
            icon.GetComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(_dailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>(), "HideSkillDes"));
            // A texture is loaded from the reward box id only when the slot has none yet, so a
            // texture already set on the slot is kept.
            if (icon.FindChild("TextureIcon").GetComponent<UITexture>().mainTexture == null)
            {
                icon.GetComponent<TextureTemplateViewCtrl>().SetTextureById(TodayActivenessData[TodayActivenessid[i]].rewardbox_id, true);
            }
            _activenessRequirementNumber.text = TodayActivenessData[TodayActivenessid[i]].activity_needed.ToString();

        }
        for (int i = 0; i < _weekDailyTaskActivenessGroup.Count; i++)
        {
            Transform icon = _weekDailyTaskActivenessGroup[i].transform.FindChild("Icon");
            // Weekly slots show their threshold on the "Locked/NeedValue" label, not on
            // "Labelvalue".
            UILabel _activenessRequirementNumber = _weekDailyTaskActivenessGroup[i].transform.FindChild("Locked/NeedValue").GetComponent<UILabel>();
            // Literal 2 marks a weekly slot; the same value is sent as the claim packet's type.
            _weekDailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>().Init(2, WeekActivenessData[WeekActivenessid[i]].box_name, WeekActivenessData[WeekActivenessid[i]].box_desc);
            EventDelegate onClickGift = new EventDelegate(this, "getGife");
            onClickGift.parameters[0] = new EventDelegate.Parameter(_weekDailyTaskActivenessGroup[i]);
            onClickGift.parameters[1] = new EventDelegate.Parameter(2);
            onClickGift.parameters[2] = new EventDelegate.Parameter(WeekActivenessid[i]);
            icon.GetComponent<UIEventTrigger>().onClick.Add(onClickGift);
            icon.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(_weekDailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>(), "ShowSkillDes"));
            icon.GetComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(_weekDailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>(), "HideSkillDes"));
            if (icon.FindChild("TextureIcon").GetComponent<UITexture>().mainTexture == null)
            {
                icon.GetComponent<TextureTemplateViewCtrl>().SetTextureById(WeekActivenessData[WeekActivenessid[i]].rewardbox_id, true);
            }
            _activenessRequirementNumber.text = WeekActivenessData[WeekActivenessid[i]].activity_needed.ToString();
        }
        // Draws the current values before any server answer arrives.
        updateActiveness();
        updateWeekActiveness();

        // Each request shows the loading indicator, and each info callback dismisses it once.
        Loading.ShowSimple(-1f, true, null);
        NetModule.NetPacket dayRequest = new NetModule.NetPacket();
        dayRequest.SetField("type", (int)ActivenessType.DayActiveness);
        NetManager.Instance.GSend(dayRequest, 86, ACTIVITY_RequestLivenessInfo);

        Loading.ShowSimple(-1f, true, null);
        NetModule.NetPacket weekRequest = new NetModule.NetPacket();
        weekRequest.SetField("type", (int)ActivenessType.WeekActiveness);
        NetManager.Instance.GSend(weekRequest, 86, ACTIVITY_RequestLivenessInfo);
    }

    /// <summary>
    /// 获得活跃度奖宝
    /// </summary>
    /// <param name="tag">点击的对应物品事件</param>
    /// <param name="type">活跃度类型</param>
    /// <param name="gifeId">活跃度id</param>
    public void getGife(Transform tag, int type, int gifeId)
    {
        // The state comes from the slot's ActivenessIcon as last set by an info callback; claiming
        // does not change it locally.
        switch (tag.GetComponent<ActivenessIcon>().activenessState)
        {
            // Only this state sends a claim; the slot updates when the server's answer comes back.
            case ActivenessState.canTakeIds:
                NetModule.NetPacket claimRequest = new NetModule.NetPacket();
                claimRequest.SetField("type", type);
                claimRequest.SetField("id", gifeId);
                NetManager.Instance.GSend(claimRequest, 86, ACTIVITY_RequestLivenessGife);
                break;
            case ActivenessState.hasTakeIds:
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("已领取此物品"), 2.0f, ToastMark.correct);
                break;
            // Locked boxes ignore clicks.
            case ActivenessState.CanNotTakeIds:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 本周活跃度宝奖信息获取回调
    /// </summary>
    /// <param name="info">返回的活跃度宝奖信息</param>
    public void WeekActivenessInfoCallback(Dictionary<int, int> info = null)
    {
        if (info != null)
        {
            // The argument is copied, so a later change to the caller's dictionary does not alter
            // the cache.
            WeekActivenessInfo = new Dictionary<int, int>(info);
        }
        else if (WeekActivenessInfo != null)
        {
            // A call with no argument redraws from the last cached server info, for example after
            // WeekLiveness changes.
            info = WeekActivenessInfo;
        }
        else
        {
            D.LogError("ActivenessInfo not init");
        }
        Loading.DismissSimple();
        for (int i = 0; i < _weekDailyTaskActivenessGroup.Count; i++)
        {
            int gifeId = WeekActivenessid[i];
            // Server entries win; their int value is cast straight to ActivenessState, so the
            // server's numbering must match the enum.
            if (info.ContainsKey(gifeId))
            {
                _weekDailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>().Setting(((ActivenessState)(info[gifeId])));
            }
            else
            {
                // With no server entry the state comes from the threshold: with 60 needed and 45
                // weekly activeness the box is locked, and at exactly 60 it is claimable because
                // the test is strictly greater.
                if (WeekActivenessData[gifeId].activity_needed > WeekLiveness)
                {
                    _weekDailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>().Setting(ActivenessState.CanNotTakeIds);
                }
                else
                {
                    _weekDailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>().Setting(ActivenessState.canTakeIds);
                }
            }
        }
    }
    /// <summary>
    /// 当日活跃度宝奖信息获取回调
    /// </summary>
    /// <param name="info">返回的活跃度宝奖信息</param>
    public void TodayActivenessInfoCallback(Dictionary<int, int> info = null)
    {
        if (info != null)
        {
            TodayActivenessInfo = new Dictionary<int, int>(info);
        }
        else if (TodayActivenessInfo != null)
        {
            // Same cache fallback as the weekly callback, so a redraw can be triggered without a
            // new server answer.
            info = TodayActivenessInfo;
        }
        else
        {
            D.LogError("ActivenessInfo not init");
        }
        Loading.DismissSimple();
        for (int i = 0; i < _dailyTaskActivenessGroup.Count; i++)
        {
            int gifeId = TodayActivenessid[i];
            if (info.ContainsKey(gifeId))
            {
                _dailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>().Setting(((ActivenessState)(info[gifeId])));
            }
            else
            {
                // Same rule as the weekly callback, but measured against the daily Liveness value.
                if (TodayActivenessData[gifeId].activity_needed > Liveness)
                {
                    _dailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>().Setting(ActivenessState.CanNotTakeIds);
                }
                else
                {
                    _dailyTaskActivenessGroup[i].GetComponent<ActivenessIcon>().Setting(ActivenessState.canTakeIds);
                }
            }
        }
    }

    /// <summary>
    /// 设置当前活跃度
    /// </summary>
    private void updateActiveness()
    {
        // The bar is split into five equal 0.2 segments, one for each of the first five daily
        // thresholds in sorted order.
        _activenessLabel.text = Liveness.ToString();
        int i = 0;
        // Zero activeness empties the bar straight away, without reading any threshold.
        if (Liveness == 0)
        {
            _activenessProgressBar.value = Liveness;
            return;
        }

        // Finds the first of the five thresholds that Liveness does not exceed; with thresholds
        // 20, 40, 60, 80 and 100 and Liveness 50 the loop stops at i = 2.
        while (i < 5 && Liveness > TodayActivenessData[TodayActivenessid[i]].activity_needed)
        {
            i++;
        }

        // Liveness above the fifth threshold, for example 120, leaves i at 5 and fills the bar.
        if (i >= 5)
        {
            _activenessProgressBar.value = 1f;
        }
        else
        {
            // The previous threshold is the segment's lower bound, and 0 before the first segment;
            // it is a float so that the division below is not integer division.
            float _mathLiveness = i == 0 ? 0 : TodayActivenessData[TodayActivenessid[i - 1]].activity_needed;
            int _maxLiveness = TodayActivenessData[TodayActivenessid[i]].activity_needed;
            // For 50: (50 - 40) / (60 - 40) * 0.2 + 2 * 0.2 = 0.5. For exactly 100: i = 4, (100 -
            // 80) / 20 * 0.2 + 0.8 = 1.0.
            _activenessProgressBar.value = (Liveness - _mathLiveness) / (_maxLiveness - _mathLiveness) * 0.2f + i * 0.2f;
        }
    }

    /// <summary>
    /// 设置当前本周活跃度
    /// </summary>
    private void updateWeekActiveness()
    {
        // The weekly value is shown only as a number.
        _weekActivenessLabel.text = WeekLiveness.ToString();
    }

    /// <summary>
    /// 每日任务显示帮助界面
    /// </summary>
    public void ShowDailyTaskHelpView()
    {
        if (_dailyTaskHelpView != null) _dailyTaskHelpView.SetActive(true);
    }


}

/// <summary>
/// 活动宝奖信息
/// </summary>
public class Liveness
{
    /// <summary>
    /// Key shared by the id lists and the data dictionaries in ActivenessView.
    /// </summary>
    public int id;
    /// <summary>
    /// 活动类型
    /// </summary>
    public int activity_type;
    /// <summary>
    /// 活动活跃度
    /// </summary>
    public int activity_needed;
    /// <summary>
    /// 奖宝id
    /// </summary>
    public int rewardbox_id;
    /// <summary>
    /// 奖宝名称
    /// </summary>
    public string box_name;
    /// <summary>
    /// 奖宝描述
    /// </summary>
    public string box_desc;
}
/// <summary>
/// 活动宝箱信息
/// </summary>
[TableFile(PK = @"id")]
public class XmlActivityBoxInfo : DUniqueInfo
{
    /// <summary>
    /// Primary key named in the TableFile attribute; Awake reads all rows through TableReader.
    /// </summary>
    public int id;
    public int activity_needed;
    public int activity_type;
    public int rewardbox_id;
    public string activity_icon;   
}

/// <summary>
/// 任务列表
/// </summary>
public class TaskList
{
    /// <summary>
    /// 分类
    /// </summary>
    public QuestType type;

    /// <summary>
    /// 任务列表
    /// </summary>
    private Dictionary<int, QuestData> _dictTasks = new Dictionary<int, QuestData>();

    /// <summary>
    /// 任务数量
    /// </summary>
    public int Count
    {
        get
        {
            // Reports 0 if the dictionary is null instead of throwing.
            if (_dictTasks == null)
            {
                return 0;
            }
            return _dictTasks.Count;
        }
    }

    /// <summary>
    /// 索引
    /// </summary>
    public QuestData this[int id]
    {
        get
        {
            // Unknown ids return null instead of throwing, so callers must check the result.
            if (!_dictTasks.ContainsKey(id))
            {
                return null;
            }
            return _dictTasks[id];
        }
    }

    /// <summary>
    /// 添加任务
    /// </summary>
    /// <param name="data">待添加任务</param>
    public void Add(QuestData data)
    {
        // The removal below makes Add replace an existing quest with the same id instead of
        // throwing.
        int taskId = data.id;

        // 需要替换已有任务
        if (_dictTasks.ContainsKey(taskId))
        {
            _dictTasks.Remove(taskId);
        }
        _dictTasks.Add(taskId, data);
    }

    /// <summary>
    /// 是否包含任务
    /// </summary>
    /// <param name="taskId">任务ID</param>
    /// <returns>是否包含</returns>
    public bool Contain(int taskId)
    {
        // Looks up by id only, so any QuestData with the same id counts as contained.
        return _dictTasks.ContainsKey(taskId);
    }

    /// <summary>
    /// 是否存在任务
    /// </summary>
    /// <param name="task">任务</param>
    /// <returns>是否存在</returns>
    public bool Contain(QuestData task)
    {
        // A null quest is reported as absent.
        if (task == null)
        {
            return false;
        }
        return _dictTasks.ContainsKey(task.id);
    }

    /// <summary>
    /// 移除任务
    /// </summary>
    /// <param name="taskId">任务Id</param>
    public void Remove(int taskId)
    {
        // Removing an id that is not present does nothing.
        _dictTasks.Remove(taskId);
    }

    /// <summary>
    /// 移除任务
    /// </summary>
    /// <param name="task">任务</param>
    public void Remove(QuestData task)
    {
        // A null quest is ignored.
        if (task == null)
        {
            return;
        }
        _dictTasks.Remove(task.id);
    }

    /// <summary>
    /// 清空列表
    /// </summary>
    public void Clear()
    {
        _dictTasks.Clear();
    }

    /// <summary>
    /// 转为List
    /// </summary>
    /// <param name="cmp">排序方法</param>
    /// <returns>任务列表</returns>
    public List<QuestData> ToList(Comparison<QuestData> cmp = null)
    {
        // Sorts a copy of the values, so the dictionary itself is left unchanged; a given comparer
        // replaces the default order.
        List<QuestData> list = new List<QuestData>(_dictTasks.Values);
        if (cmp != null)
        {
            list.Sort(cmp);
            return list;
        }
        // With no comparer the default order groups quests by state: Complete first, then Current,
        // Receive and Active.
        list.Sort(SortTaskCompare);
        return list;
    }

    /// <summary>
    /// 任务排序
    /// </summary>
    /// <param name="lhs">左任务</param>
    /// <param name="rhs">右任务</param>
    /// <returns>比较结果</returns>
    private static int SortTaskCompare(QuestData lhs, QuestData rhs)
    {
        // The status ints are cast to QuestState, so the ordering relies on the enum values.
        QuestState lState = (QuestState)lhs.status;
        QuestState rState = (QuestState)rhs.status;

        // Within one state quests go by ascending id: Current ids 3 and 7 give 3 - 7 = -4, so id 3
        // comes first, while a Complete quest always comes before a Current one.
        if (lState == QuestState.Complete)
        {
            if (rState == QuestState.Complete)
            {
                return lhs.id - rhs.id;
            }
            else
            {
                return -1;
            }
        }
        else if (lState == QuestState.Current)
        {
            if (rState == QuestState.Current)
            {
                return lhs.id - rhs.id;
            }
            else if (rState == QuestState.Complete)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else if (lState == QuestState.Receive)
        {

            if (rState == QuestState.Receive)
            {
                return lhs.id - rhs.id;
            }
            else if (rState == QuestState.Complete || rState == QuestState.Current)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else if (lState == QuestState.Active)
        {
            if (rState == QuestState.Active)
            {
                return lhs.id - rhs.id;
            }
            else if (rState == QuestState.Complete || rState == QuestState.Current
                || rState == QuestState.Receive)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        // Reached only when the left state is none of the four named states; the result is then
        // the difference of the enum values.
        return (int)lState - (int)rState;
    }
}
