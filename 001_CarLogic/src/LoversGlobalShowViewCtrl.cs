/*
 * Shows a global lovers popup whenever this component is enabled, choosing the view from the show
 * type in SceneLovers.loversGlobalData. There are three views: an incoming courtship with a
 * countdown and agree/refuse buttons, a common title/content box for ring gifts, new lovers,
 * breakups and refusals, and a super ring view with a configured background, sound and effect.
 * OnEnable reads the shared data and the ring config, then UpdateUI assigns gObjToShow and fills
 * it. The courtship countdown ticks through InvokeRepeating and is corrected after the app loses
 * and regains focus. PVP invitation alerts are paused while this is enabled and resumed when it is
 * disabled, closed or answered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoversGlobalShowViewCtrl : MonoBehaviour
{
    public GameObject gObjCourtshipView;
    public UILabel labelCourtshipContent;

    public GameObject gObjCommonShowView;
    public UILabel labelCommonTitle;
    public UILabel labelCommonContent;

    public UILabel labelCountTime;
    public GameObject gObjEffect;

    public GameObject gObjSuperRing;

    /// <summary>
    /// Seconds left in the courtship countdown; CourtshipCountdown displays it, then decrements it,
    /// and treats a value below zero as a timeout.
    /// </summary>
    int countTime = 0;
    /// <summary>
    /// Copy of countTime taken when focus is lost during a countdown, so the time spent away can be
    /// subtracted from it when focus returns.
    /// </summary>
    private int countTimeLeft = -1;

    //------是否是本地数据，true：是本地数据；false：是网络数据
    public bool IsLocalData = true;

    bool isShowEffect = false;
    //使用的全局存储数据
    //用于弹出不同类型的View
    GameObject gObjToShow;
    /// <summary>
    /// Re-read from SceneLovers on every OnEnable, so the caller must set
    /// SceneLovers.loversGlobalData before enabling this component.
    /// </summary>
    LoversGloablShowData globalData;
    ItemRingInfo ringInfo;
    ItemTemplateInfo tempInfo;
    /// <summary>
    /// Set only when focus is lost while the countdown is running; it tells the focus-regain branch
    /// that the countdown needs recomputing.
    /// </summary>
    bool shouldResetCountTime = false;
    DateTime stopDt;
    /// <summary>
    /// Added to this object the first time a super ring sound loads, then reused and stopped before
    /// each new play.
    /// </summary>
    AudioSource ringAudio;

    void OnEnable()
    {
        // Paired with Resume calls that use the same key string, which must match for the pause to
        // be lifted.
        PvpInvitationAlert.Pause("LoversGlobalShow");

        globalData = SceneLovers.loversGlobalData;

        // The lookup may return null; show types that use no ring (own lover, breakup, refusal) go
        // on with a null ringInfo.
        ringInfo = Singleton<RingItemConfig>.Instance.GetItemRingById(globalData.ringId);
        //----超级戒指的特殊道具展示不用弹
        if (globalData.showType == LoversGlobalShowType.ReceiveRingGift && ringInfo != null && ringInfo.isSpecShow)
        {
            return;
        }
        //显示超级戒指的时候，如果超级戒指正在显示，则不用弹
        if (globalData.showType == LoversGlobalShowType.SuperRingShow && gObjToShow == gObjCourtshipView && gObjToShow.activeSelf)
        {
            // gObjToShow still holds the view from the previous show, so this skips a new super
            // ring popup while the courtship view from last time is still active.
            return;
        }
        //----弹出之前先隐藏其他view
        if (gObjToShow != null)
        {
            // Hides the view left from the previous show so that only one popup view is active.
            gObjToShow.SetActive(false);
        }

        if (ringInfo != null)
        {
            tempInfo = ItemTemplateConfig.GetInstance().GetItemById(globalData.ringId);
        }
        else
        {
            tempInfo = null;
        }

        // The three ring-based types read tempInfo.m_itemName or ringInfo fields in UpdateUI, so a
        // missing config entry aborts here and destroys this object instead.
        if (ringInfo == null || tempInfo == null)
        {
            //UI显示的都要有该配置信息
            if (globalData.showType == LoversGlobalShowType.SuperRingShow ||
                globalData.showType == LoversGlobalShowType.ReceiveRingGift ||
                globalData.showType == LoversGlobalShowType.ReceiveCourtShip)
            {
                D.LogError("========== 配表有误 ringId = " + globalData.ringId);
                Toast.MakeText("配置表版本过低，请重新登录进行更新", 2f);
                // Close destroys the game object, so OnDisable resumes the alert and OnDestroy
                // clears SceneLovers.loversGLVC.
                Close();
                return;
            }
        }

        InitDelegate();
        UpdateUI();

        // UpdateUI has assigned gObjToShow for each known show type before it is activated here.
        gObjToShow.SetActive(true);

        // Removing before adding keeps a single subscription across repeated enables.
        SceneManager.OnChangeToScene -= OnSceneChange;
        SceneManager.OnChangeToScene += OnSceneChange;
    }

    void OnDisable()
    {
        // Clearing the flag stops a later focus regain from acting on the countdown of a popup
        // that is no longer shown.
        shouldResetCountTime = false;

        PvpInvitationAlert.Resume("LoversGlobalShow");

        SceneManager.OnChangeToScene -= OnSceneChange;
    }
    void OnDestroy()
    {
        // Clears the static field so that it no longer refers to this destroyed component.
        SceneLovers.loversGLVC = null;
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus == false)
        {
            if (IsInvoking("CourtshipCountdown"))
            {
                shouldResetCountTime = true;
                stopDt = DateTime.Now;
                countTimeLeft = countTime;
            }
        }
        else
        {
            if (shouldResetCountTime)
            {
                shouldResetCountTime = false;

                // Example: countTimeLeft 40 and 12.3 s away gives ceil 13, so countTime becomes
                // 27. With 45 s away, 45 ≥ 40, so the courtship is refused as timed out.
                int stopSeconds = Mathf.CeilToInt((float)((DateTime.Now - stopDt).TotalSeconds));
                if (stopSeconds < countTimeLeft)
                {
                    D.Log("========== still has time");
                    countTime = countTimeLeft - stopSeconds;
                }
                else
                {
                    D.Log("========== time over");
                    OnRefuseCourtship();
                }
            }
        }
    }

    /// <summary>
    /// On a scene change, a pending courtship is refused first; the object is then destroyed
    /// through OnCloseCommonShowView, whatever view is showing.
    /// </summary>
    void OnSceneChange(SceneGame scene)
    {
        if (gObjToShow == gObjCourtshipView)
        {
            OnRefuseCourtship();
        }
        OnCloseCommonShowView();
    }

    /// <summary>
    /// Builds the chosen view from globalData. The common box only needs two labels and an effect
    /// toggle. The courtship view and the super ring view need extra setup, part of it deferred or
    /// loaded asynchronously.
    /// </summary>
    void UpdateUI()
    {
        string strTitle = string.Empty;
        string strContent = string.Empty;

        isShowEffect = false;
        shouldResetCountTime = false;
        gObjSuperRing.SetActive(false);

        switch (globalData.showType)
        {
            case LoversGlobalShowType.ReceiveCourtShip:
                 gObjToShow = gObjCourtshipView;

                 // The text template takes the lover's name and the ring item's name as its format
                 // arguments.
                 strContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_ReceiveCourtship");
                 //-----被求爱者都要求爱者和购买配饰信息
                 strContent = string.Format(strContent, globalData.loverName, tempInfo.m_itemName);
                 labelCourtshipContent.text = strContent;
                break;
            case LoversGlobalShowType.ReceiveRingGift:
                 gObjToShow = gObjCommonShowView;
                 isShowEffect = true;

                 strTitle = Singleton<UIText>.Instance.GetTextValue("LoversScenes_TitleTip");
                 strContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_ReceiveRingSuccess");
                 //-----被求爱者都要求爱者和购买配饰信息
                 strContent = string.Format(strContent, globalData.loverName, tempInfo.m_itemName);
                 break;
            case LoversGlobalShowType.ReceiveOwnLover:
                 gObjToShow = gObjCommonShowView;
                 isShowEffect = true;

                 strTitle = Singleton<UIText>.Instance.GetTextValue("LoversScenes_TitleCourtshipSuccess");
                 strContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_GotLoverSuccess");
                 strContent = string.Format(strContent, globalData.loverName);
                 break;
            case LoversGlobalShowType.ReceiveBreakUp:
                 gObjToShow = gObjCommonShowView;

                 strTitle = Singleton<UIText>.Instance.GetTextValue("LoversScenes_TitleTip");
                 strContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BreakUpPassiveSuccess");
                 strContent = string.Format(strContent, globalData.loverName);
                 break;
            case LoversGlobalShowType.ReceiveLoverRefuse:
                gObjToShow = gObjCommonShowView;

                strTitle = Singleton<UIText>.Instance.GetTextValue("LoversScenes_TitleFail");
                strContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_GotLoverFail");
                break;
            case LoversGlobalShowType.SuperRingShow:
                // The super ring view uses no title or content strings; everything it shows is set
                // up in its branch below.
                gObjToShow = gObjSuperRing;
                break;
            default:
                D.LogError("=========== showType is wrong: " + globalData.showType);
                break;
        }

        if (gObjToShow == gObjCommonShowView)
        {
            labelCommonTitle.text = strTitle;
            labelCommonContent.text = strContent;

            gObjEffect.SetActive(isShowEffect);
        }
        else if (gObjToShow == gObjCourtshipView)
        {
            // Deferred by 0.2 through CallDelay; the closure reads gObjToShow and globalData at
            // run time, not as they are now.
            Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
            {
                bool hasCustomMsg = (string.IsNullOrEmpty(globalData.strCustom) == false);
                if (hasCustomMsg)
                {
                    gObjToShow.transform.Find("Content/NewRingShow/Label").GetComponent<UILabel>().text = globalData.strCustom;
                }
                // The custom-message panel is shown only when the sender wrote a message.
                gObjToShow.transform.Find("Content/NewRingShow").gameObject.SetActive(hasCustomMsg);

                // Remaining time comes from server time. Example: countDownTime 60 and 15.2 s
                // elapsed gives ceil 16, so countTime is 44. If 60 s or more have already passed,
                // the view is hidden and no answer is sent.
                int stillSeconds = Mathf.CeilToInt((float)(UtilsEx.CulServerUtcTimeSecond() - globalData.startTime));
                D.Log("=== globalLovers, stillSeconds = " + stillSeconds);
                if (stillSeconds < globalData.countDownTime)
                {
                    countTime = globalData.countDownTime - stillSeconds;
                    D.Log("=== globalLovers, countTime = " + countTime);

                    labelCountTime.text = string.Empty;

                    // The first tick runs at once and then every second, so the label shows the
                    // full remaining time straight away.
                    InvokeRepeating("CourtshipCountdown", 0.0f, 1.0f);
                }
                else
                {
                    gObjToShow.SetActive(false);
                }
            }, 0.2f);
        }
        else if (gObjToShow == gObjSuperRing)
        {
            D.Log("====== super ring");
            //超级对戒特殊文字和特效的展示
            gObjSuperRing.transform.Find("NewRingShow/Label").GetComponent<UILabel>().text = globalData.strCustom;
            gObjSuperRing.SetActive(string.IsNullOrEmpty(globalData.strCustom) == false);

            //---获取背景图信息
            bool hasBg = false;
            TextureTemplateViewCtrl ttvc = gObjToShow.transform.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
            // The config uses the literal text "null" as well as an empty value to mean that there
            // is no background.
            if (string.IsNullOrEmpty(ringInfo.bgName) == false && ringInfo.bgName != "null")
            {
                ttvc.SetTextureByPath(Utils.GetIconPath(ringInfo.bgName));
                ttvc.OwnTexture.gameObject.SetActive(true);
                hasBg = true;
            }
            else
            {
                ttvc.OwnTexture.gameObject.SetActive(false);
            }

            //---获取比赛音效
            Transform effectParent = ttvc.transform.parent.Find("Effect");

            // Every effect already under Effect is hidden first, so only this ring's effect is
            // turned on below.
            for (int i = 0, count = effectParent.childCount; i < count; ++i)
            {
                effectParent.GetChild(i).gameObject.SetActive(false);
            }

            if (string.IsNullOrEmpty(ringInfo.audioName) == false && ringInfo.audioName != "null")
            {
                AsyncLoadRaceSound(ringInfo.audioName, (audio, str) =>
                {
                    // ringInfo is read when the load finishes, so a sound that arrives after
                    // another ring has been shown is ignored.
                    if (str == ringInfo.audioName)
                    {
                        if (ringAudio != null)
                        {
                            ringAudio.Stop();
                        }
                        else
                        {
                            ringAudio = this.gameObject.AddComponent<AudioSource>();
                        }
                        if (audio != null)
                        {
                            ringAudio.PlayOneShot(audio);
                            if (CarRaceGlobal.GlobalData.Instance.GameSettings.backgroundMusicOn)
                            {
                                // Background music is lowered to 0.01 while the ring sound plays;
                                // OnCloseSuperRingView restores it under the same setting check.
                                Singleton<GlobalManager>.Instance.SetBgMusicVolumn(0.01f);
                            }
                        }
                    }
                });
            }

            //---获取特效
            if (string.IsNullOrEmpty(ringInfo.effectName) == false && ringInfo.effectName != "null")
            {
                GameObject gObjEffect = null;
                // Instantiated copies keep Unity's "(Clone)" name suffix, so this finds an effect
                // loaded on an earlier show and reuses it instead of loading it again.
                Transform tfEffect = effectParent.Find(ringInfo.effectName + "(Clone)");
                if (tfEffect != null)
                {
                    gObjEffect = tfEffect.gameObject;
                }

                if (gObjEffect != null)
                {
                    gObjEffect.SetActive(true);
                }
                else
                {
                    string path = "ResEffects/UI/" + ringInfo.effectName;
                    UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (go, obj1) => {
                        gObjEffect = Instantiate(go);
                        if (gObjEffect != null)
                        {
                            gObjEffect.transform.parent = effectParent;
                            GameObjectTools.Identity(gObjEffect);
                            Assets.Scripts.Custom.Utils.RenderQueueUtilEx effectRQ = gObjEffect.transform.GetComponent<Assets.Scripts.Custom.Utils.RenderQueueUtilEx>();
                            // When there is a background texture, the effect's RenderQueueUtilEx
                            // gets that texture as its basic widget.
                            if (hasBg && effectRQ != null)
                            {
                                effectRQ.basicWidget = ttvc.OwnTexture;
                            }
                        }

                    });
                }
            }
        }
    }
    /// <summary>
    /// Keyed by asset name and filled with every asset of each loaded bundle; it lives as long as
    /// this component does.
    /// </summary>
    private Dictionary<String, UnityEngine.Object> _raceAudioCache = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// On a cache miss, loads the bundle at Audio/SceneBGM/&lt;name&gt;, caches all its assets by
    /// name (the first one wins on duplicates), and calls back with the clip or null. On a hit, the
    /// callback runs at once. The callback also gets null when the cached asset is not an
    /// AudioClip.
    /// </summary>
    public void AsyncLoadRaceSound(string audioName, Action<AudioClip, string> loadedSoundFinish)
    {
        AudioClip audioClipToReturn = null;

        loadedSoundFinish += (audio1, str) =>
        {
        };

        if (!_raceAudioCache.ContainsKey(audioName))
        {
            object obj = new object();

            string path = "Audio/SceneBGM/" + audioName;

            AssetBundleLoader.AsyncLoad(path, (bundle, obj1) =>
            {
                if (null != bundle)
                {
                    UnityEngine.Object[] all = bundle.LoadAllAssets();

                    for (int i = 0; i < all.Length; ++i)
                    {
                        if (!_raceAudioCache.ContainsKey(all[i].name))
                        {
                            _raceAudioCache.Add(all[i].name, all[i]);
                        }
                    }

                    if (_raceAudioCache.ContainsKey(audioName))
                    {
                        loadedSoundFinish(((UnityEngine.Object)_raceAudioCache[audioName]) as AudioClip, audioName);
                    }
                    else
                    {
                        loadedSoundFinish(null, audioName);
                    }
                    // Unload(false) releases the bundle but keeps the loaded assets alive, which
                    // the cache still refers to.
                    bundle.Unload(false);
                }
                else
                {
                    loadedSoundFinish(null, audioName);
                }

            }, obj, false);
        }
        else
        {
            audioClipToReturn = _raceAudioCache[audioName] as AudioClip;
            loadedSoundFinish(audioClipToReturn, audioName);
        }
    }

    void InitDelegate()
    {
    }

    void Close()
    {
        PvpInvitationAlert.Resume("LoversGlobalShow");
        // Destroying, not just disabling, runs OnDestroy, which clears SceneLovers.loversGLVC.
        Destroy(gameObject);
    }

    /// <summary>
    /// Example: countTime 65 shows "01:05". After "00:00" is shown, countTime drops to -1, which
    /// triggers the timeout refusal.
    /// </summary>
    void CourtshipCountdown()
    {
        int min = countTime / 60;
        int sec = countTime % 60;

        labelCountTime.text = min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0');
        countTime--;

        if (countTime < 0)
        {
            //超时无应答自动发送拒绝
            OnRefuseCourtship();

            CancelInvoke("CourtshipCountdown");
            if (gObjToShow != null)
            {
                gObjToShow.SetActive(false);
            }
        }
    }

    //---超级戒指的关闭
    public void OnCloseSuperRingView()
    {
        // Restores the music volume only under the same setting check that lowered it in UpdateUI.
        if (CarRaceGlobal.GlobalData.Instance.GameSettings.backgroundMusicOn)
        {
            Singleton<GlobalManager>.Instance.ResumeBgMusicVolume();
        }

        PvpInvitationAlert.Resume("LoversGlobalShow");

        gObjSuperRing.SetActive(false);

        // Hides every loaded effect so that the next super ring show starts from a clean state.
        Transform effectP = gObjSuperRing.transform.Find("Effect");
        for (int i = 0, count = effectP.childCount; i < count; ++i)
        {
            effectP.GetChild(i).gameObject.SetActive(false);
        }

        if (ringAudio != null)
        {
            ringAudio.Stop();
        }
    }

    public void OnUpdateSuperRingView()
    {
        gObjSuperRing.SetActive(true);
    }

    //---通用展示View的关闭
    public void OnCloseCommonShowView()
    {
        // Also reached from OnSceneChange, so any view is hidden before the object is destroyed.
        if (gObjToShow != null)
        {
            gObjToShow.SetActive(false);
        }

        Close();
    }

    //响应求爱
    public void OnAgreeCourtship()
    {
        // The answer code is 0 to agree and 1 to refuse; it is sent as the "answer" field or
        // chosen between local handlers.
        SendCourtshipAnswer(0);
    }

    public void OnRefuseCourtship()
    {
        SendCourtshipAnswer(1);
        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("You_turned_down_the_application"));
    }

    /// <summary>
    /// Stops the countdown and clears gObjToShow, so a later OnEnable does not treat the courtship
    /// view as still showing.
    /// </summary>
    void SendCourtshipAnswer(int answer)
    {
        CancelInvoke("CourtshipCountdown");

        gObjToShow = null;
        gObjCourtshipView.SetActive(false);

        PvpInvitationAlert.Resume("LoversGlobalShow");

        if (IsLocalData)
        {
            //---本地数据直接调用回调方法
            if (answer == 0)
            {
                // With local data, the server push is simulated after a delay of 2 by calling the
                // matching LoversViewModel handler with a null packet.
                Singleton<GlobalDelegate>.Instance.View.CallDelay(()=> 
                {
                    Singleton<LoversViewModel>.Instance.ReceiveOwnLover(null);
                },2);
            }
            else
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
                {
                    Singleton<LoversViewModel>.Instance.ReceiveLoverRefuse(null);
                }, 2);
            }
        }
        else
        {
            LoversSender.RequestFeedbackCourtship(answer);
        }

        // Only disables the object, unlike Close, so OnDisable runs and the component stays for
        // the next show.
        gameObject.SetActive(false);
    }
}
