/*
 * Plays the season rank result screen after a qualifying match. It reads the before and after rank
 * and score from the shared match data, shows the old rank first, then animates the progress bar
 * and score labels toward the new values. When the rank changed, an Async chain runs one bar sweep
 * per rank crossed, swapping the badge, description and next-threshold label at each step, then a
 * final partial sweep to the new score. When the rank did not change, a single sweep runs. Each
 * bar tween's completion callback is the chain's next, so the steps run in order and the continue
 * button appears only after the last one.
 */
using CarRaceGlobal;
using UnityEngine;
using System;
using DG.Tweening;

public class UISeasonRaceUpgrade : UIBehaviour
{
    //等级奖牌上升动画
    public UISprite spriteIntegral;
    public UIProgressBar progressBar;
    public GameObject buttonContinue;
    public GameObject levelUpEffect;
    public MeshRenderer oldRankRenderer;
    public MeshRenderer newRankRenderer;
    public MeshRenderer backRenderer;
    public MeshRenderer oldStepRenderer;
    public MeshRenderer newStepRenderer;
    //等级奖牌停留动画
    public GameObject levelStayEffect;
    public MeshRenderer stepsRender;
    public MeshRenderer frontRender;
    public MeshRenderer backRender;


    public UILabel labelIntegral;
    public UILabel labelIntegralTitle;
    public UILabel lblBarCurrentQualfying;
    public UILabel lblBarNextQualfying;

    //资格赛段位、积分

    private UISprite spriteQualifying;
    private UILabel labelQualifying;


    private UIButton backscreen;

    private MatchRaceData seasonData;

    #region 资格赛Infomation

    /// <summary>
    /// Rank records resolved in OnInit: old and new are looked up by rank from the match data,
    /// current and next-higher by final score; upSeasonInfo is null when no higher rank exists.
    /// </summary>
    private SeasonRankInfo oldSeasonInfo;//老段位
    private SeasonRankInfo newSeasonInfo;//新段位
    private SeasonRankInfo seasonInfo;//当前段位
    private SeasonRankInfo upSeasonInfo;//上一段位

    #endregion

    /// <summary>
    /// Score endpoints for the bar tweens; downIntegral and upIntegral hold the lower and upper
    /// thresholds of whichever rank is being turned into a fill fraction, and are overwritten for
    /// each conversion.
    /// </summary>
    private int fromIntegral;//开始动画积分
    private int toIntegral;//动画结束积分
    private int downIntegral;
    private int upIntegral;


    /// <summary>
    /// When false, OnValueChange leaves the current-score label alone; the remain path clears it
    /// because PlayNumberAnimation drives that label there instead.
    /// </summary>
    private bool canChangeLabel = true;

    private PlayerData playerData = Singleton<GlobalData>.Instance.PlayerInfo;


