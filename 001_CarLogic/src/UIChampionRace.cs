/*
 * Builds the champion race lobby from the shared ChampionShipData.Data. Init finds every child
 * widget by a fixed path and wires the click handlers. Each time the view is shown, SetVisable
 * requests the race entries and passes UpdateUI as the callback. UpdateUI sizes a repeating grid,
 * and the grid's per-item callback OnRepeatReach fills each cell from EnableRaces. Choosing an
 * open race goes through GotoRaceInfo, which stores the race as InfoData, hides this view, and
 * records the RaceInfo subId on the champion scene so that a later UpdateUI can reopen that
 * window.
 */
using Assets.Scripts.Custom.Utils;
using UnityEngine;

/// <summary>
///     冠军赛组队场界面
/// </summary>
public class UIChampionRace : BaseView
{
    protected UIMLabel labelTodayReward;
    protected UIButton aButtonHelp;
    protected UIButton bButtonTask;
    protected UIButton cButtonShop;
    protected UIButton buttonExchange;
    protected GameObject spriteTaskRedPoint;
    protected UISprite spriteExchangeRedPoint;
    protected GameObject offset;
    protected UIRepeat grid;
    protected UIPanel gridPanel;
    protected UIScrollView gridScroll;

    /// <summary>
    /// Shared data object that provides the race list, reward and red-point flags, and
    /// ThePrefabList, which holds the task and race info windows this view opens.
    /// </summary>
    private ChampionShipData TheShipData;
    /// <summary>
    /// Starts at -1 so the first UpdateUI always applies a grid layout. After that, the layout is
    /// reapplied only when the race count changes.
    /// </summary>
    private int oldRaceLen = -1;

