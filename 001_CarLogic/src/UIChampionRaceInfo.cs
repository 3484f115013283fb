/*
 * Drives the championship race info screen. Init resolves every widget by its hierarchy path,
 * wires click handlers and subscribes to the shared ChampionShipData pairing and settlement
 * events. When shown, SetVisable passes the current race to the champion scene, refreshes labels
 * and the entry cost, starts a self-rescheduling poll of the waiting count and race messages, and
 * loads the player's character, car and pet into the 3D shot area. Join and cancel swap between
 * two buttons, take or free a pop lock under LOCKEDKEY, and lock or release the top menu. A
 * pairing event opens the match window, a settlement event runs a timed chain that ends in the
 * reward windows, and Release tears all of this down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarLogic;
using test;

public class UIChampionRaceInfo : BaseView
{
    protected UIMLabel labelTitle;
    protected UIMLabel labelDes;
    protected UITexture texRace;
    
    protected UIScrollTable scrollTable;

    protected UIMLabel labelMaxCount;
    protected GameObject tableNoraml;
    protected UILabel labelCost;
    protected UIIcon textureCost;

    protected UIMLabel labelWaitingCount;
    protected UIMLabel labelChampionHistroy;

    protected UIButton aButtonRank;
    protected UIButton bButtonReward;
    protected UIButton cButtonChangeCar;
    protected UIButton dButtonHelp;

    protected UIButton buttonJoin;
    protected UIButton buttonCancelJoin;

    protected ShotPlace rootShot;
    protected GameObject anchorPet;
    protected UIGrid grid;

    protected UIButton buttonFightWindow;
    protected UIButton buttonFightFailWindow;
    protected UIInput inputFightWindow;

    protected UIButton buttonRewardWindow;
    protected UIButton buttonGm;

    /// <summary>
    /// The same key is locked by UtilsEx.LockPop on join and freed by UnLockPop on cancel, so both
    /// calls refer to one lock.
    /// </summary>
    const string LOCKEDKEY = "Champion_Race_Info";

    /// <summary>
    /// Created by the first OmWaitingCountTimer call and reused afterwards; Release stops it and
    /// destroys its GameObject.
    /// </summary>
    UITimer timer;

    /// <summary>
    /// Shared championship state: race info, match state, requests, events and the prefab list all
    /// come from this one object.
    /// </summary>
    ChampionShipData TheShipData;

    /// <summary>
    /// Popups are kept here so HidePops and Release can destroy them.
    /// </summary>
    UIRuleWindow wndRule;
    RewardPreview wndReward;

    /// <summary>
    /// Picks each poll interval in OmWaitingCountTimer.
    /// </summary>
    System.Random random = new System.Random();

    /// <summary>
    /// Created with the view; Release sets it to null, after which the change-car button and
    /// OnCarChangeClose paths do nothing.
    /// </summary>
    CarChangeCtrl carChangeWnd = new CarChangeCtrl();

    /// <summary>
    /// Current race from the shared data. SetVisable returns early while it is null, but most click
    /// handlers read it without checking.
    /// </summary>
    private ChampionRaceNetVo InfoData
    {
        get
        {
            return TheShipData.InfoData;
        }
    }
    /// <summary>
    /// Must run before SetVisable, because every field used later is resolved here; if a path is
    /// not found, Find returns null and the chained .gameObject throws.
    /// </summary>
    public override void Init()
    {
        TheShipData = ChampionShipData.Data;

        labelTitle = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_LabelTitle").gameObject.GetComponent<UIMLabel>();
        labelDes = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_LabelDes").gameObject.GetComponent<UIMLabel>();
        texRace = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_Texture").gameObject.GetComponent<UITexture>();
        scrollTable = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_ScrollTable").gameObject.GetComponent<UIScrollTable>();

        // This is the _LabelWaitingCount under the join button and shows the enrolment text;
        // labelWaitingCount below is the one under the cancel button and shows the live waiting
        // count.
        labelMaxCount = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_ButtonJoin/_TableNoraml/_LabelWaitingCount").gameObject.GetComponent<UIMLabel>();
        tableNoraml = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_ButtonJoin/_TableNoraml").gameObject;
        labelCost = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_ButtonJoin/_LabelCost").gameObject.GetComponent<UILabel>();
        textureCost = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_ButtonJoin/_LabelCost/_TextureCost").gameObject.GetComponent<UIIcon>();

        labelWaitingCount = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_ButtonCancelJoin/Table/_LabelWaitingCount").gameObject.GetComponent<UIMLabel>();
        labelChampionHistroy = transform.Find("RootTween/LeftTopAnchor/_LabelChampionHistroy").gameObject.GetComponent<UIMLabel>();

        aButtonRank = transform.Find("RootTween/RightBottomAnchor/Offset/Table/_AButtonRank").gameObject.GetComponent<UIButton>();
        bButtonReward = transform.Find("RootTween/RightBottomAnchor/Offset/Table/_BButtonReward").gameObject.GetComponent<UIButton>();
        cButtonChangeCar = transform.Find("RootTween/RightBottomAnchor/Offset/Table/_CButtonChangeCar").gameObject.GetComponent<UIButton>();
        dButtonHelp = transform.Find("RootTween/RightBottomAnchor/Offset/Table/_DButtonHelp").gameObject.GetComponent<UIButton>();

        buttonJoin = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_ButtonJoin").gameObject.GetComponent<UIButton>();
        buttonCancelJoin = transform.Find("RootTween/TopAnchor/Offset/SpriteBackground/_ButtonCancelJoin").gameObject.GetComponent<UIButton>();

        rootShot = transform.Find("RootTween/_ShotPaiWei").gameObject.GetComponent<ShotPlace>();
        anchorPet = transform.Find("RootTween/_ShotPaiWei/_AnchorPet").gameObject;
        grid = transform.Find("RootTween/AnchorRightPanel/_Grid").gameObject.GetComponent<UIGrid>();

        buttonFightWindow = transform.Find("RootTween/_ButtonFightWindow").gameObject.GetComponent<UIButton>();
        buttonFightFailWindow = transform.Find("RootTween/_ButtonFightFailWindow").gameObject.GetComponent<UIButton>();
        inputFightWindow = transform.Find("RootTween/_InputFightWindow").gameObject.GetComponent<UIInput>();

        buttonRewardWindow = transform.Find("RootTween/_ButtonRewardWindow").gameObject.GetComponent<UIButton>();

        buttonGm = transform.Find("RootTween/_ButtonGm").gameObject.GetComponent<UIButton>();

        NGUIEvent.AddClick(labelChampionHistroy,OnChampionHistroyLabelClick);
        NGUIEvent.AddClick(aButtonRank, OnButtonRankClick);
        NGUIEvent.AddClick(bButtonReward, OnButtonRewardClick);
        NGUIEvent.AddClick(cButtonChangeCar, OnButtonChangeCarClick);
        NGUIEvent.AddClick(dButtonHelp, OnButtonHelpClick);
        NGUIEvent.AddClick(buttonJoin,OnButtonJoinClik);
        NGUIEvent.AddClick(buttonCancelJoin, OnButtonCancelJoinClick);

        // The scroll table calls OnAttachItem for each row it fills, and each call takes one
        // queued race message.
        scrollTable.OnAttachItem = OnAttachItem;

        // Removing before adding leaves exactly one subscription even if Init runs again against
        // the same shared data object.
        TheShipData.OnRecMakePairk -= OnRecMakePairk;
        TheShipData.OnRecMakePairk += OnRecMakePairk;

        TheShipData.OnRecRaceSettle -= OnRecRaceSettle;
        TheShipData.OnRecRaceSettle += OnRecRaceSettle;

        // The fight, fail, input, reward and GM controls start hidden.
        buttonFightWindow.gameObject.SetActive(false);
        inputFightWindow.gameObject.SetActive(false);
        buttonRewardWindow.gameObject.SetActive(false);
        buttonFightFailWindow.gameObject.SetActive(false);
        buttonGm.gameObject.SetActive(false);

    }

    /// <summary>
    /// Order matters: the timer, car change control, popups and the pending settlement chain are
    /// stopped before the event handlers are removed, so no callback reaches a released view.
    /// </summary>
    public override void Release()
    {
        base.Release();

        if (timer != null)
        {
            timer.Stop();
            GameObject.Destroy(timer.gameObject);
        }

        if (carChangeWnd != null)
        {
            carChangeWnd.Release();
        }
        carChangeWnd = null;

        if (wndRule != null && wndRule.gameObject != null)
            GameObject.Destroy(wndRule.gameObject);
        wndRule = null;

        if (wndReward != null && wndReward.gameObject != null)
            GameObject.Destroy(wndReward.gameObject);
        wndReward = null;

        // Cancelling the settlement chain keeps its delayed steps from running after the view is
        // gone.
        if (asy != null)
            asy.Cancel();
        asy = null;

        TheShipData.OnRecMakePairk -= OnRecMakePairk;
        TheShipData.OnRecRaceSettle -= OnRecRaceSettle;
    }

    /// <summary>
    /// Hiding clears the buffered race messages, so the next show starts with an empty message
    /// list.
    /// </summary>
    public override void OnVisable(bool val)
    {
        base.OnVisable(val);
        if (false == val)
            TheShipData.RaceMessage.Clear();
    }
    /// <summary>
    /// Showing refreshes the UI and also runs OnRecRaceSettle, so the settle chain replays on every
    /// show. Hiding calls OnButtonCancelJoinClick, so leaving the screen always withdraws any
    /// entry.
    /// </summary>
    public override void SetVisable(bool val)
    {
        if (InfoData == null)
        {
            return;
        }
        base.SetVisable(val);
        if (val)
        {
            // The champion scene is told which race is selected before the UI refreshes.
            SceneChampion scene = Singleton<SceneManager>.Instance.GetScene<SceneChampion>(SceneId.Champion);
            scene.RaceInfo = InfoData;

            UpdateUI();
            OnRecRaceSettle();

            // LoadCharactor and LoadPet load only once per view, while LoadCar replaces the car
            // model on each call.
            LoadCharactor(PlayerData.Data.PlayerClothes);
            LoadCar(PlayerData.Data.currentCar);
            LoadPet(PlayerData.Data.petId);
        }
        else
        {
            OnButtonCancelJoinClick();
        }
    }

    /// <summary>
    /// Resets the screen to the not-joined state: the join button shows, the cancel button hides,
    /// and the rank button follows isShowRank.
    /// </summary>
    void UpdateUI()
    {
        labelTitle.text = InfoData.title;
        labelDes.text = InfoData.introduce;

        labelChampionHistroy.gameObject.SetActive(true);

        // Once the first race info reply arrives, the callback starts the poll;
        // OmWaitingCountTimer then reschedules itself through the timer.
        TheShipData.ReqRaceInfo(InfoData, false, () => {
            OmWaitingCountTimer(null);
        });

        buttonCancelJoin.gameObject.SetActive(false);

        // The localized enrolment text is formatted with a fixed 32.
        labelMaxCount.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Enrollment_begins_at_32"), 32.ToString()); ;
        buttonJoin.gameObject.SetActive(true);

        aButtonRank.gameObject.SetActive(InfoData.isShowRank);

        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGChampion, InfoData.raceId, texRace);

        UIHelper.SetBadgeInfos(grid.gameObject, PlayerData.Data);

        // The cost label shows owned/required. Example: count 2 with 5 owned shows "5/2" and the
        // cost label. A null cost or a count of 0 hides the cost label and shows tableNoraml
        // instead.
        ItemNetVo cost = InfoData.costItem;
        bool needPay = (cost != null) && cost.count > 0;
        if (cost != null)
        {
            int leftCount = cost.count;
            int ownerCount = cost.OwnedCount;
            textureCost.TempateId = cost.id;
            labelCost.text = string.Format("{0}/{1}", ownerCount, leftCount);
        }
        labelCost.gameObject.SetActive(needPay);
        tableNoraml.gameObject.SetActive(!needPay);
    }


    /// <summary>
    /// If the cost item is short, for example 1 owned against 2 needed, this opens the item-source
    /// tips and calls UpdateUI when they close, without joining. Otherwise it takes the pop lock
    /// and sends the join request; OnButtonCancelJoinClick frees that lock.
    /// </summary>
    void OnButtonJoinClik()
    {
        ItemNetVo cost = InfoData.costItem;
        if (cost != null && cost.OwnedCount < cost.count)
        {
            Action popeCallBack = () => { 
                UpdateUI();
            };
            Singleton<ItemGetPathTips>.Instance.ShowView(null,cost.id,popeCallBack);
            return;
        }

        int race_id = InfoData.raceId;
        UtilsEx.LockPop(LOCKEDKEY, string.Empty);
        TheShipData.ReqJoin(race_id, (bool val) => 
        {
            // On success the buttons swap to the cancel state and the top menu is locked while
            // matching runs.
            if (val)
            {
                buttonJoin.gameObject.SetActive(false);
                buttonCancelJoin.gameObject.SetActive(true);
                Toast.MakeKeyText("报名成功");
                UITopWidget.Current.LockMenuUIEvent("正在匹配冠军赛");
            }
        });
    }

    /// <summary>
    /// The unlock and the local race state reset happen at once, before the server replies. Only
    /// the reply callback swaps the buttons back and releases the top menu.
    /// </summary>
    void OnButtonCancelJoinClick()
    {
        int race_id = InfoData.raceId;
        UtilsEx.UnLockPop(LOCKEDKEY);
        TheShipData.ResetRaceState();
        TheShipData.ReqCancelJoin(race_id, () => 
        {
            buttonJoin.gameObject.SetActive(true);
            buttonCancelJoin.gameObject.SetActive(false);
            UITopWidget.Current.ReleaseMenuUIEvent();
        });
    }

    /// <summary>
    /// When ranking is closed for this race, a toast shows the race title followed by the localized
    /// text, and nothing else happens.
    /// </summary>
    void OnButtonRankClick()
    {
        if (false == InfoData.isShowRank)
        {
            string addValue = Singleton<UIText>.Instance.GetTextValue("未开放排行榜");
            Toast.MakeText(InfoData.title + addValue, 2f, ToastMark.correct);
            return;
        }
        // The rank window gets fixed protocol ids and this race's id, then is registered on the
        // top widget's go-back stack under "Champion-2".
        TheShipData.ThePrefabList.GetGameObject<UIChampionRaceRankWindow>((UIChampionRaceRankWindow wnd) =>
        {
            wnd.MainProtocl = 96;
            wnd.SendProtocl = 19;
            wnd.RecProtocl = 20;
            wnd.raceIndex = InfoData.raceId;
            wnd.SetVisable(true);
            GameObject go = wnd.gameObject;
            UITopWidget.Current.SetGoBackDelegate("Champion-2", go, null, false);
        });
    }

    void OnChampionHistroyLabelClick()
    { 
        TheShipData.ThePrefabList.GetGameObject<UIChampionCareerWindow>((UIChampionCareerWindow wnd)=>{
            wnd.raceIndex = InfoData.raceId;
            wnd.SetVisable(true);
        });
    }
    /// <summary>
    /// When the change control closes, OnCarChangeClose reloads the displayed car if a different
    /// one was chosen.
    /// </summary>
    void OnButtonChangeCarClick()
    {
        if (carChangeWnd != null)
        {
            carChangeWnd.OnCarChangeClose = OnCarChangeClose;
            carChangeWnd.Visable = true;
        }
    }

    void OnButtonHelpClick()
    {
        if (InfoData == null)
        {
            return;
        }

        // The race id is cast to RuleType to choose the rule content. The created window is stored
        // so HidePops and Release can destroy it.
        UIRuleWindow.CreatChampionRewardWindow((RuleType)InfoData.raceId, (UIRuleWindow wndRule) => {
            this.wndRule = wndRule;
        });
    }

    void OnButtonRewardClick()
    {
        if (InfoData == null)
        {
            return;
        }

        // The preview window arrives through a callback and is stored for HidePops and Release.
        UIChampionShipRewardHelp.Request(InfoData.raceId, (RewardPreview wnd) =>
        {
            if (this == null || this.gameObject == null)
                GameObject.Destroy(wnd.gameObject);
            wndReward = wnd;
        });
    }

    #region DEGUG
    private void GetDebugValues(string input, out int index, out bool engouht) 
    {
        string vStr = inputFightWindow.value;
        string[] vss = vStr.Split(',');
        index = 0;
        if (false == int.TryParse(vss[0], out index))
            index = 1;
        engouht = false;
        if (vss.Length > 1 && vss[1].ToLower().Equals("true"))
            engouht = true;
    }

    void OnButtonFightWindow()
    {
        int index;
        bool engouht;
        GetDebugValues(inputFightWindow.value, out index, out engouht);
        TheShipData.DebugSetFight(index, engouht, true);
        TheShipData.ShowMatchWindow(false);
    }

    void OnButtonFightFailWindow()
    {
        int index;
        bool engouht;
        GetDebugValues(inputFightWindow.value, out index, out engouht);
        TheShipData.DebugSetReward(index, engouht);
        this.SetVisable(true);
    }

    void OnButtonRewardWindow()
    {
        int index;
        bool engouht;
        GetDebugValues(inputFightWindow.value, out index, out engouht);
        TheShipData.DebugSetReward(index , engouht);
        this.SetVisable(true);
    }

    void ButtonGmClick()
    {
        TheShipData.GMMatch();
    }
    #endregion

    /// <summary>
    /// Each attached row takes the next message off the shared queue, so rows fill in dequeue
    /// order. When the queue is empty, the row keeps whatever text it had.
    /// </summary>
    void OnAttachItem(Transform target)
    { 
        UIMLabel columnLabel = target.Find("Label").GetComponent<UIMLabel>();
        ChampionRaceMessageVo raceMessage = TheShipData.DequeuerRaceMessage();
        if (raceMessage != null)
        {
            string playerName = raceMessage.playerName;
            string content = raceMessage.content;
            columnLabel.text = content;
        }
    }

    /// <summary>
    /// One poll step: it shows the waiting count, reschedules itself, sizes the message list to the
    /// buffered messages and requests fresh race info. The first call creates the timer with this
    /// method as its tick; later calls only change the interval. Example: random.Next(3,10) returns
    /// a value from 3 to 9, so a 7 makes the next tick come 7 seconds later.
    /// </summary>
    void OmWaitingCountTimer(object extra)
    {
        if (InfoData == null)
        {
            return;
        }
        labelWaitingCount.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_Wait_forsomeone"), InfoData.waitNum.ToString());
        int nextSecond = random.Next(3,10);
        if (timer == null)
        {
            timer = UITimer.Make();
            timer.Play(nextSecond, 1, OmWaitingCountTimer);
        }
        else
        {
            timer.interval = nextSecond;
        }

        LinkedList<ChampionRaceMessageVo> messageBox = TheShipData.RaceMessage;
        // The row count follows the current buffer size. Rows then take messages through
        // OnAttachItem.
        scrollTable.Count = messageBox.Count;

        TheShipData.ReqRaceInfo(InfoData, false ,null);
    }

    /// <summary>
    /// When MatchState is 0, a first race (Is1Race) plays the match success window; its finish
    /// callback hides popups, shows the match window with true and destroys the success window. Any
    /// other race hides popups and shows the match window with false at once. A non-zero MatchState
    /// destroys any pending success window.
    /// </summary>
    private void OnRecMakePairk()
    {
        if (TheShipData.MatchState == 0)//匹配中
        {
            if (TheShipData.Is1Race)
            {
                TheShipData.ThePrefabList.GetGameObject<UIChampionRaceMatchSuccessWindow>((UIChampionRaceMatchSuccessWindow wnd) =>
                {
                    wnd.OnEffectFinish = () =>
                    {
                        HidePops();
                        TheShipData.ShowMatchWindow(true);
                        TheShipData.ThePrefabList.Destory<UIChampionRaceMatchSuccessWindow>();
                    };
                    wnd.SetVisable(true);
                });
            }
            else
            {
                HidePops();
                TheShipData.ShowMatchWindow(false);
            }
        }
        else
        {
            TheShipData.ThePrefabList.Destory<UIChampionRaceMatchSuccessWindow>();
        }
    }

    /// <summary>
    /// Handle of the running settlement chain. It is cancelled when a new chain starts and in
    /// Release.
    /// </summary>
    Async asy;
    /// <summary>
    /// Only one chain runs at a time. If raceIndex is 1 or more, the match window is shown first,
    /// then the chain waits 5 seconds and shows the reward windows. The next step waits for those
    /// windows to call next.
    /// </summary>
    private void OnRecRaceSettle()
    {
        if (asy != null)
            asy.Cancel();

        asy = Async.Start().Then((next) => {
            if (TheShipData.raceIndex >= 1)
            {
                TheShipData.ShowMatchWindow(false);
            }
            //为了给大家看胜利的动画效果迪安播5s之后
            next();
        }).WaitForSeconds(5)
            //展现奖励窗口;
        .Then((next) => 
        {
            TheShipData.ShowRewardWindows(next);
        })
        .Then((next)=>
        {
            // The race state is reset only when no game is running, so a race still in progress
            // keeps its state.
            if (!TheShipData.IsGaming)
            {
                TheShipData.ResetRaceState();
            }
            next();
        });
    }

    /// <summary>
    /// Clears popups before the match window appears. The fields are left set, so Release checks
    /// them again later.
    /// </summary>
    void HidePops()
    {
        if (wndReward != null && wndReward.gameObject != null)
            GameObject.Destroy(wndReward.gameObject);
        if (wndRule != null && wndRule.gameObject != null)
            GameObject.Destroy(wndRule.gameObject);
        if (carChangeWnd != null)
        {
            carChangeWnd.Release();
        }
    }
    #region load Charactor
    CharacterGenerate charactorBase = null;
    /// <summary>
    /// The character is loaded only while none exists, so later shows keep the first model even if
    /// appears differs.
    /// </summary>
    void LoadCharactor(string[] appears)
    {
        if (charactorBase == null)
        {
            UIChampionRaceInfo _this = this;
            Singleton<ResourcesManager>.Instance.Character(appears, (CharacterGenerate cg, object o) =>
            {
                // Unity's overloaded == treats a destroyed view as null, so a load that finishes
                // after teardown disposes its model instead of attaching it.
                if (_this == null)
                {
                    if (cg != null)
                    {
                        cg.OnDestory(0);
                    }
                    return;
                }
                charactorBase = cg;
                // The model gets an animation player in the MainScene group, is attached to the
                // shot root, and has its shaders switched for rendering to a texture.
                AnimationPlayer animPlayer = charactorBase.BaseObjectInstance.AddComponent<AnimationPlayer>();
                animPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene, false);
                
                rootShot.AttachCharactor(charactorBase.BaseObjectInstance.transform);
                Utils.ChangeShaderFor3DToTexture(charactorBase.BaseObjectInstance, appears);
            }, null, false, false);
        }
    }
    #endregion
    #region Load Car
    BaseGenerate carBase = null;
    /// <summary>
    /// Unlike the character, the car model is destroyed and reloaded on every call, so a car change
    /// or a new show replaces it.
    /// </summary>
    void LoadCar(CarVO vo)
    {
        if (carBase != null)
        {
            carBase.OnDestory(0);
        }
        carBase = null;

        int car_id = vo.car_id;
        string modelPath = CarGenerate.GetCarPath(car_id, true);

        UIChampionRaceInfo _this = this;
        CarGenerate.getInstance().LoadModifyCar(car_id, vo.equipSuitPartIds, true, (BaseGenerate bg, object o) =>
        {
            // As with the character, a load that completes after the view is destroyed has its
            // result disposed.
            if (_this == null)
            {
                if (bg != null)
                {
                    bg.OnDestory(0);
                }
                return;
            }
            D.Log("================ UI3DBgMainViewCtrl LoadCar finish");

            carBase = bg;
            CarView carView = bg.BaseObjectInstance.transform.GetComponent<CarView>();
            // Lights and rear lamps are loaded only when the model has a CarView.
            if (carView != null)
            {
                Utils.LoadCarLight(carView);
                Utils.LoadCarRearLamp(carView);
            }
            CarGenerate.getInstance().RotateTheWhellForShow(carBase.BaseObjectInstance.transform);
            rootShot.AttachCar(carBase.BaseObjectInstance);


            if (carView != null)
            {
                Utils.ChangeCarWithPRS(carView, 1);
            }
        }, false, -1, car_id);
    }
    #endregion
    #region Load Pet

    PetView petModel = null;
    /// <summary>
    /// A petId of 0 or less means there is no pet. The pet loads once and is placed under anchorPet
    /// at zero position and unit scale, on the anchor's layer, so it renders with the shot.
    /// </summary>
    void LoadPet(int petId)
    {
        if (petId <= 0)
        {
            return;
        }

        if (petModel == null)
        {
            Singleton<ResourcesManager>.Instance.Pet(petId, PetPerformer.PerformPlace.SeasonMain, (PetView v, object userData) =>
            {
                petModel = v;
                petModel.transform.parent = anchorPet.transform;
                petModel.transform.localPosition = Vector3.zero;
                petModel.transform.localScale = Vector3.one;
                GameObjectTools.SetLayer(petModel.gameObject, anchorPet.layer);
            });
        }
    }

    #endregion

    /// <summary>
    /// A null result, or the car_id of the car already current in PlayerData, leaves the model as
    /// is; only a different car triggers LoadCar.
    /// </summary>
    void OnCarChangeClose(CarVO vo)
    {
        if (vo == null)
            return;

        if (vo.car_id != PlayerData.Data.currentCar.car_id)
        {
            LoadCar(vo);
        }
    }

}
