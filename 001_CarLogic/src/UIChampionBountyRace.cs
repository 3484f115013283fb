/*
 * Drives the bounty race screen. When it is shown, it fetches bounty info and fills the gold and
 * diamond entries with the same car and attempt count. A button press sends a join request, and a
 * successful join pauses invitation pop-ups and starts a random countdown. The player-list reply
 * stores room data; the all-ready reply copies it into the global room, puts every seat on the
 * bounty car and pushes the race scene. Listeners are added before each request and removed as
 * replies arrive. If no room is ready 30 seconds after the countdown ends, a timeout drops the
 * pending listeners.
 */
using System;
using System.Collections.Generic;
using Glow11;
using UnityEngine;

using Object = UnityEngine.Object;

public class UIChampionBountyRace : UIBase
{
    /// <summary>
    /// Parent view; the back button set in Visable switches it back to no selected sub-page.
    /// </summary>
    public UIEntertainmentMain mainView;
    /// <summary>
    /// Help panel that OnButtonBountyClick opens on its bounty section.
    /// </summary>
    public UIChampionRaceHelp _uiHelp;

    /// <summary>
    /// Shows remaining/maximum attempts, written by VipRaceTime.
    /// </summary>
    public UILabel lbTryTime;
    /// <summary>
    /// Matching overlay toggled by ShowWaitingView; the two labels below show its countdown minutes
    /// and seconds.
    /// </summary>
    public GameObject objMatchPlayer;
    public UILabel lbMatchWaitingSec;
    public UILabel lbMatchWaitingMin;

    public UITexture texGoldCar;
    public UILabel lbGoldStamina;
    public UILabel lbGoldCarName;
    public GameObject objStartGold;
    public GameObject objNotStartGold;
    public GameObject objGoldOver;
    public UIButton btnStartGoldRace;

    public UITexture texDiamondCar;
    public UILabel lbDiamondStamina;
    public UILabel lbDiamondCurrency;
    public UILabel lbDiamondCarName;
    public GameObject objStartDiamond;
    public GameObject objNotStartDiamond;
    public GameObject objDiamondOver;
    public UIButton btnStartDiamondRace;

    /// <summary>
    /// Room received from the player-list reply; the all-ready reply stops early while this is
    /// still null.
    /// </summary>
    public RoomData roomData;
    /// <summary>
    /// Latest bounty info. InitRoomData reads carId and OnDiamondRaceClick reads costDiamond from
    /// it, so both rely on an info reply having arrived.
    /// </summary>
    public BountyRaceReceiveData receiveData;

    /// <summary>
    /// Countdown for the matching overlay. It is replaced each time the overlay opens, and stopped
    /// when it reaches zero or the view is released.
    /// </summary>
    public CountDownSTimer timer;

    /// <summary>
    /// Set from the join reply, where result code 0 means success.
    /// </summary>
    public bool isJoinSuccess;

    /// <summary>
    /// Whether attempts remain; RaceStart refuses to send a join request while this is false.
    /// </summary>
    public bool canJoin;

    /// <summary>
    /// Mode sent with the join request: 4 from the gold button, 5 from the diamond button. The join
    /// reply also compares it with 4 to pick a button position.
    /// </summary>
    public int raceMode;

    /// <summary>
    /// True once the all-ready reply has set up the room; the delayed timeout does nothing while it
    /// is true. ShowWaitingView resets it to false whenever the overlay opens.
    /// </summary>
    public bool roomOk; 

    /// <summary>
    /// Lock keys passed to the pause and resume calls on the invitation alert and the guild rank
    /// jump; OnRelease resumes both keys on both systems.
    /// </summary>
    const string lockPvpInvition = "by dev_a: lock PvpInvition";
    const string lockGuildInvition = "by dev_a: lock GuildInvition";

    #region 翻译

    public UILabel Champ_runnerNum;
    public UILabel Champ_rule;
    public UILabel Champ_nowmatch;
    public UILabel Champ_normal;
    public UILabel Champ_diamond;
    public UILabel Champ_todayOver;
    public UILabel Champ_todayOver1;
    public UILabel Champ_nowrunner;
    public UILabel Champ_nowrunner1;
    public UILabel Champ_timeHasNot;
    public UILabel Champ_timeHasNot1;
    public UILabel Champ_todayCar;
    public UILabel Champ_todayCar1;

    #endregion

    #region Init Release