    /// <summary>
    /// transform.Find returns null when a path is missing, so renaming a child in the prefab makes
    /// the chained .gameObject throw here.
    /// </summary>
    public override void Init()
    {
        TheShipData = ChampionShipData.Data;
        labelTodayReward = transform.Find("RootTween/RightTopAnchor/Offset/_LabelTodayReward").gameObject
            .GetComponent<UIMLabel>();
        aButtonHelp = transform.Find("RootTween/RightBottomAnchor/Offset/Table/_AButtonHelp").gameObject
            .GetComponent<UIButton>();
        bButtonTask = transform.Find("RootTween/RightBottomAnchor/Offset/Table/_BButtonTask").gameObject
            .GetComponent<UIButton>();
        cButtonShop = transform.Find("RootTween/RightBottomAnchor/Offset/Table/_CButtonShop").gameObject
            .GetComponent<UIButton>();
        buttonExchange = transform.Find("RootTween/RightTopAnchor/_ButtonExchange").gameObject.GetComponent<UIButton>();
        spriteTaskRedPoint = transform.Find("RootTween/RightBottomAnchor/Offset/Table/_BButtonTask/_SpriteTaskRedPoint")
            .gameObject;
        spriteExchangeRedPoint = transform
            .Find("RootTween/RightTopAnchor/_ButtonExchange/_SpriteExchangeRedPoint").gameObject.GetComponent<UISprite>();
        offset = transform.Find("RootTween/CenterAnchor/_Offset").gameObject;
        grid = transform.Find("RootTween/CenterAnchor/_Offset/_Grid").gameObject.GetComponent<UIRepeat>();
        // The same _Grid object carries the UIRepeat, UIPanel and UIScrollView, and UpdateUI
        // adjusts all three together.
        gridPanel = transform.Find("RootTween/CenterAnchor/_Offset/_Grid").gameObject.GetComponent<UIPanel>();
        gridScroll = transform.Find("RootTween/CenterAnchor/_Offset/_Grid").gameObject.GetComponent<UIScrollView>();
        NGUIEvent.AddClick(aButtonHelp, OnButtonHelp);
        NGUIEvent.AddClick(bButtonTask, OnButtonTaskClick);
        NGUIEvent.AddClick(cButtonShop, OnButtonShopClick);
        NGUIEvent.AddClick(labelTodayReward, OnTodayRewardButtonClick);
        NGUIEvent.AddClick(buttonExchange, OnButtonExchange);
        // The exchange button is shown only when the exchange module reports open. Its red point
        // mirrors the unread flag at init time.
        buttonExchange.gameObject.SetActive(
            Singleton<HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Exchange));
        spriteExchangeRedPoint.gameObject.SetActive(TheShipData.ExchangeUnreaded);
        //hide today reward first of all
        labelTodayReward.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the shared prefab list, which also holds the task and race info windows created from
    /// this view.
    /// </summary>
    public override void Release()
    {
        base.Release();
        TheShipData.ThePrefabList.Clear();
    }

    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            // UpdateUI runs as the callback of this request, so the grid is filled only after the
            // race entries arrive.
            TheShipData.ReqRaceEntry(UpdateUI);
        }
    }

    public override void OnVisable(bool val)
    {
        base.OnVisable(val);
        if (val)
        {
        }
        else
        {
            // Hiding the lobby also hides the task window if it is open.
            TheShipData.ThePrefabList.SetVisable<UIChampionTaskWindow>(false);
        }
    }

    private void UpdateUI()
    {
        var races = TheShipData.EnableRaces;
        var racesLen = races.Length;

        // Layout is reset only on a count change. For example, 3 races keep the 1000-wide clip, a
        // centred pivot and an offset x of 0. 5 races widen the clip to 1100, shift the content 40
        // to the right and pivot it left.
        if(oldRaceLen != racesLen)
        {
            var pos = Vector3.zero;
            var clip = new Vector4(0,0,1000,529);

            var pivot = UIWidget.Pivot.Center;
            if (racesLen >= 4)
            {
                clip.z = 1100;
                pos.x = 40;
                pivot = UIWidget.Pivot.Left;
            }

            offset.transform.localPosition = pos;
            gridPanel.baseClipRegion = clip;
            gridScroll.contentPivot = pivot;

            // A one-shot callback that clears itself, then resets the scroll position once the
            // grid has rebuilt with the new layout.
            grid.OnResetFinishCallBack = () =>
            {
                grid.OnResetFinishCallBack = null;
                gridScroll.ResetPosition();
            };
        }

        oldRaceLen = racesLen;

        // Each grid cell is filled by index through OnRepeatReach, and Count sets how many cells
        // the grid holds.
        grid.OnReachCallBack = OnRepeatReach;
        grid.Count = racesLen;
        
        var scene = Singleton<SceneManager>.Instance.GetScene<SceneChampion>(SceneId.Champion);
        // If the scene's subId says the race info window was open, that window is reopened with
        // the scene's stored RaceInfo. If none is stored, the subId falls back to 0.
        switch (scene.subId)
        {
            // Race Info Window
            case (int) SceneChampionSubId.RaceInfo:
            {
                if (scene.RaceInfo != null)
                {
                    var myRace = scene.RaceInfo;
                    GotoRaceInfo(myRace);
                }
                else
                {
                    scene.subId = 0;
                }
                break;
            }
        }

        // Update the Red point
        var todayRewardState = TheShipData.TodayRewardedState;
        SetFirstRewardState(todayRewardState);

        UpdateTaskRedPoint();
    }

    private void UpdateTaskRedPoint()
    {
        var hadReward = TheShipData.ChampionTaskHadReward;
        spriteTaskRedPoint.SetActive(hadReward);
    }

    /// <summary>
    /// The text key is built by appending the state, so state 1 reads
    /// "ChampionRace_Today_Reward_State1". Only state 1 draws the label in white and shows the
    /// reward effect. Every other state draws it gray and hides the effect.
    /// </summary>
    private void SetFirstRewardState(int state)
    {
        var str = "ChampionRace_Today_Reward_State" + state;
        labelTodayReward.text = Singleton<UIText>.Instance.GetTextValue(str);
        labelTodayReward.gameObject.SetActive(true);
        var isRewarded = state == 1;
        var color = isRewarded ? Color.white : Color.gray;
        labelTodayReward.gameObject.SetColor(color, false);
        if (isRewarded)
        {
            TheShipData.GetFirstRewardEffect(delegate(GameObject obj)
            {
                // The effect is parented to the label and placed 34 units above it. Its
                // RenderQueueUtilEx receives the label as its basicWidget.
                obj.transform.parent = labelTodayReward.transform;
                obj.transform.localPosition = new Vector3(0f, 34f, 0f);
                var util = obj.GetComponent<RenderQueueUtilEx>();
                util.basicWidget = labelTodayReward;
                obj.SetActive(true);
            });
        }
        else
        {
            TheShipData.GetFirstRewardEffect(delegate(GameObject obj)
            {
                obj.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Fills one grid cell. Indexes outside EnableRaces are ignored. The _Race and _Empty children
    /// are toggled by the IsOpened and IsLocked flags before either one is filled.
    /// </summary>
    private void OnRepeatReach(GameObject obj, int index)
    {
        var races = TheShipData.EnableRaces;
        var racesLen = races.Length;

        if (index < 0 || index >= racesLen)
        {
            return;
        }
        
        var vo = races[index];

        var entry = obj.transform.Find("_Race").gameObject;
        var lock_ = obj.transform.Find("_Empty").gameObject;
        entry.SetActive(vo.IsOpened);
        lock_.SetActive(vo.IsLocked);
        // The cell is switched on here and switched off below only for invalid or hidden races.
        obj.SetActive(true);

        if(!vo.IsVaild)
        {
            obj.gameObject.SetActive(false);
        }
        else if (vo.IsOpened)
        {
            SetEntry(entry, vo);
        }
        else if (vo.IsLocked)
        {
            SetEmptyEntry(lock_, vo);
        }
        else if (vo.IsHided)
        {
            obj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills a locked cell. Its background comes from the download cache by raceId. The time label
    /// shows RaceDate for openState 0 and Time for openState 1, and it is hidden for any other
    /// state.
    /// </summary>
    private void SetEmptyEntry(GameObject target,ChampionRaceNetVo vo)
    {
        var topHolder = target.transform.Find("_Texture").GetComponent<UITexture>();
        var timeLabel = target.transform.Find("Table/_LabelTime").GetComponent<UIMLabel>();
        var titleLable = target.transform.Find("Table/_LabelTitle").GetComponent<UIMLabel>();

        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGChampion, vo.raceId, topHolder);

        timeLabel.gameObject.SetActive(true);
        if (vo.raceOpenState == 0)
        {
            timeLabel.text = vo.RaceDate;
        }
        else if (vo.raceOpenState == 1)
        {
            timeLabel.text = vo.Time;
        }
        else
        {
            timeLabel.gameObject.SetActive(false);
        }

        titleLable.text = vo.title;
    }

    /// <summary>
    /// Fills an open cell with the same background, time and title rules as SetEmptyEntry, then
    /// adds the tips text, the cost and the join handler.
    /// </summary>
    private void SetEntry(GameObject target, ChampionRaceNetVo vo)
    {
        UIButton joinButon = target.GetComponent<UIMButton>();
        var topHolder = target.transform.Find("_Texture").GetComponent<UITexture>();
        var timeLabel = target.transform.Find("Table/_LabelTime").GetComponent<UIMLabel>();
        var titleLabel = target.transform.Find("Table/_LabelTitle").GetComponent<UIMLabel>();
        var entryLabel = target.transform.Find("_LabelCost").GetComponent<UIMLabel>();
        var textureCost = target.transform.Find("_LabelCost/_TextureCost").GetComponent<UIIcon>();
        var conditionLabel = target.transform.Find("_LabelReward").GetComponent<UIMLabel>();

        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGChampion, vo.raceId, topHolder);

        timeLabel.gameObject.SetActive(true);
        if (vo.raceOpenState == 0)
        {
            timeLabel.text = vo.RaceDate;
        }
        else if (vo.raceOpenState == 1)
        {
            timeLabel.text = vo.Time;
        }
        else
        {
            timeLabel.gameObject.SetActive(false);
        }

        titleLabel.text = vo.title;

        var parsered = Utils.ConvertEnter(vo.tips);
        conditionLabel.text = parsered;
        if (vo.costItem != null)
        {
            textureCost.TempateId = vo.costItem.id;
            entryLabel.text = vo.costItem.count.ToString();
        }
        // The cost label shows only when costItem exists with a count above 0, so a count of 0
        // hides it even though its icon and text were set.
        entryLabel.gameObject.SetActive(vo.costItem != null && vo.costItem.count > 0);

        // Removing the handler before adding it keeps refills of the same cell from stacking
        // handlers. The race is passed as user data to OnJoinButtonClick.
        NGUIEvent.RemoveClick(joinButon, OnJoinButtonClick);
        NGUIEvent.AddClick(joinButon, OnJoinButtonClick, vo);
    }

    private void SetLockedEntry(GameObject target, ChampionRaceNetVo vo)
    {
    }

    private void SetHidedEntry(GameObject target, ChampionRaceNetVo vo)
    {
    }

 
    /// <summary>
    /// The exchange cannot open while a match is in progress. If the exchange reports closed, a
    /// toast is shown and the button is hidden. Otherwise bEnterAssistant is set and the exchange
    /// window is opened.
    /// </summary>
    private void OnButtonExchange()
    {
        if (TheShipData.IsMatching)
        {
            Toast.MakeKeyText("正在匹配冠军赛");
            return;
        }

        if (HeroHelperPlugin.Instance.IsCloseStatusExchange())
        {
            Toast.MakeText("兑换未开启", 2f, ToastMark.correct);
            this.buttonExchange.gameObject.SetActive(false);//隐藏按钮
            return;
        }
        if (!HeroHelperPlugin.Instance.IsCloseStatusExchange())
        {
            HeroPluginBridge.bEnterAssistant = true;
            HeroHelperPlugin.Instance.ShowExchange();
        }
        else 
        {
            Toast.MakeKeyText("功能未开放！");
        }
    }

    /// <summary>
    /// Only raceOpenState 2 can enter the race info. States 0 and 1, shown on the entries as a date
    /// or a time, get a toast instead.
    /// </summary>
    private void OnJoinButtonClick(object userData)
    {
        var vo = userData as ChampionRaceNetVo;

        if (vo.raceOpenState != 2)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("尚未开启，敬请期待"), 2f, ToastMark.correct);
            return;
        }

        GotoRaceInfo(vo);
    }

    private void OnTodayRewardButtonClick()
    {
        // State 2 stops here. Any other state, including 0 after its toast, goes on to request the
        // reward.
        var state = TheShipData.TodayRewardedState;

        switch (state)
        {
            case 0:
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Text_Win_a_game"), 2f, ToastMark.correct);
                break;
            case 2:
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Text_Received_today"), 2f, ToastMark.correct);
                return;
        }

        // On success, the firstWinReward items are shown through the obtain message queue. The
        // state is then set to 2 locally, which redraws the label gray and hides the effect.
        TheShipData.ReqTodayReward(() =>
        {
            var itemList = TheShipData.firstWinReward;
            var obtainData = ItemNetVo.ToCommonObtainVo(itemList);
            WindowPriorityMessageQueue.SendItemObtainMessage(obtainData, string.Empty);
            TheShipData.TodayRewardedState = 2;
            SetFirstRewardState(TheShipData.TodayRewardedState);
        });
    }

    private void OnButtonHelp()
    {
        UIRuleWindow.CreatChampionRuleWindow();
    }

    private void OnButtonTaskClick()
    {
        // The task window is parented under the UIRoot camera. A one-shot visibility handler
        // refreshes the task red point when the window closes.
        TheShipData.ThePrefabList.GetGameObject<UIChampionTaskWindow>(delegate(UIChampionTaskWindow raceInfo)
        {
            raceInfo.transform.parent = Utils.GetUICamera("UIRoot").transform;
            raceInfo.transform.localScale = Vector3.one;
            raceInfo.OnVisableEventOnce += delegate(bool val)
            {
                if (!val)
                {
                    UpdateTaskRedPoint();
                }
            };
        });
    }

    private void OnButtonShopClick()
    {
        // The shop scene reads this static shop type, so it is set before the scene is pushed.
        SceneChampionShop.shopType = SceneChampionShopType.ChampionShop;
        Singleton<SceneManager>.Instance.AutoPush(SceneId.ChampionShop, 0, false);
    }

    /// <summary>
    /// The race is stored as InfoData before the window is made visible. The subId is marked so
    /// UpdateUI can restore the window, and then this view is deactivated.
    /// </summary>
    private void GotoRaceInfo(ChampionRaceNetVo vo)
    {
        TheShipData.ThePrefabList.GetGameObject<UIChampionRaceInfo>(delegate(UIChampionRaceInfo raceInfo)
        {
            raceInfo.transform.parent = Utils.GetUICamera("UIRoot").transform;
            raceInfo.transform.Identity();

            TheShipData.InfoData = vo;
            raceInfo.SetVisable(true);

            var sc = Singleton<SceneManager>.Instance.GetScene<SceneChampion>(SceneId.Champion);
            sc.subId = (int) SceneChampionSubId.RaceInfo;

            gameObject.SetActive(false);

            // Going back resets subId to 0 and hides the info window. It then calls
            // SetVisable(true), which requests the entries again and reruns UpdateUI.
            UITopWidget.Current.SetGoBackDelegate("Champion-1", delegate
            {
                sc.subId = 0;
                raceInfo.SetVisable(false);
                SetVisable(true);
            }, true);
        });
    }
}
