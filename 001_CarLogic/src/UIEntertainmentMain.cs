/*
 * Drives the entertainment-hall menu, with cards for the relay and bounty championship races, a
 * Cupid event and a cops event; each card shows as open, level-locked or not yet available. OnInit
 * finds child nodes by path, fills the Cupid and cops cards, loads the relay and bounty
 * backgrounds and sets the lock overlays. SwithTo then swaps between this menu and the relay or
 * bounty sub-panel. Card clicks check global switches and system unlocks before pushing a scene or
 * showing a toast. Red points are remembered per server and player in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;
using Glow11;
using DG.Tweening;

public class UIEntertainmentMain : UIBehaviour
{
    public UITexture EntryRelay;
    public UITexture EntryBounty;
    public UITexture _BGCupid;

    public UIChampionRelayRace uiRelayRace;
    GameObject rootEntryRelay;
    public UILabel _lblRelayCreateRatedCount;
    public UILabel _lblRelayCreateRemainCount;
    public UILabel _lblRelayJoinRatedCount;
    public UILabel _lblRelayJoinRemainCount;

    public UIChampionBountyRace uiBountyRace;
    GameObject rootEntryBounty;
    public UILabel _lblBountyRatedCount;
    public UILabel _lblBountyRemainCount;

    public GameObject CupidRedPoint;

    public GameObject CardCupid;
    private UILabel _labelCupidUnLock;
    private UILabel _labelCupidBox;
    private UILabel _labelCupidTime;
    private GameObject _rootCupidLock;

    public UITexture textureCupid;
    public Texture oldCupid;
    public Texture newCupid;
    bool ShowNewCupidPicture = false;
    public GameObject CopsRedPoint;
    public UILabel _labelCopsUnLock;
    public UILabel _labelCopsBox;
    public UILabel _labelCopsTime;
    public GameObject _rootCopsLock;


    /// <summary>
    /// Both are read once, when the component is created, so UpdateMatchInfo uses the match data
    /// object held at that time.
    /// </summary>
    PlayerData playerData = GlobalData.Instance.PlayerInfo;
    MatchRaceData matchData = GlobalData.Instance.MathData;
    /// <summary>大头层</summary>
    Transform container;


    public override void OnInit()
    {
        // Nodes are looked up before UpdateUI, which reads the Cupid labels and lock root found
        // here. The public CardCupid and CupidRedPoint are overwritten by these lookups.
        rootEntryRelay = gameObject.Find<GameObject>("RootTween/ClipPanel/3EntryRelay");
        rootEntryBounty = gameObject.Find<GameObject>("RootTween/ClipPanel/4EntryBounty");
        _labelCupidUnLock = UIHelper.FindNodeByPath<UILabel>("RootTween/ClipPanel/8Cupid/LabelCupidUnLock", transform);
        _labelCupidBox = UIHelper.FindNodeByPath<UILabel>("RootTween/ClipPanel/8Cupid/LabelCupidBox", transform);
        _labelCupidTime = UIHelper.FindNodeByPath<UILabel>("RootTween/ClipPanel/8Cupid/LabelCupidTime", transform);
        _rootCupidLock = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/8Cupid/RootCupidLock", transform);
        CardCupid = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/8Cupid", transform);
        CupidRedPoint = UIHelper.FindNodeByPath<GameObject>("RootTween/ClipPanel/8Cupid/CupidRedPoint", transform);
        UpdateUI();
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGRelay, EntryRelay);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGBounty, EntryBounty);
        //对抽屉组件进行初始化（抽屉地址。进入组件名字对应的节点名字。进入组件总名称。是否要务实那匹配节点。）
        ResetMenu(HeroHelperPlugin.Instance.IsCloseStatusMatch());

        UpdateLock();
    }



    private void ResetMenu(bool isMatchEntranceClose)
    {
        container = this.FindPath<Transform>("RootTween/ClipPanel");
        // Passes each card node name with whether it is enabled. The Cupid card is always passed
        // as false here, while cops, relay and bounty follow their global switches.
        UIHelper.ResetMenus(container, new Dictionary<string, bool>()
        {
            //状态节点
            {"8Cupid",false},
            {"9Cops",GlobalConfig.GangsterIsOpen },
            {"3EntryRelay",GlobalConfig.IsOpenChampionRelay},
            {"4EntryBounty",GlobalConfig.IsOpenChampionBounty},
        }, "0EntryNot");
    }
    
    /// <summary>切换页面</summary>
    public void SwithTo(ChampionRaceSubId subId)
    {
        SceneEntertainmentHall scene = Singleton<SceneManager>.Instance.GetScene<SceneEntertainmentHall>(SceneId.EntertainmentHall.ToString());
        scene.subId = (int)subId;
        uiRelayRace.Visable = (subId == ChampionRaceSubId.RelayRace);
        uiBountyRace.Visable = (subId == ChampionRaceSubId.BountyRace);
        // The menu shows when the relay and bounty panels are both hidden. RelayRace gives true
        // XOR false, so the menu hides; any other sub id hides both panels, giving false XOR
        // false, so the menu shows.
        Visable = !(uiRelayRace.Visable ^ uiBountyRace.Visable);

        //新加一条，如果点击了“冠军赛”菜单按钮，需要飞出菜单界面
        if (subId == ChampionRaceSubId.Extend)
        {
            // Only the Extend case refreshes locks and counts and flies the menu back in. The
            // other cases that show the menu keep whatever was shown before.
            UpdateLock();
            UpdateMatchInfo();
            UIHelper.FlyInMenu(container, 400, 0, 0.4f);
        }
    }

    void UpdateUI()
    {
        // The Cupid card text has three states: with the feature switched off it shows the
        // coming-soon text, switched on but level-locked it shows the unlock level, and open it
        // shows the daily box count and the opening hours.
        CardCupid.SetActive(GlobalConfig.CupidRaceIsAppear);
        if (!GlobalConfig.IsOpenTheLoveOfCupid)
        {
            _labelCupidUnLock.gameObject.SetActive(true);
            _labelCupidBox.gameObject.SetActive(false);
            _labelCupidTime.gameObject.SetActive(false);
            _labelCupidUnLock.text = Singleton<UIText>.Instance.GetTextValue("敬请期待");
        }
        else
        {
            if (!TipManager.IsSystemOpen(SystemLimitType.Cupid))
            {
                _labelCupidUnLock.gameObject.SetActive(true);
                _labelCupidBox.gameObject.SetActive(false);
                _labelCupidTime.gameObject.SetActive(false);

                _labelCupidUnLock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Cupid));
            }
            else
            {
                _labelCupidUnLock.gameObject.SetActive(false);
                _labelCupidBox.gameObject.SetActive(true);
                _labelCupidTime.gameObject.SetActive(true);

                _labelCupidBox.text = Singleton<UIText>.Instance.GetTextValue("每日宝箱：") + GlobalData.Instance.PlayerInfo.active_cupid_box + "/" + GlobalData.Instance.PlayerInfo.max_cupid_box;
                DateTime StartTime = SceneTheLoveOfCupid.GetCupidStartTime();
                DateTime EndTime = SceneTheLoveOfCupid.GetCupidEndTime();
                // The window runs from CoupleRaceOpenTime to that time plus CoupleRaceDuration,
                // both formatted as two-digit hours and minutes.
                _labelCupidTime.text = Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime, "{0:D2}:{1:D2}") + "-" + Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime + GlobalConfig.CoupleRaceDuration, "{0:D2}:{1:D2}") + Singleton<UIText>.Instance.GetTextValue("开启");
            }
        }

        // The lock overlay shows unless both the player-level unlock and the global switch are on.
        bool isCupidLock = !(TipManager.IsSystemOpen(SystemLimitType.Cupid) && GlobalConfig.IsOpenTheLoveOfCupid);

        _rootCupidLock.gameObject.SetActive(isCupidLock);
        string key = NetManager.GateWay.ServerName + GlobalData.Instance.PlayerInfo.PlayerId + "CupidRedPoint";
        // OnSpriteTheLoveOfCupidClick writes this key, so the red point shows only while the event
        // is switched on and unlocked and the player has not yet clicked it on this server.
        bool value = PlayerPrefs.HasKey(key);
        if ((!TipManager.IsSystemOpen(SystemLimitType.Cupid)) || (!GlobalConfig.IsOpenTheLoveOfCupid))
        {
            value = true;
        }
        CupidRedPoint.SetActive(!value);

        // The cops labels depend only on the level unlock, while the lock overlay below also needs
        // GangsterIsOpen.
        if (!TipManager.IsSystemOpen(SystemLimitType.Gangster))
        {
            _labelCopsUnLock.gameObject.SetActive(true);
            _labelCopsBox.gameObject.SetActive(false);
            _labelCopsTime.gameObject.SetActive(false);
            _labelCopsUnLock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Gangster));
        }
        else
        {
            _labelCopsUnLock.gameObject.SetActive(false);
            _labelCopsBox.gameObject.SetActive(true);
            _labelCopsTime.gameObject.SetActive(true);
            _labelCopsBox.text = Singleton<UIText>.Instance.GetTextValue("每日宝箱：") + Singleton<CopsViewModel>.Instance.gottenBoxCount.ToString() + "/" +
                Singleton<CopsViewModel>.Instance.boxIds.Count.ToString();
            DateTime StartTime = Singleton<CopsViewModel>.Instance.GetCopsStartTime();
            DateTime EndTime = Singleton<CopsViewModel>.Instance.GetCopsEndTime();
            // Hours are not padded but minutes are, giving for example 9:05-21:30 followed by the
            // opening text.
            _labelCopsTime.text = StartTime.Hour + ":" + StartTime.Minute.ToString("D2") + "-" + EndTime.Hour + ":" + EndTime.Minute.ToString("D2") + Singleton<UIText>.Instance.GetTextValue("开启");
        }
        bool isCopsLock = !(TipManager.IsSystemOpen(SystemLimitType.Gangster) && GlobalConfig.GangsterIsOpen);
        _rootCopsLock.gameObject.SetActive(isCopsLock);
    }

    void UpdateLock()
    {
        // Both entries first get a lock state and required level from TipManager. The relay entry
        // is then recomputed below from the unlock and guild checks.
        SetLockView(rootEntryRelay, TipManager.IsSystemOpen(SystemLimitType.ChampionRelay), TipManager.GetEnablePlayerLevel(SystemLimitType.ChampionRelay));
        SetLockView(rootEntryBounty, TipManager.IsSystemOpen(SystemLimitType.ChampionBounty), TipManager.GetEnablePlayerLevel(SystemLimitType.ChampionBounty));

        //联赛
        var RootNormal_ = rootEntryRelay.Find<GameObject>("RootNormal");
        var RootLock_ = rootEntryRelay.Find<GameObject>("RootLock");
        var Level_ = RootLock_.Find<GameObject>("Level");
        var TextGuild_ = RootLock_.Find<GameObject>("LabelGuild");

        // This uses UnlockLimitInfo.IsSystemEnable rather than the TipManager check above, and the
        // relay entry also needs a guild.
        var relayUnlocked = UnlockLimitInfo.IsSystemEnable(SystemLimitType.ChampionRelay);
        var hasGuild = GuildDefine.HadGuild();
        if (!relayUnlocked && !hasGuild)
        {
            // With neither the unlock nor a guild, the lock view shows only the level hint, not
            // the guild hint.
            RootNormal_.SetActive(false);
            RootLock_.SetActive(true);
            Level_.SetActive(true);
            TextGuild_.SetActive(false);
        }
        else
        {
            // Example: unlocked but with no guild gives the normal view hidden, the lock shown,
            // the level hint hidden and the guild hint shown. Unlocked with a guild shows only the
            // normal view.
            RootNormal_.SetActive(relayUnlocked && hasGuild);
            RootLock_.SetActive(!relayUnlocked || !hasGuild);
            Level_.SetActive(!relayUnlocked);
            TextGuild_.SetActive(!hasGuild);
        }
        //无联赛，强制解锁
        if (!GlobalConfig.IsOpenNewFeature)
        {
            // With IsOpenNewFeature off, the relay entry is always shown as normal, overriding the
            // level and guild checks.
            RootNormal_.SetActive(true);
            RootLock_.SetActive(false);
        }
    }

    void SetLockView(GameObject target, bool val, int playerLevel)
    {
        var RootNormal_ = target.Find<GameObject>("RootNormal");
        var RootLock_ = target.Find<GameObject>("RootLock");
        // RootLock must hold a UILabel named Level. The required level is written even when the
        // entry is unlocked and the lock view is hidden.
        var Level_ = RootLock_.Find<UILabel>("Level");

        RootNormal_.SetActive(val);
        RootLock_.SetActive(!val);
        Level_.text = playerLevel.ToString();
    }

    void UpdateMatchInfo()
    {
        PlayerData player = GlobalData.Instance.PlayerInfo;
        SeasonRankInfo rankInfo = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(playerData.integral);

        RANK_ResponseAllMessageVO rank = matchData.allMessageVO;
        //代表我主动发起
        _lblRelayCreateRatedCount.text = rank.relay_race_creates[1].ToString() ;
         _lblRelayCreateRemainCount.text = rank.relay_race_creates[0].ToString();
        //代表我被动响应
        _lblRelayJoinRatedCount.text = rank.relay_race_joins[1].ToString();
         _lblRelayJoinRemainCount.text = rank.relay_race_joins[0].ToString();



        _lblBountyRatedCount.text = rank.reward_races[1].ToString();
        _lblBountyRemainCount.text = rank.reward_races[0].ToString();
    }

    protected override void OnEnable()
    {
        SceneGame scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(SceneId.EntertainmentHall);
        // Sets the top bar title from the hall scene's Title text key each time the panel is
        // enabled.
        UITopWidget.Current.Title = Singleton<UIText>.Instance.GetTextValue(scene.Title);
    }

    public void OnChampionCardClick(string card)
    {
        // The strings match the card node names, so renaming a node needs the matching case here.
        // Unknown names do nothing.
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
            case "5EntryMatch":// 网络对战
                // Opens the match screen through the plugin unless its match status is closed; if
                // it is closed, a not-open toast shows.
                if (!HeroHelperPlugin.Instance.IsCloseStatusMatch())
                {
                    HeroHelperPlugin.Instance.ShowMatch();
                }
                else
                {
                    Toast.MakeKeyText("该功能未开放！");
                }
                break;

            default:

                break;
        }
    }

    public void OnSpriteTheLoveOfCupidClick()
    {
        string key = NetManager.GateWay.ServerName + GlobalData.Instance.PlayerInfo.PlayerId + "CupidRedPoint";
        // Any click hides the red point for this session. The key that keeps it hidden on later
        // UpdateUI calls is written only when the event is switched on and unlocked.
        CupidRedPoint.SetActive(false);
       
        if (GlobalConfig.IsOpenTheLoveOfCupid)
        {   
            if (TipManager.IsSystemOpen(SystemLimitType.Cupid))
            {
                if (SceneTheLoveOfCupid.IsCupidOpen())
                {
                    PlayerPrefs.SetInt(key, 0);
                    Singleton<SceneManager>.Instance.AutoPush(SceneId.TheLoveOfCupid);
                }
                else
                {
                    PlayerPrefs.SetInt(key, 0);
                    // Outside the event's hours the click still counts as seen, and it shows the
                    // opening time instead of entering the scene.
                    SceneTheLoveOfCupid.ToastCupidOpenTime();
                }
            }
            else
            {
                Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Cupid)), 2, ToastMark.correct);
            }
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("敬请期待"), 2, ToastMark.correct);
        }
    }
    public void OnSpriteCopsClick()
    {
        string key = NetManager.GateWay.ServerName + GlobalData.Instance.PlayerInfo.PlayerId + "CopsRedPoint";
        // Follows the same pattern as the Cupid handler, with its own CopsRedPoint key and the
        // cops scene and time checks.
        CopsRedPoint.SetActive(false);

        if (GlobalConfig.GangsterIsOpen)
        {
            if (TipManager.IsSystemOpen(SystemLimitType.Gangster))
            {
                if (SceneCops.IsCopsOpen())
                {
                    PlayerPrefs.SetInt(key, 0);
                    Singleton<SceneManager>.Instance.AutoPush(SceneId.Cops);
                }
                else
                {
                    PlayerPrefs.SetInt(key, 0);
                    SceneCops.ToastCopsOpenTime();
                }
            }
            else
            {
                Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Gangster)), 2, ToastMark.correct);
            }
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("敬请期待"), 2, ToastMark.correct);
        }
    }
}
