/*
 * Shows the player's progress through the normal rounds of a championship: the current rank
 * against the round's cut-off, a row of history cells filled up to the current race, and an arrow
 * that slides between cells. Showing the window attaches a one-shot handler to the
 * resolution-finished event, and that handler runs UpdateUI. UpdateUI fills the labels and cells
 * and schedules timed steps through the Async fields. Delay then opens the fight window, or the
 * final window for a semifinal, and destroys this one. Hiding the window detaches the handler and
 * cancels every pending Async.
 */
using UnityEngine;
using System;
using test;

public class UIChampionMatchNormalWindow : UIWindow
{
    protected GameObject centerAnchor;
    protected UILabel labelLeftRoundTitle;
    protected UILabel labelRigthRoundTitle;
    protected UIMLabel labelRoundDesc;
    protected UIRepeat rootHistroy; // 回忆进度条格子
    protected UISprite spriteArrow; // 升级箭头
    protected UILabel labelTips; //提示信息;
    protected GameObject mingci_ani;
    protected GameObject win;
    protected GameObject lose;

    protected UIPlayTween twPlay;

    ChampionShipData TheShipData;

    /// <summary>
    /// True once the championship data reports the player as no longer playing. Most branches below
    /// use it to tell an eliminated player from one who is still advancing.
    /// </summary>
    public bool HasOut { get { return !TheShipData.IsGaming; } }

    public UIChampionMatchNormalWindow()
    {

    }

    /// <summary>
    /// Binds every widget by a fixed hierarchy path, so a renamed child in the prefab makes Find
    /// return null and the chained call throw here. The result banners and the rank animation start
    /// hidden, and UpdateUI turns them on later.
    /// </summary>
    public override void Init()
    {
        TheShipData = ChampionShipData.Data;
        centerAnchor = transform.Find("RootTween/_CenterAnchor").gameObject;
        labelLeftRoundTitle = transform.Find("RootTween/_CenterAnchor/_mingci_ani/mingci_ani/zuo/zuo/_LabelLeftRoundTitle").gameObject.GetComponent<UILabel>();
        labelRigthRoundTitle = transform.Find("RootTween/_CenterAnchor/_mingci_ani/mingci_ani/you/you/_LabelRigthRoundTitle").gameObject.GetComponent<UILabel>();
        labelRoundDesc = transform.Find("RootTween/_CenterAnchor/_LabelRoundDesc").gameObject.GetComponent<UIMLabel>();
        rootHistroy = transform.Find("RootTween/_CenterAnchor/_RootHistroy").gameObject.GetComponent<UIRepeat>();
        spriteArrow = transform.Find("RootTween/_CenterAnchor/_SpriteArrow").gameObject.GetComponent<UISprite>();
        labelTips = transform.Find("RootTween/_LabelTips").gameObject.GetComponent<UILabel>();
        mingci_ani = transform.Find("RootTween/_CenterAnchor/_mingci_ani").gameObject;
        win = transform.Find("RootTween/Ttile/_Win").gameObject;
        lose = transform.Find("RootTween/Ttile/_Lose").gameObject;
        twPlay = centerAnchor.GetComponent<UIPlayTween>();
        win.SetActive(false);
        lose.SetActive(false);
        mingci_ani.SetActive(false);
    }

    public override void Release()
    {
        base.Release();
    }

    public override void OnVisable(bool val)
    {
        base.OnVisable(val);
        if (!val)
        {
            StopDelay();
        }
    }

    /// <summary>
    /// Detaches WaitResolution and cancels all five Async chains, so no delayed step touches the
    /// window after it is hidden. Each field is set to null so that later null checks skip it.
    /// </summary>
    private void StopDelay()
    {
        PerformanceLevelManager.Instance.OnSetResolutionFinished -= WaitResolution;
        if (asy != null) asy.Cancel(); asy = null;
        if (asy2 != null) asy2.Cancel(); asy2 = null;
        if (asy3 != null) asy3.Cancel(); asy3 = null;
        if (asy4 != null) asy4.Cancel(); asy4 = null;
        if (asy5 != null) asy5.Cancel(); asy5 = null;
    }
    /// <summary>
    /// Set the first time UpdateUI plays the entry tween, so later refreshes of the same instance
    /// skip the tween.
    /// </summary>
    bool hadPlayed = false;

