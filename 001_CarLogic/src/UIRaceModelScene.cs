/*
 * Runs the race-mode menu, a set of mode cards (story, PVP, driving licence, competition,
 * entertainment, cops and a Cupid event). Global config, player data and PlayerPrefs keys decide
 * each card's visibility, position, lock mask, labels and red point. OnInit works in order under a
 * transparent loading overlay. It applies the config-driven layout and remote backgrounds, finds
 * the PVP nodes, refreshes the labels, plays the fly-in, and registers guide tips on the PVP and
 * story cards. Click handlers push the matching scene, or show a toast when a mode is switched
 * off, below its unlock level or not running now.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;
using Glow11;
using System;

public class UIRaceModelScene : UIBase
{
    //界面组件
    private Transform pveLabeltrans;            //上部label父类
    private Transform driverLense;              //驾照
    public GameObject effectPrafab;             //射击特效
    /// <summary>
    /// Found by path in OnInit and needed by UpdateUI, which sets its onClick and toggles
    /// rootPvpLock.
    /// </summary>
    private UIEventListener buttonPvpCard;      //Pvp卡牌按钮
    private GameObject rootPvpLock;             //pvp卡牌未开启节点
    public UITexture _spPve;
    public UISprite _spDriveLisence;
    public UITexture _BGPvp;
    public UITexture _BGMap;
    public UITexture _BGPve;
    public UITexture _BGChampion;
    public UITexture _BGDriveLisence;
    public UITexture _BGEntertainment;
    public UITexture _BGCompetition;
    public UITexture _BGCops;
    [Space(10)]
    //警匪二期新增：红点，未开启logo，时间：盒子：开启时间
    public GameObject CopsRedPoint;
    public UILabel _labelCopsUnLock;
    public UILabel _labelCopsBox;
    public UILabel _labelCopsTime;
    public GameObject _rootCopsLock;

    [Space(10)]
    //情人节活动
    public UILabel _labelCupidUnLock;
    public UILabel _labelCupidBox;
    public UILabel _labelCupidTime;
    public GameObject _rootCupidLock;
    public UITexture textureCupid;
    /// <summary>
    /// oldCupid is the default picture; newCupid is used only when the server reply handled in
    /// UpdateCupidInfo marks the new mode as entered and open.
    /// </summary>
    public Texture oldCupid;
    public Texture newCupid;
    /// <summary>
    /// Written only by the Cupid check callback.
    /// </summary>
    private bool ShowNewCupidPicture = false;

    private Dictionary<int, string> sectionNames;
    /// <summary>
    /// Guide tips taken from TipManager; OnInit assigns only tipPvp, tipPve, tipGoldGamble and
    /// tipDiamondGamble.
    /// </summary>
    private Tip tipPve;
    private Tip tipGoldGamble;
    private Tip tipDiamondGamble;
    private Tip tipPVEChapter;
    private Tip tipTech;
    private Tip tipGarage;
    private Tip tipDriveLisence;
    private Tip tipPvp;

    #region command
    public override void OnInit()
    {
        // Covers the whole setup and is dismissed as the last step of OnInit.
        Loading.ShowTransparent(LoadingKey.Global);
        this.InitUI();
        // 初始化界面组件
        buttonPvpCard = UIHelper.FindNodeByPath<UIEventListener>("RootTween/Content/SpritePVP", transform);
        rootPvpLock = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/SpritePVP/RootPvpLock", transform);
        this.UpdateUI();

        Transform root = this.FindPath<Transform>("RootTween/Content");
        UIHelper.FlyInMenu(root, 400, 38, 0.4f);
        tipPvp = Singleton<TipManager>.Instance.GetTip(FocusId.PVPFocus);
        // Most tip groups go Click condition, Register on a card, then Display for the same
        // action; tipPve adds three such groups to the story card.
        tipPvp.Click((int)SwfClickID.CLICK_MENU_FUNCTION, false, (int)TipCompare.MenuFunction.PVP);
        tipPvp.Register(buttonPvpCard.gameObject, (int)TipAction.ShowPVPTip);
        tipPvp.Display((int)TipAction.ShowPVPTip);
        tipPve = Singleton<TipManager>.Instance.GetTip(FocusId.PVEFocus);
        tipPve.Click((int)TipAction.ShowPVEChapter, false, (int)TipCompare.ShowPVEChapter.Overtly);
        tipPve.Register(_spPve.gameObject, (int)TipAction.ShowPVETip);
        tipPve.Display((int)TipAction.ShowPVETip);
        tipPve.Click((int)TipAction.ShowPVEManual, false, (int)TipCompare.ShowPVEManual.NotOpen);
        tipPve.Register(_spPve.gameObject, (int)TipAction.HidePVETip);
        tipPve.Display((int)TipAction.HidePVETip);
        tipPve.Click((int)TipAction.PetTipOnClick, false, (int)TipCompare.PetManual.GoIntoPveToStart);
        tipPve.Register(_spPve.gameObject, (int)TipAction.ShowPveTishi);
        tipPve.Display((int)TipAction.ShowPveTishi);
        // The gold and diamond gamble tips also register their actions on the story card's object.
        tipGoldGamble = Singleton<TipManager>.Instance.GetTip(FocusId.GoldGambleFocus);
        tipGoldGamble.Click((int)TipAction.KeepPveTishi, false, (int)TipCompare.ShowPveTishi.Activity);
        tipGoldGamble.Click((int)TipAction.ShowPVEManual, false, (int)TipCompare.ShowPveTishi.Activity_JinBi);
        tipGoldGamble.Register(_spPve.gameObject, (int)TipAction.HidePVETip);
        tipGoldGamble.Display((int)TipAction.HidePVETip);
        tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);
        tipDiamondGamble.Click((int)TipAction.HidePveTishi, false, (int)TipCompare.ShowPveTishi.Activity_DuiJu);
        tipDiamondGamble.Register(_spPve.gameObject, (int)TipAction.KeepPveTishi);
        tipDiamondGamble.Display((int)TipAction.KeepPveTishi);
        tipDiamondGamble.Click((int)TipAction.DiamondGambleOnClickCloseWindow, false, (int)TipCompare.HidePveTishi.DiamondGamble);
        tipDiamondGamble.Display((int)TipAction.DiamondGambleUseBroadcast);
        Loading.DismissTransparent();
    }

    private void InitUI()
    {
        //驾照
        _BGDriveLisence.gameObject.SetActive(GlobalConfig.OpenDriversLicence);
        //驾照未开启
        if (!GlobalConfig.OpenDriversLicence)
        {
            // With the licence card hidden, the story card moves to world x 0, keeping its y and
            // z.
            var oldPosPve = _BGPve.gameObject.transform.position;
            _BGPve.gameObject.transform.position = new Vector3(0, oldPosPve.y, oldPosPve.z);
        }
        //情人节活动
        textureCupid.transform.parent.gameObject.SetActive(GlobalConfig.CupidRaceIsAppear);
        if (!GlobalConfig.CupidRaceIsAppear)
        {
            // Without the Cupid card the neighbours shift in world x: champion by -125,
            // competition by -120, PVP by +120.
            var oldChamPos = _BGChampion.gameObject.transform.position;
            _BGChampion.gameObject.transform.position = new Vector3(oldChamPos.x-125, oldChamPos.y, oldChamPos.z);
            oldChamPos = _BGCompetition.gameObject.transform.position;
            _BGCompetition.gameObject.transform.position = new Vector3(oldChamPos.x - 120, oldChamPos.y, oldChamPos.z);
            oldChamPos = _BGPvp.gameObject.transform.position;
            _BGPvp.gameObject.transform.position = new Vector3(oldChamPos.x + 120, oldChamPos.y, oldChamPos.z);
        }
        // Backgrounds are fetched through HttpDownloadCaches, keyed by raceModelBGType; the
        // champion and map textures are not loaded here.
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGPvp, _BGPvp);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGPve, _BGPve);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGDrivingLicense, _BGDriveLisence);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGEntertainment, _BGEntertainment);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGCompetition, _BGCompetition);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGCops, _BGCops);
    }

    private void UpdateUI()
    {
        // Every node below must exist under this root, since Transform.Find returns null for a
        // missing path.
        var root = "RootTween/Content";
        this.pveLabeltrans = transform.Find(root + "/TwoMenus/SpritePVE/LabelInfo");
        UITable pveGrid = pveLabeltrans.GetComponent<UITable>();
        UILabel pveLabel = pveLabeltrans.Find("LabelChapterName").GetComponent<UILabel>();
        int curStyle = ThroughDefines.CurrentStyle;
        // A CurrentStyle of -1 falls back to style 1 for the chapter name.
        if (curStyle == -1)
        {
            curStyle = 1;
        }
        pveLabel.text = ThroughDefines.SectionName(curStyle);

        this.driverLense = transform.Find(root + "/TwoMenus/SpriteDrivingLicense/LabelInfo");
        Transform notHaveGrid = transform.Find(root + "/TwoMenus/SpriteDrivingLicense/notHaveLabel");

        UILabel driverLabel = driverLense.Find("LabelDriverLicense").GetComponent<UILabel>();
        UISprite spriteDriver = driverLense.Find("SpriteDriverLicense").GetComponent<UISprite>();
        //驾照
        DriverLevelType driverLicense = GlobalData.Instance.PlayerInfo.OpenedDriverLevel;
        // Licence info shows only from level A up; lower levels show the not-have label instead.
        if (driverLicense >= DriverLevelType.A)
        {
            driverLense.gameObject.SetActive(true);
            notHaveGrid.gameObject.SetActive(false);
            // The string is taken from the level one below the opened one. Only "A" to "D" pick a
            // sprite; any other string keeps the current sprite but still forms a text key like
            // "DriverLicense_B".
            string LicenseID = DriverLicenseData.ToDriverLevelString(driverLicense-1);
            if (LicenseID == "A")
            {
                spriteDriver.spriteName = "DriversLicence_Ajiazhaodengjianniu_Background_Normal";
            }
            else if (LicenseID == "B")
            {
                spriteDriver.spriteName = "DriversLicence_Bjiazhaodengjianniu_Background_Normal";
            }
            else if (LicenseID == "C")
            {
                spriteDriver.spriteName = "DriversLicence_Cjiazhaodengjianniu_Background_Normal";
            }
            else if (LicenseID == "D")
            {
                spriteDriver.spriteName = "DriversLicence_Djiazhaodengjianniu_Background_Normal";
            }
            var driverLicenseStr = "DriverLicense_" + LicenseID;
            driverLabel.text = UIText.Instance.GetTextValue(driverLicenseStr);
        }
        else
        {
            notHaveGrid.gameObject.SetActive(true);
            driverLense.gameObject.SetActive(false);
        }

        // The PVP lock shows only when the new-feature switch is on and CanPVPFocus is false; with
        // the switch off the card is never locked.
        var isPvpLock = (GlobalConfig.IsOpenNewFeature && !TipManager.CanPVPFocus());
        rootPvpLock.SetActive(isPvpLock);
        buttonPvpCard.onClick = OnSpritePVPClick;
        //情人节活动
        UpdateCupidInfo();

        //警匪内容 红点
        var keyTemp = NetManager.GateWay.ServerName + GlobalData.Instance.PlayerInfo.PlayerId + "CopsRedPoint";
        // The key joins server name, player id and "CopsRedPoint", e.g. "S1" and 42 give
        // "S142CopsRedPoint", and OnSpriteCposClick writes it on entry. A closed system or config
        // switch counts as seen, so the red point shows only when both are open and the key is
        // absent.
        var haskey = PlayerPrefs.HasKey(keyTemp);
        if (!TipManager.IsSystemOpen(SystemLimitType.Gangster) || !GlobalConfig.GangsterIsOpen)
        {
            haskey = true;
        }
        CopsRedPoint.SetActive(haskey==false);
    }

    /// <summary>
    /// Sets lock, level label and red point on a card that has LabelNeededLevel, RootLocked and
    /// RedPoint children, and returns whether the system is enabled; a null card returns false. The
    /// shown level stays 1 unless the card name contains "champion" in any letter case. The
    /// red-point key ends with the enum name, e.g. "S142Cupid", and the point shows only while that
    /// key is unset and the system is enabled.
    /// </summary>
    private bool UpdateState(GameObject target, SystemLimitType type)
    {
        if (target == null)
        {
            return false;
        }

        var name = target.name.ToLower();
        UILabel neededLevel = target.transform.Find("LabelNeededLevel").GetComponent<UILabel>();
        GameObject locked = target.transform.Find("RootLocked").gameObject;
        GameObject icon = target.transform.Find("RedPoint").gameObject;


        int level = (int)PlayerData.Data.Level;
        int needLevel = 1;
        if (name.Contains("champion"))
        {
            needLevel = UnlockLimitInfo.GetEnablePlayerLevel(type);
        }
        var isEnable = UnlockLimitInfo.IsSystemEnable(type);

        neededLevel.text = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), needLevel);
        neededLevel.gameObject.SetActive(!isEnable);
        locked.SetActive(!isEnable);

        //红点
        var key = NetManager.GateWay.ServerName + GlobalData.Instance.PlayerInfo.PlayerId + type;
        var haskey = PlayerPrefs.HasKey(key);
        icon.SetActive(!haskey && isEnable);
        return isEnable;
    }

    //情人节
    private void UpdateCupidInfo()
    {
        // The handler is set before the request is sent so the reply is caught, and it clears
        // itself after one reply. The new picture needs a nonzero modeType, entryState 1 and
        // openState 1; any other reply shows oldCupid.
        TheLoveOfCupidReceive.callBackCheckNewCupid = (modeType, entryState, openState) =>
        {
            if (modeType!=0)
            {
                ShowNewCupidPicture =  entryState==1;
            }
            else
            {
                ShowNewCupidPicture = false;
            }
            if (ShowNewCupidPicture && openState==1)
            {
                textureCupid.mainTexture = newCupid;
            }
            else
            {
                textureCupid.mainTexture = oldCupid;
            }
            Loading.DismissSimple();
            TheLoveOfCupidReceive.callBackCheckNewCupid = null;
        };
        TheLoveOfCupidSend.checkNewCupidMode();
        //是否开启活动
        if (!GlobalConfig.IsOpenTheLoveOfCupid)
        {
            // With the event switched off, only the unlock label shows, holding the coming-soon
            // text.
            _labelCupidUnLock.gameObject.SetActive(true);
            _labelCupidBox.gameObject.SetActive(false);
            _labelCupidTime.gameObject.SetActive(false);
            _labelCupidUnLock.text = Singleton<UIText>.Instance.GetTextValue("敬请期待");
        }
        else
        {
            //没有达到等级限制
            if (!TipManager.IsSystemOpen(SystemLimitType.Cupid))
            {
                _labelCupidUnLock.gameObject.SetActive(true);
                _labelCupidBox.gameObject.SetActive(false);
                _labelCupidTime.gameObject.SetActive(false);
                // Below the unlock level, the label fills the CAR_GUIDELEVELTIP format with the
                // level UnlockLimitInfo returns.
                _labelCupidUnLock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Cupid));
            }
            else //开启了
            {
                _labelCupidUnLock.gameObject.SetActive(false);
                _labelCupidBox.gameObject.SetActive(true);
                _labelCupidTime.gameObject.SetActive(true);
                // The box count reads active/max after the prefix text, e.g. 2 of 5 gives "2/5".
                _labelCupidBox.text = Singleton<UIText>.Instance.GetTextValue("每日宝箱：") + GlobalData.Instance.PlayerInfo.active_cupid_box + "/"
                    + GlobalData.Instance.PlayerInfo.max_cupid_box;
                var cupidStartTime = SceneTheLoveOfCupid.GetCupidStartTime();
                var cupidEndTime = SceneTheLoveOfCupid.GetCupidEndTime();
                // The window runs from CoupleRaceOpenTime to that time plus CoupleRaceDuration.
                // Utils.GetHourMin formats each end as two-digit hour and minute, e.g.
                // "09:00-10:30", and the open text follows.
                _labelCupidTime.text = Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime, "{0:D2}:{1:D2}") 
                    + "-" + Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime + GlobalConfig.CoupleRaceDuration, "{0:D2}:{1:D2}")
                    + Singleton<UIText>.Instance.GetTextValue("开启");
            }
        }

        // The dim mask covers the card whenever the event is off or the level is not reached, the
        // same two cases that hide the box and time labels above.
        var isDimMask = !TipManager.IsSystemOpen(SystemLimitType.Cupid) || !GlobalConfig.IsOpenTheLoveOfCupid;
        _rootCupidLock.gameObject.SetActive(isDimMask);
    }

    public override void OnRelease()
    {
        // Drops the node references found in UpdateUI; the next UpdateUI finds them again.
        pveLabeltrans = null;
        driverLense = null;
    }

    #endregion
    #region Entertainment operation
    public void OnSpritePVPClick(GameObject go)
    {
        SceneManager.Instance.PushScene(SceneId.Pvp);
    }
    public void OnSpritePVEClick()
    {
        // The analytics event fires only while the story tip is at its ShowPVETip step; the scene
        // is pushed in every case.
        if (tipPve.CurStep == (int)TipAction.ShowPVETip)
        {
            DataAmbush.OnEvent(AmbushEvent.EnterPve);
            D.LogError("埋点（新）：点击进入剧情模式");
        }
        SceneManager.Instance.PushScene(SceneId.Through);
    }

    public void OnSpriteDrivingLicenseClick()
    {
        SceneManager.Instance.PushScene(SceneId.DriveLicense);
    }

    public void OnSpriteCompetitionClick()    //竞技按钮
    {
        Singleton<SceneManager>.Instance.AutoPush(SceneId.ChampionRace);
    }

#endregion
    //娱乐大厅计费点入口
    public void OpSpriteEntertainmentClick()
    {
        Singleton<SceneManager>.Instance.AutoPush(SceneId.EntertainmentHall);
    }

    //警匪
    public void OnSpriteCposClick()
    {
        // The red point hides on any tap, but the key that keeps it hidden in UpdateUI is written
        // only when the player actually enters.
        var keyTemp = NetManager.GateWay.ServerName + GlobalData.Instance.PlayerInfo.PlayerId + "CopsRedPoint";
        CopsRedPoint.SetActive(false);
        if (!GlobalConfig.GangsterIsOpen)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("敬请期待"), 2f, ToastMark.correct);
            return;
        }
        else if (TipManager.IsSystemOpen(SystemLimitType.Gangster))
        {
            PlayerPrefs.SetInt(keyTemp, 0);
            Singleton<SceneManager>.Instance.AutoPush(SceneId.Cops);
        }
        else
        {
            Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Gangster)), 2f, ToastMark.correct);
        }
    }

    //情人节
    public void OnSpriteNewClick()
    {
        // Checks run in order: event switch, level unlock, then whether the event is running now.
        // Each failed check ends in a toast with no scene push.
        if (!GlobalConfig.IsOpenTheLoveOfCupid)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("敬请期待"), 2f, ToastMark.correct);
            return;
        }
        else if (TipManager.IsSystemOpen(SystemLimitType.Cupid))
        {
            if (SceneTheLoveOfCupid.IsCupidOpen())
            {
                Singleton<SceneManager>.Instance.AutoPush(SceneId.TheLoveOfCupid);
            }
            else
            {
                SceneTheLoveOfCupid.ToastCupidOpenTime();
            }
        }
        else
        {
            Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Cupid)), 2f, ToastMark.correct);
        }
    }
}
