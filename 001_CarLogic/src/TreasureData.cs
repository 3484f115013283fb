/*
 * Keeps the client's copy of the treasure cabinet, an array of seats that the server pushes
 * through the 103/2 notify handler. It turns that array into UI entrances, requests and scheduled
 * local notifications. Init registers the handlers and window prefab paths. Each cabinet push
 * rewrites the seats in place, sets ModelJumpList, raises OnRecCabinetEvent and then re-syncs
 * local push notifications. Activate and open requests also re-sync notifications from the current
 * array after their response, and the seat queries all read TheTreasureSeat, so they depend on a
 * cabinet push having arrived.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using Glow11;
using NetModule;

public class TreasureData : IData
{
    /// <summary>
    /// Filled from the "modeList" field of every cabinet push; HadModelJummp treats both null and
    /// an empty array as having no entries.
    /// </summary>
    public int[] ModelJumpList;
    /// <summary>
    /// Activation cost table rows, loaded lazily by GetLeftTimeCost and sorted by timeSec
    /// descending; Release sets it back to null so the next call reloads and re-sorts the table.
    /// </summary>
    private List<TreasureActiveCfgVo> activeCfgCaches;
    /// <summary>
    /// Maps treasure window types to their prefab paths; filled in Init and cleared in Release.
    /// </summary>
    public GameObjectCollection TheGameObjects = new GameObjectCollection();
    /// <summary>
    /// One entry per cabinet seat, slot i holding the seat whose server index is i + 1; null until
    /// the first cabinet push, and a slot stays null until a push names it.
    /// </summary>
    public TreasureSeatNetVo[] TheTreasureSeat;
    /// <summary>
    /// Reused for every 103/8 notify: its fields are overwritten in place before the treasure
    /// message is sent, so readers only ever see the most recent box received.
    /// </summary>
    public TreasureSeatNetVo NewTreasureSeat = new TreasureSeatNetVo();
    /// <summary>
    /// 宝箱柜子数据推送
    /// </summary>
    public event Action OnRecCabinetEvent;

    public bool HadModelJummp
    {
        get { return ModelJumpList != null && ModelJumpList.Length > 0; }
    }

    public static TreasureData Data
    {
        get
        {
            // The shared instance lives on the GlobalData singleton, so every caller works on the
            // same seat array.
            return Singleton<GlobalData>.Instance.TheTreasureData;
        }
    }

    public bool SystemOpen { get; set; }

    public int OwnedCount
    {
        get
        {
            // Counts seats holding a box (non-null with a nonzero treasureId); Array.ForEach
            // throws ArgumentNullException if no cabinet push has created the array yet.
            int c = 0;
            Array.ForEach(TheTreasureSeat, lhs =>
            {
                if (lhs != null && lhs.treasureId != 0) c++;
            });
            return c;
        }
    }

    public int MaxedCount
    {
        get
        {
            // Counts non-null seats whose state is anything other than -1, whether or not they
            // hold a box.
            int c = 0;
            Array.ForEach(TheTreasureSeat, lhs =>
            {
                if (lhs != null && lhs.treasureState != -1) c++;
            });
            return c;
        }
    }

    /// <summary>
    /// 当前激活的宝箱
    /// </summary>
    public TreasureSeatNetVo ActivingTreasure
    {
        get
        {
            // Looks up by treasureState 1, the same state UpdateTreasureNotify requires before
            // scheduling a notification.
            return TheTreasureSeat.Find(lhs => lhs.treasureState == 1);
        }
    }

    /// <summary>
    /// 当前奖励的宝箱
    /// </summary>
    public TreasureSeatNetVo RewardTreasure
    {
        get
        {
            return TheTreasureSeat.Find(lhs => lhs.treasureState == 2);
        }
    }

    /// <summary>
    /// 可以激活的宝箱
    /// </summary>
    public TreasureSeatNetVo CanActiveTreasure
    {
        get
        {
            // Requires a nonzero id as well as state 0, so an empty seat in state 0 is not
            // returned.
            return TheTreasureSeat.Find(lhs => lhs.treasureState == 0 && lhs.treasureId != 0);
        }
    }

    #region 网络消息

    /// <summary>
    /// Both handlers use module 103: message 8 fills NewTreasureSeat for a single new box, and
    /// message 2 rebuilds the whole cabinet.
    /// </summary>
    public void InitNet()
    {
        // 协议监听
        NetManager.GateWay.OnNotify(103, 8, OnRecGotTreaure);
        NetManager.GateWay.OnNotify(103, 2, OnRecTreaureCabinet);
    }

    public void ReleaseNet()
    {
    }

    private void OnRecTreaureCabinet(NetPacket recPkg)
    {
        // 更新柜子里的数据
        var boxList = recPkg.GetField<NetPacket[]>("boxList");
        // The array is replaced only when the seat count changes; otherwise existing seat objects
        // are updated in place, so references held elsewhere see the new values.
        if (TheTreasureSeat == null || TheTreasureSeat.Length != boxList.Length)
        {
            TheTreasureSeat = new TreasureSeatNetVo[boxList.Length];
        }
        for (int i = 0, imax = boxList.Length; i < imax; i++)
        {
            var vo = boxList[i];
            int index = vo.GetField<int>("index");
            // Server indexes are 1-based: index 1 lands in slot 0, and with four seats index 5
            // gives boxIndex 4, which fails the range check below.
            int boxIndex = index - 1;
            int type = vo.GetField<int>("boxType");
            int state = vo.GetField<int>("boxState");
            int boxId = vo.GetField<int>("boxId");
            int leftTime = vo.GetField<int>("leftTime");
            if (boxIndex < 0 || boxIndex >= TheTreasureSeat.Length)
            {
                D.LogError("服务端返回的宝箱的index = " + boxIndex + "越界");
                // Returning here keeps the seats already processed in this push but skips
                // ModelJumpList, the event and the notification re-sync.
                return;
            }
            TreasureSeatNetVo temp = TheTreasureSeat[boxIndex];
            if (temp == null)
            {
                temp = new TreasureSeatNetVo();
                TheTreasureSeat[boxIndex] = temp;
            }
            temp.seatIndex = index;
            temp.treasureType = type;
            temp.treasureState = state;
            temp.treasureId = boxId;
            temp.leftTime = leftTime;
        }

        // Set after the seats so OnRecCabinetEvent listeners see both the new seat states and the
        // new list.
        ModelJumpList = recPkg.GetField<int[]>("modeList");
        if (OnRecCabinetEvent != null)
        {
            OnRecCabinetEvent();
        }

        // Re-syncs local notifications with the fresh seat states after listeners have run.
        UpdateTreasureNotify(TheTreasureSeat);
    }

    private void OnRecGotTreaure(NetPacket recPkg)
    {
        // Overwrites the shared NewTreasureSeat fields rather than allocating a new one, then
        // queues the treasure message; this handler does not touch TheTreasureSeat.
        NewTreasureSeat.seatIndex = recPkg.GetField<int>("index");
        NewTreasureSeat.treasureType = recPkg.GetField<int>("boxType");
        NewTreasureSeat.treasureState = recPkg.GetField<int>("boxState");

        NewTreasureSeat.treasureId = recPkg.GetField<int>("boxId");
        NewTreasureSeat.leftTime = recPkg.GetField<int>("leftTime");
        WindowPriorityMessageQueue.SendTreasureMessage();
    }


    /// <summary>
    /// 请求柜子数据，收到回复后回调
    /// </summary>
    /// <param name="cb"></param>
    public void ReqTreasureCabinet(Action cb = null)
    {
        NetPacket req = new NetPacket();
        // Request 1 with response 2; the response body is not read here, so TheTreasureSeat
        // changes only in the 103/2 notify handler, and cb just signals that the reply came back.
        NetManager.GateWay.Request(req,
            103, 1, 2,
            recPkg =>
            {
                if (cb != null)
                {
                    cb();
                }
                return true;
            });
    }

    /// <summary>
    /// 激活宝箱
    /// </summary>
    /// <param name="index">1-4</param>
    /// <param name="cb"></param>
    public void ReqActiveTreasure(int index, Action<bool> cb = null)
    {
        NetPacket req = new NetPacket();
        req.SetField("index", index);

        NetManager.GateWay.Request(req,
            103, 3, 4,
            recPkg =>
            {
                // rtCode 0 is treated as success; the callback gets false for any other code.
                var code = recPkg.GetField<int>("rtCode");
                if (cb != null)
                {
                    cb(code == 0);
                }
                // Runs whether or not activation succeeded and uses TheTreasureSeat as it stands,
                // since this handler does not change it.
                UpdateTreasureNotify(TheTreasureSeat);
                return true;
            });
    }

    /// <summary>
    /// 回调 -> bool是否打开成功  List的结果是ItemNetVo的列表
    /// </summary>
    /// <param name="index"></param>
    /// <param name="cb"></param>
    public void ReqOpenTreasure(int index, Action<bool, List<ItemNetVo>> cb = null)
    {
        NetPacket req = new NetPacket();
        req.SetField("index", index);

        NetManager.GateWay.Request(req,
            103, 5, 6,
             recPkg =>
             {
                 var code = recPkg.GetField<int>("rtCode");
                 // Items are parsed even when rtCode is nonzero, so the callback receives whatever
                 // list the server sent along with a failure.
                 var itemArr = recPkg.GetField<NetPacket[]>("itemList");
                 var items = new List<ItemNetVo>();
                 for (int i = 0, imax = itemArr.Length; i < imax; i++)
                 {
                     var item = itemArr[i];
                     var itemNetVo = new ItemNetVo();
                     itemNetVo.id = item.GetField<int>("templateId");
                     itemNetVo.count = item.GetField<int>("count");
                     itemNetVo.days = item.GetField<int>("validDate");
                     items.Add(itemNetVo);
                 }
                 // The obtain popup is queued only on success, and before the callback runs.
                 if (code == 0)
                 {
                     var list = ItemNetVo.ToCommonObtainVo(items);
                     WindowPriorityMessageQueue.SendItemObtainMessage(list);
                 }
                 if (cb != null)
                 {
                     cb(code == 0, items);
                 }
                 UpdateTreasureNotify(TheTreasureSeat);
                 return true;
             });
    }
    #endregion

    public void Init()
    {
        InitNet();

        // Maps each treasure window type to its prefab path so TheGameObjects can resolve them.
        TheGameObjects.Set(GameObjectCollection.Hash(
            typeof(UITreasurePreViewWindow), "Assets/RawResources/ResUIPrefabs/Treasure/TreasurePreviewWindow",
            typeof(UITreasureRaceGotWindow), "Assets/RawResources/ResUIPrefabs/Treasure/TreasureRaceGotWindow",
            typeof(UITreasureGotPathWindow), "Assets/RawResources/ResUIPrefabs/Treasure/TreasureGotPathWindow",
            typeof(UITreasureHelpWindow), "Assets/RawResources/ResUIPrefabs/Treasure/TreasureHelpWindow"
        ));
    }

    public void Release()
    {
        ReleaseNet();
        // Dropping the cache forces GetLeftTimeCost to re-read and re-sort the cost table on its
        // next call.
        activeCfgCaches = null;
        TheGameObjects.Clear();
        Adding = false;
    }

    /// <summary>
    /// 更新作为一个打开特权等栏目的入口，而不是直接创建入口
    /// </summary>
    /// <param name="parent"></param>
    public void UpdateTreasDock(UnityEngine.Transform parent)
    {
        // Reconfigures an entrance already placed under parent, such as one created by AddDock,
        // which adds the UITreasureEntrance component this lookup needs.
        var entrance = parent.GetComponentInChildren<UITreasureEntrance>();
        if (entrance != null)
        {
            var redPointTrans = entrance.transform.Find("RootTween/Sprite/SpriteRedPoint");
            // The red point shows until the TreasurePassive tip steps are all done; PlayTips marks
            // them done.
            redPointTrans.gameObject.SetActive(!Singleton<TipManager>.Instance.IsAllStepDone(FocusId.TreasurePassive));
            entrance.transform.localPosition = new UnityEngine.Vector3(15, 0, 0);
            // Visibility follows the IsOpenChestPush config flag, the same flag that gates
            // notifications.
            entrance.gameObject.SetActive(GlobalConfig.Get<bool>("IsOpenChestPush"));
            var uiBtn = entrance.gameObject.GetComponent<UIMButton>();
            if (uiBtn == null)
            {
                uiBtn = entrance.gameObject.AddComponent<UIMButton>();
            }
            // Clearing first keeps repeated calls from stacking click handlers on the same button.
            uiBtn.onClick.Clear();
            NGUIEvent.AddClick(uiBtn, () =>
            {
                Singleton<SceneManager>.Instance.AutoPush(SceneId.Treasure);
                redPointTrans.gameObject.SetActive(false);
            });
            // Asks for cabinet data so that the seats and notifications refresh when the push
            // arrives.
            ReqTreasureCabinet();
        }
    }

    private bool Adding;
    /// <summary>
    /// 添加入口
    /// </summary>
    /// <param name="parent"></param>
    public void AddDock(UnityEngine.Transform parent)
    {
        if (parent == null)
        {
            return;
        }

        // Set while the prefab loads asynchronously, and cleared at the end of the load callback.
        Adding = true;
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/Treasure/TreasureEntrance",
            (obj, data) =>
            {
                var go = UnityEngine.Object.Instantiate(obj) as UnityEngine.GameObject;
                // The added UITreasureEntrance is what UpdateTreasDock later searches for under
                // the parent.
                go.AddComponent<UITreasureEntrance>();
                ReqTreasureCabinet();
                GameObjectTools.SetParentNode(go.gameObject, parent);
                GameObjectTools.Identity(go.gameObject);
                var redPointTrans = go.transform.Find("RootTween/Sprite/SpriteRedPoint");
                redPointTrans.gameObject.SetActive(!Singleton<TipManager>.Instance.IsAllStepDone(FocusId.TreasurePassive));
                go.transform.localPosition = new UnityEngine.Vector3(15, 0, 0);

                // Unlike UpdateTreasDock, this uses UIButton, does not clear existing handlers and
                // does not apply the IsOpenChestPush visibility flag.
                UIButton uiBtn = go.gameObject.GetComponent<UIButton>();
                if (uiBtn == null)
                {
                    uiBtn = go.gameObject.AddComponent<UIButton>();
                }
                NGUIEvent.AddClick(uiBtn, () =>
                {
                    Singleton<SceneManager>.Instance.AutoPush(SceneId.Treasure);
                    redPointTrans.gameObject.SetActive(false);
                });

            Adding = false;
            
            }, null,
            false, false);
    }

    public void GetLeftTimeCost(int sec, out int valueType, out int valueCount)
    {
        if (activeCfgCaches == null)
        {
            activeCfgCaches = TableReader.GetInfos<TreasureActiveCfgVo>();
            // Sorting by timeSec descending means the first row whose timeSec is at most sec is
            // the largest threshold that sec reaches.
            activeCfgCaches.Sort((lhs, rhs) => rhs.timeSec - lhs.timeSec);
        }
        for (int i = 0, imax = activeCfgCaches.Count; i < imax; i++)
        {
            var item = activeCfgCaches[i];
            // Example: with thresholds 3600, 1800 and 600, sec 2000 returns the 1800 row, while
            // sec 100 matches none and falls through.
            if (sec >= item.timeSec)
            {
                valueType = item.item_id;
                valueCount = item.value;
                return;
            }
        }
        // With no matching row, the first row (the largest timeSec) is used; an empty table makes
        // this index throw.
        var lastItem = activeCfgCaches[0];
        valueType = lastItem.item_id;
        valueCount = lastItem.value;
    }

    public TreasureSeatNetVo GetTreasureByIndex(int index)
    {
        // Matches on the 1-based seatIndex stored in each seat, not on the array slot.
        return TheTreasureSeat.Find(lhs => lhs.seatIndex == index);
    }

    public void PlayTips()
    {
        List<DriverLicenseDialogData> dialogList = new List<DriverLicenseDialogData>();

        dialogList.Add(new DriverLicenseDialogData(string.Empty, Singleton<UIText>.Instance.GetTextValue("恭喜你获得一个秘宝，快去看看里面有什么惊喜。")));
        dialogList.Add(new DriverLicenseDialogData(string.Empty, Singleton<UIText>.Instance.GetTextValue("点击秘宝图标开始激活，激活完成后就可以领取奖励了。")));
        dialogList.Add(new DriverLicenseDialogData(string.Empty, Singleton<UIText>.Instance.GetTextValue("点击空位图标可以查看秘宝获取途径。")));
        dialogList.Add(new DriverLicenseDialogData(string.Empty, Singleton<UIText>.Instance.GetTextValue("如果还有不懂的问题，可以查看弹窗内的帮助说明。")));
        CommonDialogSeq<DriverLicenseDialog>.PlayDriverLicene(dialogList);

        // Marks the TreasurePassive tip done, which hides the red point the next time an entrance
        // is set up.
        Singleton<TipManager>.Instance.SendDone(FocusId.TreasurePassive, 30);
    }

    private static string GetTreasureNotifyId(TreasureSeatNetVo vo)
    {
        const int NOTIFY_TYPE_TREASURE = 1;
        // Prefix 1 followed by the seat index padded to three digits: seat 2 gives "1002"; the
        // same id is used both to add and to remove that seat's notification.
        return string.Format("{0:D}{1:D3}", NOTIFY_TYPE_TREASURE, vo.seatIndex);
    }

    private static bool CanTreasureNotify(TreasureSeatNetVo vo)
    {
        var closeTimeText = GlobalConfig.Get<string>("ChestPushCloseTime");
        var closeDurationText = GlobalConfig.Get<string>("ChestPushCloseDuration");
        int openTime = 0;
        // An unparsable value counts as 0.
        if (!int.TryParse(closeTimeText, out openTime)) { openTime = 0; }
        int closeDuration = 0;
        if (!int.TryParse(closeDurationText, out closeDuration)) { closeDuration = 0; }
        // When neither setting parses to a positive value, the quiet window is off and
        // notifications depend only on IsOpenChestPush.
        if (openTime <= 0 && closeDuration <= 0) { return GlobalConfig.Get<bool>("IsOpenChestPush"); }

        int leftTime = vo.leftTime;
        // Adding the seconds since local midnight turns the remaining time into the time of day
        // the box finishes; values past a day wrap with the modulo below.
        leftTime += (int)(Singleton<GlobalManager>.Instance.ServerUtcTime.ToLocalTime().TimeOfDay.TotalSeconds);

        // closeDuration now holds the time of day the window ends. Example: a close time of 79200
        // with a duration of 36000 ends at 115200 % 86400 = 28800, which is less than 79200, so
        // the first branch applies: a finish at 82800 is refused and one at 43200 is allowed.
        closeDuration = (openTime + closeDuration) % 86400;
        openTime %= 86400;
        leftTime %= 86400;
        // A notification is allowed only when the finish time is at or before the close time, or
        // at or after the end of the window. When the window crosses midnight, both must hold.
        return GlobalConfig.Get<bool>("IsOpenChestPush") && (closeDuration < openTime
            ? (leftTime <= openTime && leftTime >= closeDuration)
            : (leftTime <= openTime || leftTime >= closeDuration));
    }

    public string ExportTreasureNotifyContent(TreasureSeatNetVo vo)
    {
        if (vo == null)
        {
            return string.Empty;
        }

        // Extra data carried in the payload under DataAmbush; each value is converted to a string
        // before it is added.
        var inData = new SimpleJSON.JSONClass();
        var data = PlayerData.Data;
        inData.Add("playerId", data.PlayerId.ToString());
        inData.Add("level", data.Level.ToString());
        inData.Add("vi", data.VipLevel.ToString());
        inData.Add("itemId", vo.treasureId.ToString());

        //额外添加一些关于贵族和排位赛分段的数据
        inData.Add("noble", data.SvipGrade + "-" + data.Sviplevel);
        inData.Add("qualify", MatchRaceData.Data.CurrentSeasonPhase);
        // Joins the box id and the value from Utils.GetCurrentData, truncated to int, with "|".
        inData.Add("id", vo.treasureId.ToString() + "|" + (int)Utils.GetCurrentData());

        var notifyId = GetTreasureNotifyId(vo);
        var secStr = vo.leftTime.ToString();
        var str = GlobalConfig.Get<string>("ChestPushMessage");
        var txt = string.Empty;
        // If the box has no template info, the text stays empty.
        if(vo.BoxInfo != null)
        {
            txt = string.Format(str, vo.BoxInfo.m_itemName);
        }
        var json = new SimpleJSON.JSONClass();
        json.Add("Title", string.Empty);
        json.Add("Text", txt);
        json.Add("Code", notifyId);
        json.Add("Number", "1");
        // The remaining seconds become the notification's delay, and Code lets
        // UpdateTreasureNotify remove it later by seat.
        json.Add("Time", secStr);
        json.Add("CycleContent", "everyEra");
        json.Add("PushType", "delay");
        json.Add("Weekday", "0");
        json.Add("DataAmbush", inData);
        return json.ToString();
    }

    public void UpdateTreasureNotify(TreasureSeatNetVo[] treasures)
    {
        if (treasures == null || treasures.Length <= 0)
        {
            return;
        }

        for (int i=0,imax=treasures.Length; i<imax; i++)
        {
            var treasure = treasures[i];
            if(treasure == null)
            {
                continue;
            }

            // Checked for every non-null seat, including empty ones, though only active seats with
            // a box use the result.
            var canNotify = CanTreasureNotify(treasure);
            // Only a seat with a box in state 1 inside the allowed window is scheduled; every
            // other seat has its notification removed by id, so a seat that was opened or emptied
            // drops its pending push.
            if (treasure.treasureId != 0 && treasure.treasureState == 1 && canNotify)
            {
                var json = ExportTreasureNotifyContent(treasure);
                bellera.LocalPush.getInstance().addNotification(json);
            }
            else
            {
                var notifyId = GetTreasureNotifyId(treasure);
                bellera.LocalPush.getInstance().removeNotification(notifyId);
            }
        }
    }
}
