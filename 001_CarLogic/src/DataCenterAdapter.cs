/*
 * Turns analytics calls into numbered events and hands them to DataCenterSender; among its public
 * instance methods only OnEvent, OnLevelUp and Clear have bodies. All bookkeeping is static and
 * shared by every instance: the once-only events already sent, a level-to-event table, and groups
 * whose members share a "key" id. OnEvent drops repeats of once-only events through IsFirstSend,
 * tags group members with the id from GetGroupId, then sends the enum's number and name. Clear
 * empties the sent set so once-only events can fire again.
 */
using System.Collections.Generic;
using System.Linq;

public class DataCenterAdapter : IDataAnalysis
{
    /// <summary>
    /// This set is filled only by IsFirstSend and emptied only by Clear.
    /// </summary>
    static readonly HashSet<AmbushEvent> hasSendEvents;
    /// <summary>
    /// Levels not listed here fall through to the computed id in OnLevelUp.
    /// </summary>
    static readonly Dictionary<int, AmbushLevelUpEvent> lvToEvents;

    public DataCenterAdapter()
    {
    }

    public void OnInit()
    {
    }

    /// <summary>
    /// These events are reported at most once until Clear. Contains scans this list on every
    /// OnEvent call, and a repeated entry such as ClickStartGame changes nothing.
    /// </summary>
    readonly static List<AmbushEvent> onceEvents;
    /// <summary>
    /// Only PrintTap reads this set, and while it stays empty PrintTap lists every AmbushEvent.
    /// </summary>
    static HashSet<AmbushEvent> tapEvent;
    /// <summary>
    /// Holds the current shared id per group, keyed by the group's key event; a group has no entry
    /// until one of its members first arrives.
    /// </summary>
    static readonly Dictionary<AmbushEvent, int> grounpIds;
    /// <summary>
    /// Maps each key event to its member list. Lookups match members only, and the key events
    /// themselves are not in their own lists.
    /// </summary>
    static readonly Dictionary<AmbushEvent, List<AmbushEvent>> groupEvents;
    /// <summary>
    /// Returns the shared id of the group containing id, or -1 if it is in no group. A new id is
    /// taken from Utils.GetCurrentData() when the first member of the group arrives, when the group
    /// has none yet, or when its stored id is zero or below. Later members reuse it, so one
    /// popup-share-close sequence carries the same "key".
    /// </summary>
    int GetGroupId(AmbushEvent id)
    {
        var keys = new List<AmbushEvent>(groupEvents.Keys);
        // Groups are scanned in key order, and the first list containing id wins.
        for (int i = 0, imax = keys.Count; i < imax; i++)
        {
            var key = keys[i];
            var group = groupEvents[key];
            if (group.Contains(id))
            {
                // Example: popCarGet is the first member of its list, so its arrival stores a
                // fresh id, say 1234, under popShareCarGet. A later shareFromCarGet or closeCarGet
                // finds 1234 stored and above zero and returns it unchanged. If the cast value is
                // zero or below, the next member replaces it.
                if (key == id || group[0] == id || !grounpIds.ContainsKey(key) || grounpIds[key] <= 0)
                {
                    grounpIds[key] = (int)Utils.GetCurrentData();
                }

                return grounpIds[key];
            }
        }
        // A result of -1 marks an event in no group, and OnEvent adds no "key" for it.
        return -1;
    }

    /// <summary>
    /// Checks and records in one step: the first call for an event returns true, and later calls
    /// return false until Clear.
    /// </summary>
    static bool IsFirstSend(AmbushEvent eventName)
    {
        if (hasSendEvents.Contains(eventName))
        {
            return false;
        }

        hasSendEvents.Add(eventName);
        return true;
    }

    public void SetPlayerSignIn(string serverName, PlayerData player)
    {
    }

    public void SetPlayerInfo(PlayerData player)
    {
    }

