/*
 * Drives the pre-race window for a PVE checkpoint: it shows the title, three star conditions,
 * earned stars, map, story text and reward icons, steps the newbie tutorial tips, and starts the
 * race. Init resolves the widgets, OnRegister hooks the two buttons, and OnVisable(true) reads
 * ThroughDefines.FightCard and fills the view. Pressing Start on an unlocked card stores the card
 * ids in global data, requests AI opponents and waits for onReceiveThroughAIInfo, which builds the
 * room seats and pushes the race scene. Refit opens a car-change panel.
 */
using CarRaceLogic;
using UnityEngine;
using System.Collections.Generic;

public class UISectionFightWindow : BaseView
{
    private GameObject btnStart;
    private GameObject btnRefit;

    private UIMap rootMap;
    public UILabel lblSectionTitle;
    public UILabel lblConditionOne;
    public UILabel lblConditionTwo;
    public UILabel lblConditionThree;
    public UIStars stars;
    private UILabel lblStory;
        
    public UIGrid itemTable;
    public GameObject itemTemplate;

    /// <summary>
    /// Key shared by LockPop and UnLockPop around the tip sequence in _Display; both calls must
    /// pass the same string for the unlock to match.
    /// </summary>
    private const string lockSectionFightWindow = "by dev_user lockSecionFightWindow";
    //提示
    Tip tipPve = Singleton<TipManager>.Instance.GetTip(FocusId.PVEFocus);
    /// <summary>
    /// These tip handles, like tipPve above, are fetched by field initializers, so TipManager is
    /// queried each time a window instance is created.
    /// </summary>
    Tip tipGoldGamble = Singleton<TipManager>.Instance.GetTip(FocusId.GoldGambleFocus);
    Tip tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);
    Tip tipPVEChapter=Singleton<TipManager>.Instance.GetTip(FocusId.PVEChapterFocus);

    /// <summary>
    /// Static, so the text is looked up once when the class is first used; UpdateView fills the
    /// normal format with style id, card id and card name in that order.
    /// </summary>
    public static string s_FormatRaceTextNormal = Singleton<UIText>.Instance.GetTextValue("RaceText_Format_Normal");
    public static string s_FormatRaceTextFight = Singleton<UIText>.Instance.GetTextValue("RaceText_Format_Fight");
        
    private CarChangeCtrl carChangeWnd = new CarChangeCtrl();

    /// <summary>
    /// Card currently shown; set on every display and read again later by the load callback and
    /// RequestStartGame.
    /// </summary>
    private ThroughCardInfo checkpointRecord;

    private string raceStartSoundpath2 = "Public/Sounds/sound_racestart_2";
    private string raceStartSoundpath1 = "Public/Sounds/sound_star";

    public override void Init()
    {
        btnStart = NGUIExtension.Find<GameObject>(gameObject, "RootTween/BottomRightAnchor/ButtonStart");
        btnRefit = NGUIExtension.Find<GameObject>(gameObject, "RootTween/BottomRightAnchor/ButtonRefit");

        rootMap = NGUIExtension.Find<UIMap>(gameObject, "RootTween/LeftSide/MapTemplate");
        lblSectionTitle = NGUIExtension.Find<UILabel>(gameObject, "RootTween/LeftSide/LabelLevelTitle");
        lblConditionOne = NGUIExtension.Find<UILabel>(gameObject, "RootTween/RootCondition/StarCondition/ConditionOne");
        lblConditionTwo = NGUIExtension.Find<UILabel>(gameObject, "RootTween/RootCondition/StarCondition/ConditionTwo");
        lblConditionThree = NGUIExtension.Find<UILabel>(gameObject, "RootTween/RootCondition/StarCondition/ConditionThree");
        stars = NGUIExtension.Find<UIStars>(gameObject, "RootTween/RootCondition/StarCondition/Starts");
        lblStory = NGUIExtension.Find<UILabel>(gameObject, "RootTween/LeftSide/LabelStory");

        itemTable = NGUIExtension.Find<UIGrid>(gameObject, "RootTween/RootRewards/Reward/ItemTable");
        itemTemplate = NGUIExtension.Find<GameObject>(gameObject, "RootTween/RootRewards/Reward/ItemTemplate");
    }

    public override void Release()
    {
        if (null != carChangeWnd)
        {
            carChangeWnd.Release();
        }

        carChangeWnd = null;

        // Also releases the story dialog held statically by StoryTrigger, if one exists.
        if (null != StoryTrigger.Dailog)
        {
            StoryTrigger.Dailog.Release();
        }
    }

    public override void OnRegister()
    {
        AddClickEvent(btnStart, OnStartButtonClick);
        AddClickEvent(btnRefit, OnRefitButtonClick);
    }

    public override void UnRegister()
    {
        RemoveClick(btnStart, OnStartButtonClick);
        RemoveClick(btnRefit, OnRefitButtonClick);
    }

    public override void OnVisable(bool val)
    {
        base.OnVisable(val);

        if (val)
        {
            _Display();
        }
        else
        {
            _Hide();
        }
    }

    private void _Display()
    {
        // FightCard must be set before the window becomes visible; it is cached because the tip
        // chain, the icon callback and the start request all read it later.
        checkpointRecord = ThroughDefines.FightCard;
		tipDiamondGamble.Click(10,false,2);
		// If the diamond-gamble tip is at step 12 after this click, its step-12 hint and the
		// newbie black panel are hidden.
		if (tipDiamondGamble.CurStep == 12)
		{
			tipDiamondGamble.UIHide(12);
			TipData.newbeeBlackPanel.Visbale = false;
		}
		// The chain locks popups, lets any opening story for this card run, sets up the tutorial
		// tips, then unlocks; UpdateView sits outside the chain, so it does not wait for the story
		// step.
		Async.Start()
			.Then((next) =>
		{
			UtilsEx.LockPop(lockSectionFightWindow, string.Empty);
			next();
		})
			.Then((next) =>
		{
			// The story trigger is handed next, so the tip setup runs only once the trigger calls
			// it back.
			StoryTrigger.TriggerOpenPve(checkpointRecord.cardStyleID, checkpointRecord.cardID, next);
		})
			.Then((next) =>
		{


			tipPve.Click(8,false,1);
			tipPve.Click(12,false,1);
			tipPve.Click(17,false,1);
			// Tutorial cards 1-1, 1-2 and 1-3 each anchor their own tip step to the Start button
			// and display it: steps 9, 13 and 18 respectively.
			if (checkpointRecord.cardStyleID == 1 && checkpointRecord.cardID == 1)
			{
				tipPve.Register (btnStart,9);
				tipPve.Display(9);
			}
			if (checkpointRecord.cardStyleID == 1 && checkpointRecord.cardID == 2)
			{
				tipPve.Register (btnStart,13);
				tipPve.Display(13);
			}
			if (checkpointRecord.cardStyleID == 1 && checkpointRecord.cardID == 3)
			{
				tipPve.Register (btnStart,18);
				tipPve.Display(18);
			}

			tipGoldGamble.Click(12,false,1);
			// Card 1-4 points the gold-gamble tip step 13 at Start.
			if (checkpointRecord.cardStyleID == 1 && checkpointRecord.cardID == 4)
			{
				tipGoldGamble.Register (btnStart,13);
				tipGoldGamble.Display (13);
			}
			// Diamond-gamble steps 12 and 15 are registered on Refit and Start for every card, and
			// step 12 is displayed whatever the card.
			tipDiamondGamble.Register (btnRefit.gameObject,12);
			tipDiamondGamble.Register (btnStart.gameObject,15);
			tipDiamondGamble.Click(10,false,2);
			tipDiamondGamble.Display (12);
			tipPVEChapter.Click (6,false,1);
			// Chapter 2 tutorial: card 2-1 points Start at step 7; card 2-2 points Refit at step
			// 11 and Start at step 14.
			if(checkpointRecord.cardStyleID == 2 && checkpointRecord.cardID == 1)
			{
				tipPVEChapter.Register(btnStart.gameObject,7);
				tipPVEChapter.Display(7);
			}
			if(checkpointRecord.cardStyleID == 2 && checkpointRecord.cardID == 2)
			{
				tipPVEChapter.Click(10,false,1);
				tipPVEChapter.Register(btnRefit.gameObject,11);
				tipPVEChapter.Display(11);
				tipPVEChapter.Register(btnStart.gameObject,14);
				tipPVEChapter.Display(14);
			}
			next();
		})
			.Then((next) =>
		{
			// Unlocks with the same key used when locking, so popups resume only after the story
			// and tip steps have run.
			UtilsEx.UnLockPop(lockSectionFightWindow);
			next();
		});

        UpdateView(checkpointRecord);      
    }

    private void _Hide()
    {
        // Hides the card-specific tip steps that _Display may have shown; the diamond-gamble steps
        // are not hidden here.
        tipPve.UIHide(9);
		tipPve.UIHide(13);
		tipPve.UIHide(18);
        tipGoldGamble.UIHide(13);
		tipPVEChapter.UIHide(7);
		tipPVEChapter.UIHide(11);
		tipPVEChapter.UIHide(14);
    }

    private void UpdateView(ThroughCardInfo checkpointRecord)
    {
        var MapInfo = MapConfig.Config[checkpointRecord.cardMapID];

        // For style 1, card 2, the title is the normal format filled with 1, 2 and the card's
        // name.
        string title = string.Format(s_FormatRaceTextNormal, checkpointRecord.cardStyleID, checkpointRecord.cardID, checkpointRecord.name);
        lblSectionTitle.text = title;

        // Exactly three conditions are read, so ParseCondition must return at least three entries
        // or the indexing throws.
        var conditions = CarRaceLogic.PVEConditionManager.ParseCondition(checkpointRecord.judgeStarCondition);
        lblConditionOne.text = conditions[0].Desc();
        lblConditionTwo.text = conditions[1].Desc();
        lblConditionThree.text = conditions[2].Desc();

        stars.Count = checkpointRecord.cardStar;

        rootMap.MapId = checkpointRecord.cardMapID;

        lblStory.text = ThroughDefines.SectionLevelStory(checkpointRecord.cardStyleID, checkpointRecord.cardID);

        // Children are destroyed from the last index down, because DestroyImmediate detaches each
        // one at once and counting upward would skip children as indices shift.
        for (int i = itemTable.transform.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(itemTable.transform.GetChild(i).gameObject);
        }

        // The template is enabled before cloning so each copy starts active; it is disabled again
        // only when the last icon finishes loading.
        itemTemplate.SetActive(true);
        var rewardItemList = checkpointRecord.rewardItems;
        LoadParams[] loadParams = new LoadParams[rewardItemList.Count];
        for (int i = 0; i < rewardItemList.Count; i++)
        {
            int templateID = rewardItemList[i].templateID;
            // Each reward item keeps its own clone; the load callback casts extra back to a
            // RewardItem to reach this clone again.
            rewardItemList[i].ui = Object.Instantiate(itemTemplate) as GameObject;
            rewardItemList[i].ui.transform.parent = itemTable.transform;
            rewardItemList[i].ui.transform.localPosition = Vector3.zero;
            rewardItemList[i].ui.transform.localScale = Vector3.one;
            loadParams[i] = ResourcesManager.BuildLoadParma(templateID, rewardItemList[i]);
        }
        // The grid stays hidden while icons load and is shown and re-laid out only in the finished
        // callback.
        itemTable.gameObject.SetActive(false);
        ResourcesManager.Instance.LoadIcons(loadParams, (BaseGenerate bg, object extra, bool finished) =>
        {
            // A failed load logs the item's templateID, or the raw extra if it is not a
            // RewardItem, and skips that item.
            if (null == bg)
            {
                var failedItem = extra as ThroughCardInfo.RewardItem;
                D.LogError("LoadIcon failed! templateID = " + (null != failedItem ? failedItem.templateID : extra));
                return;
            }

            var rewardItem = extra as ThroughCardInfo.RewardItem;
            int templateID = rewardItem.templateID;
            GameObject ui = rewardItem.ui;
            if (null == ui)
            {
                return;
            }

            if (null != ui.GetComponent<UIMessageSender>())
            {
                ui.GetComponent<UIMessageSender>().UserData = templateID;
            }
            ui.name = "RewardItemToFight";

            var uiItem = ui.GetComponent<UIItem>();
            uiItem.SetItemInfo(templateID, bg.BaseLoadObject as Texture);
            uiItem.TemplateCount = rewardItem.count;

            var countPrivate = ui.transform.Find("CountPrivate");
            // With the privilege on, the private count is base reward times the item's addition,
            // truncated to int: base 10 with addition 1.5 shows x15, with 1.25 shows x12.
            var isOpenCouponPrivileges = Singleton<AliPrivilegeModel>.Instance.hasALiPrivilege;
            if (isOpenCouponPrivileges)
            {
                int cardID = checkpointRecord.cardID;
                int cardStyleID = checkpointRecord.cardStyleID;
                var baseReward = ThroughDefines.GetRewardBaseCount(cardID, cardStyleID, templateID);
                float additionByItemId = Singleton<AliPrivilegeModel>.Instance.GetAdditionByItemId(templateID);
                var firstLabel = countPrivate.GetComponent<UILabel>();
                int showCount = (int)(additionByItemId * baseReward);
                firstLabel.text = string.Format("x{0}", showCount);
            }
            countPrivate.gameObject.SetActive(isOpenCouponPrivileges);

            // On the finished callback the template is hidden, the grid is shown and repositioned,
            // and the loading indicator is dismissed.
            if (finished)
            {
                itemTemplate.gameObject.SetActive(false);
                itemTable.gameObject.SetActive(true);
                itemTable.repositionNow = true;

                Loading.DismissSimple();
            }

        });
    }

    private void OnStartButtonClick(UnityEngine.GameObject target)
    {
        // While a season match is being searched, the PVE start is refused with a toast.
        if (CarRaceGlobal.GlobalData.Instance.MathData.IsSeasonRaceMatching)
        {
            Toast.MakeKeyText("MatchRaceData_Season_Matching");
        }
        else
        {
            RequestStartGame();
        }
        
    }

    void RequestStartGame()
    {
        var cardStyleID = checkpointRecord.cardStyleID;
        var cardID = checkpointRecord.cardID;
        var cardMapID = checkpointRecord.cardMapID;
        var cardRaceMode = checkpointRecord.cardRaceMode;
        var cardMapLap = checkpointRecord.cardMapLap;
        var cardLockState = checkpointRecord.cardLockState;


		// Each DataAmbush event fires only when its tutorial tip is at the start step for that
		// card, for example tipPve at step 9 on card 1-1.
		if (tipPve.CurStep == 9 &&cardStyleID==1&&cardID==1)
		{
			DataAmbush.OnEvent(AmbushEvent.StartPVE1_1);
		}
		if (tipPve.CurStep == 13 &&cardStyleID==1&&cardID==2)
		{
			DataAmbush.OnEvent(AmbushEvent.StartPVE1_2);
		}
		if (tipPve.CurStep == 18 &&cardStyleID==1&&cardID==3)
		{
			DataAmbush.OnEvent(AmbushEvent.StartPVE1_3);
		}
		if (tipGoldGamble.CurStep == 13&&cardStyleID==1&&cardID==4)
		{
			DataAmbush.OnEvent(AmbushEvent.StartPve1_4);
		}
		if (tipDiamondGamble.CurStep == 15&&cardStyleID==1&&cardID==5)
		{
			DataAmbush.OnEvent(AmbushEvent.SecondStart1_5);
		}

        // Only a lock state of 1 starts a race; any other value shows the locked toast and logs
        // the ids.
        if (cardLockState == 1)
        {
            int index = Random.Range(0, 1);
            if (index == 0)
            {
                GetComponent<AudioSource>().clip = (AudioClip)Resources.Load(raceStartSoundpath1, typeof(AudioClip));
            }
            else
            {
                GetComponent<AudioSource>().clip = (AudioClip)Resources.Load(raceStartSoundpath2, typeof(AudioClip));
            }
            GetComponent<AudioSource>().Play();

            // The ids go into global data because InitRoomData, run from the network reply, reads
            // them from there rather than from checkpointRecord.
            CarRaceGlobal.GlobalData.Instance.currentCardInfo.cardStyleID = cardStyleID;
            CarRaceGlobal.GlobalData.Instance.currentCardInfo.cardID = cardID;
            
            // The delegate shows the network-failure toast; a reply dismisses this loader in
            // onReceiveThroughAIInfo.
            Loading.ShowSimple(15, false, delegate() { Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct); });
            // Removing before adding keeps a single subscription even if Start is pressed again
            // before a reply arrives.
            ThroughAction.Instance.onReceiveThroughAIInfo -= onReceiveThroughAIInfo;
            ThroughAction.Instance.onReceiveThroughAIInfo += onReceiveThroughAIInfo;
            ThroughSend.ThroughRequestAISend(cardStyleID, cardID);
            
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ThroughCard_Lock"), 2, ToastMark.correct);
			D.LogWarning("ID : " + cardStyleID + cardID + cardMapID +cardLockState);
        }
    }

    void onReceiveThroughAIInfo(List<ThroughAIInfo> list)
    {
        // Unsubscribes first so the handler runs once per request.
        ThroughAction.Instance.onReceiveThroughAIInfo -= onReceiveThroughAIInfo;
        Loading.DismissSimple();
        
        InitRoomData(list);
        PVESectionData.IsRanSectionLevelFail = false;
        SceneManager.Instance.AutoPush(SceneId.CommonRace, 0, false);
    }

    private void InitRoomData(List<ThroughAIInfo> receiveData)
    {
        int cardStyleID = CarRaceGlobal.GlobalData.Instance.currentCardInfo.cardStyleID;
        int cardID = CarRaceGlobal.GlobalData.Instance.currentCardInfo.cardID;

        var strLevel = string.Format("{0}-{1}", cardStyleID, cardID);
        DataAmbush.Instance.StartLevel(strLevel);

        // Ids are 1-based: style 2, card 3 reads StyleInfo[1].CardInfo[2].
        ThroughCardInfo checkpointRecord = ThroughDefines.StyleInfo[cardStyleID - 1].CardInfo[cardID - 1];
        int cardRaceMode = checkpointRecord.cardRaceMode;
        int cardMapID = checkpointRecord.cardMapID;
        int cardMapLap = checkpointRecord.cardMapLap;

        RoomMode roomMode = RoomMode.Single;
        GameMode gameMode = GameMode.Speed;
        RaceMode raceMode = RaceMode.PVESpeed;

        // Race modes 20, 41 to 45, 51, 52 and 60 map to PVEItem and any other value maps to
        // PVESpeed; room and game mode are Single and Speed either way.
        switch (cardRaceMode)
        {
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 51:
            case 52:
            case 20:
            case 60:
                roomMode = RoomMode.Single;
                gameMode = GameMode.Speed;
                raceMode = RaceMode.PVEItem;
                break;
            default:
                roomMode = RoomMode.Single;
                gameMode = GameMode.Speed;
                raceMode = RaceMode.PVESpeed;
                break;
        }

        RoomHallVo serverRoomHallVo = CarRaceGlobal.GlobalData.Instance.RoomDataTmp.roomHallVo;
        serverRoomHallVo.playerNum = receiveData.Count;
        serverRoomHallVo.roomMode = roomMode;
        serverRoomHallVo.gameMode = gameMode;
        serverRoomHallVo.raceMode = raceMode;
        serverRoomHallVo.mapId = cardMapID;
        serverRoomHallVo.mapLap = cardMapLap;
        List<RoomMember> serverRoomMember = CarRaceGlobal.GlobalData.Instance.RoomDataTmp.seatDatas;
        PlayerData playerData = CarRaceGlobal.GlobalData.Instance.PlayerInfo;
        // Seats are rebuilt from scratch: the local player at seat 0, then each AI at seat i+1, so
        // three AIs fill seats 1 to 3.
        serverRoomMember.Clear();

        RoomMember playerRoomMember = new RoomMember();
        playerRoomMember.Player.PlayerId = playerData.PlayerId;
        playerRoomMember.Player.RobotId =playerData.RobotId;
        playerRoomMember.Player.PlayerName = playerData.PlayerName;
        playerRoomMember.Player.Sex = playerData.Sex;
        playerRoomMember.Player.currentCar = playerData.currentCar;
        playerRoomMember.Player.petId = playerData.petId;
        playerRoomMember.Player.SvipGrade = playerData.SvipGrade;
        playerRoomMember.Player.Sviplevel = playerData.Sviplevel;
        playerRoomMember.Player.QqPrivilegesPlayerInfo = playerData.QqPrivilegesPlayerInfo;
        playerRoomMember.Player.SetPlayerClothes(playerData.PlayerClothes);
        playerRoomMember.serverSeatIndex = 0;
        serverRoomMember.Add(playerRoomMember);

        for (int i = 0; i < receiveData.Count; i++)
        {
            RoomMember robotRoomMember = new RoomMember();
            robotRoomMember.Player.PlayerId = receiveData[i].playerId;
            // AI entries copy fewer fields than the player entry; pet, VIP and privilege data stay
            // at the RoomMember defaults.
            robotRoomMember.Player.IsRobot = true;
            robotRoomMember.Player.RobotId = receiveData[i].robotId;
            robotRoomMember.Player.PlayerName = receiveData[i].playerName;
            robotRoomMember.Player.Sex = receiveData[i].playerSex;
            robotRoomMember.Player.currentCar = receiveData[i].TheCarVo;
            robotRoomMember.Player.SetPlayerClothes(receiveData[i].Clothes);
            robotRoomMember.serverSeatIndex = i + 1;
            serverRoomMember.Add(robotRoomMember);
        }

    }


    private void OnRefitButtonClick(UnityEngine.GameObject target)
    {
        MatchRaceData matchData = CarRaceGlobal.GlobalData.Instance.MathData;
        // IsButExperience is true only when the global flag is set and a season match is being
        // searched.
        carChangeWnd.IsButExperience = GlobalConfig.IsSeasonButExperience && matchData.IsSeasonRaceMatching;

		tipPVEChapter.Register (btnStart,14);
        carChangeWnd.Visable = true;
    }
}