    bool iswin;
    bool islose;
    public override void SetVisable(bool val)
    {
        base.SetVisable(val);

        spriteArrow.gameObject.SetActive(false);
        labelTips.gameObject.SetActive(false);
        if (val)
        {
            // Removing before adding keeps exactly one WaitResolution attached, even when the
            // window is shown several times.
            PerformanceLevelManager.Instance.OnSetResolutionFinished -= WaitResolution;
            PerformanceLevelManager.Instance.OnSetResolutionFinished += WaitResolution;
            // When no resolution change is pending, or on the first race (raceIndex 1 or lower),
            // the event is raised here at once. Raising it runs every attached handler, not only
            // WaitResolution. Otherwise UpdateUI waits until the performance manager raises it.
            if (!PerformanceLevelManager.Instance.WaitForUIResolution || TheShipData.raceIndex <= 1)
            {
                PerformanceLevelManager.Instance.OnSetResolutionFinished();
            }
        }
    }

    void WaitResolution()
    {
        // Detaches itself first, so the refresh runs once for each showing.
        PerformanceLevelManager.Instance.OnSetResolutionFinished -= WaitResolution;
        UpdateUI();
    }

    private void UpdateUI()
    {
        var oppontentList = TheShipData.ChampionOpponents;
        int len = TheShipData.NormalRoundCount;
        int raceIndex = TheShipData.raceIndex;
        // An eliminated player's view is drawn one race further on, so the race they lost counts
        // as reached; for example, raceIndex 3 becomes 4.
        if (HasOut)
        {
            raceIndex = raceIndex + 1;
        }
        Debug.LogError("Normal Window HasOut = " + HasOut);
        if (HasOut)
        {
            // When IsDictRank is set, the player is not shown as losing: a toast appears and the
            // lose banner stays hidden.
            if (TheShipData.IsDictRank)
            {
                Toast.MakeText("剩余选手已退场，恭喜你获得冠军", 2f, ToastMark.correct);
                lose.SetActive(false);
                islose = false;
            }
            else
            {
                lose.SetActive(true);
                islose = true;
            }
        }
        else
        {
            // The win banner uses the unadjusted raceIndex and is never shown for the first race.
            if (TheShipData.raceIndex > 1)
            {
                win.SetActive(true);
                iswin = true;
            }
        }

        int ourRank = TheShipData.curRank;
        // curMinRank is the cut-off of the race being shown. nextMinRank is quoted in the
        // description as the elimination threshold for the next race.
        int curMinRank = TheShipData.GetMinRank(raceIndex);
        int nextMinRank = TheShipData.GetMinRank(raceIndex + 1);
        labelLeftRoundTitle.text = ourRank.ToString();
        labelRigthRoundTitle.text = curMinRank.ToString();
        // Reveals the rank comparison 0.8 seconds after the refresh.
        asy4 = Async.Start()
            .WaitForSeconds(0.8f)
            .Then ((Action next) =>
         {
             mingci_ani.SetActive(true);
             next();
         });

        // 局情况信息;
        if (HasOut)
        {
            int gameOverRank = TheShipData.gameOverRank;
            var text = ChampionShipData.GetRankEncouragement(raceIndex, gameOverRank);
            labelRoundDesc.text = string.Format("当前积分:[#10]{0}[-]\n{1}", TheShipData.curScore, text);
            labelRoundDesc.gameObject.SetActive(true);
        }
        else
        {
            labelRoundDesc.text = string.Format("当前积分:[#10]{0}[-]\n下一局低于[#10]{1}名[-]将被淘汰", TheShipData.curScore, nextMinRank);
            // For a player still in, the description is hidden during the semifinal race.
            labelRoundDesc.gameObject.SetActive(!TheShipData.IsSemiFinalRace);
        }
        // Configures one history cell per index. It captures len, raceIndex and oppontentList from
        // this call.
        Action<GameObject, int> onReachAction = (target, index) =>
        {
            var labelLastRank = target.transform.Find("_LabelRank").GetComponent<UIMLabel>();
            var sprBackground = target.transform.Find("_SpriteBackground").GetComponent<UISprite>();
            var sprForeground = target.transform.Find("_SpriteForeground").GetComponent<UISprite>();
            var sprRank = target.transform.Find("_SpriteRank").GetComponent<UISprite>();
            var all = target.transform.Find("_All").gameObject;
            var half = target.transform.Find("_Half").gameObject;

            var rendToUpLine = all.transform.Find("gjs_tianchong3/gjs_tianchong3_ef/tianchong002").GetComponent<Renderer>();
            var rendArrowAll = all.transform.Find("gjs_tianchong3/gjs_tianchong3_ef/tianchong002/Plane01").GetComponent<Renderer>();
            var rendToUpLine2 = half.transform.Find("gjs_tianchong3/gjs_tianchong3_ef/tianchong002").GetComponent<Renderer>();
            var rendArrowHalf = half.transform.Find("gjs_tianchong3/gjs_tianchong3_ef/tianchong002/Plane01").GetComponent<Renderer>();

            // The last cell is the larger 150-pixel final slot and shows a rank sprite instead of
            // a number. That cell and the one before it never show line effects.
            if (index == len - 1)
            {
                sprBackground.width = 150;
                sprBackground.height = 150;
                sprForeground.width = 150;
                sprForeground.height = 150;
                labelLastRank.gameObject.SetActive(false);
                sprRank.gameObject.SetActive(true);
                all.SetActive(false);
                half.SetActive(false);
            }
            else
            {
                sprBackground.width = 120;
                sprBackground.height = 120;
                sprForeground.width = 120;
                sprForeground.height = 120;
                labelLastRank.gameObject.SetActive(true);
                sprRank.gameObject.SetActive(false);
                if (index == len - 2)
                {
                    all.SetActive(false);
                    half.SetActive(false);
                }
            }
            // Cells before the current race are filled. With raceIndex 3, cells 0 and 1 get their
            // foreground, and only cell 0 gets the upward line (index < 1). Cell 0 is always
            // filled.
            bool visable = index == 0 || index < raceIndex - 1;
            sprForeground.gameObject.SetActive(visable);
            rendToUpLine.enabled = index < raceIndex - 2;
            rendArrowAll.enabled = true;
            // Half-line renderers start switched off; PlayLine turns them on for an eliminated
            // player.
            GameObjectTools.SetRenderEnable(half, false);


            // The cell's opponent entry supplies a minimum rank. Cells with no data, or with
            // minRank 0 or less, keep their current label text.
            if (index < 0 || index >= len) return;
            var netdata = oppontentList[index];
            if (netdata == null) return;
            if (netdata.minRank > 0)
            {
                labelLastRank.text = netdata.minRank.ToString();
            }
        };
        rootHistroy.OnReachCallBack = onReachAction;
        rootHistroy.Count = len;
        // Shows the tip after 3 seconds, but only when the view is not a new round.
        asy3 = Async.Start()
            .WaitForSeconds(3f)
            .Then((Action next) =>
        {
            if (TheShipData.IsNewRound == false)
                labelTips.gameObject.SetActive(true);
            next();
        });

        // The entry tween plays only once per window instance and includes the children, starting
        // from its beginning.
        if (!hadPlayed)
        {
            hadPlayed = true;
            twPlay.includeChildren = true;
            twPlay.resetOnPlay = true;
            twPlay.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            twPlay.Play(true);
        }

        // The arrow moves only on a new round or after elimination, half a second after the
        // longest entry tween ends. asy5 is cancelled first, so a repeated refresh does not queue
        // two moves.
        if (TheShipData.IsNewRound || TheShipData.IsGaming == false)
        {
            float tweenTime = twPlay.GetTweenMaxTime();
            if (asy5 != null) asy5.Cancel();
            asy5 = Async.Start()
                .WaitForSeconds(tweenTime + 0.5f)
                .Then((Action next) =>
            {
                PlayMove(raceIndex);
                next();
            });
        }
    }