    /// <summary>
    /// Runs once before the class is first used, so every static table exists before DataAmbush
    /// builds its adapter.
    /// </summary>
    static DataCenterAdapter()
    {
        hasSendEvents = new HashSet<AmbushEvent>();
        lvToEvents = new Dictionary<int, AmbushLevelUpEvent>
                     {
                         {5, AmbushLevelUpEvent.Lv5},
                         {6, AmbushLevelUpEvent.Lv6},
                         {7, AmbushLevelUpEvent.Lv7},
                         {8, AmbushLevelUpEvent.Lv8},
                         {9, AmbushLevelUpEvent.Lv9},
                         {10, AmbushLevelUpEvent.Lv10},
                         {11, AmbushLevelUpEvent.Lv11},
                         {12, AmbushLevelUpEvent.Lv12},
                         {13, AmbushLevelUpEvent.Lv13},
                         {14, AmbushLevelUpEvent.Lv14},
                         {15, AmbushLevelUpEvent.Lv15},
                         {16, AmbushLevelUpEvent.Lv16},
                         {17, AmbushLevelUpEvent.Lv17},
                         {18, AmbushLevelUpEvent.Lv18},
                         {19, AmbushLevelUpEvent.Lv19},
                         {20, AmbushLevelUpEvent.Lv20},
                         {25, AmbushLevelUpEvent.Lv25},
                         {26, AmbushLevelUpEvent.Lv26},
                         {30, AmbushLevelUpEvent.Lv30},
                         {35, AmbushLevelUpEvent.Lv35},
                         {40, AmbushLevelUpEvent.Lv40},
                         {45, AmbushLevelUpEvent.Lv45},
                         {50, AmbushLevelUpEvent.Lv50},
                         {55, AmbushLevelUpEvent.Lv55},
                         {60, AmbushLevelUpEvent.Lv60},
                     };
        // Entries are sorted into regions by flow; order does not matter because only membership
        // is checked.
        onceEvents = new List<AmbushEvent> //UpdateReq来源
        {
            #region UpdateReq

            AmbushEvent.CheckUpdateReq,
            AmbushEvent.CheckUpdateResp,
            AmbushEvent.ClickCancelDownload,
            AmbushEvent.FinishDownloadAsset,
            AmbushEvent.ClientDownForm,
            AmbushEvent.ClientDownFormSuccess,
            AmbushEvent.FormUnzipSuccess,
            AmbushEvent.FormLoadSuccess,
            AmbushEvent.BeginUnzipAsset,
            AmbushEvent.FinishInitial,
            #endregion UpdateReq

            #region SignUpTime

            AmbushEvent.EnterSdkLoginScene,
            AmbushEvent.ClickStart,
            AmbushEvent.SdkLoginOk,

            AmbushEvent.EnterServerChooseScene,

            AmbushEvent.SelectCharaSendCreate,
            AmbushEvent.SelectCharaCreateSuccess,
            #endregion SignUpTime

            #region NumberTryDriving
            //#插叙指引
            AmbushEvent.TrialStart,
            AmbushEvent.TrialTurnTips,
            AmbushEvent.TrialTurnRight,
            AmbushEvent.TrialTurnLeft,
            //#漂移指引
            AmbushEvent.TrailDriftShow,
            AmbushEvent.TrialDriftTips,
            AmbushEvent.TrialDriftA,
            AmbushEvent.TrialDriftB,
            //#氮气指引
            AmbushEvent.TrialProfTips,
            AmbushEvent.TrialProfUse,
            AmbushEvent.TrailEnd,
            AmbushEvent.GetDLicense,
            AmbushEvent.EnterMain,
            #endregion NumberTryDriving

            #region NumberStoryMode

            AmbushEvent.GetTrailReward,
            AmbushEvent.GetECar,
            AmbushEvent.PveGuide,
            AmbushEvent.EnterPve,
            AmbushEvent.StartPVE1_1,
            AmbushEvent.CompletePve1_1,
            AmbushEvent.StartPVE1_2,
            AmbushEvent.CompletePve1_2,
            AmbushEvent.StartPVE1_3,
            AmbushEvent.CompletePve1_3,
            AmbushEvent.StoryGoldBoxStart,
            //玩家完成金箱关卡
            AmbushEvent.ModifyEnterGarage,
            AmbushEvent.ModifySelectPart,
            AmbushEvent.ModifySelectGold,
            AmbushEvent.ModifyClick,
            AmbushEvent.GetModifyMission,
            AmbushEvent.JumpFromMission1_4,
            AmbushEvent.GoBackPve,
            AmbushEvent.DiamonBox,
            AmbushEvent.StoryDiamondBoxEnd,
            //玩家完成钻石关卡
            AmbushEvent.SecondStart1_5,
            AmbushEvent.SecondComplete1_5,
            AmbushEvent.FirstPay,
            AmbushEvent.GetPVEMission1_5,
            AmbushEvent.GiftsGuide,
            AmbushEvent.GetGifts,
            AmbushEvent.FirstComplete2_2,
            AmbushEvent.GetModifyReward,
            #endregion NumberStoryMode

            #region NumberPvpMode

            AmbushEvent.PvpGuide,
            AmbushEvent.ClickEnterPvp,
            AmbushEvent.ClickDailyMission,
            AmbushEvent.StarWilling,
            #endregion NumberPvpMode

            #region FirstTimeTrigger

            AmbushEvent.overFirstFR,
            AmbushEvent.overFristFG,
            AmbushEvent.VipLv4,
            AmbushEvent.VipLv8,
            #endregion FirstTimeTrigger

           #region ShowImageCompletenessInvalidThenRemoveNodes

            AmbushEvent.ClickCreateRoom,
            AmbushEvent.ClickChooseMap,
            AmbushEvent.ClickStartGame, 

            AmbushEvent.ClickReceive,
            AmbushEvent.SignAppear,
            AmbushEvent.CloseSignPage,
            AmbushEvent.GetSignReward,
            AmbushEvent.ClickStartGame,
            AmbushEvent.ClickInterfaceStartGame,
            AmbushEvent.ClickPVE1_1,
            AmbushEvent.PlotContent1_1,
            AmbushEvent.ClickPVE1_2,
            AmbushEvent.PlotContent1_2,
            AmbushEvent.PropGuide,
            AmbushEvent.ClickPVE1_3,
            AmbushEvent.ModificationTips,
            AmbushEvent.ClickTaskAfterModification,
            AmbushEvent.ClickPVE1_4,
            AmbushEvent.LotteryGuide,
            AmbushEvent.ClickLottery,
            AmbushEvent.ClickPurchase,
            #endregion ShowImageCompletenessInvalidThenRemoveNodes
            
            //GetLoginServer
            AmbushEvent.GG_GetLoginServerFromServer,
            AmbushEvent.GG_GetLogingServerFromConfig,
            AmbushEvent.GG_GetLoginServerSuccess,
            AmbushEvent.GG_GetLoginServerFail,
            AmbushEvent.GG_ShowServerListView,
            AmbushEvent.GG_CloseServerListView,
            AmbushEvent.GG_SelectServer,
            AmbushEvent.GG_setLogingServer,
            AmbushEvent.startQueue,
            AmbushEvent.cancelQueue,
        };
        tapEvent = new HashSet<AmbushEvent>();
        grounpIds = new Dictionary<AmbushEvent, int>();
        // Both groups follow one shape, a popup, a share, a share success and a close, keyed by
        // their popShare event.
        groupEvents = new Dictionary<AmbushEvent, List<AmbushEvent>>
            {
                {
                    AmbushEvent.popShareCarGet,
                    new List<AmbushEvent>
                        {
                            AmbushEvent.popCarGet,
                            AmbushEvent.shareFromCarGet,
                            AmbushEvent.shareFromCarGetSuccess,
                            AmbushEvent.closeCarGet
                        }
                }
                ,
                {
                    AmbushEvent.popShareClassGet,
                    new List<AmbushEvent>
                        {
                            AmbushEvent.popClassGet,
                            AmbushEvent.shareFromClassGet,
                            AmbushEvent.shareFromClassGetSuccess,
                            AmbushEvent.closeClassGet,
                        }
                }
            };
    }

