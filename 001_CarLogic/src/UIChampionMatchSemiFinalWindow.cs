/*
 * Semifinal variant of the final championship view. It rebinds the inherited widgets to this
 * prefab's paths and, each time it is shown, resets the effects and fills a two-slot grid of
 * finalists. The second slot's head and entry sequence depend on whether the race has finished and
 * whether the player is out. Win or lose appears once play has ended.
 */
using UnityEngine;
using System;

public class UIChampionMatchSemiFinalWindow : UIChampionMatchFinalWindow
{
    public override void Init()
    {
        TheShipData = ChampionShipData.Data;
        inGrid = transform.Find("RootTween/_InGrid").GetComponent<UIRepeat>();
        labelTips = transform.Find("RootTween/_LabelTips").gameObject.GetComponent<UILabel>();
        inEffect = transform.Find("RootTween/_InEffect").gameObject;
        finalEffect = transform.Find("RootTween/_FinalEffect").gameObject;
        tianchong_huang = transform.Find("RootTween/_InEffect/gjs_tianchong2/gjs_tianchong2_ef/tianchong002").gameObject;
        tianchong4 = transform.Find("RootTween/_InEffect/gjs_tianchong2/gjs_tianchong2_ef/tianchong003").gameObject;
        win = transform.Find("RootTween/Ttile/_Win").gameObject;
        lose = transform.Find("RootTween/Ttile/_Lose").gameObject;
    }

    /// <summary>
    /// Does not call the base version. It toggles the object directly, switches off the effect
    /// animators and both fill renderers, and rebuilds the view only when showing.
    /// </summary>
    public override void SetVisable(bool val)
    {
        gameObject.SetActive(val);
        GameObjectTools.SetAnimatorEnable(inEffect, false);
        GameObjectTools.SetAnimatorEnable(finalEffect, false);
        tianchong_huang.GetComponent<Renderer>().enabled = false;
        tianchong4.GetComponent<Renderer>().enabled = false;
        labelTips.gameObject.SetActive(false);
        if (val)
        {
            UpdateUI();
        }
    }

    Async asy;
    void UpdateUI()
    {
        // Entries 0 and 1 are read directly, so the list must hold at least two fighters.
        var rankist = TheShipData.Get3dFinalFighters();
        UpdateGrid(inGrid, rankist, null);

        SetHeadInfo(inGrid.GetChild(0), rankist[0]);
        SetHeadInfo(inGrid.GetChild(1), rankist[1]);
        SetHeadTextureVisable(inGrid.GetChild(0), true);
        // The second fighter's head appears only after the 3d final race has ended.
        SetHeadTextureVisable(inGrid.GetChild(1), TheShipData.Is3dFinalRace && !TheShipData.IsGaming);
        {
            var item = inGrid.GetChild(1);
            var rankInfo = rankist[1];
            if (HasOut)
            {
                GameObjectTools.SetRenderEnable(inEffect, true);
            }
            if (TheShipData.IsNewRound && HasOut == false)
            {
                PlaySeq(item, rankInfo);
            }
        }

        // Tips appear after 3 seconds, only for a player who is still in and not on a new round.
        if (HasOut == false)
        {
            asy5 = Async.Start()
                .WaitForSeconds(3f)
                .Then((Action next) =>
            {
                if (TheShipData.IsNewRound == false)
                    labelTips.gameObject.SetActive(true);
                next();
            });
        }
        // Win and lose stay hidden while the match runs. Afterwards exactly one of them shows,
        // chosen by Is3dChampion.
        bool isWin = TheShipData.Is3dChampion;
        win.SetActive(TheShipData.IsGaming == false && isWin);
        lose.SetActive(TheShipData.IsGaming == false && isWin == false);
    }
}