    /// <summary>
    /// Maps a race number to history cells and passes them swapped: the from argument gets cell
    /// raceIndex-2 and the to argument gets cell raceIndex-1. With raceIndex 3, the arrow travels
    /// from cell 1 to cell 2. For raceIndex 1 the earlier index is -1; if GetChild yields null for
    /// it, the other overload only places the arrow.
    /// </summary>
    void PlayMove(int raceIndex, bool isToFinal = false)
    {
        D.Log("MoveIndex = " + raceIndex);
        var fromIndex = raceIndex - 1;
        var toIndex = fromIndex - 1;
        var fromObj = rootHistroy.GetChild(fromIndex);
        var toObj = rootHistroy.GetChild(toIndex);
        PlayMove(toObj, fromObj, isToFinal);
    }

    /// <summary>
    /// Moves the progress arrow to the to cell while keeping the arrow's own height.
    /// </summary>
    void PlayMove(GameObject from, GameObject to, bool isToFinal = false)
    {
        if (from != null) D.Log("From.name = " + from);
        if (to != null) D.Log("To.name = " + to.name);
        // A new round that is not the final hop also schedules the window transition, two seconds
        // later, through Delay.
        if (TheShipData.IsNewRound && !isToFinal)
        {
            Delay(2f);
        }

        if (from == null)
        {
            Vector3 pos = to.transform.position;
            pos.y = spriteArrow.transform.position.y;
            spriteArrow.transform.position = pos;
            spriteArrow.gameObject.SetActive(true);
        }
        else
        {
            spriteArrow.gameObject.SetActive(true);
            Vector3 oldPos = from.transform.position;
            Vector3 targetPos = to.transform.position;
            oldPos.y = spriteArrow.transform.position.y;
            targetPos.y = spriteArrow.transform.position.y;
            // An eliminated player's arrow stops halfway between the two cells. For example, cells
            // at x 100 and 200 end at 150, which matches the half line played below.
            if (HasOut)
            {
                float beginPos = (oldPos.x + targetPos.x) / 2;
                targetPos.x = beginPos;
            }
            var spriteArrowGO = spriteArrow.gameObject;
            spriteArrowGO.transform.position = oldPos;
            // Stopping any running iTweens first keeps an earlier move from fighting this one. The
            // arrow swings in from a 30 degree z-rotation over the same 2 seconds.
            iTween.Stop(spriteArrowGO);
            iTween.MoveTo(spriteArrowGO, iTween.Hash("position", targetPos, "islocal", false, "time", 2));
            Vector3 offset = new Vector3(0, 0, 30);
            spriteArrowGO.transform.localEulerAngles = Vector3.zero;
            iTween.RotateFrom(spriteArrowGO, iTween.Hash("rotation", offset, "time", 2f));
            // When advancing, the reached cell fades in and the full line plays from the previous
            // cell. On elimination only the half line plays. The hop to the final slot plays no
            // effect.
            if (HasOut == false && isToFinal == false)
            {
                PlayRoundBind(to);
                PlayLine(from, false);
            }
            else if (HasOut)
            {
                PlayLine(from, true);
            }
        }
    }