    public void OnLevelUp(int playerId, int playerLv)
    {
        // Listed levels send their table entry's number and name; for example, level 12 sends
        // (int)AmbushLevelUpEvent.Lv12 named "Lv12".
        if (lvToEvents.ContainsKey(playerLv))
        {
            var eventId = (int)lvToEvents[playerLv];
            var eventName = lvToEvents[playerLv].ToString();
            OnIntEvent(eventId, eventName, Utils.ToDict(new object[] { "playerId", playerId }));
        }
        else if (playerLv > 60 && playerLv % 5 == 0)
        {
            // Above 60 only multiples of 5 are sent, with an id built from the digit count. Level
            // 65 has 2 digits, so 600 * 10^2 = 60000 and the id is 60065, while level 100 gives
            // 600000 + 100 = 600100. Levels such as 61 send nothing.
            var eventId = 600 * (int)System.Math.Pow(10, playerLv.ToString().Length);

            // All computed level-ups share this literal name, so only the id tells them apart.
            var eventName = "playerLv % 5 == 0";
            OnIntEvent(eventId + playerLv, eventName,
                       Utils.ToDict(new object[] { "playerId", playerId }));
        }
    }


    public void StartLevel(string levelName)
    {
    }

    public void FailLevel(string levelName, string reason)
    {
    }