    /// <summary>
    /// Loads the upgrade prefab asynchronously and instantiates it. The caller's callback is stored
    /// as AcOnDisable on an AbstractView, which is added if the prefab has none.
    /// </summary>
    public static void Show(Action _onDestroy)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Season/ChampionQualifyingUpgrade", (objInt, data) =>
        {
            GameObject view = GameObject.Instantiate(objInt);
            UISeasonRaceUpgrade upgrade = view.GetComponent<UISeasonRaceUpgrade>();

            AbstractView behaviourWithTimer = upgrade.GetComponent<AbstractView>();
            if (behaviourWithTimer == null)
            {
                behaviourWithTimer = upgrade.gameObject.AddComponent<AbstractView>();
            }
            behaviourWithTimer.AcOnDisable = _onDestroy;
        }, null, false, false);
    }

    /// <summary>
    /// Finds child widgets, resolves the four rank records, fills the labels with the old rank and
    /// the signed score change, then starts one of the two animation paths.
    /// </summary>
    public override void OnInit ()
    {
        spriteQualifying = UIHelper.FindNodeByPath<UISprite>("RootTween/SpriteQualifying", transform);
        labelQualifying = UIHelper.FindNodeByPath<UILabel>("RootTween/LabelQualifying", transform);
        backscreen = UIHelper.FindNodeByPath<UIButton>("BlackScreen", transform);

        seasonData = Singleton<GlobalData>.Instance.MathData;
        oldSeasonInfo = Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.beforeRank);
        newSeasonInfo = Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.rank);
        seasonInfo = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(seasonData.score);
        upSeasonInfo = Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(seasonData.score);

        spriteQualifying.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(oldSeasonInfo);
        labelQualifying.text = Singleton<MatchConfig>.Instance.GetSeasonRankDescription(oldSeasonInfo);

        labelIntegralTitle.text = Singleton<UIText>.Instance.GetTextValue("PVP_SINGLE_RESULT_TITLE_SCORE");                  //"挑战得分"

        // The sign prefix and colour depend on whether the score rose, and the magnitude is the
        // absolute difference, e.g. 1180 to 1250 shows +70 and 1250 to 1180 shows -70.
        labelIntegral.text = ColorPresets.FormatColor("{0}{1}[-]", seasonData.score >= seasonData.beforeScore ? "[#10]+" : "[#12]-",
                                                                Mathf.Abs(seasonData.score - seasonData.beforeScore));

        lblBarCurrentQualfying.text = seasonData.score.ToString();
        // The next threshold is taken from the old rank's score; when no higher rank exists, the
        // maximum rank's score is shown instead.
        SeasonRankInfo nextScore = Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(oldSeasonInfo.score);
        lblBarNextQualfying.text = nextScore != null? nextScore.score.ToString(): Singleton<MatchConfig>.Instance.GetMaxSeasonRankInfo().score.ToString();

        if (seasonData.IsRankUp || seasonData.IsRankDown)  //赛季升降级
        {
            PlayAnimationRankChange();
        }else if (!seasonData.IsRankDown && !seasonData.IsRankUp)   //赛季段位不变
        {
            PlayAnimationRankRemain();
        }
    }

    #region Play Animation in 3 cases

    /// <summary>
    /// 段位积分升级--进度条
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    private void PlayAnimation(float from, float to, Action action, float duration = 2)
    {
        // Tweens the bar fill from one fraction to another; action fires on completion, which is
        // how the Async chain advances.
        TweenFillAmount.Begin(progressBar.gameObject, duration, from, to, action);
    }

    /// <summary>
    /// 段位积分升级--数值
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    private void PlayNumberAnimation(int from, int to, Action action, float duration = 2)
    {
        // Counts the current-score label from one integer to another over duration seconds, then
        // calls action.
        TweenLabelNumber.Begin(lblBarCurrentQualfying.gameObject, duration, from, to, action);
    }

    /// <summary>
    /// 赛季段位变换
    /// </summary>
    public void PlayAnimationRankChange()
    {
        // Lets OnValueChange update the current-score label while the bar sweeps.
        canChangeLabel = true;

        // These defaults stay in place when a rank has no higher threshold (up equals down), which
        // avoids dividing by zero.
        float fromValue = 0f;
        float toValue = 1f;

        fromIntegral = seasonData.beforeScore;
        toIntegral = seasonData.score;

        fromIntegral = seasonData.beforeScore;
        toIntegral = seasonData.score;
        if (seasonData.IsRankUp) //升到更高排名
        {
            downIntegral = oldSeasonInfo.score;
            SeasonRankInfo oldUpInfo = Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(seasonData.beforeScore);
            upIntegral = oldUpInfo != null ? oldUpInfo.score : downIntegral;
            if (upIntegral != downIntegral)
            {
                // Fraction of the old rank's span already filled, e.g. old rank score 1200, next
                // threshold 1400 and before score 1250 give (1250-1200)/200 = 0.25.
                fromValue = (float)(fromIntegral - downIntegral) / (float)(upIntegral - downIntegral);
            }


            // Same conversion for the final score within the new rank, giving where the last sweep
            // stops.
            downIntegral = newSeasonInfo.score;
            upIntegral = upSeasonInfo != null ? upSeasonInfo.score : downIntegral;
            if (upIntegral != downIntegral)
            {
                toValue = (float)(toIntegral - downIntegral) / (float)(upIntegral - downIntegral);
            }
        }
        else if (seasonData.IsRankDown)
        {
            // Rank-down uses the same two conversions; the bar later sweeps down to 0 and then
            // refills from 1.
            downIntegral = oldSeasonInfo.score;

            SeasonRankInfo nextScore = Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(seasonData.beforeScore);
            upIntegral = nextScore != null ? nextScore.score : downIntegral;
            if (upIntegral != downIntegral)
            {
                fromValue = (float)(fromIntegral - downIntegral) / (float)(upIntegral - downIntegral);
            }

            downIntegral = newSeasonInfo.score;
            nextScore = Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(seasonData.score);
            upIntegral = nextScore != null ? nextScore.score : downIntegral;
            if (upIntegral != downIntegral)
            {
                toValue = (float)(toIntegral - downIntegral) / (float)(upIntegral - downIntegral);
            }
        }
        else
        {
            // Neither flag set: hand over to the single-sweep path.
            PlayAnimationRankRemain();
        }

        // Number of ranks crossed, by id; e.g. id 3 to id 6 gives 3, meaning one first sweep, two
        // intermediate sweeps and one final sweep.
        int upRankCount = Mathf.Abs(newSeasonInfo.id - oldSeasonInfo.id);

        Async async = Async.Start();
        
        // First step: show the old badge and run the bar from the old fraction to full (up) or
        // empty (down).
        async.Then((next)=>
        {
            PlayLevelStayEffect(oldSeasonInfo);
            if (seasonData.IsRankUp)//升级动画
            {
                PlayAnimation(fromValue, 1, next, 2f);
            }
            else if (seasonData.IsRankDown)//降级动画
            {
                PlayAnimation(fromValue, 0, next, 2f);
            }
        });

        // One extra step for each rank strictly between old and new. times is shared by every
        // lambda and incremented as each step runs, so the k-th step shows rank beforeRank plus or
        // minus k.
        if (upRankCount >= 2)
        {
            int times = 0;
            for (int i = 0; i < (upRankCount - 1); i++)
            {
                async = async.Then((next) =>
                {
                    times++;
                    SeasonRankInfo tempInfo = null;
                    if (seasonData.IsRankUp)
                    {
                        tempInfo = Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.beforeRank + times);
                    }
                    else if (seasonData.IsRankDown)
                    {
                        tempInfo = Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.beforeRank - times);
                    }

                    if (seasonData.IsRankUp)
                    {
                        // Going up, each intermediate step plays the transition effect from the
                        // previous rank to this one; going down, only the static badge is shown.
                        PlayLevelUpEffect(Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.beforeRank + times - 1), Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.beforeRank + times));
                    }
                    else
                    {
                        PlayLevelStayEffect(tempInfo);
                    }

                    spriteQualifying.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(tempInfo);
                    labelQualifying.text = string.Format(MatchRaceData.c_FormatIntegralDes, tempInfo.des, tempInfo.steps);

                    SeasonRankInfo nextScore = Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(tempInfo.score);
                    lblBarNextQualfying.text = nextScore != null ? nextScore.score.ToString() : Singleton<MatchConfig>.Instance.GetMaxSeasonRankInfo().score.ToString();
                    if (seasonData.IsRankUp)//升级动画
                    {
                        // Intermediate ranks are crossed fully: 0 to 1 going up, 1 to 0 going
                        // down.
                        PlayAnimation(0, 1, next, 2f);
                    }
                    else if (seasonData.IsRankDown)//降级动画
                    {

                        PlayAnimation(1, 0, next, 2f);
                    }
                });
            }
        }


        // Final step: show the new rank badge and description, then sweep the bar to toValue
        // within the new rank.
        async = async.Then((next) =>
        {
            SeasonRankInfo tempInfo = Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.rank);
            spriteQualifying.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(tempInfo);
            labelQualifying.text = Singleton<MatchConfig>.Instance.GetSeasonRankDescription(seasonInfo);
            if (seasonData.IsRankUp)
            {
                PlayLevelUpEffect(Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.rank - 1), tempInfo);
            }
            else
            {
                PlayLevelStayEffect(tempInfo);
            }

            SeasonRankInfo nextScore = Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(tempInfo.score);
            lblBarNextQualfying.text = nextScore != null ? nextScore.score.ToString() : Singleton<MatchConfig>.Instance.GetMaxSeasonRankInfo().score.ToString();
            // When no rank lies above the final score, the bar is not swept; instead the score
            // label counts from its current text to the final score in one second, so that text
            // must parse as an integer here.
            if (Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(seasonData.score) == null)
            {
                PlayNumberAnimation(int.Parse(lblBarCurrentQualfying.text), seasonData.score, next, 1);
            }
            else if (seasonData.IsRankUp)//升级动画
            {
                PlayAnimation(0, toValue, next);
            }else if (seasonData.IsRankDown)//降级动画
            {

                PlayAnimation(1, toValue, next);
            }
        });

        async.Then(()=>
        {
            // After all sweeps the headline shows the number of ranks gained or lost, signed and
            // coloured by direction.
            labelIntegral.text = ColorPresets.FormatColor("{0}{1}[-]", seasonData.IsRankUp? "[#7]+" : "[#12]-",
                                                                upRankCount);
            labelIntegralTitle.text = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ChampionRaceMain_RootTween_ClipPanel_3ChampionSeasonCard_RootBountyRank_Label2");
            buttonContinue.SetActive(true);
        });
    }

    /// <summary>
    /// 赛季段位不变
    /// </summary>
    public void PlayAnimationRankRemain()
    {
        // On this path the label is driven by PlayNumberAnimation, so OnValueChange must not also
        // write it.
        canChangeLabel = false;
        float from = 1f;
        float to = 1f;

        fromIntegral = seasonData.beforeScore;
        toIntegral = seasonData.score;
        // Resolves the next-higher rank from the final score; its threshold is the top of the bar.
        upSeasonInfo = Singleton<MatchConfig>.Instance.GetSeasonUpRankInfo(seasonData.score);
        PlayLevelStayEffect(Singleton<MatchConfig>.Instance.GetSeasonRank(seasonData.rank));

        downIntegral = oldSeasonInfo.score;
        upIntegral = upSeasonInfo != null ? upSeasonInfo.score : downIntegral;
        // Both scores are mapped into the old rank's span, e.g. rank score 1200 and threshold 1400
        // with scores 1250 to 1300 sweep 0.25 to 0.5.
        if(upIntegral != downIntegral)
        {
            from = (float)(fromIntegral - downIntegral) / (float)(upIntegral - downIntegral);
            to = (float)(toIntegral - downIntegral) / (float)(upIntegral - downIntegral);
        }
        else
        {
            // Without a higher rank, the span between the maximum rank and the rank fetched with
            // its id minus one is used; e.g. 2800 and 3000 with scores 2900 to 2950 give 0.5 to
            // 0.75.
            SeasonRankInfo maxRankInfo = Singleton<MatchConfig>.Instance.GetMaxSeasonRankInfo();
            SeasonRankInfo previousScore = Singleton<MatchConfig>.Instance.GetSeasonRank(maxRankInfo.id - 1);
            from = (float)(fromIntegral - previousScore.score) / (float)(maxRankInfo.score - previousScore.score);
            to = (float)(toIntegral - previousScore.score) / (float)(maxRankInfo.score - previousScore.score);
        }

        // The bar and number tweens start together and both last 2 seconds; only the bar's
        // completion advances to showing the continue button.
        Async.Start().Then((next) =>
        {
            PlayAnimation(from, to, next, 2);
            PlayNumberAnimation(seasonData.beforeScore, seasonData.score, ()=>{}, 2);
        }).Then(() =>
        {
            buttonContinue.SetActive(true);
        });
    }
    #endregion

    /// <summary>
    /// Hides both effects, assigns old and new rank textures to the transition renderers through
    /// MatchConfig callbacks, then re-enables the level-up effect.
    /// </summary>
    public void PlayLevelUpEffect(SeasonRankInfo oldRankInfo, SeasonRankInfo newRankInfo)
    {
        levelStayEffect.SetActive(false);
        levelUpEffect.SetActive(false);

        //设置Texture
        Singleton<MatchConfig>.Instance.SetSeasonRankTexture(oldRankInfo, (tx) =>
        {
            oldRankRenderer.material.SetTexture("_MainTex", tx);
        }, false);
        Singleton<MatchConfig>.Instance.SetSeasonRankTexture(newRankInfo, (tx) =>
        {
            newRankRenderer.material.SetTexture("_MainTex", tx);
        }, false);
        // The back renderer takes the new rank's texture fetched with the flag set to true, as its
        // _AlphaTex.
        Singleton<MatchConfig>.Instance.SetSeasonRankTexture(newRankInfo, (tx) =>
        {
            backRenderer.material.SetTexture("_AlphaTex", tx);
        }, true);

        //显示阶数
        Singleton<MatchConfig>.Instance.SetSeasonStepTexture(newRankInfo, (tx) =>
        {
            oldStepRenderer.material.SetTexture("_MainTex", tx);

        });
        Singleton<MatchConfig>.Instance.SetSeasonStepTexture(oldRankInfo, (tx) =>
        {
            newStepRenderer.material.SetTexture("_MainTex", tx);
        });

        levelUpEffect.SetActive(true);
    }

    /// <summary>
    /// Shows a single rank badge. The steps renderer is hidden for zero steps, the front texture is
    /// always set, the back _AlphaTex is set only for ids above 1, and the stay effect is then
    /// re-enabled from inactive.
    /// </summary>
    public void PlayLevelStayEffect(SeasonRankInfo rankInfo)
    {
        levelUpEffect.SetActive(false);
        levelStayEffect.SetActive(false);

        
        stepsRender.enabled = rankInfo.steps == 0? false: true;
        Singleton<MatchConfig>.Instance.SetSeasonStepTexture(rankInfo, (tx) =>
        {
            stepsRender.material.SetTexture("_MainTex", tx);

        });

        Singleton<MatchConfig>.Instance.SetSeasonRankTexture(rankInfo, (tx) => 
        {
            frontRender.material.SetTexture("_MainTex", tx);

        }, false);

        if(rankInfo.id > 1)
        {
            Singleton<MatchConfig>.Instance.SetSeasonRankTexture(rankInfo, (tx) =>
            {
                backRender.material.SetTexture("_AlphaTex", tx);
            }, true);
        }


        levelStayEffect.SetActive(true);

    }

    /// <summary>
    /// Maps a bar fraction back to a score between the previous rank's score and the score parsed
    /// from rightValue; e.g. previous 1200, right 1400 and value 0.5 give 1300. The result is
    /// truncated to int and written only while canChangeLabel is true.
    /// </summary>
    public void OnValueChange(float value, string rightValue)
    {
        SeasonRankInfo rankInfo = new SeasonRankInfo();
        rankInfo = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(int.Parse(rightValue));
        SeasonRankInfo previousRankInfo = Singleton<MatchConfig>.Instance.GetSeasonRank(rankInfo.id - 1);

        float curValue = previousRankInfo.score + (float.Parse(rightValue) - previousRankInfo.score) * value;
        int intValue = (int)curValue;
        if (canChangeLabel == true)
        {
            lblBarCurrentQualfying.text = intValue.ToString();
        }

    }



    protected override void OnRegister()
    {

    }

    protected override void UnRegister()
    {
    }

    public override void OnRelease()
    {
    }

    /// <summary>
    /// Acts only while the gateway connection is up: it hides the animated root and returns to the
    /// season main screen; without a connection the click does nothing.
    /// </summary>
    public void OnBlackScreenClick()
    {
        if (NetManager.GateWay.IsConnected())
        {
            transform.Find("RootTween").gameObject.SetActive(false);

            MatchRaceData.PopToSeasonMain();
        }
    }

    /// <summary>
    /// 新增season赛季得分测试
    /// </summary>
    public void testAddIntegral()
    {
    }
}