    /// <summary>
    /// Plays the connecting-line effect on a cell, using either the full _All version or the _Half
    /// version. Only the matching line renderer is enabled, and the half arrow renderer is always
    /// switched off.
    /// </summary>
    void PlayLine(GameObject target, bool isHalf)
    {
        var all = target.transform.Find("_All").gameObject;
        var half = target.transform.Find("_Half").gameObject;
        var rendToUpLine = all.transform.Find("gjs_tianchong3/gjs_tianchong3_ef/tianchong002").GetComponent<Renderer>();
        var rendArrowAll = all.transform.Find("gjs_tianchong3/gjs_tianchong3_ef/tianchong002/Plane01").GetComponent<Renderer>();
        var rendToUpLine2 = half.transform.Find("gjs_tianchong3/gjs_tianchong3_ef/tianchong002").GetComponent<Renderer>();
        var rendArrowHalf = half.transform.Find("gjs_tianchong3/gjs_tianchong3_ef/tianchong002/Plane01").GetComponent<Renderer>();
        rendArrowAll.enabled = true;
        rendArrowHalf.enabled = false;
        if (isHalf)
        {
            rendToUpLine.enabled = false;
            rendToUpLine2.enabled = true;
            half.SetActive(true);
            half.PlayAnimator();
        }
        else
        {

            rendToUpLine.enabled = true;
            rendToUpLine2.enabled = false;
            all.SetActive(true);
            all.PlayAnimator();
        }
    }