    public void FinishLevel(string levelName)
    {
    }

    public void OnEvent(AmbushEvent eventName, Dictionary<string, string> dataDic = null)
    {
        // The short-circuit means IsFirstSend runs, and records, only for once-only events, and a
        // repeat of one is dropped without any call.
        if (!onceEvents.Contains(eventName) || IsFirstSend(eventName))
        {
            var group = GetGroupId(eventName);
            if (group > 0)
            {
                // A group member gets the shared id under "key", in a new dictionary if none was
                // passed and otherwise in the caller's.
                dataDic = dataDic ?? new Dictionary<string, string>();
                dataDic["key"] = group.ToString();
            }

            // The enum's integer value becomes the event id and its identifier becomes the event
            // name.
            OnIntEvent((int)eventName, eventName.ToString(), dataDic);
        }
    }

    void OnIntEvent(int eventId, string eventName, Dictionary<string, string> dataDic = null)
    {
        // OnEvent and OnLevelUp both end here.
        DataCenterSender.Instance.SendToServer(eventId, eventName, dataDic);
    }

    public void Pay(string orderId, double cash, string itemName, int itemNumber, double diamondPrice,
                    string currencyType, string paymentType)
    {
    }

    public void PaySuccess(string orderNum, string orderId, string isMonthCard, string amounts)
    {
    }

    public void PayFailed(string orderId, string reason)
    {
    }

    public void Buy(string itemName, int itemNumber, double diamondPrice)
    {
    }

    public void Use(string itemName, int itemNumber)
    {
    }

    public void Bonus(double amount, string bonusSource)
    {
    }

    public void OnAppQuit()
    {
    }

    public void Clear()
    {
        // Group ids in grounpIds survive this, so a group keeps its stored id until a first member
        // arrives again.
        hasSendEvents.Clear();
    }

    /// <summary>
    /// Logs at error level every AmbushEvent name not in tapEvent, joined by commas with a trailing
    /// one.
    /// </summary>
    public static void PrintTap()
    {
        var t = typeof(AmbushEvent);
        var names = System.Enum.GetNames(t);
        var list = new List<AmbushEvent>();
        for (int i = 0, imax = names.Length; i < imax; i++)
        {
            var d = (AmbushEvent)System.Enum.Parse(t, names[i]);
            if (!tapEvent.Contains(d))
            {
                list.Add(d);
            }
        }

        var str = string.Empty;
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            str += list[i] + ",";
        }
        D.LogError(str);
    }
}