    public override void OnInit()
    {
        // The labels with a 1 suffix reuse the same text keys as their counterparts.
        this.Champ_runnerNum.text = Singleton<UIText>.Instance.GetTextValue("Champ_runnerNum");
        this.Champ_rule.text = Singleton<UIText>.Instance.GetTextValue("Champ_rule");
        this.Champ_nowmatch.text = Singleton<UIText>.Instance.GetTextValue("Champ_nowmatch");
        this.Champ_normal.text = Singleton<UIText>.Instance.GetTextValue("Champ_normal");
        this.Champ_diamond.text = Singleton<UIText>.Instance.GetTextValue("Champ_diamond");
        this.Champ_todayOver.text = Singleton<UIText>.Instance.GetTextValue("Champ_todayOver");
        this.Champ_todayOver1.text = Singleton<UIText>.Instance.GetTextValue("Champ_todayOver");
        this.Champ_nowrunner.text = Singleton<UIText>.Instance.GetTextValue("Champ_nowrunner");
        this.Champ_nowrunner1.text = Singleton<UIText>.Instance.GetTextValue("Champ_nowrunner");
        this.Champ_timeHasNot.text = Singleton<UIText>.Instance.GetTextValue("Champ_timeHasNot");
        this.Champ_timeHasNot1.text = Singleton<UIText>.Instance.GetTextValue("Champ_timeHasNot");
        this.Champ_todayCar.text = Singleton<UIText>.Instance.GetTextValue("Champ_todayCar");
        this.Champ_todayCar1.text = Singleton<UIText>.Instance.GetTextValue("Champ_todayCar");
    }

    public override void OnRelease()
    {
        // Everything the view may have started is torn down here: the countdown, all four reply
        // listeners, the delayed timeout and the invitation pauses taken on join.
        if (timer != null)
        {
            timer.Stop();
        }

        ChampionRaceAction.Instance.RemoveBountyRaceInfoListener(OnResponseBountyRaceInfo);
        ChampionRaceAction.Instance.RemoveBountyJoinRaceListener(OnResponseJoinBountyRace);
        ChampionRaceAction.Instance.RemoveBountyRacePlayerListListener(OnResponseBountyRacePlayerList);
        ChampionRaceAction.Instance.RemoveBountyRaceAllReadyListener(OnResponseBountyRaceAllReady);

        Singleton<GlobalDelegate>.Instance.View.StopCallFunc(OnMathchTimeOut);

        PvpInvitationAlert.Resume(lockPvpInvition);
        GuildDefine.ResumeGoToGuildRank(lockPvpInvition);
        PvpInvitationAlert.Resume(lockGuildInvition);
        GuildDefine.ResumeGoToGuildRank(lockGuildInvition);
    }

    public override bool Visable
    {
        get { return base.Visable; }
        set
        {
            string err = string.Empty;
            // Opening is refused while the bounty system is locked: an error toast shows if one
            // was returned, and visibility stays unchanged. Hiding is never blocked.
            if (value && !TipManager.IsSystemOpen(SystemLimitType.ChampionBounty, out err))
            {
                if (!string.IsNullOrEmpty(err))
                    Toast.MakeText(err, 2.0f, ToastMark.correct);

                return;
            }

            base.Visable = value;
            if (value)
            {
                // Each time the view opens, fresh bounty info is requested and the back button is
                // pointed at the parent view.
                RequestBountyRaceInfo();
                UITopWidget.Current.SetGoBackDelegate("ChampionRace-3", () =>
                {
                    mainView.SwithTo(ChampionRaceSubId.None);
                }, true);
            }
        }
    }

    #endregion

