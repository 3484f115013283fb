/*
 * Holds the client-side state for the ranked season race and a few related race screens, and wraps
 * their server requests. Construction calls Init, which binds StartRace and
 * OnReqSeasonRoomGameStart as the single start-game and room callbacks on the ChampionRaceAction
 * singleton. Matching flows through ReqSeasonMatch, then OnSceneChangeEvent, which shows the
 * waiting pin on scene changes, then OnReqSeasonRoomGameStart and StartRace. Either
 * ReqSeasonMatchCancel or CancelWaitingPin ends matching. The instance held by GlobalData, reached
 * through Data, is the one StartRace clears. The remaining members build reward, week-gold and
 * relay texts and docks on top of the same global player data.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using CarLogic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Only the instance stored in GlobalData.MathData is cleared by StartRace. A newly built instance
/// rebinds the ChampionRaceAction callbacks to itself, because Init assigns them with "=" and
/// replaces the earlier ones.
/// </summary>
public class MatchRaceData
{
    #region 巅峰赛数据
    //排行条数
    public const int c_SeasonRecordPageCount = 10;
    public const int c_SeasonRankPageCount = 7;


    //响应事件
    private System.Action OnWaitingTimeOvertListener;
    /// <summary>
    /// Invoked by OnReqSeasonRoomGameStart only when the current parent scene is the season room.
    /// It is filled through AddRoomUpdateListener, which also receives the callback passed to
    /// ReqSeasonMatchCancel.
    /// </summary>
    private System.Action OnRoomUpdateListener;

    /// <summary>
    /// 匹配时间网络请求,30m服务器就会取消匹配，默认在这个配置中改比配置的服务器相应时间。
    /// </summary>
    public const int c_WaitingMatchGameTime = 30 * 60;
    /// <summary>
    /// 匹配开始倒数
    /// </summary>
    public const int c_WaitingStartGameTime = 15;


    public List<string> TaskDesc = new List<string>();
    public List<string> TaskProgres = new List<string>();
    public List<ObtainItemData> ItemList = new List<ObtainItemData>();

    /// <summary>
    /// Every request, cancel and clear path in this class resets this to 0.
    /// </summary>
    public int hasWaitingMatchGameTime = 0;
    //返回的巅峰赛结果
    public int MatchSeasonResultCode = 1;

    public int SeasonRank;
    public int BeginTime;
    public int EndTime;
    public int BeginDayTime;
    public int EndDayTime;
    public int SeasonTaskState;

    public bool IsNewSeason;
    public int season;
	public SeasonRankInfo LastSeasonRank = null;

    public int beforeScore;
    public int beforeRank;
    public int score;
    public int rank;
    public bool IsRankUp;
    public bool IsRankDown;

    /// <summary>
    /// Read by OnSceneChangeEvent to decide whether the waiting pin should follow scene changes.
    /// The cancel, clear and room-start paths reset it to false.
    /// </summary>
    public bool IsSeasonRaceMatching = false;
    public ChampionSeasonRecordItem[] SeasonRecordData;
    public ChampionSeasonRewardItem[] SeasonRewardData;
    public static string c_FormatWaitingMayBeTime { get { return Singleton<UIText>.Instance.GetTextValue("UIChampionQualifyingWaiting_MayBeTime"); } }
    public static string c_FormatWaitingCurrentime { get { return Singleton<UIText>.Instance.GetTextValue("UIChampionQualifyingWaiting_CurrentTime"); } }
    public static string c_FormatIntegralDes { get { return Singleton<UIText>.Instance.GetTextValue("UISeasonRace_IntegralDes"); } }

    public static string c_SeasonNotOpen { get { return Singleton<UIText>.Instance.GetTextValue("UIChampionQualifyingRace_SeasonMatchNotOpen"); } }

    #region 巅峰赛 UI
    public ChampionSeasonRankData SeasonRankData = new ChampionSeasonRankData();
    public ChampionSeasonRoomData QualifyingRoomData = new ChampionSeasonRoomData();
    /// <summary>
    /// Waiting-pin instance created from the ChampionQualifyingWaiting prefab and kept across scene
    /// loads. It is null until an async load completes, and null again after any cancel or clear
    /// path destroys it.
    /// </summary>
    UISeasonRaceWaiting rootWaiting;
    #endregion

    #region 巅峰赛 匹配
    
    //Show Match Particle
    private bool isMatchParticle = false;
    /// <summary>
    /// Destroyed and nulled by ClearSeason.
    /// </summary>
    private GameObject eftMatchDone;
    #endregion

    #endregion

    public MatchRaceData()
    {
        Init();
    }

    #region 巅峰赛 
    /// <summary>
    /// Plain assignment, so each call replaces whatever callbacks were bound before instead of
    /// adding to them.
    /// </summary>
    public void InitSeason()
    {
        ChampionRaceAction.Instance.OnReqSeasonRoomGameStart = StartRace;
        ChampionRaceAction.Instance.OnReqSeasonRoom = OnReqSeasonRoomGameStart;
    }

    /// <summary>
    /// Resets matching state and destroys both the match-done effect and the waiting pin. The
    /// scene-change subscription is left alone here. StartRace removes it separately after calling
    /// this.
    /// </summary>
    public void ClearSeason()
    {
        IsSeasonRaceMatching = false;
        hasWaitingMatchGameTime = 0;
        
        if (eftMatchDone != null)
        {
            UnityEngine.Object.Destroy(eftMatchDone.gameObject);
        }
        eftMatchDone = null;
        if (rootWaiting != null)
        {
            UnityEngine.Object.Destroy(rootWaiting.gameObject);
        }
        rootWaiting = null;
    }
    /// <summary>
    /// Each of these Req methods stores its callback in one slot on ChampionRaceAction and then
    /// sends. A second request made before the reply replaces the first callback.
    /// </summary>
    public void ReqSeasonMainInfo(System.Action callback)
    {
        ChampionRaceAction.Instance.OnReqSeasonMainInfo = callback;
        ChampionRaceSend.RequestSeasonMainInfo();
    }
    public void ReqSeasonMatch(System.Action callback)
    {
        ChampionRaceAction.Instance.OnReqSeasonMatch = callback;
        hasWaitingMatchGameTime = 0;
        ChampionRaceSend.RequestSeasonMatch();
        // Removing before adding keeps at most one subscription, even when matching is requested
        // repeatedly.
        SceneManager.OnChange -= OnSceneChangeEvent;
        SceneManager.OnChange += OnSceneChangeEvent;
    }
    /// <summary>
    /// The optional callback is kept as a room-update listener. Adding null is harmless because
    /// delegate combine ignores it.
    /// </summary>
    public void ReqSeasonMatchCancel(System.Action callback = null)
    {
        hasWaitingMatchGameTime = 0;
        IsSeasonRaceMatching = false;
        AddRoomUpdateListener(callback);
        SceneManager.OnChange -= OnSceneChangeEvent;
        ChampionRaceSend.RequestCancelSeasonMatch();

        if (rootWaiting != null) 
        {
            UnityEngine.Object.Destroy(rootWaiting.gameObject);
            rootWaiting = null;
        }
    }
    /// <summary>
    /// Runs when the server reports the season room, because InitSeason binds it. It drops any 3D
    /// background views, ends matching and removes the pin. It then either notifies room listeners,
    /// if the player is already in the season room, or plays the match-done effect and pushes the
    /// season room.
    /// </summary>
    void OnReqSeasonRoomGameStart()
    {
        //3d退出
        UI3DBgMainViewCtrl.Exit3DViewUnusual();
        UI3DBgSubViewCtrl.Exit3DViewUnusual();

        hasWaitingMatchGameTime = 0;
        IsSeasonRaceMatching = false;
        if (rootWaiting != null)
        {
            UnityEngine.Object.Destroy(rootWaiting.gameObject);
            rootWaiting = null;
        }
        // Uses the parent scene, so a sub-view opened over the season room still counts as being
        // in the room.
        SceneGame curScene = Singleton<SceneManager>.Instance.CurrentScene.ParentScene;
        if (curScene.Id == SceneId.SeasonRoom && OnRoomUpdateListener != null)
        {
            OnRoomUpdateListener();
        }
        else if (curScene.Id != SceneId.SeasonRoom && curScene.Id != SceneId.CommonRace && !isMatchParticle) 
        {
            isMatchParticle = true;
            Singleton<SoundUtily>.Instance.PlaySeasonMatchSuccess();
            // Popups stay locked for the 2 s effect and are unlocked by the same key in the
            // completion callback.
            UtilsEx.LockPop(lockMatchSuccess);
            PlayMatchDoneEffect(()=> {
                Singleton<SceneManager>.Instance.AutoPush(SceneId.SeasonRoom, 0,false);
                isMatchParticle=false;
                UtilsEx.UnLockPop(lockMatchSuccess);
            });           
        }
    }

    /// <summary>
    /// Key shared by the LockPop and UnLockPop calls, so they refer to the same lock.
    /// </summary>
    const string lockMatchSuccess = "by dev_one lockMatchSuccess";
    public void ReqQualifyingRecord(int begin, int count, System.Action callback)
    {
        ChampionRaceAction.Instance.OnReqSeasonRecord = callback;
        ChampionRaceSend.RequestSeasonRecord(begin, count);
    }
    public void ReqQualifyingLock()
    {
        ChampionRaceSend.RequestSeasonLock();
    }
    public void RequestSeasonRoomRefresh()
    {
        ChampionRaceSend.RequestSeasonRefresh();
    }
    public void ReqSeasonRank(int begin, int count, System.Action callback)
    {
        ChampionRaceAction.Instance.OnReqSeasonRank = callback;
        ChampionRaceSend.RequestSeasonRank(begin, count);
    }
    public void ReqQualifyingRewardInfo(System.Action callback)
    {
        ChampionRaceAction.Instance.OnReqSeasonReward = callback;
        ChampionRaceSend.RequestSeasonReward();
    }



    /// <summary>
    /// Subscribed only while matching. The "&gt;= SeasonRoom" test depends on the numeric order of
    /// SceneId. Every id at or above SeasonRoom, except CommonRace, keeps the pin alive.
    /// </summary>
    void OnSceneChangeEvent(SceneGame pre, SceneGame next)
    {
        if ((IsSeasonRaceMatching && next.Id >= SceneId.SeasonRoom && next.Id != SceneId.CommonRace))
        { 
            // The load is async, so the visibility check runs inside the callback using the scene
            // captured in next.
            if (rootWaiting == null)
            {
                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Season/ChampionQualifyingWaiting", (GameObject obj, object data) =>
                {
                    GameObject go = GameObject.Instantiate(obj) as GameObject;
                    rootWaiting = go.GetComponent<UISeasonRaceWaiting>();
                    rootWaiting.Visable = true;
                    // DontDestroyOnLoad lets the pin survive later scene loads. Only
                    // OnSceneChangeEvent's SetActive calls and the destroy paths affect it after
                    // that.
                    GameObject.DontDestroyOnLoad(go);
                    SceneGame.GameSceneType type = (next as SceneGame).SceneType;
                    // The pin is visible only over full scenes. It is hidden for other scene
                    // types, such as windows.
                    rootWaiting.gameObject.SetActive(type == SceneGame.GameSceneType.Scene);
                });
            }
            else
            {
                SceneGame.GameSceneType type = (next as SceneGame).SceneType;
                rootWaiting.gameObject.SetActive(type == SceneGame.GameSceneType.Scene);
            }
        }
    }
    /// <summary>
    /// 匹配排队
    /// </summary>
    public void CancelWaitingPin()
    {
        hasWaitingMatchGameTime = 0;
        IsSeasonRaceMatching = false;
        if (rootWaiting != null)
        {
            SceneManager.OnChange -= OnSceneChangeEvent;
            GameObject.Destroy(rootWaiting.gameObject);
            rootWaiting = null;
        }
    }
    /// <summary>
    /// 匹配完成特效
    /// </summary>
    public void PlayMatchDoneEffect(Action callback)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Season/ChampionQualifyingWaiting", (GameObject objIns, object data) =>
        {
            GameObject eftMatchDone = GameObject.Instantiate(objIns) as GameObject;
            UnityEngine.Object.DestroyObject(eftMatchDone, 2f);
            Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
            {
                if (callback != null)
                    callback();
            }, 2f);
        });
    }

    //巅峰赛积分
    public string CurrentSeasonPhase
    {
        get
        {
            int score = PlayerData.Data.integral;
            SeasonRankInfo rankInfo = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(score);
            if (rankInfo == null)
            {
                return "找不到段位积分 = " + score + "的配表项";
            }
            else
            {
                // The description and the steps value are concatenated with no separator.
                return rankInfo.des + rankInfo.steps;
            }
        }
    }

    /// <summary>
    /// 巅峰赛积分
    /// </summary>
    public static string GetSeasonIntegralSpriteName(int integral)
    {
        SeasonRankInfo rankInfo = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(integral);
        return MatchRaceData.GetSeasonIntegralSpriteName(rankInfo);
    }

    public static string GetSeasonIntegralSpriteName(SeasonRankInfo info)
    {
        // A null info falls back to grade 0. With a row of grade 3 the result is the prefix
        // followed by "3", and with null it ends in "0".
        int spriteId = 0;
        if (info != null)
        {
            spriteId = info.grade;
        }

        return "ChampionScene_paiweisaiico_Background_Normal" + spriteId;
    }
    //巅峰赛评级
    public static string GetGradeName(int grade)
    {
        // Passes the argument straight to the same lookup used for integral values and returns its
        // des.
        SeasonRankInfo info = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(grade);
        return info.des;
    }

    public static void PopToSeasonMain()
    {
        // Replaces the whole scene stack with these three ids, in this order.
        Singleton<SceneManager>.Instance.SetScenes(new SceneId[]{
					SceneId.Main,
					SceneId.ChampionRace,
					SceneId.Season
				});
    }
    #endregion

    public void AddRoomUpdateListener(System.Action callback)
    {
        // Removing before adding prevents the same callback from being registered twice.
        OnRoomUpdateListener -= callback;
        OnRoomUpdateListener += callback;
    }
    public void RemoveRoomUpdateListener(System.Action callback)
    {
        OnRoomUpdateListener -= callback;
    }
    public void AddWaitingTimeOverListener(System.Action callback)
    {
        // These go straight onto ChampionRaceAction.OnReqSeasonCancel, again removing before
        // adding so repeated calls do not duplicate the handler.
        ChampionRaceAction.Instance.OnReqSeasonCancel -= callback;
        ChampionRaceAction.Instance.OnReqSeasonCancel += callback;
    }
    public void RemoveWaitingTimeOverListener(System.Action callback)
    {
        ChampionRaceAction.Instance.OnReqSeasonCancel -= callback;
    }
    
    /// <summary>
    /// True when the room holds 6 or more players. An empty list gives false.
    /// </summary>
    public bool CanStartRace()
    {
        //可以开始对局的人数
        return QualifyingRoomData.playerList.Length >= 6;
    }

    /// <summary>
    /// Used by GetStringTime to split a count of seconds.
    /// </summary>
    const int SecondOfMin = 60;
    const int SecondOfHour = 3600;
    const int SecondOfDay = 86400;

    public bool CanSeasonMatch()
    {      
		return true;
    }

    /// <summary>
    /// Bound as the start-game callback in InitSeason. It fills the shared RoomHallVo and seat list
    /// from QualifyingRoomData, clears matching state and replaces the current scene with the race.
    /// </summary>
    public void StartRace()
    {
        SceneGame curScene = Singleton<SceneManager>.Instance.CurrentScene;
        // Guards against a repeated start while the race scene is already current.
        if (curScene.Id == SceneId.CommonRace)
            return;

        ChampionSeasonRoomData data = QualifyingRoomData;
        RoomHallVo room = Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo;
        // map.mapLap is read without a null check, so mapId must exist in MapConfig.
        var map = Singleton<MapConfig>.Instance.GetMap((int)data.mapId);
        // The season race is set up as a single-player speed room in qualifying mode. The other
        // racers come only from the seat list below.
        room.playerNum = 1;
        room.roomMode = RoomMode.Single;
        room.gameMode = GameMode.Speed;
        room.raceMode = RaceMode.QualifyingRace;
        room.mapId = (int)data.mapId;
        room.mapLap = map.mapLap;

        List<RoomMember> roomMember = Singleton<GlobalData>.Instance.RoomDataTmp.seatDatas;
        PlayerData player = Singleton<GlobalData>.Instance.PlayerInfo;

        // The seat list is shared global data, so it is emptied before being refilled with this
        // room's players.
        roomMember.Clear();

        for (int i = 0, len = data.playerList.Length; i < len; i++)
            roomMember.Add(data.playerList[i]);

        // Clears the globally held instance, not necessarily this.
        Singleton<GlobalData>.Instance.MathData.ClearSeason();
        SceneManager.OnChange -= this.OnSceneChangeEvent;
        FriendRecently.SaveRecentlyPlayer(roomMember);

        curScene = Singleton<SceneManager>.Instance.CurrentScene;
        // When the current view sits over the season room, scenes are popped until the room itself
        // is on top. The ReplaceScene below then swaps the room, not a sub-view, for the race.
        if (curScene.ParentSceneId == SceneId.SeasonRoom)
        {
            while (curScene.Id != SceneId.SeasonRoom)
            {
                Singleton<SceneManager>.Instance.PopScene();
                curScene = Singleton<SceneManager>.Instance.CurrentScene;
            }
        }
        
        Singleton<SceneManager>.Instance.ReplaceScene(SceneId.CommonRace, 0, false);
    }

    #region 创建所有的窗口

    public void Init()
    {
        InitSeason();
    }
    public void Clear()
    {
        ClearSeason();
    }

    public static MatchRaceData Data
    {
        get
        {
            return Singleton<GlobalData>.Instance.MathData;
        }
    }

    #endregion

    /// <summary>
    /// Linear search over ChampionShipRewards, where both range ends are inclusive and the first
    /// match wins. With ranges 1–3 and 4–10, rankIndex 3 returns the first entry and 11 returns
    /// null. The array must be set before the call.
    /// </summary>
    public ChampionShipRewardData GetChampionShipReward(int rankIndex)
    {
        for (int i = 0; i < ChampionShipRewards.Length; i++)
        {
            var reward = ChampionShipRewards[i];
            if (rankIndex >= reward.Range.StartPoint && rankIndex <= reward.Range.EndPoint)
            {
                return reward;
            }
        }

        return null;
    }

    /// <summary>
    /// Formats a second count as [HH:]MM:SS, dropping whole days through the modulo. For example,
    /// 3725 gives "01:02:05", 65 gives "01:05" and 90000 gives "01:00:00". Hours appear only when
    /// non-zero. Minutes and seconds are always written for non-negative input.
    /// </summary>
    public static string GetStringTime(int totalSec)
    {
        int rSec = totalSec % SecondOfDay;
        int hour = rSec / SecondOfHour;
        rSec = rSec % SecondOfHour;
        int min = rSec / SecondOfMin;
        int sec = rSec % SecondOfMin;

        string smin = string.Empty;
        if (hour > 0)
        {
            smin += string.Format("{0:D2}:", hour);
        }
        if (hour > 0 || min >= 0)
        {
            smin += string.Format("{0:D2}:", min);
        }
        if (hour > 0 || min > 0 || sec >= 0)
        {
            smin += string.Format("{0:D2}", sec);
        }
        return smin;
    }
    /// <summary>
    /// Read by GetChampionShipReward.
    /// </summary>
    public ChampionShipRewardData[] ChampionShipRewards;
	public const int c_ChampionRankPageSize = 7;  //rank pageSize
	/// <summary>
	/// Its relay_race_creates array is decremented by SetCreatRelaySuccess.
	/// </summary>
	public RANK_ResponseAllMessageVO allMessageVO;
	/// <summary>
	/// Its creator reward arrays must hold at least two entries for GetItemsText.
	/// </summary>
	public RelayHelpConfig RelayHelpData;
	public int relayGuildId;

    public void ShowMemeberGoldTipsWindow()
    {
        Singleton<ResourcesManager>.Instance.CreateWindow<UIMemberGoldTipsWindow>("ResUIPrefabs/MembershipCard/MemberGoldTipsWindow", UIDepthType.Level2, null);
    }
    /// <summary>
    /// Loads the race result dock asynchronously and parents it under parent with unit scale and
    /// zero offset. It fills in the pet gain, the partner degree and the weekly gold against the
    /// weekly limit. The pet is looked up before loading, while the player data is read again
    /// inside the callback.
    /// </summary>
    public void AttachMisDock(Transform parent,RacePlayerResult ret)
    {
        var playerData = Singleton<GlobalData>.Instance.PlayerInfo;
        var petDatas = Singleton<GlobalData>.Instance.ThePetData;
        var pet = petDatas.GetPet(playerData.petId);
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/MembershipCard/RaceMisDock", (GameObject uiObj, object data) =>
        {
            GameObject misDockGo = GameObject.Instantiate(uiObj) as GameObject;
            misDockGo.transform.parent = parent;
            misDockGo.transform.localScale = Vector3.one;
            misDockGo.transform.localPosition = Vector3.zero;

            UITable grid = misDockGo.Find<UITable>("Grid");
            UILabel labelMisGold = grid.transform.Find("LabelWeekGold").GetComponent<UILabel>();
            UILabel labelPet = misDockGo.transform.Find("LabelPet").GetComponent<UILabel>();
            UILabel labelLove = misDockGo.transform.Find("LabelLoverDegree").GetComponent<UILabel>();
            GameObject goGetMore = grid.transform.Find("ButtonGetMore").gameObject;
            GameObject PetTips = misDockGo.Find<GameObject>("LabelPet/PetTips");
            UILabel PetTipsLabel = misDockGo.Find<UILabel>("LabelPet/PetTips/Label");
            if (!GlobalConfig.IsOpenMarrySystem)
            {
                labelLove.gameObject.SetActive(false);
            }
            //按钮设置点击功能
            if (goGetMore.GetComponent<UIButton>() == null)
            {
                goGetMore.AddComponent<UIButton>();
            }
            // Clearing before adding keeps exactly one click handler, even if the button was
            // reused from the prefab.
            goGetMore.GetComponent<UIButton>().onClick.Clear();
            goGetMore.GetComponent<UIButton>().onClick.Add(new EventDelegate(ShowMemeberGoldTipsWindow));
            bool ownPet = pet != null;
            bool petMaxLevel = PetData.IsPetMaxLevel(pet);
            // The tip shows only for an owned pet that is below max level, gained nothing this
            // race and has empty fatigue. ownPet is checked before pet.IsFatigeEmpty, so a null
            // pet is never dereferenced there.
            bool showPetSleepIateTips = !petMaxLevel && ownPet && ret.BasePet <= 0 && pet.IsFatigeEmpty;

            PetTips.SetActive(showPetSleepIateTips);
            PetTipsLabel.text = Singleton<UIText>.Instance.GetTextValue("PetFatige_Not_Enough");

            // At max level the "+N" gain text is replaced by the max-level text. With no pet the
            // label is hidden.
            labelPet.text = "+" + ret.BasePet.ToString();
            if (petMaxLevel)
            {
                labelPet.text = Singleton<UIText>.Instance.GetTextValue("PetRaceResult_Max_Level");
            }
            labelPet.gameObject.SetActive(ownPet);
            labelLove.text = string.Format("{0}/{1}", playerData.lover_degree, playerData.max_degree);
            int weekGold = playerData.weekGold;
            // The membership limit is used by default, and SVIP players replace it with their own
            // limit. When gold has reached the limit, the max format is shown and the get-more
            // button appears.
            int weekGoldLimit = MembershipCardData.Instance.GetLimitNumber(-1);
            if (Singleton<GlobalData>.Instance.PlayerInfo.isSvip())
            {
                weekGoldLimit = Singleton<GlobalData>.Instance.PlayerInfo.GetGoldLimitNumber();
            }
            if (weekGold >= weekGoldLimit)
            {
                labelMisGold.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ThroughRaceScoreRankView_ThroughshipScoreView_LabelWeekGoldMax"), weekGold, weekGoldLimit);
            }
            else
            {
                labelMisGold.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ThroughRaceScoreRankView_ThroughshipScoreView_LabelWeekGold"), weekGold, weekGoldLimit);
            }
            goGetMore.gameObject.SetActive(weekGold >= weekGoldLimit);
            // Reposition is requested after labels and buttons change visibility, so the table
            // lays out the visible children again.
            grid.repositionNow = true;
        });
    }
    /// <summary>
    /// Same weekly gold display and get-more button as in AttachMisDock, without the pet and
    /// partner parts.
    /// </summary>
    public void AttachWeekGoldsDock(Transform parent)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/MembershipCard/WeekGoldDock", (GameObject baseobj, object data) =>
        {
            GameObject dockGo = GameObject.Instantiate(baseobj) as GameObject;
            dockGo.transform.parent = parent;
            dockGo.transform.localScale = Vector3.one;
            dockGo.transform.localPosition = Vector3.zero;

            UITable grid = dockGo.Find<UITable>("Grid");
            UILabel labelMisGold = grid.transform.Find("LabelWeekGold").GetComponent<UILabel>();
            GameObject goGetMore = grid.transform.Find("ButtonGetMore").gameObject;
            UIEventListener goGetMoreListener = UIEventListener.Get(goGetMore.gameObject);
            //按钮设置点击功能
            if (goGetMore.GetComponent<UIButton>() == null)
            {
                goGetMore.AddComponent<UIButton>();
            }
            goGetMore.GetComponent<UIButton>().onClick.Clear();
            goGetMore.GetComponent<UIButton>().onClick.Add(new EventDelegate(ShowMemeberGoldTipsWindow));

            var playerData = Singleton<GlobalData>.Instance.PlayerInfo;
            int weekGold = playerData.weekGold;
            int weekGoldLimit = MembershipCardData.Instance.GetLimitNumber(-1);
            if (Singleton<GlobalData>.Instance.PlayerInfo.isSvip())
            {
                weekGoldLimit = Singleton<GlobalData>.Instance.PlayerInfo.GetGoldLimitNumber();
            }
            if (weekGold >= weekGoldLimit)
            {
                labelMisGold.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ThroughRaceScoreRankView_ThroughshipScoreView_LabelWeekGoldMax"), weekGold, weekGoldLimit);
            }
            else
            {
                labelMisGold.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ThroughRaceScoreRankView_ThroughshipScoreView_LabelWeekGold"), weekGold, weekGoldLimit);
            }
            goGetMore.gameObject.SetActive(weekGold >= weekGoldLimit);
            grid.repositionNow = true;

        });
    }

    /// <summary>
    /// Creates the waiting pin if none exists. Unlike OnSceneChangeEvent, it leaves the pin active
    /// regardless of scene type.
    /// </summary>
    public void GetWaitingPin()
    {
        if (rootWaiting == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Season/ChampionQualifyingWaiting", (GameObject baseobj, object data) =>
            {
                GameObject go = GameObject.Instantiate(baseobj) as GameObject;
                rootWaiting = go.GetComponent<UISeasonRaceWaiting>();
                rootWaiting.Visable = true;
                GameObject.DontDestroyOnLoad(go);
            });
        }
    }

    #region 好友组队对战
    /// <summary>
    /// Maps a relay server code to feedback. Code 1 does nothing, 2 shows a toast, and 3 and 4
    /// report no create or join count left. Any other code also does nothing.
    /// </summary>
    public static void ShowErrorTips(int rtCode)
    {
        if (rtCode == 1)//proccess success
        {
            return;
        }
        else if (rtCode == 2)
        {
            Toast.MakeKeyText("UIChampionRelay_GuildTitle_NotEnough", new object[0]);
        }
        else if (rtCode == 3)//用户无创建次数了
        {
            // At max VIP level only a toast is shown. Otherwise an OK box offers the VIP recharge
            // window.
            Singleton<VipSuperPowerConfig>.Instance.IsMaxVipLevel(delegate(bool val)
            {
                if (val == true)
                {
                    Toast.MakeKeyText("UIChampionRelay_MaxCreateFail", new object[0]);
                }
                else
                {
                    MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("UIChampionRelay_CreateFail"), MsgBoxType.OK_ONLY, delegate(MsgBoxEvent e)
                    {
                        if (e == MsgBoxEvent.Ok)
                        {

                            SceneRecharge.CreateRechargeWindow(RechargeType.VIP);
                        }

                    });

                }
            });
        }
        else if (rtCode == 4)//用户没有加入次数
        {
            Singleton<VipSuperPowerConfig>.Instance.IsMaxVipLevel(delegate(bool val)
            {
                if (val == true)
                {
                    Toast.MakeKeyText("UIChampionRealy_MaxJoinFail", new object[0]);
                }
                else
                {
                    MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("UIChampionRelay_JoinFail"), MsgBoxType.OK_ONLY, delegate(MsgBoxEvent e)
                    {
                        if (e == MsgBoxEvent.Ok)
                        {
                        SceneRecharge.CreateRechargeWindow(RechargeType.VIP);
                        }
                    });
                }

            });
        }
    }


	public void SetCreatRelaySuccess()
	{
		// Lowers the first entry by one locally. allMessageVO must already be set.
		allMessageVO.relay_race_creates[0]--;
	}
	public string GetItemsText()
	{
		// Only the first two creator rewards are used, joined by "、".
		string firstReward = UIHelper.GetRewardText(RelayHelpData.creator_rewards[0], RelayHelpData.creator_rewardCounts[0]);
		string secondReward = UIHelper.GetRewardText(RelayHelpData.creator_rewards[1], RelayHelpData.creator_rewardCounts[1]);
		return string.Format("{0}、{1}", firstReward, secondReward);
	}
	public string GetRelayCreatorText()
	{				
		string items = GetItemsText();		
		string text = Singleton<UIText>.Instance.GetTextValue("UIChampionRelay_JoinSuccess");
		// The localized text must contain a {0} slot for the reward list.
		string relayCreatorText = string.Format(text, items);
		return relayCreatorText;
	}
	public static Vector3 c_RoomMemberDockPos = new Vector3(35f, -10f, 0f);

    #endregion
}
