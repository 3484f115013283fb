/*
 * Two NGUI views for the race-mode hub. UIChampionRaceMain finds its child nodes in OnInit and
 * loads the background images. It then starts asynchronous requests whose callbacks fill the map,
 * champion and global-vote widgets, and lays out the entry cards from config flags. Card clicks go
 * to SwithTo, which records the sub id on the scene and either shows the ship-race subview or
 * pushes another scene. UIChampionRaceRecord asks for race records in pages of
 * RECORD_REQUEST_COUNT and appends each reply to a list that it dedupes by RewardId before handing
 * the count to a dynamic table. Rows are bound lazily, and a row's reward button claims that
 * record's reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CarRaceGlobal;

/// <summary>
/// Hub screen for the race modes; every private widget field is resolved by path in OnInit, so the
/// prefab hierarchy names below must match.
/// </summary>
public class UIChampionRaceMain : UIBehaviour
{

	public UIChampionRaceRecord raceRecord;

	public UITexture EntrySeason;

	public UITexture EntryShip;

	public UITexture _BGMap;

	public UITexture _BGChampion;

	private GameObject rootEntrySeason;

	private UILabel lblSeasonScore;

	/// <summary>
	/// Shows the description of the player's season rank tier next to the season score.
	/// </summary>
	private UILabel lblSeaosnsScoreName;

	public UIChampionShipRace uiShipRace;

	private GameObject rootEntryShip;

	public UILabel _lblShipRaceRank;

	public UIChampionRelayRace uiRelayRace;

	private GameObject rootEntryRelay;

	public UILabel _lblRelayCreateRatedCount;

	public UILabel _lblRelayCreateRemainCount;

	public UILabel _lblRelayJoinRatedCount;

	public UILabel _lblRelayJoinRemainCount;

	public UIChampionBountyRace uiBountyRace;

	private GameObject rootEntryBounty;

	public UILabel _lblBountyRatedCount;

	public UILabel _lblBountyRemainCount;

	public GameObject MapNewPoint;

	private GameObject _rootMapInfo;

	private GameObject _rootNotTakeIn;

	private GameObject _rootMapLock;

	private UILabel _lblMapUnLock;

    /// <summary>
    /// OnInit reassigns this and CardCupid by path under 8Cupid, so any value set in the inspector
    /// is replaced.
    /// </summary>
    public GameObject CupidRedPoint;

    public GameObject CardCupid;

    private UILabel _labelCupidUnLock;
    private UILabel _labelCupidBox;
    private UILabel _labelCupidTime;
    private GameObject _rootCupidLock;



    public UILabel lblVoteNum;

    public GameObject rootGlobalServer;

    /// <summary>
    /// 玩家数据缓存
    /// </summary>
    private PlayerData playerData = Singleton<GlobalData>.Instance.PlayerInfo;

    /// <summary>
    /// 比赛数据缓存
    /// </summary>
    private MatchRaceData matchData = Singleton<GlobalData>.Instance.MathData;

    /// <summary>
    /// 容器
    /// </summary>
    private Transform container;

	/// <summary>
	/// Node lookups come first because UpdateUI and UpdateLock write into the widgets they return;
	/// ResetMenu runs last so the layout reflects the current config.
	/// </summary>
	public override void OnInit()
	{
		// 赛事登入列表 
		rootEntrySeason = NGUIExtension.Find<GameObject>(gameObject, "RootTween/ClipPanel/1EntrySeason");
		rootEntryShip = NGUIExtension.Find<GameObject>(gameObject, "RootTween/ClipPanel/2EntryShip");
		rootEntryRelay = NGUIExtension.Find<GameObject>(gameObject, "RootTween/ClipPanel/3EntryRelay");
		rootEntryBounty = NGUIExtension.Find<GameObject>(gameObject, "RootTween/ClipPanel/4EntryBounty");
		_rootMapLock = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/7MapRace/RootMapLock", transform);
		_lblMapUnLock = UIHelper.FindNodeByPath<UILabel>("RootTween/ClipPanel/7MapRace/RootMapLock/LevelLimit", transform);
		_rootMapInfo = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/7MapRace/MapInfo", transform);
		_rootNotTakeIn = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/7MapRace/NotTakeInInfo", transform);
        _labelCupidUnLock = UIHelper.FindNodeByPath<UILabel>("RootTween/ClipPanel/8Cupid/LabelCupidUnLock", transform);
        _labelCupidBox = UIHelper.FindNodeByPath<UILabel>("RootTween/ClipPanel/8Cupid/LabelCupidBox", transform);
        _labelCupidTime = UIHelper.FindNodeByPath<UILabel>("RootTween/ClipPanel/8Cupid/LabelCupidTime", transform);
        _rootCupidLock = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/8Cupid/RootCupidLock", transform);
        CardCupid = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/8Cupid", transform);
        CupidRedPoint = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/8Cupid/CupidRedPoint", transform);
		// 赛事数据
		lblSeasonScore = NGUIExtension.Find<UILabel>(gameObject, "RootTween/ClipPanel/1EntrySeason/RootNormal/LabelSeasonScore");
		lblSeaosnsScoreName = NGUIExtension.Find<UILabel>(gameObject, "RootTween/ClipPanel/1EntrySeason/RootNormal/LabelSeasonScoreName");

		// Each background is loaded through the download cache keyed by its race-model type into
		// the matching texture.
		HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGSeason, EntrySeason);
		HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGShip, EntryShip);
		HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGChampion, _BGChampion);
		HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGMap,_BGMap);
		// UpdateUI only starts requests; the map, champion and vote widgets are filled later by
		// their callbacks.
		UpdateUI();
		UpdateLock();

		// When the status match is closed, true is passed and the 5EntryMatch card stays hidden.
		ResetMenu(HeroHelperPlugin.Instance.IsCloseStatusMatch());
    }

    protected override void OnEnable()
    {
        var _scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(SceneId.ChampionRace);
        // Runs on every enable so the shared top bar shows this scene's title after returning from
        // another screen.
        UITopWidget.Current.Title = Singleton<UIText>.Instance.GetTextValue(_scene.Title);
    }

    /// <summary>
    /// Each card node under RootTween/ClipPanel is mapped to the flag that decides whether it
    /// appears, and UIHelper.ResetMenus applies the map and returns the integer used for the scroll
    /// offset.
    /// </summary>
    private void ResetMenu(bool isMatchEntranceClose)
    {
        container = this.FindPath<Transform>("RootTween/ClipPanel");

        Transform trans = container;
        Dictionary<string, bool> di = new Dictionary<string, bool>();
        di.Add("6EntryChampion", GlobalConfig.ChampionIsAppear);
        di.Add("1EntrySeason", GlobalConfig.IsOpenChampionSeason);
        di.Add("9EntryGlobalServer", GlobalConfig.Get<bool>("GlobalIsAppear"));
        di.Add("2EntryShip", GlobalConfig.IsOpenChampionShip);
        di.Add("7MapRace", GlobalConfig.IsOpenMapRace);
        di.Add("5EntryMatch", Singleton<HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Match) && !isMatchEntranceClose);
        int result = UIHelper.ResetMenus(trans, di, "0EntryNot");

        if (result >= 5)
        {
            // The offset grows by 135 per unit above 5 from a base of 79: result 5 gives 79 and
            // result 7 gives 79 + 2*135 = 349.
            int off = 79 + (result - 5) * 135;

            ((Component)trans).GetComponent<UIPanel>().clipOffset = new Vector2(-off, 0);
            // Moving the panel right by off while shifting clipOffset left by the same amount
            // keeps the clip window in place and moves the cards under it.
            trans.SetLocalPositionX(off);
        }
    }

    /// <summary>
    /// Rebuilds the card layout when the match entrance opens or closes; isClose hides the
    /// 5EntryMatch card.
    /// </summary>
    void OnMatchEntranceChange(bool isClose)
    {
        ResetMenu(isClose);
    }

    /// <summary>
    /// The sub id is stored on the ChampionRace scene before anything else, so the scene knows the
    /// current subview even when the method returns early.
    /// </summary>
    public void SwithTo(ChampionRaceSubId subId)
	{
        var _Scene = Singleton<SceneManager>.Instance.GetScene<SceneChampionRace>(SceneId.ChampionRace.ToString());
        _Scene.subId = (int)subId;

        uiShipRace.Visable = subId == ChampionRaceSubId.ShipRace;

		// Season race is a separate scene: it is pushed, the stored sub id is reset to 0, and this
		// view's visibility is left unchanged.
		if (subId == ChampionRaceSubId.SeasonRace)
		{
            // The global loading indicator is dismissed before the push so it does not stay over
            // the next scene.
            Loading.DismissImmediate(LoadingKey.Global);
			Singleton<SceneManager>.Instance.AutoPush(SceneId.Season);
            _Scene.subId = 0;
            return;
        }

		// This view hides only while the ship-race subview is shown; relay and bounty ids leave it
		// visible.
		Visable = !uiShipRace.Visable;

        // Sub id zero refreshes the lock states and match figures, then slides the card container
        // in over 0.4 seconds from an x offset of 400.
        if ((int)subId == 0)
        {
            UpdateLock();		
			UpdateMatchInfo();
            UIHelper.FlyInMenu(container, 400f, 0f, 0.4f);
		}
	}

    /// <summary>
    /// 锁定相关
    /// </summary>
    void SetLockView(GameObject target, bool val, int playerLevel)
    {

        // The target must have RootNormal and RootLock children, with a Level label under
        // RootLock; exactly one of the two roots is active.
        var rootNormal = NGUIExtension.Find<GameObject>(target, "RootNormal");
        var rootLock = NGUIExtension.Find<GameObject>(target, "RootLock");
        var lbl = NGUIExtension.Find<UILabel>(rootLock, "Level");

        rootNormal.SetActive(val);
        rootLock.SetActive(!val);
        // The unlock level is written even when the entry is open, so the label is already correct
        // if the entry later locks.
        lbl.text = playerLevel.ToString();
    }

    private void UpdateLock()
    {
        // Season and global entries take their unlock level from UnlockLimitInfo, while the ship
        // entry takes it from TipManager.
        SetLockView(rootEntrySeason, TipManager.IsSystemOpen(SystemLimitType.SeasonRace), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.SeasonRace));
        SetLockView(rootEntryShip, TipManager.IsSystemOpen(SystemLimitType.ChampionShip), TipManager.GetEnablePlayerLevel(SystemLimitType.ChampionShip));
        SetLockView(rootGlobalServer, TipManager.IsSystemOpen(SystemLimitType.GlobalRace), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.GlobalRace));
    }

    private void UpdateMatchInfo()
    {
        var _playerData = Singleton<GlobalData>.Instance.PlayerInfo;
        // The qualify rank selects a season rank entry, and MatchConfig turns that entry into the
        // text shown under the score.
        var _seasonInfo = Singleton<MatchConfig>.Instance.GetSeasonRank(playerData.qualifyRank);

        var theShipRaceData = matchData.allMessageVO;

        lblSeasonScore.text = _playerData.integral.ToString();
        lblSeaosnsScoreName.text = Singleton<MatchConfig>.Instance
          .GetSeasonRankDescription(_seasonInfo);

        // A rank of 0 is shown as the configured maximum plus a sign; with ShipRankMax 1000 the
        // label reads 1000+.
        if (theShipRaceData.rank_rank == 0)
        {
            this._lblShipRaceRank.text = GlobalConfig.ShipRankMax.ToString() + "+";
        }
        else
        {
            _lblShipRaceRank.text = theShipRaceData.rank_rank.ToString();
        }

        // Each count array needs at least two elements: index 1 fills the Rated label and index 0
        // fills the Remain label.
        _lblRelayCreateRatedCount.text = theShipRaceData.relay_race_creates[1].ToString();
        _lblRelayCreateRemainCount.text = theShipRaceData.relay_race_creates[0].ToString();
        _lblRelayJoinRatedCount.text = theShipRaceData.relay_race_joins[1].ToString();
        _lblRelayJoinRemainCount.text = theShipRaceData.relay_race_joins[0].ToString();
        _lblBountyRatedCount.text = theShipRaceData.reward_races[1].ToString();
        _lblBountyRemainCount.text = theShipRaceData.reward_races[0].ToString();
    }



    /// <summary>
    /// 地图挑战
    /// </summary>
    private void UpdateMapChallengeUI()
    {
        // Called back from RankSend.RequestBestMapScore, so the rank data has been refreshed by
        // the time this reads it.
        var _rankData = Singleton<GlobalData>.Instance.MapRankData;
        var mapID = _rankData.RankMapId;
        var mapTime = _rankData.RankMapScore;
        var mapRank = _rankData.RankMapRank;

        bool lockRootActive = !TipManager.IsSystemOpen(SystemLimitType.MapRace);
        // A score of 0 means no map has been run: the not-taken-in node shows, unless the map race
        // is locked, in which case both nodes stay hidden.
        if (mapTime == 0)
        {
            _rootNotTakeIn.SetActive(true && !lockRootActive);
            _rootMapInfo.SetActive(false);
        }
        else
        {
            _rootNotTakeIn.SetActive(false);
            _rootMapInfo.SetActive(true && !lockRootActive);
            // The three labels are found by child name on each call, so MapInfo must keep these
            // child names.
            var namelable = _rootMapInfo.transform.FindChild("LabelBestMapName").GetComponent<UILabel>();
            var timelable = _rootMapInfo.transform.FindChild("LabelMapScore").GetComponent<UILabel>();
            var ranklable = _rootMapInfo.transform.FindChild("LabelMapRank").GetComponent<UILabel>();

            // The best map score is held in milliseconds and formatted by
            // GrabParkingCommon.MilliSeconsToStr.
            string scoreStr = GrabParkingCommon.MilliSeconsToStr(mapTime);
            timelable.text = scoreStr;

            var mapInfo = Singleton<MapConfig>.Instance.GetMap(mapID);
            string titStr = mapInfo.mapName;
            namelable.text = titStr;

            ranklable.text = mapRank.ToString();
        }
    }

    /// <summary>
    /// 娱乐
    /// </summary>
    private void UpdateUIForEntertainment()
    {

        // The cupid card has three states: the feature flag off, the feature level-locked, or open
        // with the box count and daily time window.
        CardCupid.SetActive(GlobalConfig.CupidRaceIsAppear);

        if (GlobalConfig.IsOpenTheLoveOfCupid == false)
        {
            _labelCupidUnLock.gameObject.SetActive(true);

            _labelCupidBox.gameObject.SetActive(false);
            _labelCupidTime.gameObject.SetActive(false);
            this._labelCupidUnLock.text = Singleton<UIText>.Instance.GetTextValue("敬请期待");
        }
        else if (TipManager.IsSystemOpen(SystemLimitType.Cupid) == false)
        {
            _labelCupidUnLock.gameObject.SetActive(true);
            _labelCupidBox.gameObject.SetActive(false);
            _labelCupidTime.gameObject.SetActive(false);
            // CAR_GUIDELEVELTIP is a format string whose first placeholder takes the unlock level.
            _labelCupidUnLock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Cupid));
        }
        else
        {
            _labelCupidUnLock.gameObject.SetActive(false);
            _labelCupidBox.gameObject.SetActive(true);
            _labelCupidTime.gameObject.SetActive(true);

            // Builds text such as 2/5 from the boxes opened today and the daily maximum, after a
            // localized prefix.
            _labelCupidBox.text = Singleton<UIText>.Instance.GetTextValue("每日宝箱：") + Singleton<GlobalData>.Instance.PlayerInfo.active_cupid_box + "/" + Singleton<GlobalData>.Instance.PlayerInfo.max_cupid_box;
            DateTime StartTime = SceneTheLoveOfCupid.GetCupidStartTime();
            DateTime EndTime = SceneTheLoveOfCupid.GetCupidEndTime();
            // The window runs from CoupleRaceOpenTime to CoupleRaceOpenTime plus
            // CoupleRaceDuration, each formatted as two-digit hours and minutes.
            _labelCupidTime.text = Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime, "{0:D2}:{1:D2}") + "-" + Utils.GetHourMin((GlobalConfig.CoupleRaceOpenTime + GlobalConfig.CoupleRaceDuration), "{0:D2}:{1:D2}") + Singleton<UIText>.Instance.GetTextValue("开启");
        }

        // The lock overlay stays up unless both the level unlock and the feature flag allow the
        // mode.
        bool isShowLock = !(TipManager.IsSystemOpen(SystemLimitType.Cupid) && GlobalConfig.IsOpenTheLoveOfCupid);
        _rootCupidLock.gameObject.SetActive(isShowLock);

        // The key joins server name, player id and a fixed suffix, so each player on each server
        // has a separate flag; the red point shows only while the key is absent and the mode is
        // open.
        string moduleRedPointState = NetManager.GateWay.ServerName + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + "CupidRedPoint";
        bool isShowRedPoint = PlayerPrefs.HasKey(moduleRedPointState);
        if (TipManager.IsSystemOpen(SystemLimitType.Cupid) == false || GlobalConfig.IsOpenTheLoveOfCupid == false)
        {
            isShowRedPoint = true;
        }
        CupidRedPoint.SetActive(!isShowRedPoint);
    }

    /// <summary>
    /// Updates the map card at once and then starts three requests; the map, champion and vote
    /// widgets change only when their replies arrive.
    /// </summary>
    private void UpdateUIForCompetition()
    {
        bool lockRootActive = !TipManager.IsSystemOpen(SystemLimitType.MapRace);
        _rootMapLock.gameObject.SetActive(lockRootActive);
        _lblMapUnLock.text = UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.MapRace).ToString();
        // The new-map marker follows MapConfig.CheakNewMapPlay and is cleared by
        // OnSpriteMapRaceClick.
        MapNewPoint.SetActive(MapConfig.CheakNewMapPlay());
        RankSend.RequestBestMapScore(gameObject, UpdateMapChallengeUI);

        var theShipData = ChampionShipData.Data;
        // The champion card is refreshed only after ChampionShipData has fetched the race entry
        // data.
        theShipData.ReqRaceEntry(() =>
        {
            var lblChampionTime = _BGChampion.transform.FindChild("LabelChampionTime").GetComponent<UILabel>();
            GameObject champRedPoint = _BGChampion.transform.FindChild("RedPoint").gameObject;
            // UpdateState returns whether the champion system is enabled; the period text is
            // filled and shown only in that case.
            bool show = UpdateState(_BGChampion.gameObject, SystemLimitType.Champion);
            bool isHadReward = ChampionShipData.Data.ChampionTaskHadReward;

            if (show)
            {
                lblChampionTime.text = theShipData.FastPeriodOfRace;
            }
            lblChampionTime.gameObject.SetActive(show);
            // This only ORs in the task reward, so a red point that UpdateState has just turned on
            // stays on.
            champRedPoint.SetActive(champRedPoint.activeSelf || isHadReward);

        });

        // The callback is set before the request so it is in place when the reply arrives; it
        // clears itself, making it one-shot, and closes the loading indicator shown below.
        Singleton<GlobalServerViewModel>.Instance.callBackVoteNum = (num) =>
        {
            lblVoteNum.text = num.ToString();
            Loading.DismissSimple();
            Singleton<GlobalServerViewModel>.Instance.callBackVoteNum = null;
        };

        Loading.ShowSimple();
        GlobalServerSender.RequestGlobalRankList();

    }



    private void UpdateUI()
    {
        UpdateUIForCompetition();
    }

    /// <summary>
    /// A null target returns false. Otherwise the target needs LabelNeededLevel, RootLocked and
    /// RedPoint children, and the method returns whether the system is enabled.
    /// </summary>
    private bool UpdateState(GameObject target, SystemLimitType type)
    {
        if (target == null)
        {
            return false;
        }
        var _gameObjectName = target.name.ToLower();
        var lblNeededLevel = target.transform.FindChild("LabelNeededLevel").GetComponent<UILabel>();
        var rootLocked = target.transform.FindChild("RootLocked").gameObject;
        var redPoint = target.transform.FindChild("RedPoint").gameObject;

        int playerLevel = (int)PlayerData.Data.Level;
        int moduleConditionLevel = 1;
        // Only targets whose lower-cased name contains champion show the real unlock level; any
        // other target shows level 1 in the tip.
        if (_gameObjectName.Contains("champion"))
        {
            moduleConditionLevel = UnlockLimitInfo.GetEnablePlayerLevel(type);
        }
        bool _isSystemEnable = UnlockLimitInfo.IsSystemEnable(type);
        lblNeededLevel.text = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), moduleConditionLevel);
        lblNeededLevel.gameObject.SetActive(!_isSystemEnable);
        rootLocked.SetActive(!_isSystemEnable);

        // Concatenating the enum adds its name, and OnSpriteChampion writes the same key format to
        // mark the red point as seen.
        string moduleRedPointState = NetManager.GateWay.ServerName + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + type;
        bool isShowRedPoint = PlayerPrefs.HasKey(moduleRedPointState);
        redPoint.SetActive(!isShowRedPoint && _isSystemEnable);
        return _isSystemEnable;
    }

    /// <summary>
    /// Card names match the node names used in ResetMenu; 5EntryMatch opens the plugin screen
    /// directly and any unknown name is ignored.
    /// </summary>
    public void OnChampionCardClick(string card)
	{
		switch (card)
		{
			case "1EntrySeason":
				SwithTo(ChampionRaceSubId.SeasonRace);
				break;
			case "2EntryShip":
				SwithTo(ChampionRaceSubId.ShipRace);
				break;
			case "3EntryRelay":
				SwithTo(ChampionRaceSubId.RelayRace);
				break;
			case "4EntryBounty":
				SwithTo(ChampionRaceSubId.BountyRace);
				break;
            case "5EntryMatch":
                Singleton<HeroPluginBridge>.Instance.ShowMatch();
				break;
		}
	}

    /// <summary>
    /// 进入冠军赛
    /// </summary>
    public void OnSpriteChampion()
    {
        // The seen flag is written only while the system is enabled, so a locked player still gets
        // the red point once the system unlocks.
        Singleton<SceneManager>.Instance.AutoPush(SceneId.Champion);
        // 修改红点状态
        if (UnlockLimitInfo.IsSystemEnable(SystemLimitType.Champion))
        {
            string moduleRedPointState = NetManager.GateWay.ServerName + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + SystemLimitType.Champion;
            PlayerPrefs.SetInt(moduleRedPointState, 0);
        }
    }

    public void OnSpriteMapRaceClick()
    {
        // Marks the newest map as played and hides the marker at once, rather than waiting for the
        // next refresh.
        MapConfig.SetNewMapPlay();
        MapNewPoint.SetActive(false);
        Singleton<SceneManager>.Instance.AutoPush(SceneId.MapChallengeRank);
    }

    public void OnGlobalServerClick()
    {
        Singleton<SceneManager>.Instance.AutoPush(SceneId.GlobalServer);
    }

    public override void OnRelease()
	{
    }
}
    
/// <summary>
/// Paged list of the player's race records for the ship, relay or bounty mode, with per-record
/// reward claiming.
/// </summary>
public class UIChampionRaceRecord: UIBase
{
    /// <summary>
    /// Number of records asked for per request, on the first page and on each drag to the bottom.
    /// </summary>
    public const int RECORD_REQUEST_COUNT = 4;

    /// <summary>
    /// Holds one record together with the widget references of the table row it was last bound to.
    /// </summary>
    class RaceRecordVo
    {
        public UIEventCollections ec;
        public UISprite spRewardTitle;
        public UILabel lblScore;
        public UILabel lblDate;
        public UILabel lblRank;
        public UILabel lblReward;
        public UIItemList uiItemList;
        public UIImageButtonEx btnGetReward;
        public UILabel lblAlreadyGot;
        public RaceRecordInfo Data;
    }

    public UIChampionRaceMain mainView;

    public UIDynamicTable table;
    public GameObject objRecordEmpty;
    private List<RaceRecordVo> listRecord = new List<RaceRecordVo>();
    /// <summary>
    /// One-based start index of the next page; it advances by the page size after each request,
    /// giving 1, 5, 9 and so on.
    /// </summary>
    private int begin = 1;
    /// <summary>
    /// Count of record requests sent and not yet answered; the response handler unsubscribes when
    /// this reaches zero.
    /// </summary>
    private int pendingRecordRequests = 0;
    /// <summary>
    /// Set from the clicked row's listener parameter and read by the claim request and its reply
    /// handler.
    /// </summary>
    RaceRecordVo SelectRecordVo;

    /// <summary>
    /// Mode of the list on show; it decides whether the reward button and claimed label can appear.
    /// </summary>
    int raceMode = (int)RaceModel.SHIP_MATCH;
    public UILabel Champ_runnerRecord;//你的跑者记录

    public override void OnInit()
	{
        table.OnItemChange = OnRecordItemChange;
        table.OnDragBottom = OnDrageBottom;
        Champ_runnerRecord.text = Singleton<UIText>.Instance.GetTextValue("Champ_runnerRecord");

        if (objRecordEmpty != null)
        {
            UILabel lbl = objRecordEmpty.GetComponent<UILabel>();
            lbl.text = Singleton<UIText>.Instance.GetTextValue("Champ_notRunnerRecord");
        }
    }

    /// <summary>
    /// Both response handlers are removed so a late reply cannot reach the released view; Reset
    /// runs before listRecord is set to null because Reset clears the list.
    /// </summary>
    public override void OnRelease()
	{
		if (table != null)
		{
			table.OnDestroy();
		}
        Reset();
        ChampionRaceAction.Instance.OnResponseCountsRewardsInfo -= OnResponseCountsRewardsInfo;
        ChampionRaceAction.Instance.OnResponseRewardsInfo -= OnResponseRewardsInfo;
        mainView = null;
        listRecord = null;
	}

    /// <summary>
    /// Setting begin back to 1 makes the next request start from the first record.
    /// </summary>
    public void Reset()
    {
        listRecord.Clear();
        table.Count = 0;
        begin = 1;
    }

    /// <summary>
    /// Each Show method resets the list before requesting, so records from a previously shown mode
    /// are not mixed in.
    /// </summary>
    public void ShowShipRecord()
    {
        Reset();
        Visable = true;
        raceMode = (int)RaceModel.SHIP_MATCH;
        _RequestRaceRecords(raceMode);
    }

    public void ShowRelayRecord()
    {
        Reset();
        Visable = true;
        raceMode = (int)RaceModel.RELAY_MATCH;
        _RequestRaceRecords(raceMode);
    }

    public void ShowPkRecord()
    {
        Reset();
        Visable = true;
        raceMode = (int)RaceModel.REWARD_MATCH;
        _RequestRaceRecords((int)RaceModel.REWARD_MATCH);
    }

    #region NETWORK

    /// <summary>
    /// Remove-then-add keeps exactly one subscription however many pages are in flight; begin
    /// advances right after the send, so a second drag before the reply asks for the following
    /// page.
    /// </summary>
    private void _RequestRaceRecords(int raceMode,int count = RECORD_REQUEST_COUNT)
    {
        // The callback given to the loading indicator shows the network-failure toast.
        Loading.ShowSimple(15f, false, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
        });

        ChampionRaceAction.Instance.OnResponseCountsRewardsInfo -= OnResponseCountsRewardsInfo;
        ChampionRaceAction.Instance.OnResponseCountsRewardsInfo += OnResponseCountsRewardsInfo;
        pendingRecordRequests++;

        ChampionRaceSend.RequestChampionRaceRecord(begin, count, raceMode);
        begin += count;
    }
    /// <summary>
    /// Replies are appended rather than replacing the list, so each page extends the records
    /// already shown.
    /// </summary>
    private void OnResponseCountsRewardsInfo(List<RaceRecordInfo> receiveData)
    {
		// The handler removes itself once every sent request has had its reply; the next page
		// subscribes again.
		if (--pendingRecordRequests <= 0)
		{
			pendingRecordRequests = 0;
			ChampionRaceAction.Instance.OnResponseCountsRewardsInfo -= OnResponseCountsRewardsInfo;
		}
		Loading.DismissSimple();
        foreach (var item in receiveData)
        {
            RaceRecordVo temp = new RaceRecordVo();
            temp.Data = item;
            listRecord.Add(temp);
        }

        // The empty marker is set before deduping; filtering keeps the first copy of each RewardId
        // and cannot empty a non-empty list.
        objRecordEmpty.SetActive(listRecord.Count <= 0);
        FilterDuplicateRecord(ref listRecord);
        // Setting the count makes the table bind its visible rows through OnRecordItemChange.
        table.Count = listRecord.Count;
    }

    /// <summary>
    /// Binds listRecord[index] to a row widget; rows are recycled, so the same record can meet
    /// different widgets over time.
    /// </summary>
    private void OnRecordItemChange(int index, Transform target)
    {
        var data = listRecord[index];
        // Widget lookups run when a record is bound to a row widget it does not already hold;
        // otherwise the stored references are reused.
        if (data.ec == null || data.ec.transform != target)
        {
            data.ec = target.GetComponent<UIEventCollections>();
            data.spRewardTitle = data.ec.transform.FindChild("SpriteRecordTittle").GetComponent<UISprite>();
            data.lblScore = data.ec.GetTargetComponent<UILabel>("LabelRecordScore");
            data.lblDate = data.ec.GetTargetComponent<UILabel>("LabelRecordData");
            data.lblRank = data.ec.GetTargetComponent<UILabel>("LabelRecordRank");
            data.btnGetReward = data.ec.GetTargetComponent<UIImageButtonEx>("ButtonToGetReward");
            data.lblAlreadyGot = data.ec.GetTargetComponent<UILabel>("LabelHadGotRewarded");
            data.lblReward = data.ec.GetTargetComponent<UILabel>("LabelReward");
            data.uiItemList = data.ec.GetTargetComponent<UIItemList>("ItemList");
        }

        // The listener carries the record as its parameter, and onClick is assigned rather than
        // added, so a recycled row calls back only for its current record.
        var eventListener = UIEventListener.Get(data.btnGetReward.gameObject);
        eventListener.parameter = data;
        eventListener.onClick = OnButtonGetReward;

        // ShowDetail then decides the final button state through SetGetRewardUI.
        data.btnGetReward.gameObject.SetActive(raceMode == (int)RaceModel.SHIP_MATCH);
        ShowDetail(data);
    }

    void OnDrageBottom()
    {
        // Requests the next page in the mode currently shown, starting at begin.
        _RequestRaceRecords(raceMode);
    }

    #endregion

    #region UI

    /// <summary>
    /// Does nothing when no record has been selected; otherwise it asks the server for the reward
    /// of that record's RewardId.
    /// </summary>
    void GetRaceReward()
    {
        if (SelectRecordVo == null)
        {
            return;
        }

        Loading.ShowSimple(15f, false, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
        });

        ChampionRaceAction.Instance.OnResponseRewardsInfo -= OnResponseRewardsInfo;
        ChampionRaceAction.Instance.OnResponseRewardsInfo += OnResponseRewardsInfo;
        ChampionRaceSend.RequestRewardsInfo(SelectRecordVo.Data.RewardId);
    }

    private void OnResponseRewardsInfo(int result, int waitingCount)
    {
		// The handler removes itself first, so each claim produces one reply handling.
		ChampionRaceAction.Instance.OnResponseRewardsInfo -= OnResponseRewardsInfo;
		
		Loading.DismissSimple();
        // Any result other than 0 counts as a failed claim and leaves the record unchanged.
        if (result != 0)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ChampionRace_RaceRecord_Get_Fail"), 2f, ToastMark.correct);
            return;
        }

        if (SelectRecordVo == null)
            return;

        // Marking the record claimed makes any later rebinding of its row show the claimed label
        // instead of the button.
        SelectRecordVo.Data.hasGotReward = true;
        SetGetRewardUI(SelectRecordVo, true);

        List<ObtainItemData> itemList = new List<ObtainItemData>();
        // itemIds and itemAmounts are paired by index, so itemAmounts needs at least as many
        // entries as itemIds.
        for (int i = 0, len = SelectRecordVo.Data.itemIds.Count; i < len; i++)
        {
            ObtainItemData obtainItemdata = new ObtainItemData();
            obtainItemdata.nTemplateId = SelectRecordVo.Data.itemIds[i];
            obtainItemdata.nCount = SelectRecordVo.Data.itemAmounts[i];
            itemList.Add(obtainItemdata);
        }

        WindowPriorityMessageQueue.SendItemObtainMessage(itemList, string.Empty);
    }

    /// <summary>
    /// In ship mode exactly one of the claim button and the claimed label shows; in other modes
    /// both stay hidden. The null checks cover records not yet bound to a row.
    /// </summary>
    private void SetGetRewardUI(RaceRecordVo vo, bool isgGot)
    {
        if (vo.btnGetReward != null)
            vo.btnGetReward.gameObject.SetActive(!isgGot && raceMode == (int)RaceModel.SHIP_MATCH);

        if (vo.lblAlreadyGot != null)
            vo.lblAlreadyGot.gameObject.SetActive(isgGot && raceMode == (int)RaceModel.SHIP_MATCH);
    }

    /// <summary>
    /// Relay records get the relay title sprite and all other modes get the other sprite; the
    /// reward label shows only when the record has items.
    /// </summary>
    private void ShowDetail(RaceRecordVo vo)
    {
        vo.btnGetReward.gameObject.SetActive(true); 
        vo.lblAlreadyGot.gameObject.SetActive(false);

        RaceRecordInfo data = vo.Data;
        if (data.RaceMode == (int)RaceModel.RELAY_MATCH)
        {
            vo.spRewardTitle.spriteName = "ChampionScene_jielisaitxt_Background_Normal";
        }
        else
        {
            vo.spRewardTitle.spriteName = "ChampionScene_jinbiaosaitxt_Background_Normal";
        }

        int min = 0, second = 0, msecond = 0;
        // ConvertMsToMinSecMs fills min, second and msecond from data.Score for the score label.
        Singleton<ChampionRaceUtily>.Instance.ConvertMsToMinSecMs(data.Score, ref min, ref second, ref msecond);
        vo.lblDate.text = Singleton<ChampionRaceUtily>.Instance.GetRaceDateString(data.Date);
        vo.lblScore.text = Singleton<ChampionRaceUtily>.Instance.GetRaceScoreString(min, second, msecond);
        vo.lblRank.text = data.Rank.ToString();
        // A rank of 0 or less replaces the score with a cannot-get text and shows the configured
        // maximum rank with a plus sign.
        if (data.Rank <= 0)
        {
            vo.lblScore.text = Singleton<UIText>.Instance.GetTextValue("ChampionRace_CannotGetRaceRecord");
            vo.lblRank.text = GlobalConfig.ShipRankMax + "+";
        }
        vo.uiItemList.Set(data.itemIds.ToArray(), data.itemAmounts.ToArray(), null, null);

        vo.lblReward.gameObject.SetActive(data.itemIds.Count > 0);

        SetGetRewardUI(vo, data.hasGotReward);
    }

    /// <summary>
    /// For each entry, every later entry with the same RewardId is removed, so the earliest copy is
    /// kept: RewardIds 7, 3, 7, 3 become 7, 3.
    /// </summary>
    void FilterDuplicateRecord(ref List<RaceRecordVo> list)
    {
        if (list == null)
            return;

        for (int i = list.Count - 1; i >= 0; --i)
        {
            for (int j = list.Count - 1; j > i; --j)
            {
                if ((list[i] == null && list[j] == null)
                    || list[i].Data.RewardId == list[j].Data.RewardId)
                {
                    list.RemoveAt(j);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// The record comes from the listener parameter that OnRecordItemChange set for this row.
    /// </summary>
    void OnButtonGetReward(GameObject target)
    {
        var temp = target.GetComponent<UIEventListener>();
        SelectRecordVo = temp.parameter as RaceRecordVo;
        GetRaceReward();
    }
}