    private void RequestBountyRaceInfo()
    {
        // The listener is registered before the request is sent so it is in place for the reply;
        // the loading overlay gives up after 15 seconds with a network-failure toast.
        ChampionRaceAction.Instance.AddBountyRaceInfoListener(OnResponseBountyRaceInfo);
        {
            Loading.ShowSimple(15f,
                false, () => Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2.0f, ToastMark.correct));
        }
        ChampionRaceSend.RequestBountyRaceInfo();
    }

    private void OnResponseBountyRaceInfo(BountyRaceReceiveData receiveData)
    {
        // One-shot handler: it removes itself, so each RequestBountyRaceInfo yields at most one
        // update.
        Loading.DismissSimple();
        ChampionRaceAction.Instance.RemoveBountyRaceInfoListener(OnResponseBountyRaceInfo);

        if (receiveData == null)
            return;

        this.receiveData = receiveData;

        lbDiamondCurrency.text = receiveData.costDiamond.ToString();

        //Start 按钮
        bool isStart = receiveData.raceStautus != 0;
        // A raceStautus of 0 hides both start buttons; any other value shows them.
        NGUITools.SetActive(btnStartGoldRace.gameObject, isStart);
        NGUITools.SetActive(btnStartDiamondRace.gameObject, isStart);


        int vipLevel = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
        //Data Process
        VipRaceTime(0);


        // The car icon loads asynchronously, and the same texture and name go to both the gold and
        // the diamond entry. Nothing changes if the shop has no item for carId.
        MallItemVo carItem = ShopDataManager.GetInstance().GetItemInfoByTemplateId(receiveData.carId);
        if (carItem != null)
        {
            string picName = carItem.Template_pic;
            Singleton<ResourcesManager>.Instance.CreatBase(
                Utils.GetIconPath(picName),            //路径
                picName, //名称
                (bg, obj) =>
                {
                    Texture t = bg.BaseLoadObject as Texture;
                    texGoldCar.mainTexture = t;
                    texDiamondCar.mainTexture = t;

                    string name = carItem.Template_itemName.ToString();
                    lbGoldCarName.text = name;
                    lbDiamondCarName.text = name;
                },
                null, true);
        }
    }

    /// <summary>
    /// 赏金参赛次数
    /// </summary>
    private void VipRaceTime(int val)
    {

        Loading.DismissSimple();
        // val is added to the server's maximum. With maxRaceTime 5, raceTime 2 and val 0, the
        // label reads 3/5 and canJoin is true; with raceTime 5 it reads 0/5 and canJoin is false.
        int raceTime = receiveData.raceTime;
        int maxRace = receiveData.maxRaceTime + val;

        canJoin = maxRace > raceTime;

        lbTryTime.text = (maxRace - raceTime).ToString() + "/" + maxRace.ToString();

        bool isStart = receiveData.raceStautus != 0;

        // Start objects show while attempts remain and over objects show otherwise. Not-started
        // objects show only when attempts remain but raceStautus is 0.
        objStartGold.SetActive(canJoin);
        objStartDiamond.SetActive(canJoin);

        objGoldOver.SetActive(!canJoin);
        objDiamondOver.SetActive(!canJoin);

        objNotStartGold.SetActive(!isStart && canJoin);
        objNotStartDiamond.SetActive(!isStart && canJoin);
    }

    private void OnResponseJoinBountyRace(int result)
    {
        Loading.DismissSimple();
        ChampionRaceAction.Instance.RemoveBountyJoinRaceListener(OnResponseJoinBountyRace);

        // A non-zero result picks a text key by appending the code, so result 3 looks up
        // ChampionRace_Bounty_JoinRace_Error_3.
        isJoinSuccess = result == 0;

        if (isJoinSuccess == false)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ChampionRace_Bounty_JoinRace_Error_" + result), 2.0f, ToastMark.correct);
            return;
        }
        Vector3 startWorldPos = raceMode == 4 ? btnStartGoldRace.transform.position : btnStartDiamondRace.transform.position;

        // After a successful join, invitation pop-ups and guild rank jumps are paused under both
        // keys while waiting for opponents.
        PvpInvitationAlert.Pause(lockPvpInvition);
        PvpInvitationAlert.Pause(lockGuildInvition);
        GuildDefine.PauseGoToGuildRank(lockPvpInvition);
        GuildDefine.PauseGoToGuildRank(lockGuildInvition);
        ShowWaitingView(true);
    }

    private void OnResponseBountyRacePlayerList(RoomData roomData)
    {
        // One-shot handler; the room stored here is what the all-ready reply later needs.
        ChampionRaceAction.Instance.RemoveBountyRacePlayerListListener(OnResponseBountyRacePlayerList);
        if (roomData == null)
        {
            D.LogError("[服务器!!!!] roomData怎么为空了!!???");
            return;
        }
        this.roomData = roomData;
    }

    private void OnResponseBountyRaceAllReady(bool result)
    {
        ChampionRaceAction.Instance.RemoveBountyRaceAllReadyListener(OnResponseBountyRaceAllReady);

        // The method returns when there is no room data or the result is false, so InitRoomData
        // only runs with room data and a true result.
        if (this.roomData == null || result == false)
            return;

        ShowWaitingView(false);
        PvpInvitationAlert.Pause(lockPvpInvition);
        GuildDefine.PauseGoToGuildRank(lockGuildInvition);

        // On success the race scene is pushed and the pending timeout call is cancelled, so the
        // timeout toast cannot follow.
        roomOk = InitRoomData();
        if (roomOk == true)
        {

            Singleton<SceneManager>.Instance.AutoPush(SceneId.CommonRace);
            Singleton<GlobalDelegate>.Instance.View.StopCallFunc(OnMathchTimeOut);
        }
    }

    private bool InitRoomData()
    {
        // The previous global room's seat list is cleared before the global reference is replaced
        // with the received room.
        Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.seatDatas.Clear();

        Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp = roomData;
        Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.raceMode = RaceMode.BountyRace;

        int playerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        List<RoomMember> seats = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.seatDatas;
        // Every seat, other players included, gets the day's bounty car and the default suit part
        // set, so all racers drive the same car.
        for (int i = 0; i < seats.Count; i++)
        {
            // 替换车辆
            seats[i].Player.currentCar.car_id = receiveData.carId;
            // 初始化套装配件  
            seats[i].Player.currentCar.equipSuitPartIds = CarVO.EquipSuitPartInitIds;
        }
        // Always true, so the all-ready handler always pushes the race scene once it gets this
        // far.
        return true;
    }

    private void ShowWaitingView(bool visable)
    {
        // Hiding only toggles the overlay; showing also restarts the countdown.
        if (objMatchPlayer != null)
            objMatchPlayer.gameObject.SetActive(visable);

        if (objMatchPlayer != null && visable == true)
        {
            // A random float between 15 and 20 seconds, truncated to whole seconds; for example
            // 17.8 becomes 17.
            int totalSeconds = (int)UnityEngine.Random.Range(15f, 20f);

            // roomOk is cleared so the later timeout check reflects only this attempt.
            roomOk = false;
            if (timer != null)
            {
                timer.Stop();
            }
            // Any earlier countdown is stopped first, so only one timer ticks into OnMatchWaiting.
            timer = new CountDownSTimer(totalSeconds, null, OnMatchWaiting);
        }
    }

    private void OnMatchWaiting(int day, int hour, int min, int sec, object extra)
    {

        // Negative parts are clamped to zero before display.
        if (min < 0)
            min = 0;

        if (sec < 0)
            sec = 0;

        //多等30秒
        if (timer != null && min <= 0 && sec <= 0)
        {
            // At zero the countdown stops, and matching gets 30 more seconds before
            // OnMathchTimeOut runs.
            timer.Stop();
            Singleton<GlobalDelegate>.Instance.View.CallDelay(OnMathchTimeOut, 30f);
        }

        // Two-digit display, so 7 seconds shows as 07.
        if (lbMatchWaitingSec != null)
            lbMatchWaitingSec.text = sec.ToString("D2");
        if (lbMatchWaitingMin != null)
            lbMatchWaitingMin.text = min.ToString("D2");

    }

    private void OnMathchTimeOut()
    {
        // Does nothing when the all-ready reply has already set up the room.
        if (roomOk == true)
            return;

        ShowWaitingView(false);
        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ChampionRace_Bounty_TimeOut"), 2.0f, ToastMark.correct);

        // After these two listeners are removed, a late player-list or all-ready reply no longer
        // reaches this view.
        ChampionRaceAction.Instance.RemoveBountyRacePlayerListListener(OnResponseBountyRacePlayerList);
        ChampionRaceAction.Instance.RemoveBountyRaceAllReadyListener(OnResponseBountyRaceAllReady);
    }

    private void RaceStart(int _raceMode)
    {
        // A join is refused when no attempts remain or when a season match is already in progress;
        // each case shows its own toast.
        if (canJoin == false)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ChampionRace_Relay_NoRaceChance"), 2.0f, ToastMark.correct);
            return;
        }

        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching == true)
        {
            Toast.MakeKeyText("MatchRaceData_Season_Matching");
            return;
        }

        raceMode = _raceMode;
        //开始
        ChampionRaceAction.Instance.AddBountyJoinRaceListener(OnResponseJoinBountyRace);
        // All three reply listeners are registered before the join request. The join listener
        // removes itself on reply; the other two stay until their own replies arrive or the
        // timeout runs.
        ChampionRaceAction.Instance.AddBountyRacePlayerListListener(OnResponseBountyRacePlayerList);
        ChampionRaceAction.Instance.AddBountyRaceAllReadyListener(OnResponseBountyRaceAllReady);
        {
            Loading.ShowSimple(15f,
                false, () => Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2.0f, ToastMark.correct));
        }

        ChampionRaceSend.RequestJoinBountyRace(raceMode);
    }

    public void OnGoldRaceClick()
    {
        // The gold entry joins with mode 4.
        RaceStart(4);
    }

    public void OnDiamondRaceClick()
    {
        Action checkByDiamondAction = null;
        checkByDiamondAction = new Action(delegate()
        {
            RaceStart(5);
        });
        // The diamond entry joins with mode 5 and checks against costDiamond from the last info
        // reply. RaceStart runs at once when the money check passes, and the same action is also
        // handed to that check.
        if (UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, receiveData.costDiamond, true, checkByDiamondAction, null))
        {
            checkByDiamondAction();
        }
    }

    public void OnButtonBountyClick(string buttonName)
    {
        // Only the 1BountyRaceHelp button is handled; any other name is ignored.
        switch (buttonName)
        {
            case "1BountyRaceHelp":
                _uiHelp.ShowBounty();
                break;
        }
    }
}
