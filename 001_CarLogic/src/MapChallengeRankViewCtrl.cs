/*
 * Runs the map challenge leaderboard screen. It loads the map list, selects the remembered or
 * first map, and pages that map's ranking into a wrap table through RankSend, eight rows per
 * request. Each row gets its rank, time, season grade and shadow-state icons. The player summary
 * labels are redrawn from MapRankData whenever the challenge info, the best score or the first
 * ranking page arrives. After a finished ranked race, ShowRaceRank chains the result popups under
 * a pop lock and then resets the screen. A challenge request is checked locally first, and the
 * race starts only when the server reply names the selected map.
 */
using CarLogic;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapChallengeRankViewCtrl : UIBehaviour
{
    private UIEventCollections uiCollections;
    public UIWrapTable _wrapTotalRank;
    private UILabel _labelMapName;

    private UILabel _labelPlayerRank;
    private UILabel _labelPlayerName;
    private UILabel _labelBestTime;
    private UITable _tableMyRank;

    private UILabel _labelRankMapName;
    private UILabel _labelRankRank;
    private UILabel _lblSeasonTime;

    private UIButton _btnAwardHelp;
    private UILabel _lblEmptyList;

    private UIStars _mapStarts;
    private UIMap _mapDetail;
    private UIButton _btnMap;

    private UIButton _btnToggleRecord;
    private UIToggle _togRecord;
    private UILabel _lblToggleRecord;
    private UIButton _btnRecord;
    private UILabel _lblChallengeTime;
    private UIButton _btnChallenge;
    private UIButton _btnCarChange;

    private MapChallengeRankAwardViewCtrl _rootAwardView;
    private MapChallengeRankRecordRaceViewCtrl _rootRaceWithWindow;
    private MapChallengeRankShadowViewCtrl _rootRecordUploadWindow;
    private MapChallengeRankRecordDetailViewCtrl _rootSavedRecordWindow;
    private MapChallengeRecordUpWindow _rootRecordUpWindow;
    private MapChallengeRankRecordSaveViewCtrl _rootRecordSaveView;
    /// <summary>
    /// Set to rankData.mapRankList when a page for the selected map arrives. OnUpdateItemTotal
    /// skips any index outside it, including while it is still null.
    /// </summary>
    private List<RankItemVo> _rankListDataSource;

    /// <summary>
    /// Map chooser window. Its choose callback is wired in OnInit, and it is released in OnDestroy
    /// along with the shadow window and the car change window.
    /// </summary>
    private MapChangeCtrl mapViewCtrl = MapChangeCtrl.GetMapChallengeWindowCtrl();
    private MapChangeCtrl shadowViewCtrl = MapChangeCtrl.GetMapChallengeShadowWindowCtrl();

    /// <summary>
    /// Global data objects taken from the singleton when the component is constructed. Every read
    /// and reset on this screen goes through them.
    /// </summary>
    private PlayerData selfData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
    private MapRankData rankData = Singleton<CarRaceGlobal.GlobalData>.Instance.MapRankData;
    private RaceScoreData scoreData = Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData;

    private List<MapInfo> mapList = new List<MapInfo>();

    /// <summary>
    /// Both stay -1 until the first ranking page arrives. OnButtonLocalShadowUpClick passes them to
    /// the upload window.
    /// </summary>
    private int myRank = -1;
    private int myBestScore = -1;

    /// <summary>
    /// A value of -1 means no map is chosen, and CanRequest blocks page requests until it is above
    /// 0.
    /// </summary>
    private int selectedMapId = -1;
    /// <summary>
    /// The 1-based rank of the next row to request. Each reply advances it by the rows received, so
    /// a first page of 8 rows moves it from 1 to 9.
    /// </summary>
    private int begin = 1;

    private const int RequestMapCount = 8;

    /// <summary>
    /// True while a page request is in flight. This stops a bottom-edge scroll, a map change or a
    /// Reset from sending a second request before the reply clears it.
    /// </summary>
    bool bLockRequest = false;

    CarChangeCtrl carChangeWnd = new CarChangeCtrl();
    /// <summary>
    /// The post-race popup chain started by ShowRaceRank. OnDestroy cancels it.
    /// </summary>
    Async sequence;

    /// <summary>
    /// This screen holds the pop lock under this key during the post-race chain. The key is
    /// released in the chain's last step and again in OnDestroy.
    /// </summary>
    private const string lockPopKey = "by dev_one: MapChallenge lock PvpInvition";

    public override void OnInit()
    {
        this.uiCollections = this.gameObject.GetComponent<UIEventCollections>();

        this._wrapTotalRank = this.uiCollections.GetTargetComponent<UIWrapTable>("TotalRankDynamicTable");
        // Rows are filled lazily as they scroll into view, and reaching the bottom edge requests
        // the next page.
        this._wrapTotalRank.OnItemChange = new Action<int, Transform>(this.OnUpdateItemTotal);
        this._wrapTotalRank.OnWrapTableEdge = new UIWrapContent.OnWrapEdge(this.OnWrapTableEdgeTotal);

        this._tableMyRank = base.gameObject.Find<UITable>("RootLeft/BottomAnchor/SpriteBackground/TableMapScore");
        this._lblSeasonTime = base.gameObject.Find<UILabel>("RootLeft/BottomAnchor/RaceTimeLabel");
        this._labelRankMapName = base.gameObject.Find<UILabel>("RootLeft/BottomAnchor/SpriteBackground/TableMapScore/LabelMapName");
        this._labelRankRank = base.gameObject.Find<UILabel>("RootLeft/BottomAnchor/SpriteBackground/TableMapScore/LabelMyRank");
        this._lblEmptyList = base.gameObject.Find<UILabel>("RootLeft/TotalRankDynamicTable/LabelEmpty");

        this._labelMapName = this.uiCollections.GetTargetComponent<UILabel>("LabelMapName");
        this._labelPlayerRank = this.uiCollections.GetTargetComponent<UILabel>("LabelMyRank");
        this._labelPlayerName = this.uiCollections.GetTargetComponent<UILabel>("LabelMyName");
        this._labelBestTime = this.uiCollections.GetTargetComponent<UILabel>("LabelMyTime");
        this._btnAwardHelp = this.uiCollections.GetTargetComponent<UIButton>("ButtonAwardInfo");

        this._mapDetail = base.gameObject.Find<UIMap>("RootRight/ButtonMapDetail");
        this._btnMap = base.gameObject.Find<UIButton>("RootRight/ButtonMapDetail");
        this._mapStarts = this.uiCollections.GetTargetComponent<UIStars>("RootMapStarts");

        this._btnRecord = this.uiCollections.GetTargetComponent<UIButton>("ButtonRecord");
        this._btnToggleRecord = this.uiCollections.GetTargetComponent<UIButton>("ButtonToggleRecord");
        this._togRecord = this.uiCollections.GetTargetComponent<UIToggle>("ToggleRecord");
        this._lblToggleRecord = this.uiCollections.GetTargetComponent<UILabel>("LabelSetRecord");
        this._lblChallengeTime = base.gameObject.Find<UILabel>("RootRight/LabelRemainTime");
        this._btnChallenge = this.uiCollections.GetTargetComponent<UIButton>("ButtonChallenge");
        this._btnCarChange = this.uiCollections.GetTargetComponent<UIButton>("ButtonCarChange");

        // The award, record, shadow and upload views are siblings under the same parent transform,
        // not children of this view.
        this._rootAwardView = this.transform.parent.Find("MapRankAwardHelpView").GetComponent<MapChallengeRankAwardViewCtrl>();

        mapViewCtrl.OnMapChooseCallback = OnMapChoose;
        this._rootRaceWithWindow = this.transform.parent.Find("RecordRaceView").GetComponent<MapChallengeRankRecordRaceViewCtrl>();
        this._rootRecordUploadWindow = this.transform.parent.Find("RecordShadowView").GetComponent<MapChallengeRankShadowViewCtrl>();
        this._rootSavedRecordWindow = this.transform.parent.Find("RecordMapDetailView").GetComponent<MapChallengeRankRecordDetailViewCtrl>();
        this._rootRecordSaveView = this.transform.parent.Find("RecordSaveView").GetComponent<MapChallengeRankRecordSaveViewCtrl>();
        _rootRecordUpWindow = transform.parent.Find<MapChallengeRecordUpWindow>("RecordUpWindow");

        this.mapList = MapConfig.GetMap(MapLevel.AllLevel, false);

        // The chain's later steps run after the 0.3 s delay step, by which time the map below has
        // been chosen. The Reset inside the chain therefore uses that map.
        ShowRaceRank();

        // s_SelectedMapId is static, so the map from an earlier visit is selected again. A value
        // of -1 falls back to the first configured map.
        int selectMapId = MapRankData.s_SelectedMapId;
        if (MapRankData.s_SelectedMapId == -1)
        {
            selectMapId = this.mapList[0].mapId;
        }

        this.OnMapChoose(selectMapId);

        // OnMapChoose has already cleared the list and sent the first page request. While that
        // request is pending, Reset's own page request stops at bLockRequest, but Reset also
        // requests the challenge info and best score that fill the summary.
        this.Reset(selectMapId);
    }

    protected override void OnRegister()
    {
        this.AddButtonClick(this._btnAwardHelp, new EventDelegate.Callback(this.OnButtonAwardHelpClik));
        this.AddButtonClick(this._btnMap, new EventDelegate.Callback(this.OnMapClick));
        this.AddButtonClick(this._btnRecord, new EventDelegate.Callback(this.OnButtonRecordClick));
        this.AddButtonClick(this._btnToggleRecord, new EventDelegate.Callback(this.OnButtonToggleRecordClick));
        this.AddButtonClick(this._btnChallenge, new EventDelegate.Callback(this.OnButtonChallengeClick));
        this.AddButtonClick(this._btnCarChange, new EventDelegate.Callback(this.OnButtonCarChangeClick));
    }

    void ShowRaceRank()
    {
        if (scoreData.IsRankRaceOver())
        {
            // Captured before any step runs, so the upload step gets this round's score even
            // though scoreData is reset later in the chain.
            int temp_this_round_score = scoreData.this_round_score;

            sequence = Async.Start()
                .Then(next =>
                {
                    // Hands the pop lock from the race manager over to this screen's own key.
                    UtilsEx.UnLockPop<CarRaceLogic.RankChallegeRaceManager>();
                    UtilsEx.LockPop(lockPopKey, string.Empty);

                    next();
                })
                .Then(next =>
                {
                    // Short pause before the first window of the chain appears.
                    Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
                    {
                        next();
                    }, 0.3f);
                })
                .Then(next =>
                {
                    // The record confirmation window opens only if the map race is not yet
                    // confirmed. The chain continues only when that window reports it was hidden.
                    if (!scoreData.IsMapRaceConfirm())
                    {
                        _rootRecordUpWindow.OnVisbaleCallBack = val =>
                        {
                            if (!val) next();
                        };

                        _rootRecordUpWindow.Visable = true;
                    }
                    else
                    {
                        next();
                    }
                })
                .Then(next =>
                {
                    //是否需要显示成绩页面
                    //1.自己跑单机，或则跑排行榜新地图
                    //2.自己跑排行榜地图
                    if ((scoreData.old_map_id != scoreData.new_map_id && scoreData.MapScoreData.new_ranking < scoreData.MapScoreData.old_ranking) || (MapRankData.s_SelectedMapId == scoreData.old_map_id || scoreData.old_map_id == 0))
                    {
                        // Shown in two cases. First, the run was on a different map and the
                        // ranking number dropped (improved). Second, the race map is the selected
                        // map or old_map_id is 0. Closing the score view continues the chain;
                        // otherwise the step passes straight on.
                        UIRaceScoreView.OnClose = next;
                        scoreData.ShowRaceScore(ScoreRankViewMainId.ChallengeRace, ScoreRankViewSubId.RankView);
                        if (scoreData.MapScoreData.UpShadow)
                        {
                            // Plays the rank-up sound only when the race earned a shadow upload.
                            Singleton<SoundUtily>.Instance.PlayMapRankUp();
                        }
                    }
                    else
                    {
                        next();
                    }
                })
                .Then(next =>
                {
                    if (scoreData.MapScoreData.UpShadow)
                    {
                        // The upload window gets the captured score, the new ranking, the selected
                        // map and the recorded race buffer. Both of its callbacks continue the
                        // chain.
                        _rootRecordUploadWindow.raceScore = temp_this_round_score;
                        _rootRecordUploadWindow.raceRank = scoreData.new_ranking;
                        _rootRecordUploadWindow.mapId = MapRankData.s_SelectedMapId;
                        _rootRecordUploadWindow.raceData = rankData.MapRankRecordBuffer;
                        _rootRecordUploadWindow.ShowUploadView(() => { next(); }, next);
                    }
                    else
                    {
                        next();
                    }
                })
                .Then(next =>
                {
                    // Clears the race results so the chain does not run again on the next open.
                    // Reset then reloads the first page and the summary for the current map.
                    scoreData.Reset();
                    this.Reset(this.selectedMapId);
                    next();
                })
                .Then(next =>
                {
                    // Last step: lifts the pop lock taken at the start of the chain.
                    UtilsEx.UnLockPop(lockPopKey);
                    next();
                });
        }
    }

    void OnDestroy()
    {
        if (carChangeWnd != null)
        {
            carChangeWnd.Release();
        }
        carChangeWnd = null;

        if (mapViewCtrl != null)
        {
            mapViewCtrl.Release();
        }
        mapViewCtrl = null;

        if (shadowViewCtrl != null)
        {
            shadowViewCtrl.Release();
        }
        shadowViewCtrl = null;

        // The pop lock is released here too, in case the chain was still running when the screen
        // closed.
        UtilsEx.UnLockPop(lockPopKey);

        if (sequence != null)
        {
            // Cancels any post-race steps that have not run yet.
            sequence.Cancel();
        }
        sequence = null;
    }

    public void UpdateRankUI()
    {
        // Greys out the challenge button using the same check that OnButtonChallengeClick uses to
        // show the driver-level prompt.
        var state = MapConfig.CanPlayMap(this.selectedMapId) ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
        _btnChallenge.SetState(state, false);

        string rank = Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_NotInRankList");
        // A score of 0 or below means the player is not ranked and the default text is kept.
        // Otherwise the rank number is formatted into the localized template.
        if (rankData.RankMapScore > 0)
        {
            rank = string.Format(Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_Rank"), rankData.RankMapRank.ToString());
        }
        this._labelPlayerRank.text = rank;
        this._labelPlayerName.text = selfData.PlayerName;
        // Scores are milliseconds; GetScoreStringFromMSec formats them as a race time.
        this._labelBestTime.text = RaceScoreData.GetScoreStringFromMSec(rankData.playerBestScore);

        // The summary is for rankData.RankMapId, which need not equal selectedMapId. The map name
        // is hidden when that id is 0 or below.
        MapInfo mapInfo = Singleton<MapConfig>.Instance.GetMap(rankData.RankMapId);
        if (mapInfo != null)
        {
            this._labelMapName.text = mapInfo.mapName;
        }

        this._labelMapName.gameObject.SetActive(rankData.RankMapId > 0);
        // Asks the table to lay out again, because the label visibility above may have changed.
        this._tableMyRank.repositionNow = true;

        // Season start and end dates are shown in local time.
        string beginTime = Utils.GetLocalUtcString(rankData.begin_time, "{0:D2}-{1:D2}-{2}");
        string endTime = Utils.GetLocalUtcString(rankData.end_time, "{0:D2}-{1:D2}-{2}");
        _lblSeasonTime.text = string.Format("{0} -- {1}", beginTime, endTime);

        // Remaining challenge attempts out of the maximum.
        _lblChallengeTime.text = ColorPresets.FormatColorKey("UIRoot_Camera_MapChanllenge_MapChallengeRankListPrefab_RootRight_LabelRemainTime", rankData.left_count, rankData.max_count);
    }

    public void UpdateShadowUI()
    {
        rankData.ReflashShadowList(ShadowRankingType.Total, selectedMapId, (HttpStatus status) =>
        {
            // Unity's overloaded equality makes this true once the component is destroyed, so a
            // late reply does nothing.
            if (this == null)
            {
                return;
            }

            if (status == HttpStatus.Failure)
            {
                Toast.MakeKeyText("MapChallengeRankListPrefab_GetDataFail");
                return;
            }

            if (_wrapTotalRank != null)
            {
                // Redraws the table so the rows pick up the reloaded shadow list.
                _wrapTotalRank.WrapValue();
            }
        });
    }

    private void OnUpdateItemTotal(int index, Transform target)
    {
        // Returns without drawing when the list is missing or the index falls outside it.
        if (_rankListDataSource == null || index < 0 || index >= _rankListDataSource.Count)
        {
            return;
        }

        RankItemVo item = _rankListDataSource[index];
        int playerId = item.rankPlayerId;
        string avater = item.avatar;
        SexType sex = item.sex;

        var labelRank = target.Find("LabelRank").GetComponent<UILabel>();
        var spriteRankbg = target.Find("SpriteRankBg").GetComponent<UISprite>();
        var labelName = target.Find("LabelName").GetComponent<UILabel>();
        var labelRaceTime = target.Find("LabelRaceTime").GetComponent<UILabel>();
        var texture = target.Find("Texture").GetComponent<UITexture>();

        var lblSeason = target.Find("LabelGrade").GetComponent<UILabel>();
        var sprSeason = target.Find("SpriteGrade").GetComponent<UISprite>();

        SeasonRankInfo seasonRank = Singleton<MatchConfig>.Instance.GetSeasonRank(item.qualifyRank);
        lblSeason.text = Singleton<MatchConfig>.Instance.GetSeasonRankDescription(seasonRank);
        sprSeason.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(seasonRank);

        // The top three ranks get a medal background instead of a number.
        bool top = item.rankIndex <= 3;
        labelName.text = item.rankPlayerName.ToString();
        labelName.color = top ? MapRankData.c10 : MapRankData.c8;
        if (SvipData.isSvip(item.svipGrade, item.svipLevel))
        {
            //名字颜色
            if (!top)
            {
                // Top-three rows keep the c10 colour, so the SVIP name colour applies only from
                // rank 4 down.
                labelName.color = SvipData.SvipNameColor();
            }

            //背景
            target.Find<UISprite>("SpriteBg").spriteName = "shadow_paiminglanmu_Background_Normal2";
            target.Find<UISprite>("SvipBg").spriteName = SvipData.svipIcon(item.svipGrade, item.svipLevel);
            target.Find("SvipBg").gameObject.SetActive(true);
        }
        else
        {
            target.Find<UISprite>("SpriteBg").spriteName = "shadow_paiminglanmu_Background_Normal";
            target.Find("SvipBg").gameObject.SetActive(false);
        }

        // Example: rank 2 shows the sprite Common_2ST_Background_Normal and hides the label, while
        // rank 5 hides the sprite and shows "5".
        spriteRankbg.spriteName = string.Format("Common_{0}ST_Background_Normal", item.rankIndex);
        spriteRankbg.gameObject.SetActive(top);
        labelRank.text = item.rankIndex.ToString();
        labelRank.gameObject.SetActive(!top);
        labelRaceTime.text = RaceScoreData.GetScoreStringFromMSec(item.rankScore);
        AvatarUtil.GetAvatarTexture(playerId, avater, sex, texture);
        // Clicking the row opens that player's info page. The player id rides on the listener's
        // parameter.
        UIEventListener listerner = UIEventListener.Get(target.gameObject);
        listerner.parameter = playerId;
        listerner.onClick = OnShowPersonInfo;

        GameObject spNew = target.Find("SpriteShadowNew").gameObject;
        GameObject spSame = target.Find("SpriteShadowSame").gameObject;
        GameObject spDown = target.Find("SpriteShadowDownload").gameObject;
        GameObject spNone = target.Find("SpriteShadowNone").gameObject;
        UILabel labRewardNum = target.Find("LabelDownTime").GetComponent<UILabel>();

        ShadowFileInfo info = rankData.GetShadow(ShadowRankingType.Total, selectedMapId, item.rankPlayerId);
        ShadowStateType shadowState = rankData.GetShadowState(ShadowRankingType.Total, selectedMapId, item.rankPlayerId);

        // The New and Download icons are hidden for every row. Same shows for ShadowState_Same,
        // and None shows for ShadowState_NoUpload.
        spNew.SetActive(false);
        spSame.SetActive(shadowState == ShadowStateType.ShadowState_Same);
        spDown.SetActive(false);
        spNone.SetActive(shadowState == ShadowStateType.ShadowState_NoUpload);
        // A reward count appears only for an active shadow record.
        if (info != null && info.Active)
        {
            labRewardNum.text = info.Reward.ToString();
        }
        else
        {
            labRewardNum.text = string.Empty;
        }

        // Each icon's listener carries the whole row item. New and Download open the download
        // view, and Same starts a race against that player's record.
        UIEventListener listenerNew = UIEventListener.Get(spNew);
        listenerNew.parameter = item;
        listenerNew.onClick = ShowDownloadView;

        UIEventListener listenerSame = UIEventListener.Get(spSame);
        listenerSame.parameter = item;
        listenerSame.onClick = OnWatchAIVideo;

        UIEventListener listenerDown = UIEventListener.Get(spDown);
        listenerDown.parameter = item;
        listenerDown.onClick = ShowDownloadView;
    }

    private void OnWrapTableEdgeTotal(UIWrapContent.WrapEdge edge)
    {
        if (edge == UIWrapContent.WrapEdge.Bottom)
        {
            // Reaching the bottom edge requests the next page, starting from begin.
            UpdateTable(this.selectedMapId);
        }
    }

    public void Reset()
    {
        Reset(this.selectedMapId);
    }

    public void Reset(int mapId)
    {
        // Resetting startIndex and begin makes the next request a first page. A reply with
        // startRank 1 then rebuilds the whole table instead of appending to it.
        this._wrapTotalRank.startIndex = 0;
        this.begin = 1;
        rankData.mapRankList.Clear();
        this.UpdateTable(mapId);

        // Each reply redraws the summary on its own, so the labels update as each one arrives.
        RankSend.RequestChallengeInfo(() =>
        {
            UpdateRankUI();
        });
        RankSend.RequestBestMapScore(this.gameObject, () =>
        {
            UpdateRankUI();
        });
    }

    private void OnMapChoose(int mapId)
    {
        // Choosing the current map again does nothing, so the list and the scroll position are
        // kept.
        if (mapId == selectedMapId)
        {
            return;
        }

        MapInfo mapInfo = Singleton<MapConfig>.Instance.GetMap(mapId);
        if (mapInfo == null)
        {
            // Unknown ids show a debug message and leave the selection unchanged.
            MsgBox.ShowDebug("不存在MapId = " + mapId);
            return;
        }

        selectedMapId = mapInfo.mapId;
        // Stored in the static field as well, so it survives closing the screen.
        MapRankData.s_SelectedMapId = selectedMapId;
        _mapDetail.MapId = selectedMapId;
        _mapStarts.Count = mapInfo.mapStar;

        // Same list reset as Reset(int), but without the summary requests.
        _wrapTotalRank.startIndex = 0;
        begin = 1;
        rankData.mapRankList.Clear();
        UpdateTable(selectedMapId);
    }

    private void OnMapClick()
    {
        // The chooser opens with the current map preselected. A pick comes back through
        // OnMapChoose.
        mapViewCtrl.ChooseMapId = selectedMapId;
        mapViewCtrl.Visable = true;
    }

    public void OnButtonAwardHelpClik()
    {
        _rootAwardView.Visable = true;
    }

    public void OnButtonRecordClick()
    {
    }

    public void OnButtonToggleRecordClick()
    {
    }

    public void OnButtonChallengeClick()
    {
        // The checks run in order, and the first one that fails shows its message and stops. The
        // order is: season matching, a selected map, attempts left, membership, then driver level.
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            Toast.MakeKeyText("MatchRaceData_Season_Matching");
            return;
        }

        if (selectedMapId <= 0)
        {
            Toast.MakeKeyText("MapChallengeRankListPrefab_GetDataFail");
            return;
        }
        if (!rankData.HadChallengeTime())
        {
            Toast.MakeKeyText("MapChallenge_Not_RemainTime");
            return;
        }
        // The message names the membership card type the map needs.
        if (!MembershipCardData.CanPlayMembershipMap(selectedMapId))
        {
            ID_MEMBERSHIP_CARD type = MembershipCardData.Instance.MapNeedMemberShip(selectedMapId);
            string text = Singleton<UIText>.Instance.GetTextValue("Membership_limitMap");
            string desc = MembershipCardData.TypeFromEnumToString(type);
            string alert = string.Format(text, desc);
            Toast.MakeKeyText(alert);
            return;
        }
        if (!MapConfig.CanPlayMap(selectedMapId))
        {
            MapInfo mapInfo = Singleton<MapConfig>.Instance.GetMap(selectedMapId);
            string text = Singleton<UIText>.Instance.GetTextValue("MapChallengeRankViewCtrl_DriverLevel_Lock");
            string driverLevel = DriverLicenseData.ToDriverLevelString(mapInfo.mapDriverLevel);
            string alert = string.Format(text, driverLevel);
            // Choosing YES in the dialog opens the driver licence scene.
            MsgBox.Show(alert, MsgBoxType.THREE_BUTTONS, (e) =>
            {
                if (e == MsgBoxEvent.YES)
                {
                    Singleton<SceneManager>.Instance.PushScene(SceneId.DriveLicense, 0);
                }
            });
            return;
        }

        // Shows a loading indicator with a 3 s limit. If the limit passes, a request-failed toast
        // appears.
        Loading.ShowSimple(3f, true, () =>
        {
            Toast.MakeKeyText("MapChallengeRankListPrefab_RequestFail");
        });

        // The reply handler is registered before the request is sent, so the reply cannot arrive
        // before it is in place.
        Rank_Action.Instance.onRankResponseStartChallenge = OnRankResponseStartChallenge;
        RankSend.RequestRankChallenge(6, selectedMapId);
    }

    private void OnButtonCarChangeClick()
    {
        MatchRaceData mathData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
        // The car change window gets a flag that is set only when the season config flag is on and
        // season matching is in progress.
        carChangeWnd.IsButExperience = GlobalConfig.IsSeasonButExperience && mathData.IsSeasonRaceMatching;
        carChangeWnd.Visable = true;
    }

    public void OnButtonLocalShadowUpClick()
    {
        // Uses the rank and score saved from the last first page, which are -1 until that page
        // arrives. A successful upload reloads the shadow list.
        _rootRecordUploadWindow.raceScore = myBestScore;
        _rootRecordUploadWindow.raceRank = myRank;
        _rootRecordUploadWindow.mapId = selectedMapId;
        _rootRecordUploadWindow.ShowUploadView(() => { UpdateShadowUI(); }, null);
    }

    private void UpdateTable(int mapId)
    {
        // No request is sent until a map is selected.
        if (!CanRequest())
        {
            return;
        }

        if (bLockRequest)
        {
            return;
        }

        // Held until the reply handler clears it, so pages are requested one at a time.
        bLockRequest = true;
        RankSend.RequestMapRankList(mapId, begin, RequestMapCount, (map_Id, startRank, listCount) =>
        {
            // A reply for a map that is no longer selected is discarded with its rows. The lock is
            // released and the page is requested again for the current selection once this
            // reply's handlers have run.
            if (map_Id != selectedMapId)
            {
                bLockRequest = false;
                rankData.mapRankList.Clear();
                Singleton<GlobalDelegate>.Instance.View.CallDelay(() => UpdateTable(selectedMapId), 0f, gameObject);
                return;
            }

            _rankListDataSource = rankData.mapRankList;

            // Example: begin 9 gives 9 - 4 = 5, and begin 1 gives -3, which is clamped to 0. Begin
            // still holds the value for this request, because it is advanced only below.
            int updateStartIndex = begin - RequestMapCount / 2;
            updateStartIndex = updateStartIndex < 0 ? 0 : updateStartIndex;
            // A first page rebuilds the table from the full list count. A later page appends only
            // the listCount new rows.
            if (startRank == 1)
            {
                _wrapTotalRank.UpdateWrapTable(_rankListDataSource.Count, updateStartIndex);
            }
            else
            {
                _wrapTotalRank.AddItems(listCount);
            }
            // Example: startRank 9 with listCount 8 sets begin to 17. If listCount is 0, begin
            // stays where it is, so the next bottom-edge scroll requests the same start again.
            begin = startRank + listCount;
            // The empty-list label shows only when no rows exist.
            _lblEmptyList.gameObject.SetActive(_rankListDataSource.Count <= 0);

            if (startRank == 1)
            {
                // Only a first page refreshes the player's own rank, the summary labels and the
                // shadow states.
                myRank = rankData.playerRank;
                myBestScore = rankData.playerRankScore;
                UpdateRankUI();
                UpdateShadowUI();
            }

            // Releases the lock only after the table and begin are updated.
            bLockRequest = false;
        });
    }

    public void OnShowPersonInfo(GameObject target)
    {
        var listener = UIEventListener.Get(target);
        // The parameter was set to the row's player id in OnUpdateItemTotal.
        int playerId = (int)listener.parameter;
        UIPersonInfoWindow.PlayerID = playerId;
        Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo);
    }

    private void ShowDownloadView(GameObject target)
    {
        var listener = UIEventListener.Get(target);
        RankItemVo item = (RankItemVo)listener.parameter;

        // The row item and the current map tell the shadow window which record to offer for
        // download.
        _rootRecordUploadWindow.data = item;
        _rootRecordUploadWindow.mapId = this.selectedMapId;
        _rootRecordUploadWindow.ShowDownloadView();
    }

    private void OnWatchAIVideo(GameObject target)
    {
        // Record races are blocked during season matching, like challenges are.
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            Toast.MakeKeyText("MatchRaceData_Season_Matching");
            return;
        }

        var listener = UIEventListener.Get(target);
        RankItemVo item = (RankItemVo)listener.parameter;
        // Starts a race against the row player's record on the selected map.
        Singleton<CarRaceGlobal.GlobalData>.Instance.MapRankData.StartRecordRace(item.rankPlayerId, selectedMapId);
    }

    private bool CanRequest()
    {
        return selectedMapId > 0;
    }

    void OnRankResponseStartChallenge(int _raceMode, int _mapId, int _mapLap, int _result)
    {
        // A reply for another map is ignored. The handler stays registered and the loading
        // indicator stays up until its 3 s limit.
        if (selectedMapId != _mapId)
        {
            D.LogWarning("网络延迟");
            return;
        }

        // The handler is removed and the loader dismissed first, so a later reply is not handled
        // twice.
        Rank_Action.Instance.onRankResponseStartChallenge = null;
        Loading.DismissSimple();
        // A result of 0 starts the race. Any other result only closes the loader.
        if (_result == 0)
        {
            Singleton<CarRaceGlobal.GlobalData>.Instance.MapRankData.StartRace(selectedMapId);
        }
    }
}
