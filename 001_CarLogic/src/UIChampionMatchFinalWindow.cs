/*
 * Drives the championship window for the semi-final, final and third-place stages. Showing the
 * window subscribes to the resolution-finished event, which then runs UpdateUI once. UpdateUI
 * fills two head grids from ChampionShipData and sets the effects and the win/lose titles from the
 * race state. For a new round still being raced it starts PlaySeq, which chains line, hall effect,
 * flip and nail steps and then hands over to the fight window. Each timed step keeps its Async in
 * a field so that StopDelay can cancel every pending chain when the window is hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using test;

/// <summary>
/// 冠军赛晋级层：准决赛，决赛，仅为流程窗口，不提供界面回调处理
/// </summary>
public class UIChampionMatchFinalWindow : UIWindow
{
    //通用部分
    protected ChampionShipData TheShipData;                     //比赛数据
    /// <summary>
    /// True once the current round is no longer being raced, since it is the negation of IsGaming.
    /// </summary>
    protected bool HasOut { get { return !TheShipData.IsGaming; } } //出线情况：晋级 or 准备晋级
    protected UIRepeat outGrid;                                 //出线的选手列表
    protected UIRepeat inGrid;                                  //入围的选手列表
    protected UILabel labelTips;                                //提示晋级时，待所有选手竞赛完毕
    protected Texture2D preTexOther;                            //其他玩家默认头像
    protected GameObject outEffect;                             //出线选手的边框光效
    protected GameObject inEffect;                              //入围选手的边框光效
    protected GameObject finalEffect;                           //决赛的背景光效
    /// <summary>
    /// Renderers under the entry effect; SetVisable turns both off on every show or hide.
    /// </summary>
    protected GameObject tianchong_huang;
    protected GameObject tianchong4;

    //冠军判断界面
    protected GameObject win;                                   //晋级成功
    protected GameObject lose;                                  //晋级失败

    /// <summary>
    /// Pending timer of PlayFlip; asy2 to asy7 hold the nail step, hall effect, third-place
    /// handoff, tip delay, fight-window handoff and line step, so StopDelay can cancel them all.
    /// </summary>
    protected Async bsa;
    protected Async asy2;
    protected Async asy3;
    protected Async asy4;
    protected Async asy5;
    protected Async asy6;
    protected Async asy7;

    public override void Init()
    {
        TheShipData = ChampionShipData.Data;
        // Every path is resolved once here; Find returns null for a missing child, so a renamed
        // node makes the chained call throw.
        outGrid = transform.Find("RootTween/_OutGrid").GetComponent<UIRepeat>();
        inGrid = transform.Find("RootTween/_InGrid").GetComponent<UIRepeat>();
        labelTips = transform.Find("RootTween/_LabelTips").gameObject.GetComponent<UILabel>();
        outEffect = transform.Find("RootTween/_OutEffect").gameObject;
        inEffect = transform.Find("RootTween/_InEffect").gameObject;
        finalEffect = transform.Find("RootTween/_FinalEffect").gameObject;
        tianchong_huang = transform.Find("RootTween/_InEffect/gjs_tianchong2/gjs_tianchong2_ef/tianchong002").gameObject;
        tianchong4 = transform.Find("RootTween/_InEffect/gjs_tianchong2/gjs_tianchong2_ef/tianchong003").gameObject;

        win = transform.Find("RootTween/Ttile/_Win").gameObject;
        lose = transform.Find("RootTween/Ttile/_Lose").gameObject;
    }

    public override void Release()
    {
        base.Release();
    }

    public override void OnVisable(bool val)
    {
        base.OnVisable(val);
        // Hiding cancels all pending chains, so no delayed callback can reopen windows or destroy
        // this one after it is hidden.
        if (val == false)
        {
            StopDelay();
        }
    }

    private void StopDelay()
    {
        // Unsubscribing here as well covers a hide that comes before the resolution event has
        // fired.
        PerformanceLevelManager.Instance.OnSetResolutionFinished -= WaitResolution;
        if (bsa != null)
        {
            bsa.Cancel();
        }
        bsa = null;

        if (asy2 != null)
        {
            asy2.Cancel();
        }
        asy2 = null;

        if (asy3 != null)
        {
            asy3.Cancel();
        }
        asy3 = null;

        if (asy4 != null)
        {
            asy4.Cancel();
        }
        asy4 = null;

        if (asy5 != null)
        {
            asy5.Cancel();
        }
        asy5 = null;

        if (asy6 != null)
        {
            asy6.Cancel();
        }
        asy6 = null;

        if (asy7 != null)
        {
            asy7.Cancel();
        }
        asy7 = null;
    }

    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        // This reset runs before the visibility check, so the effects, fill renderers and tip
        // label start hidden whether the window is shown or hidden.
        GameObjectTools.SetAnimatorEnable(inEffect, false);
        GameObjectTools.SetAnimatorEnable(outEffect, false);
        GameObjectTools.SetAnimatorEnable(finalEffect, false);

        tianchong_huang.GetComponent<Renderer>().enabled = false;
        tianchong4.GetComponent<Renderer>().enabled = false;
        labelTips.gameObject.SetActive(false);

        if (val == false)
        {
            return;
        }

        // Removing the handler before adding it keeps one subscription when the window is shown
        // twice.
        PerformanceLevelManager.Instance.OnSetResolutionFinished -= WaitResolution;
        PerformanceLevelManager.Instance.OnSetResolutionFinished += WaitResolution;
        // When no resolution change is pending, the event is raised at once, so UpdateUI runs in
        // this same call; this also runs any other handlers on the event.
        if (PerformanceLevelManager.Instance.WaitForUIResolution == false)
        {
            PerformanceLevelManager.Instance.OnSetResolutionFinished();
        }
    }

    private void WaitResolution()
    {
        // The handler removes itself, so a later resolution change does not refresh the grids
        // again.
        PerformanceLevelManager.Instance.OnSetResolutionFinished -= WaitResolution;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // The semi-final list needs at least three entries, because indexes 0 and 2 are read
        // below.
        List<ChampionNetOpponentVo> semiVo = TheShipData.GetSemiFighters();
        UpdateGrid(outGrid, semiVo, null);

        List<ChampionNetOpponentVo> finalVo = TheShipData.GetFinalFighters();
        // In a third-place race that is still going on, entry 0 of the final list is replaced by
        // semi-final entry 0 and entry 1 is cleared. This changes the list that GetFinalFighters
        // returned.
        if (TheShipData.Is3dFinalRace && TheShipData.IsGaming)
        {
            finalVo[0] = semiVo[0];
            finalVo[1] = null;
        }
        UpdateGrid(inGrid, finalVo, null);

        // Only heads 0 and 2 of the semi-final grid get a name and avatar.
        SetHeadInfo(outGrid.GetChild(0), semiVo[0]);
        SetHeadInfo(outGrid.GetChild(2), semiVo[2]);

        // && binds tighter than ||, so this reads (not gaming and semi-final) or final or third
        // place. Example: a semi-final still being raced gives false, and the head stays hidden
        // until PlaySeq reveals it.
        SetHeadTextureVisable(outGrid.GetChild(0), (!TheShipData.IsGaming && TheShipData.IsSemiFinalRace || TheShipData.IsFinalRace || TheShipData.Is3dFinalRace));
        SetHeadInfo(inGrid.GetChild(0), finalVo[0]);
        SetHeadInfo(inGrid.GetChild(1), finalVo[1]);

        SetHeadTextureVisable(inGrid.GetChild(0), TheShipData.IsFinalRace);
        SetHeadTextureVisable(inGrid.GetChild(1), TheShipData.IsFinalRace && !TheShipData.IsGaming);
        if (TheShipData.Is3dFinalRace && TheShipData.IsGaming)
        {
            SetHeadTextureVisable(inGrid.GetChild(0), true);
        }

        // The head that the reveal sequence will flip is semi-final head 0 by default, or final
        // head 1 in a final race.
        GameObject focusHead = outGrid.GetChild(0);
        ChampionNetOpponentVo focusVo = semiVo[0];
        if (TheShipData.IsFinalRace)
        {
            focusHead = inGrid.GetChild(1);
            focusVo = finalVo[1];
        }

        // Finished round: the outer effect shows for a semi-final or third-place race, and a final
        // also shows the inner effect.
        if (TheShipData.IsGaming == false)
        {
            if (TheShipData.IsSemiFinalRace || TheShipData.Is3dFinalRace)
            {
                GameObjectTools.SetRenderEnable(outEffect, true);
            }
            else if (TheShipData.IsFinalRace)
            {
                GameObjectTools.SetRenderEnable(outEffect, true);
                GameObjectTools.SetRenderEnable(inEffect, true);
            }
        }
        else
        {
            if (TheShipData.IsSemiFinalRace)
            {
                GameObjectTools.SetRenderEnable(outEffect, false);
            }
            else if (TheShipData.Is3dFinalRace)
            {
                GameObjectTools.SetRenderEnable(outEffect, true);
            }
            else if (TheShipData.IsFinalRace)
            {
                GameObjectTools.SetRenderEnable(outEffect, true);
                GameObjectTools.SetRenderEnable(inEffect, false);
            }
        }

        // Only a new round that is being raced plays the reveal sequence. The third-place race
        // uses its own handoff below.
        if (TheShipData.IsNewRound && TheShipData.IsGaming && !TheShipData.Is3dFinalRace)
        {
            PlaySeq(focusHead, focusVo);
        }

        if (TheShipData.Is3dFinalRace && TheShipData.IsGaming)
        {
            // Third-place handoff: at 1 s the state tip is shown, at 3 s the semi-final window is
            // fetched and shown, and three frames later this window is destroyed if racing
            // continues, then the tip is hidden.
            asy4 = Async.Start().WaitForSeconds(1).Then(delegate (Action next)
            {
                TheShipData.SetChampionStateTipsVisable(Vector3.zero, "晋级失败，进入季军赛", true);
                next();
            })
            .WaitForSeconds(2).Then(delegate (Action next)
            {
                TheShipData.ThePrefabList.GetGameObject(delegate (UIChampionMatchSemiFinalWindow wnd)
                {
                    wnd.SetVisable(true);
                    next();
                });
            })
            .WaitForFrames(3).Then(delegate (Action next)
            {
                if (TheShipData.IsGaming)
                {
                    TheShipData.ThePrefabList.Destory<UIChampionMatchFinalWindow>();
                }
                TheShipData.SetChampionStateTipsVisable(Vector3.zero, "晋级失败，进入季军赛", false);
                next();
            });
        }

        //正在竞赛中
        if (TheShipData.IsGaming)
        {
            // After 3 s the waiting tip appears, except in a new round, where the reveal sequence
            // runs instead.
            asy5 = Async.Start().WaitForSeconds(3).Then(delegate (Action next)
            {
                if (!TheShipData.IsNewRound)
                    labelTips.gameObject.SetActive(true);
                next();
            });
        }

        //冠军判定
        bool isChapion = TheShipData.IsChampion;
        win.SetActive(!TheShipData.IsGaming && isChapion);
        // A finished round with IsDictRank forces the win title and a toast. It returns early, so
        // the normal lose check is skipped.
        if (!TheShipData.IsGaming && TheShipData.IsDictRank)
        {
            win.SetActive(true);
            lose.SetActive(false);
            Toast.MakeText("剩余选手已退场，恭喜你获得冠军", 2f, ToastMark.correct);
            return;
        }
        lose.SetActive(!TheShipData.IsGaming && !isChapion);
    }

    /// <summary>
    /// Binds a list to a repeat grid by setting Count to the list length; the callback then runs
    /// per child index and resets it to the unflipped face with its name hidden.
    /// </summary>
    protected void UpdateGrid(UIRepeat repeat, List<ChampionNetOpponentVo> list, System.Action<GameObject, int> cb)
    {
        int count = list.Count;
        System.Action<GameObject, int> action = (target, index) =>
        {
            GameObject normal = target.transform.Find("_Normal").gameObject;
            GameObject flap = target.transform.Find("_Flap").gameObject;
            GameObject dingge = target.transform.Find("_Normal/_dingge").gameObject;

            UILabel lableName = target.transform.Find("_Normal/_LabelPlayerName").gameObject.GetComponent<UILabel>();
            GameObject spriteWin = target.transform.Find("_Normal/_SpriteWin").gameObject;
            GameObject spriteLose = target.transform.Find("_Normal/_SpriteLose").gameObject;

            ChampionNetOpponentVo vo = list[index];
            lableName.gameObject.SetActive(false);
            normal.SetActive(true);
            flap.SetActive(false);
            dingge.SetActive(false);
            if (vo != null)
            {
                // A win or lose mark shows only after the player has raced; a null entry leaves
                // both marks hidden.
                spriteWin.gameObject.SetActive(vo != null && vo.HasFighted && vo.IsWin);
                spriteLose.gameObject.SetActive(vo != null && vo.HasFighted && !vo.IsWin);
            }
            else
            {
                spriteWin.gameObject.SetActive(false);
                spriteLose.gameObject.SetActive(false);
            }
            // An optional extra callback runs after the reset for per-head customisation; UpdateUI
            // always passes null.
            if(cb != null)
            {
                cb(target, index);
            }
        };
        repeat.OnReachCallBack = action;
        repeat.Count = count;
    }

    /// <summary>
    /// Shows or hides the avatar and name together; SetHeadInfo sets only their content.
    /// </summary>
    protected void SetHeadTextureVisable(GameObject head, bool val)
    {
        UITexture headTexture = head.transform.Find("_Normal/_Texture").gameObject.GetComponent<UITexture>();
        UIMLabel  headLableName = head.transform.Find("_Normal/_LabelPlayerName").gameObject.GetComponent<UIMLabel>();

        headTexture.gameObject.SetActive(val);
        headLableName.gameObject.SetActive(val);
    }

    protected void SetHeadInfo(GameObject head, ChampionNetOpponentVo vo)
    {
        UITexture headTexture = head.transform.Find("_Normal/_Texture").gameObject.GetComponent<UITexture>();
        UIMLabel  headLableName = head.transform.Find("_Normal/_LabelPlayerName").gameObject.GetComponent<UIMLabel>();
        // A null entry hides the name and leaves the avatar texture as it was.
        if (vo != null)
        {
            headLableName.text = vo.playerData.PlayerName;
            // SVIP players get the SVIP name colour and all others white, so a reused head never
            // keeps the old colour.
            if (vo.playerData.isSvip())
            {
                headLableName.color = SvipData.SvipNameColor(SceneId.None);
            }
            else
            {
                headLableName.color = UnityEngine.Color.white;
            }
            headLableName.gameObject.SetActive(true);
        }
        else
        {
            headLableName.gameObject.SetActive(false);
        }
        if (vo != null)
        {
            AvatarUtil.GetAvatarTexture(vo.playerData, headTexture, true, false);
        }
    }

    protected void PlaySeq(GameObject head, ChampionNetOpponentVo other)
    {
        //播放连线
        PlayLine(() =>
        {
            //播放放大特效
            PlayFinalEffect(() =>
            {
                //播放翻牌
                PlayFlip(head, true, () =>
                {
                    //设置头像
                    SetHeadTextureVisable(head, true);

                    //播放钉格
                    PlayDingGe(head, true, () =>
                    {
                        asy6 = Async.Start().WaitForSeconds(2).Then(delegate (Action next)
                        {
                            TheShipData.ThePrefabList.GetGameObject(delegate (UIChampionFightWindow raceInfo)
                            {
                                raceInfo.SetVisable(true);
                                next();
                            });
                        })
                        .WaitForFrames(2).Then(delegate (Action next)
                        {
                            TheShipData.ThePrefabList.Destory<UIChampionMatchFinalWindow>();
                            next();
                        });
                    });
                });
            });
        });
    }

    //播放大厅连线动画
    protected void PlayLine(System.Action cb)
    {
        // The branch follows the race stage: the outer line for a semi-final, the inner line for a
        // final while this object is still alive, and the inner line in a third-place race only
        // when this instance is a UIChampionMatchSemiFinalWindow.
        if (TheShipData.IsSemiFinalRace)
        {
            GameObjectTools.SetRenderEnable(outEffect, true);
            Utils.PlayAnimator(outEffect);
        }
        else if (TheShipData.IsFinalRace && this)
        {
            GameObjectTools.SetRenderEnable(inEffect, true);
            Utils.PlayAnimator(inEffect);
        }
        else if (TheShipData.Is3dFinalRace && this as UIChampionMatchSemiFinalWindow)
        {
            GameObjectTools.SetRenderEnable(inEffect, true);
            Utils.PlayAnimator(inEffect);
        }
        // The callback runs after 0.5 s whatever the branch, so the sequence goes on even when no
        // line was played.
        asy7 = Async.Start().WaitForSeconds(0.5f).Then(delegate (Action next)
        {
            if (cb != null)
            {
                cb();
            }
            next();
        });
    }

    //播放决赛大厅动画
    protected void PlayFinalEffect(System.Action cb)
    {
        // The hall effect starts at 0.8 s and the next step starts 1.5 s later, 2.3 s in total.
        // The same stage checks as PlayLine decide whether anything plays.
        asy3 = Async.Start().WaitForSeconds(0.8f).Then(delegate (Action next)
        {
            if (TheShipData.IsFinalRace && this)
            {
                finalEffect.SetActive(true);
                Utils.PlayAnimator(finalEffect);
            }
            else if (TheShipData.Is3dFinalRace && this as UIChampionMatchSemiFinalWindow)
            {
                finalEffect.SetActive(true);
                Utils.PlayAnimator(finalEffect);
            }
            next();
        })
        .WaitForSeconds(1.5f).Then(delegate (Action next)
        {
            if (cb != null)
            {
                cb();
            }
            next();
        });
    }

    /// <summary>
    /// Hides the normal face and nail and plays the flap animation; the callback runs after 2 s.
    /// </summary>
    protected void PlayFlip(GameObject target, bool val, System.Action cb = null)
    {
        GameObject normal = target.transform.Find("_Normal").gameObject;
        GameObject flap = target.transform.Find("_Flap").gameObject;
        GameObject dingge = target.transform.Find("_Normal/_dingge").gameObject;

        normal.SetActive(false);
        dingge.SetActive(false);

        //播放翻牌
        Utils.PlayAnimator(flap);

        bsa = Async.Start().WaitForSeconds(2).Then(delegate (Action next)
        {
            if (cb != null)
            {
                cb();
            }
            next();
        });
    }

    protected void PlayDingGe(GameObject target, bool val, System.Action cb = null)
    {
        GameObject normal = target.transform.Find("_Normal").gameObject;
        GameObject flap = target.transform.Find("_Flap").gameObject;
        GameObject dingge = target.transform.Find("_Normal/_dingge").gameObject;

        // Turns the flap back to the normal face, which now shows the avatar made visible before
        // this step; the callback runs after 1 s.
        flap.SetActive(false);
        normal.SetActive(true);

        asy2 = Async.Start().WaitForSeconds(1).Then(delegate (Action next)
        {
            if (cb != null)
            {
                cb();
            }
            next();
        });
    }
}