    /// <summary>
    /// Fades the cell's foreground from transparent to opaque over half a second in scaled time, so
    /// the cell fills as the arrow arrives.
    /// </summary>
    void PlayRoundBind(GameObject target)
    {
        float v = 0f;
        var sprForeground = target.transform.Find("_SpriteForeground").GetComponent<UISprite>();
        sprForeground.alpha = v;
        var twa = UITweener.Begin<TweenAlpha>(sprForeground.gameObject, -1f);
        twa.from = v;
        twa.to = 1f;
        twa.delay = -1;
        twa.duration = 0.5f;
        twa.ignoreTimeScale = false;
        twa.ResetToBeginning();
        twa.PlayForward();
        sprForeground.gameObject.SetActive(true);
    }

    /// <summary>
    /// Handles of the pending timed chains; StopDelay cancels all of them.
    /// </summary>
    Async asy;
    Async asy2;
    Async asy3;
    Async asy4;
    Async asy5;

    /// <summary>
    /// After t seconds, leaves this window for the next screen. If the semifinal is reached and the
    /// player is still in, it shows the promotion tip, moves the arrow to the final slot and opens
    /// the final window. Otherwise it opens the fight window two seconds later. In both paths this
    /// window is destroyed two frames after the next one is made visible.
    /// </summary>
    public void Delay(float t)
    {
        if (asy != null) asy.Cancel();
        asy = Async.Start()
             .WaitForSeconds(t)
             .Then((Action next) =>
         {
             if (TheShipData.IsSemiFinalRace && !HasOut)
             {
                 // Cancelling asy without calling next keeps this chain from reaching the
                 // fight-window steps; asy2 carries the semifinal path instead.
                 if (asy != null) asy.Cancel();
                 TheShipData.SetChampionStateTipsVisable(new Vector3(0, -77, 0), "恭喜晋级半决赛", true);
                 if (asy2 != null) asy2.Cancel();
                 asy2 = Async.Start()
                     .WaitForSeconds(1f)
                     .Then((Action next2) =>
                 {
                     next2();
                 })
                     .Then((Action next2) =>
                 {
                     int count = TheShipData.NormalRoundCount;
                     // Passing NormalRoundCount with isToFinal moves the arrow into the last cell
                     // with no effects and without calling Delay again.
                     PlayMove(count, true);
                     next2();
                 })
                     .WaitForSeconds(2f)
                     .Then((Action next2) =>
                 {
                     TheShipData.ThePrefabList.GetGameObject<UIChampionMatchFinalWindow>((UIChampionMatchFinalWindow raceInfo) =>
                     {
                         raceInfo.SetVisable(true);
                         next2();
                     });
                 })
                     .WaitForFrames(2)
                     .Then((Action next2) =>
                 {
                     TheShipData.ThePrefabList.Destory<UIChampionMatchNormalWindow>();
                     // The promotion tip stays up until this window is destroyed.
                     TheShipData.SetChampionStateTipsVisable(new Vector3(0, -77, 0), "恭喜晋级半决赛", false);
                     next2();
                 });
             }
             else
             {
                 next();
             }
         })
             .WaitForSeconds(2f)
             .Then((Action next) =>
         {
             TheShipData.ThePrefabList.GetGameObject<UIChampionFightWindow>((UIChampionFightWindow raceInfo) =>
             {
                 raceInfo.SetVisable(true);
                 next();
             });
         })
             .WaitForFrames(2)
             .Then((Action next) =>
         {
             TheShipData.ThePrefabList.Destory<UIChampionMatchNormalWindow>();
         });
    }
}
