/*
 * Shows the list of relay races and handles creating, joining and ranking them. When the page is
 * made visible it checks that the system is open and, with the new-feature flag on, that the
 * player has a guild. It then asks for the help config and, once that arrives, for the race list.
 * SetData turns the reply into raceList, putting a create entry first when isCreate is false, and
 * one row per entry is built from Template so that row index matches list index. Each entry runs a
 * countdown for its time label. raceSelected carries the clicked entry from a button click to the
 * server reply.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 接力赛主界面
/// </summary>
public class UIChampionRelayRace : UIBase
{
    #region View

    /// <summary>
    /// The go-back handler registered in Visable uses this view to switch to
    /// ChampionRaceSubId.None.
    /// </summary>
    public UIEntertainmentMain mainView;
    // 规则页
    public UIChampionRaceHelp _uiHelp;
    // 比赛记录
    public UIChampionRaceRecord _uiRecord;
    // 累计发起比赛次数
    public UILabel lbRaceCount;
    // 排行榜页
    public UIChampionRelayRank _uiRelayRank;
    // 比赛信息项
    public GameObject Template;
    // 滚动视图
    public UIScrollView scrollView;
    // 比赛信息表
    public UIGrid Container;
    public UILabel Champ_runnerNum;

    #endregion

    #region vo

    /// <summary>
    /// 接力赛信息
    /// </summary>
    public class RelayRaceVo
    {
        public UIEventCollections ec;
        public UILabel lbCreator;
        public UILabel lbRemainTime;
        public UILabel lbRaceLap;
        public GameObject objCreateRelay;
        public GameObject objStartRelay;
        public GameObject objJoinedRelay;
        public UIMap map;

        public UILabel lbStaminaValue;

        public GameObject btnRaceRank;
        public GameObject btnJoinRace;
        public GameObject btnCreateRace;

        /// <summary>
        /// Counts down Data.remainSec and passes this entry to UpdateRemainTime as its extra
        /// argument. It stays null when Data has mapId and mapLap both -1.
        /// </summary>
        public CountDownSTimer timer;
        /// <summary>
        /// Server entry for this row. The create entry holds a default-constructed
        /// RelayItemReceiveData.
        /// </summary>
        public RelayItemReceiveData Data;
    }

    #endregion

    #region internal method

    /// <summary>
    /// Entry whose button was clicked last. JoinRelayRace and both reply handlers read this field
    /// when they run, not when the request was sent, so another click before a reply changes which
    /// entry the reply is applied to.
    /// </summary>
    private RelayRaceVo raceSelected;

    /// <summary>
    /// Opened by the "0ButtonChangeCar" button. It is released and nulled in OnRelease, so
    /// OnButtonRelayClick must not reach it after release.
    /// </summary>
    private CarChangeCtrl carChangeWnd = new CarChangeCtrl();

    public override void OnInit()
    {
        Champ_runnerNum.text = Singleton<UIText>.Instance.GetTextValue("Champ_runnerNum");
    }

    public override void OnRelease()
    {
        // Drops the list listener in case a request is still waiting for its reply.
        ChampionRaceAction.Instance.RemoveRelayRaceListListener(OnResponseRelayRaceList);

        if (carChangeWnd != null)
        {
            carChangeWnd.Release();
        }
        carChangeWnd = null;
    }

    /// <summary>
    /// Destroys every row widget. raceList and its timers are not touched here; the next list reply
    /// stops the timers and clears the list.
    /// </summary>
    protected override void OnDisable()
    {
        foreach (Transform t in Container.GetChildList())
        {
            Container.RemoveChild(t);
            Destroy(t.gameObject);
        }
    }

    public override bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            string tipMsg = string.Empty;
            // tipMsg is filled by IsSystemOpen. When the system is closed, the hall's subId is
            // reset to 0 and the setter returns before base.Visable, so the page stays hidden.
            if (value && !TipManager.IsSystemOpen(SystemLimitType.ChampionRelay, out tipMsg))
            {
                //提示
                if (!string.IsNullOrEmpty(tipMsg))
                    Toast.MakeText(tipMsg, 2f, ToastMark.correct);
                SceneEntertainmentHall hall = Singleton<SceneManager>.Instance.GetScene<SceneEntertainmentHall>
                    (SceneId.EntertainmentHall.ToString());
                hall.subId = 0;
                return;
            }
            // The guild check runs here only when IsOpenNewFeature is on. The create button checks
            // for a guild on every click.
            if(value && !GuildDefine.HadGuild() && GlobalConfig.IsOpenNewFeature)
            {
                //无军团不能进去
                Toast.MakeKeyText("UIRoot_Camera_ChampionScene_ChampionRaceMain_RootTween_ClipPanel_3EntryRelay_RootLock_Label");
                SceneEntertainmentHall hall = Singleton<SceneManager>.Instance.GetScene<SceneEntertainmentHall>
                    (SceneId.EntertainmentHall.ToString());
                hall.subId = 0;
                return;
            }
            // The base value is set before GetRelayList runs, and only when both checks pass.
            base.Visable = value;
            if (value)
            {
                GetRelayList();
                UITopWidget.Current.SetGoBackDelegate("ChampionRace-2", () =>
                {
                    mainView.SwithTo(ChampionRaceSubId.None);
                }, true);
            }
        }
    }

    /// <summary>
    /// Two-step request: the list is asked for only after the help config reply arrives.
    /// </summary>
    private void GetRelayList()
    {
        System.Action<RelayHelpConfig> temp = null;

        // temp is declared as null first so the lambda can remove itself by reference, which means
        // it runs once for each config reply.
        temp = (RelayHelpConfig cfg) =>
        {
            ChampionRaceAction.Instance.RemoveRelayHelpConfigListener(temp);
			// The spinner gives up after 15 s and shows the network-failure toast.
			// OnResponseRelayRaceList dismisses it.
			Loading.ShowSimple(15f, false, () => {
				Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
			});
            ChampionRaceAction.Instance.AddRelayRaceListListener(OnResponseRelayRaceList);
            ChampionRaceSend.RequestRelayRaceList();
        };

        ChampionRaceAction.Instance.RemoveRelayHelpConfigListener(temp);
        ChampionRaceAction.Instance.AddRelayHelpConfigListener(temp);
        ChampionRaceSend.RequestRelayHelpConfig();
    }

    private void OnResponseRelayRaceList(RelayListReceiveData receiveData)
    {
        // Removing itself first means each list request is handled once. A null reply only
        // dismisses the spinner and leaves the rows as they were.
        ChampionRaceAction.Instance.RemoveRelayRaceListListener(OnResponseRelayRaceList);
        Loading.DismissSimple();

        if (receiveData == null)
        {
            return;
        }

        // Old timers are stopped before the list is cleared. Otherwise they would go on calling
        // UpdateRemainTime for entries that are no longer shown.
        for (int i = 0; i < this.raceList.Count; ++i)
        {
            if (this.raceList[i].timer != null)
            {
                this.raceList[i].timer.Stop();
            }
        }
        this.raceList.Clear();

        // raceList was just cleared, so AppendRaceVo's relayId check only merges duplicates that
        // come within this reply.
        SetData(receiveData);
        ///刷新累计次数
        RANK_ResponseAllMessageVO allMsg = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.allMessageVO;
        // Shows element 0 over element 1 of relay_race_joins; for example, values 2 and 5 show
        // "2/5".
        lbRaceCount.text = allMsg.relay_race_joins[0].ToString() + "/" + allMsg.relay_race_joins[1].ToString();

        // Old rows are destroyed before rebuilding, and raceList was rebuilt from this reply, so
        // row index i lines up with the entry that SetData placed there.
        foreach (Transform t in Container.GetChildList())
        {
            Container.RemoveChild(t);
            Destroy(t.gameObject);
        }

        int count = 0;
        // When isCreate is false, row 0 shows the create entry and count becomes 1. Server entry i
        // then goes to row i + 1; with 3 entries the rows are 0 to 3.
        if (!receiveData.isCreate)
        {
            GameObject obj = Instantiate(Template) as GameObject; 
            obj.SetActive(true);
            // The row is bound and filled before it is added to the grid.
            OnRelayItemChange(0, obj.transform);
            Container.AddChild(obj.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            ++count;
        }

        for (int i = 0; i < receiveData.list.Count; ++i)
        {
            GameObject obj = Instantiate(Template) as GameObject;
            obj.SetActive(true);
            OnRelayItemChange(i + count, obj.transform);
            Container.AddChild(obj.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
        }

        // No sorting keeps the rows in insertion order so they stay aligned with raceList.
        // repositionNow lays them out, and ResetPosition scrolls back to the start.
        Container.sorting = UIGrid.Sorting.None;
        Container.repositionNow = true;
        scrollView.ResetPosition();
    }

    /// <summary>
    /// One entry per row, kept at the same index as its row.
    /// </summary>
    private List<RelayRaceVo> raceList = new List<RelayRaceVo>();

    /// <summary>
    /// Linear search by relayId. On a match only Data is replaced, so the entry keeps its widget
    /// references and its running timer, and the timer is not restarted with the new remainSec. A
    /// new entry is appended and gets its timer.
    /// </summary>
    private void AppendRaceVo(RelayItemReceiveData info)
    {
        if (this.raceList == null || info == null)
        {
            return;
        }

        for (int i = 0; i < this.raceList.Count; ++i)
        {
            RelayRaceVo raceVo = this.raceList[i];
            if (raceVo.Data.relayId == info.relayId)
            {
                // 同信息，不再添加
                this.raceList[i].Data = info;
                return;
            }
        }

        // 新信息
        RelayRaceVo raceVO = new RelayRaceVo();
        raceVO.Data = info;
        this.raceList.Add(raceVO);

        StartTimer(raceVO);
    }

    /// <summary>
    /// Any earlier timer is stopped so that only one countdown runs per entry. Data with mapId and
    /// mapLap both -1 marks a race that has not been created, and it gets no timer.
    /// </summary>
    private void StartTimer(RelayRaceVo vo)
    {
        if (vo.timer != null)
        {
            vo.timer.Stop();
        }

        bool bCreateRace = (vo.Data.mapId == -1 && vo.Data.mapLap == -1);

        if (!bCreateRace)
        {
            vo.timer = new CountDownSTimer(vo.Data.remainSec, vo, UpdateRemainTime);
        }
    }

    /// <summary>
    /// Timer callback. Days are folded into hours: 1 day, 2 h, 5 min, 9 s shows "26:05:09".
    /// </summary>
    private void UpdateRemainTime(int day, int hour, int min, int sec, object extra)
    {
        hour = hour + day * 24;

        const string DefaultCreatorName = "?";
        const string DefaultRaceLap = "? / ?";
        const string DefaultTimeFormat = "--:--:--";
        RelayRaceVo raceVO = extra as RelayRaceVo;
        // While the row still shows the "?" placeholders, the time stays "--:--:--". The null
        // checks cover entries whose row has not been bound yet.
        if (raceVO != null && raceVO.lbCreator != null && raceVO.lbCreator.text == DefaultCreatorName && raceVO.lbRaceLap != null && raceVO.lbRaceLap.text == DefaultRaceLap)
        {
            raceVO.lbRemainTime.text = DefaultTimeFormat;
            return;
        }
        else
        {
            if (raceVO != null && raceVO.lbRemainTime != null)
            {
                raceVO.lbRemainTime.text = hour.ToString("D2") + ":" + min.ToString("D2") + ":" + sec.ToString("D2");
            }
        }

        // At zero the join button is hidden and this entry's own timer is stopped, so the callback
        // stops firing.
        if (raceVO != null && day <= 0 && hour <= 0 && min <= 0 && sec <= 0)
        {
            if (raceVO.btnJoinRace != null)
            {
                raceVO.btnJoinRace.SetActive(false);
            }
            raceVO.timer.Stop();
        }
    }

    /// <summary>
    /// Fills raceList from a non-null reply. The create entry goes first when isCreate is false,
    /// then every list item follows in order.
    /// </summary>
    public void SetData(RelayListReceiveData receiveData)
    {
        if (!receiveData.isCreate)
        {
            this.AppendRaceVo(new RelayItemReceiveData());
        }

        for (int i = 0; i < receiveData.list.Count; i++)
        {
            this.AppendRaceVo(receiveData.list[i]);
        }
    }

    /// <summary>
    /// Writes the fixed localized captions into a row. Each label's lookup name is also its text
    /// key, except Champ_rank, which uses the "Champ_ranklist" text.
    /// </summary>
    private void chageText(Transform target)
    {
        UIEventCollections ecCommon = target.GetComponent<UIEventCollections>();
        UILabel lbCreator = ecCommon.GetTargetComponent<UILabel>("Champ_creator");
        UILabel lbCompleteCircleNumber = ecCommon.GetTargetComponent<UILabel>("Champ_completeCircleNumber"); 
        UILabel lbRemainingTime = ecCommon.GetTargetComponent<UILabel>("Champ_remainingTime");
        UILabel lbRank = ecCommon.GetTargetComponent<UILabel>("Champ_rank");
        UILabel lbRunner = ecCommon.GetTargetComponent<UILabel>("Champ_runner");
        UILabel lbCreate = ecCommon.GetTargetComponent<UILabel>("Champ_create");
        UILabel lbRunnered = ecCommon.GetTargetComponent<UILabel>("Champ_runnered");
        lbCreator.text = Singleton<UIText>.Instance.GetTextValue("Champ_creator");
        lbCompleteCircleNumber.text = Singleton<UIText>.Instance.GetTextValue("Champ_completeCircleNumber");
        lbRemainingTime.text = Singleton<UIText>.Instance.GetTextValue("Champ_remainingTime");
        lbRank.text = Singleton<UIText>.Instance.GetTextValue("Champ_ranklist");
        lbRunner.text = Singleton<UIText>.Instance.GetTextValue("Champ_runner");
        lbCreate.text = Singleton<UIText>.Instance.GetTextValue("Champ_create");
        lbRunnered.text = Singleton<UIText>.Instance.GetTextValue("Champ_runnered");
    }

    /// <summary>
    /// Binds raceList[index] to a row. Widgets are looked up only while null, so an entry keeps the
    /// references from the first row it was bound to. Entries are rebuilt with each reply, so each
    /// is bound once.
    /// </summary>
    private void OnRelayItemChange(int index, Transform target)
    {
        RelayRaceVo raceVo = this.raceList[index];

        if (raceVo.ec == null)
        {
            raceVo.ec = target.GetComponent<UIEventCollections>();
        }
        if (raceVo.lbCreator == null)
        {
            raceVo.lbCreator = raceVo.ec.GetTargetComponent<UILabel>("LabelRaceCreator");
        }
        if (raceVo.lbRemainTime == null)
        {
            raceVo.lbRemainTime = raceVo.ec.GetTargetComponent<UILabel>("LabelRemainingTime");
        }
        if (raceVo.lbRaceLap == null)
        {
            raceVo.lbRaceLap = raceVo.ec.GetTargetComponent<UILabel>("LabelRaceLap");
        }
        if (raceVo.objCreateRelay == null)
        {
            raceVo.objCreateRelay = raceVo.ec["RootCreateRelayRace"];
        }

        if (raceVo.objStartRelay == null)
        {
            raceVo.objStartRelay = raceVo.ec["RootStartRelayRace"];
        }

        if (raceVo.objJoinedRelay == null)
        {
            raceVo.objJoinedRelay = raceVo.ec["JoinedRelayRace"];
        }

        if (raceVo.map == null)
        {
            raceVo.map = raceVo.ec.GetTargetComponent<UIMap>("Map");
        }

        if (raceVo.lbStaminaValue == null)
        {
            raceVo.lbStaminaValue = raceVo.ec.GetTargetComponent<UILabel>("LabelRelayRaceStamina");
        }

        if (raceVo.btnJoinRace == null)
        {
            raceVo.btnJoinRace = raceVo.ec["ButtonStartRelay"];
        }
        if (raceVo.btnCreateRace == null)
        {
            raceVo.btnCreateRace = raceVo.ec["ButtonCreateRelay"];
        }

        if (raceVo.btnRaceRank == null)
        {
            raceVo.btnRaceRank = raceVo.ec["ButtonRelayRaceRank"];
        }
        chageText(target);      

        // The entry rides on the listener's parameter. The click handlers read it back into
        // raceSelected. Assigning onClick replaces any earlier handler.
        UIEventListener eventListener = UIEventListener.Get(raceVo.btnCreateRace);
        eventListener.onClick = this._OnButtonCreateRelayClick;
        eventListener.parameter = raceVo;

        eventListener = UIEventListener.Get(raceVo.btnJoinRace);
        eventListener.onClick = this._OnButtonJoinRelayClick;
        eventListener.parameter = raceVo;

        eventListener = UIEventListener.Get(raceVo.btnRaceRank);
        eventListener.onClick = this._OnButtonRelayRankClick;
        eventListener.parameter = raceVo;

		this.ShowDetail(raceVo);
    }

	/// <summary>
	/// Chooses what the row shows. An entry with mapId and mapLap both -1 shows the create root
	/// with "?" placeholders and the diamond cost from RelayHelpData. Any other entry shows its map
	/// and either the start or the joined root, depending on isJoined. The rank button shows when
	/// curLap is 0 or more.
	/// </summary>
	private void ShowDetail(RelayRaceVo vo)
	{
        const string DefaultCreatorName = "?";
        const string DefaultRaceLap = "? / ?";
        const string DefaultTimeFormat = "--:--:--";

		string creator = vo.Data.creatorName;
		string raceLap = vo.Data.curLap + " / " + vo.Data.mapLap;
		bool bCreateRace = false;
		bool bJoined = vo.Data.isJoined;
		if (vo.Data.mapId == -1 && vo.Data.mapLap == -1)
		{
			vo.map._texMap.gameObject.AddComponent<ChampionTweenMap>();
			bCreateRace = true;

			bJoined = false;
			creator = DefaultCreatorName;
			raceLap = DefaultRaceLap;

			UILabel lbStaminaUsed = vo.objCreateRelay.Find<UILabel>("LabelCreateCurrencyNeeded");
			lbStaminaUsed.text = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.RelayHelpData.NeedDiamond.ToString();
		}
		else
		{
			vo.map.MapId = vo.Data.mapId;
		}

		vo.lbCreator.text = creator;
		// The time resets to the placeholder; the entry's timer writes the real value on its next
		// tick.
		vo.lbRemainTime.text = DefaultTimeFormat;
		vo.lbRaceLap.text = raceLap;
		vo.objCreateRelay.SetActive(bCreateRace);
		vo.objStartRelay.SetActive(!bCreateRace && !bJoined);
		vo.objJoinedRelay.SetActive(!bCreateRace && bJoined);
		vo.map._texMap.gameObject.SetActive(!bCreateRace);
		vo.btnRaceRank.gameObject.SetActive(vo.Data.curLap >= 0);
	}

    /// <summary>
    /// Sends the join for raceSelected. OnResponseJoinRelayRace removes the listener and dismisses
    /// the spinner.
    /// </summary>
    private void JoinRelayRace()
    {
        ChampionRaceAction.Instance.AddRelayJoinRaceListener(OnResponseJoinRelayRace);
		Loading.ShowSimple(15f, false, () => {
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
		});
        ChampionRaceSend.RequestJoinRelayRace(raceSelected.Data.relayId);
    }

    private void OnResponseJoinRelayRace(RelayRobotListReceiveData receiveData)
    {
        Loading.DismissSimple();
        ChampionRaceAction.Instance.RemoveRelayJoinRaceListener(OnResponseJoinRelayRace);

        if (receiveData == null)
        {
            return;
        }
        // 检测主要数据
        if (receiveData.result > 0 || receiveData.result <= -1)
        {
            return;
        }
        // 不同的情况
        if (receiveData.createrId != raceSelected.Data.relayId)
        {
            return;
        }

        Vector3 sourceCenter = raceSelected.objStartRelay.transform.position;

        MatchRaceData data = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
        data.relayGuildId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.GuildID;
        bool bInit = InitRoomData();

        if (bInit)
        {
            int levelValue = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level;
            // Pushes the common race scene, then records the chosen relay id in
            // ChampionRelayGlobalData.
            Singleton<SceneManager>.Instance.AutoPush(SceneId.CommonRace, 0, false);
            ChampionRelayGlobalData.SelectRelayId = raceSelected.Data.relayId;
        }
    }

    /// <summary>
    /// Overwrites the shared RoomDataTmp for a single-player, speed-mode relay run of one lap on
    /// the selected map. The seats are cleared and hold only the local player's copied details.
    /// Always returns true.
    /// </summary>
    private bool InitRoomData()
    {
        RoomHallVo roomHallVo = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo;
        roomHallVo.playerNum = 1;
        roomHallVo.roomMode = RoomMode.Single;
        roomHallVo.gameMode = GameMode.Speed;
        roomHallVo.raceMode = RaceMode.RelayRace;
        roomHallVo.mapId = raceSelected.Data.mapId;
        roomHallVo.mapLap = 1;

        List<RoomMember> seatDatas = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.seatDatas;
        PlayerData userInfo = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;

        seatDatas.Clear();
        RoomMember member = new RoomMember();
        member.Player.PlayerId = userInfo.PlayerId;
        member.Player.RobotId = userInfo.RobotId;
        member.Player.PlayerName = userInfo.PlayerName;
        member.Player.currentCar = userInfo.currentCar;
        member.Player.petId = userInfo.petId;
        member.Player.SvipGrade = userInfo.SvipGrade;
        member.Player.Sviplevel = userInfo.Sviplevel;
        member.Player.QqPrivilegesPlayerInfo = userInfo.QqPrivilegesPlayerInfo;
        member.Player.SetPlayerClothes(userInfo.PlayerClothes);
        seatDatas.Add(member);

        return true;
    }

    /// <summary>
    /// Updates the selected entry in place from the reply and the local player's name, then redraws
    /// it and starts its timer. The create row becomes a normal race without fetching the list
    /// again. SetCreatRelaySuccess runs only when an entry was selected.
    /// </summary>
    private void OnResponseCreateRelayRace(RelayItemReceiveData receiveData)
    {
        Loading.DismissSimple();
        ChampionRaceAction.Instance.RemoveRelayRaceCreateListener(OnResponseCreateRelayRace);

        string createStr = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.GetRelayCreatorText();

        Toast.MakeKeyText(createStr);

        if (raceSelected != null)
        {
            raceSelected.Data.creatorName = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerName;
            raceSelected.Data.relayId = receiveData.relayId;
            raceSelected.Data.isJoined = receiveData.isJoined;
            raceSelected.Data.mapId = receiveData.mapId;
            raceSelected.Data.mapLap = receiveData.mapLap;
            raceSelected.Data.curLap = receiveData.curLap;
            raceSelected.Data.rewardCount = receiveData.rewardCount;
            raceSelected.Data.remainSec = receiveData.remainSec;

            ShowDetail(raceSelected);
            StartTimer(raceSelected);

            Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.SetCreatRelaySuccess();
        }
    }
    #endregion

    #region Button Click

    /// <summary>
    /// Checks run in this order: season matching, remaining creations in relay_race_creates[0],
    /// guild membership, and then 50 diamonds.
    /// </summary>
    private void _OnButtonCreateRelayClick(GameObject target)
    {
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            Toast.MakeKeyText("MatchRaceData_Season_Matching");
            return;
        }

        RANK_ResponseAllMessageVO allMsg = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.allMessageVO;
        if (allMsg.relay_race_creates[0] <= 0)
        {
            MatchRaceData.ShowErrorTips(3);
            return;
        }
        //加军团限制
        if (!GuildDefine.HadGuild())
        {
            Toast.MakeKeyText("UIRoot_Camera_ChampionScene_ChampionRaceMain_RootTween_ClipPanel_3EntryRelay_RootLock_Label");
            return;
        }
        System.Action func = null;
        // raceSelected is read from the button's parameter only when func runs, just before the
        // create request is sent.
        func = () => 
        {
            UIEventListener eventListener = UIEventListener.Get(target);
            raceSelected = eventListener.parameter as RelayRaceVo;
            ChampionRaceAction.Instance.AddRelayRaceCreateListener(OnResponseCreateRelayRace);
            Loading.ShowSimple(15f, false, () => {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
            });
            ChampionRaceSend.RequestCreateRelayRace();
        };

        // func is passed to HasEnoughMoney as well, and it is called directly when that check
        // returns true.
        if (UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, 50, true, func, null, null, true))
        {
            func();
        }

    }

    /// <summary>
    /// Refuses while season matching is on or when relay_race_joins[0] is 0 or less; otherwise it
    /// selects the clicked entry and sends the join.
    /// </summary>
    private void _OnButtonJoinRelayClick(GameObject target)
    {
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            Toast.MakeKeyText("MatchRaceData_Season_Matching");
            return;
        }

        RANK_ResponseAllMessageVO allMsg = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.allMessageVO;
        if (allMsg.relay_race_joins[0] <= 0)
        {
            MatchRaceData.ShowErrorTips(4);
            return;
        }

        UIEventListener eventListener = UIEventListener.Get(target);
        raceSelected = eventListener.parameter as RelayRaceVo;

        JoinRelayRace();
    }

    /// <summary>
    /// Dispatch by button name. Names not listed are ignored. IsButExperience is true only when the
    /// season experience flag and season matching are both on.
    /// </summary>
    public void OnButtonRelayClick(string buttonName)
    {
        switch (buttonName)
        {
            case "0ButtonChangeCar":
                {
                    MatchRaceData data = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
                    carChangeWnd.IsButExperience = GlobalConfig.IsSeasonButExperience && data.IsSeasonRaceMatching;
                    carChangeWnd.Visable = true;
                }
                break;
            case "1RelayRaceHelp":
                _uiHelp.ShowRelay();
                break;
            case "2RelayRaceRecord":
                _uiRecord.ShowRelayRecord();
                break;
        }
    }

    /// <summary>
    /// Set must run before Visable, because showing the rank page requests the list with the relay
    /// id passed here.
    /// </summary>
    private void _OnButtonRelayRankClick(GameObject target)
    {
        UIEventListener eventListener = UIEventListener.Get(target);
        raceSelected = eventListener.parameter as RelayRaceVo;
        _uiRelayRank.Set(raceSelected.Data.relayId, raceSelected.Data.mapId, raceSelected.map._texMap.mainTexture);
        _uiRelayRank.Visable = true;
    }

    #endregion


}
