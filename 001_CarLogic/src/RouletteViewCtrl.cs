/*
 * Drives a prize-wheel screen. It lists the roulettes in a wrap table, lays out the visible award
 * slots, price and closing countdown of the selected roulette, and moves a highlight around the
 * wheel while a draw result is awaited. Enabling the component pauses chat, PVP invitations and
 * SceneLovers for the roulette scene and asks RouletteViewModel for a version; a new version is
 * stored and prices are requested, and the all-items callback rebuilds the UI, while an unchanged
 * version rebuilds it at once. A draw starts the ShowEffect coroutine. The server result starts
 * waitToEndEffect, which after at least totalTimeOfEffect seconds hands the winning index to
 * ShowEffect; ShowEffect stops on that slot and leads through StopEffect to UpdateRouletteAward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CarRaceGlobal;
using Glow11;
using UnityEngine;

public class RouletteViewCtrl : MonoBehaviour
{
    /// <summary>
    /// Roulette list; Awake points its OnItemChange at OnItemChange, and each refresh sets its
    /// OnLoadFirstPageFinish once.
    /// </summary>
    public UIWrapTable wrapTable;
    /// <summary>
    /// Every slot position on the wheel; the hideIndexOf lists address it by position, and the
    /// slots left visible form curAnchorList.
    /// </summary>
    public List<Transform> allAnchorList = new List<Transform>();
    public TextureTemplateViewCtrl ttvcCenterBg;
    public GameObject btnVIP;

    public UILabel labelFullPrice;
    public UILabel labelVipPrice;
    public UILabel labelVipLevel;
    public UISprite spritePriceIcon;

    public Transform tranSellOut;
    /// <summary>
    /// Highlight that marks the current slot; it is reparented under a different anchor at each
    /// step.
    /// </summary>
    public Transform tranEffect;
    public Transform tranAwardDetail;
    public Transform tranAbout;

    public UIPlayTween hideRuleTween;
    public UIPlayTween showRuleTween;

    /// <summary>
    /// Blocks input during a draw. It is shown when the draw starts and hidden in the obtain box's
    /// finish callback, on the isAddAward-off path, or on failure.
    /// </summary>
    public GameObject gObjBoxColliderMask;
    public Transform tranRefreshTime;

    public GameObject effectPrafab;
    public GameObject gObjSound;

    /// <summary>
    /// Wrap-table index of the selected roulette; -1 means none, which also lets
    /// OnChangeRouletteItem select the same index again after a refresh.
    /// </summary>
    private int currentIndex = -1;
    /// <summary>
    /// Visible slots in allAnchorList order; position i here matches awards[i] and the values kept
    /// in indexOfHadGotItem.
    /// </summary>
    private List<Transform> curAnchorList = new List<Transform>();

    private RouletteType rouletteType;
    private RouletteItem curRouletteItem;
    /// <summary>
    /// Positions in allAnchorList to hide for each wheel type. With 20 anchors, the 12, 10, 8 and 6
    /// entries leave 8, 10, 12 and 14 visible slots, matching the type names.
    /// </summary>
    private List<int> hideIndexOfType8 = new List<int>() {19, 17, 15, 14, 12, 11, 9, 7, 5, 4, 2, 1};
    private List<int> hideIndexOfType10 = new List<int>() {19, 17, 15, 13, 11, 9, 7, 5, 3, 1};
    private List<int> hideIndexOfType12 = new List<int>() {18, 15, 13, 11, 8, 5, 3, 1};
    private List<int> hideIndexOfType14 = new List<int>() {18, 14, 12, 8, 4, 2};

    /// <summary>
    /// Discounted price rounded up, set by UpdatePriceUI and passed to the money check before a
    /// draw.
    /// </summary>
    private int curPrice;
    private MoneyType curMoneyType;

    private RouletteAwardData curAwardData;
    /// <summary>
    /// Ends the ShowEffect loop; set when the highlight reaches newAwardIndex, and while a failed
    /// draw is being unwound.
    /// </summary>
    private bool shouldStopEffect;
    /// <summary>
    /// Set together with newAwardIndex by StopCoroutineOfEndEffect on success; ShowEffect compares
    /// the highlight position with newAwardIndex only while this is true.
    /// </summary>
    private bool hasNewAward;
    private int newAwardIndex = -1;
    private List<RouletteGift> giftItems;
    /// <summary>
    /// Slot that holds the highlight. ChangeRoulette is the only place that resets it to 0, so each
    /// draw starts from where the previous one stopped.
    /// </summary>
    private int indexOfEffect;
    private Coroutine CoroutineEffect;
    private Coroutine CoroutineCountTime;

    /// <summary>
    /// Sampled at slots left divided by 10 to get the lap time when isUseAniCurve is set.
    /// </summary>
    [Header("溜光效果参数")] public AnimationCurve animationCure;
    [Header("特效闪烁总时间")] public float blinkTimeOfEffect = 2f;
    /// <summary>
    /// Copies taken in Init; StopEffect restores blinkTimeOfEffect and totalTimeOfEffect from them
    /// after OnStopEffectAndShowAward zeroes both.
    /// </summary>
    private float blinkTimeOfEffectTemp = 2f;
    [Header("特效闪烁频率")] public float blinkTimeOneTime = 0.3f;

    /// <summary>
    /// Seconds per highlight step, recomputed by InitRouletteEffect for each draw.
    /// </summary>
    private float timeOfEffect = 0.1f;
    [Header("特效转动总时间")] public float totalTimeOfEffect = 3f;
    private float totalTimeOfEffectTemp = 3f;
    /// <summary>
    /// Set when the highlight starts; waitToEndEffect measures the minimum spin time from here, not
    /// from when the result arrives.
    /// </summary>
    private DateTime startTimeOfEffect;
    [Header("特效转一周时间")] public float circleTimeOfEffect = 0.2f;
    [Header("使用AnimationCurve动画时间，否则使用 CircleTimeOfEffect")] public bool isUseAniCurve;

    [Header("是否使用本地数据抽奖")] public bool isLocalAward;
    [Header("本地数据中奖回调时间")] public float callbackTime = 3f;
    [Header("是否记录本地中奖数据")] public bool isAddAward;
    [Header("清除本地中奖数据，切换转盘生效")] public bool isClearAwardData;
    [Header("重置version")] public bool resetVersion;
    [Header("RefreshTime")] public bool resetRefreshTime;

    /// <summary>
    /// Seconds left until the selected roulette closes; ShowCountTime counts it down once per
    /// second.
    /// </summary>
    public long timeSecondOfClose = 0;

    /// <summary>
    /// Pending background download; it is cancelled before a new one starts and again in OnDisable.
    /// </summary>
    private HttpHandle handleBgTex;
    /// <summary>
    /// True from the arrival of a draw result until StopEffect; OnStopEffectAndShowAward only acts
    /// while it is set.
    /// </summary>
    private bool getNewRouletteAward;

    private void Awake()
    {
        wrapTable.OnItemChange = OnItemChange;

        Init();
    }

    private void OnDestroy()
    {
    }

    private void Init()
    {
        // Calling OnDisable first removes any earlier subscriptions, resumes the paused systems
        // and cancels a pending background load, so Init subscribes from a reset state.
        OnDisable();

        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteAllItems += OnReceiveRouletteData;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteResult += OnReceiveRouletteOneTime;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteVersion += OnReceiveRouletteVersion;

        // Captured once here; these are the values StopEffect puts back after a skipped spin.
        totalTimeOfEffectTemp = totalTimeOfEffect;
        blinkTimeOfEffectTemp = blinkTimeOfEffect;
    }

    private void OnEnable()
    {
        Loading.ShowSimple(-1, true, null);

        // Paused under the roulette scene key while the screen is shown; OnDisable resumes them
        // with the same key.
        ChatSpeakerPool.Instance.Pause(SceneId.Roulette.ToString());
        PvpInvitationAlert.Pause(SceneId.Roulette.ToString());
        SceneLovers.Pause(SceneId.Roulette.ToString());

        // Init has already subscribed during Awake, and OnEnable runs again after every disable,
        // so removing before adding keeps each handler registered exactly once.
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteAllItems -= OnReceiveRouletteData;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteResult -= OnReceiveRouletteOneTime;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteVersion -= OnReceiveRouletteVersion;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteAllItems += OnReceiveRouletteData;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteResult += OnReceiveRouletteOneTime;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteVersion += OnReceiveRouletteVersion;

        // The reply reaches OnReceiveRouletteVersion; the loading indicator shown above stays up
        // until a receive handler dismisses it.
        Singleton<RouletteViewModel>.Instance.RequestRouletteVersion();
    }

    private void OnDisable()
    {
        // Resets the model's isRouletting flag whenever the screen is disabled, and also once from
        // Init.
        Singleton<RouletteViewModel>.Instance.isRouletting = false;

        PvpInvitationAlert.Resume(SceneId.Roulette.ToString());
        SceneLovers.Resume(SceneId.Roulette.ToString());
        ChatSpeakerPool.Instance.Resume(SceneId.Roulette.ToString());

        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteAllItems -= OnReceiveRouletteData;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteResult -= OnReceiveRouletteOneTime;
        Singleton<RouletteViewModel>.Instance._delegateOfOnReceiveRouletteVersion -= OnReceiveRouletteVersion;

        if (handleBgTex != null)
        {
            handleBgTex.Cancel();
        }
    }


    /// <summary>
    /// Inspector toggles for testing; each flag is cleared after use so its action runs once.
    /// Clearing got items only applies in local-award mode and goes through MyTest one second
    /// later. Setting version to -999 makes the next version reply count as new unless it is also
    /// -999.
    /// </summary>
    private void TestFunction()
    {
        if (isLocalAward && isClearAwardData)
        {
            isClearAwardData = false;
            Invoke("MyTest",1);
        }

        if (resetVersion)
        {
            resetVersion = false;
            Singleton<RouletteViewModel>.Instance.version = -999;
        }

        if (resetRefreshTime)
        {
            resetRefreshTime = false;
        }
    }

    private void MyTest()
    {
        D.Log("MyTest");
        // Empties the selected roulette's got list; nothing is redrawn here, so the change shows
        // after the next UI update.
        curRouletteItem.indexOfHadGotItem.Clear();
    }

    private void ChangeRoulette()
    {
        D.Log("===== roulette id = " + curRouletteItem.id);
        // Anchors must be rebuilt first, because the price, sold-out state and award drawing all
        // read curAnchorList.
        UpdateAwardAnchors();

        // Start the highlight at the first slot of the new wheel.
        indexOfEffect = 0;

        UpdateCenterBg();
        UpdatePriceUI();
        UpdateRefreshTime();
        UpdateRouletteAwards();
    }

    private void UpdateCenterBg()
    {
        // The previous request is cancelled before a new one starts, so a slower download for an
        // earlier roulette does not replace this roulette's background.
        if (handleBgTex != null)
        {
            handleBgTex.Cancel();
        }

        handleBgTex = HttpUtil.LoadImageFromCacheOrDownload(curRouletteItem.bgStr, (Texture2D tex) =>
                                                                               {
                                                                                   // The callback can run after the view is destroyed;
                                                                                   // Unity's overloaded null check on this and
                                                                                   // gameObject catches that case.
                                                                                   if(this != null && gameObject != null && ttvcCenterBg != null)
                                                                                       ttvcCenterBg.OwnTexture.mainTexture = tex;
                                                                               }, false);
    }

    private void UpdatePriceUI()
    {
        // Sold out when every visible slot is in the got list. The sold-out marker is then shown,
        // the VIP button is hidden and no new price is computed.
        bool isSellOut = curAnchorList.Count == curRouletteItem.indexOfHadGotItem.Count;
        tranSellOut.gameObject.SetActive(isSellOut);

        if(isSellOut)
        {
            btnVIP.SetActive(false);
            return;
        }

        int rouletteId = curRouletteItem.id;
        int gotItemCount = curRouletteItem.indexOfHadGotItem.Count;
        int price;
        int discount;
        string iconStr;

        // The price depends on how many items have already been taken, so it changes after each
        // draw.
        Singleton<RouletteViewModel>.Instance.GetRoulettePrice(rouletteId, gotItemCount, out iconStr, out price, out discount, out curMoneyType);

        // Discount is a percentage: price 99 with discount 90 gives 89.1, which rounds up to 90,
        // and a discount of 100 leaves the price unchanged.
        float totalPrice = (float)discount*price/100f;
        curPrice = Mathf.CeilToInt(totalPrice);
        D.Log("roulette price:  price = " + price  + "\tdiscount = " + discount + "\tlastPrice = " + curPrice);
        spritePriceIcon.spriteName = iconStr;

        int vipLv = (int) Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
        // The VIP row appears only when the player has a VIP level and the discount lowers the
        // price. Otherwise the single label shows curPrice, which equals price when the discount
        // is 100.
        if (vipLv > 0 && discount < 100)
        {
            labelFullPrice.text = "" + price;
            labelVipLevel.text = "VIP" + vipLv;
            labelVipPrice.text = "" + curPrice;
            btnVIP.SetActive(true);
        }
        else
        {
            labelFullPrice.text = "" + curPrice;
            btnVIP.SetActive(false);
        }
    }

    private void UpdateRefreshTime()
    {
        // The dictionary indexer needs an entry for this roulette id. A stored 0 means no closing
        // time, so the countdown row is hidden and no coroutine starts.
        long serverTimeStampSecondOfClose = Singleton<RouletteViewModel>.Instance.refreshTimeDic[curRouletteItem.id];
        if (serverTimeStampSecondOfClose == 0)
        {
            tranRefreshTime.gameObject.SetActive(false);
            return;
        }
        tranRefreshTime.gameObject.SetActive(true);

        // Server time is divided by 1000 to compare in seconds with the stored close timestamp;
        // for example, close 5000 and now 4880 leave 120 seconds.
        long serverTimeStampSecondOfNow = (long)Singleton<GlobalManager>.Instance.CurrServerTimeSpan/ 1000;
        timeSecondOfClose = serverTimeStampSecondOfClose - serverTimeStampSecondOfNow;
        // Only one countdown runs at a time: the previous coroutine is stopped before one starts
        // for the new close time.
        if (CoroutineCountTime != null)
        {
            StopCoroutine(CoroutineCountTime);
            CoroutineCountTime = null;
        }
        CoroutineCountTime = StartCoroutine(ShowCountTime());
    }

    private void OnItemChange(int index, Transform tran)
    {
        // The cell index maps straight to rouletteItemList, and the mask is set for every cell, so
        // reused cells show the selection only on the current roulette.
        RouletteItem rouletteItemV = Singleton<RouletteViewModel>.Instance.rouletteItemList[index];

        tran.Find("LabelName").GetComponent<UILabel>().text = rouletteItemV.name;
        tran.Find("SpriteMask").gameObject.SetActive(index == currentIndex);
    }

    private void UpdateRouletteAwards()
    {
        // Slot i shows awards[i], so awards needs at least as many entries as there are visible
        // slots.
        for (int i = 0; i < curAnchorList.Count; i++)
        {
            Transform tranAwardItem = curAnchorList[i].Find("AwardItem");
            RouletteAwardItem awardItem = curRouletteItem.awards[i];

            tranAwardItem.Find("LabelName").GetComponent<UILabel>().text = awardItem.nameEx;
            // Taken slots are grayed, lose both backgrounds and show the mask; untaken slots show
            // either the special or the normal background.
            bool isGotted = curRouletteItem.indexOfHadGotItem.Contains(i);

            tranAwardItem.Find("TextureTemplate/TextureIcon").GetComponent<UITexture>().width = 130;
            tranAwardItem.Find("TextureTemplate/TextureIcon").GetComponent<UITexture>().height = 130;
            TextureTemplateViewCtrl ttvc = tranAwardItem.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
            ttvc.SetTextureWithSetGray(awardItem.iconStr, isGotted, false);
            tranAwardItem.Find("SpriteSpecialBg").gameObject.SetActive(!isGotted && awardItem.isSpecialBg);
            tranAwardItem.Find("SpriteBg").gameObject.SetActive(!isGotted && !awardItem.isSpecialBg);
            tranAwardItem.Find("SpriteMask").gameObject.SetActive(isGotted);
            // Both duration badges are switched off first, so a slot now holding a different award
            // type does not keep an old badge.
            tranAwardItem.Find("SpriteForever").gameObject.SetActive(false);
            tranAwardItem.Find("SpriteLimit").gameObject.SetActive(false);
            if (awardItem.awardType == RouletteAwardType.Type_Time)
            {
                // For timed awards, a time of 0 shows the unlimited text; any other value shows
                // strTimeOrCount on the limit badge.
                if (awardItem.time == 0)
                {
                    tranAwardItem.Find("SpriteForever").gameObject.SetActive(true);
                    tranAwardItem.Find("SpriteForever/Label").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("CAR_TIME_UNLIMIT");
                    tranAwardItem.Find("SpriteLimit").gameObject.SetActive(false);
                }
                else
                {
                    tranAwardItem.Find("SpriteForever").gameObject.SetActive(false);
                    tranAwardItem.Find("SpriteLimit").gameObject.SetActive(true);
                    tranAwardItem.Find("SpriteLimit/Label").GetComponent<UILabel>().text = awardItem.strTimeOrCount;
                }
            }
        }
    }

    //转盘效果播放完成
    private void UpdateRouletteAward(int itemIndex)
    {
        // With isAddAward off, the draw is not kept: only the input mask is lifted, and
        // newAwardIndex is taken off the got list.
        if (isAddAward)
        {
            // Marks the won slot as taken at once, before the model is updated further down.
            Transform tranAwardItem = curAnchorList[itemIndex].Find("AwardItem");
            tranAwardItem.Find("TextureTemplate/TextureIcon").GetComponent<UITexture>().width = 130;
            tranAwardItem.Find("TextureTemplate/TextureIcon").GetComponent<UITexture>().height = 130;
            TextureTemplateViewCtrl ttvc = tranAwardItem.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
            bool isGotted = true;
            ttvc.SetGray = isGotted;
            tranAwardItem.Find("SpriteBg").gameObject.SetActive(!isGotted);
            tranAwardItem.Find("SpriteMask").gameObject.SetActive(isGotted);
            tranAwardItem.Find("SpriteSpecialBg").gameObject.SetActive(!isGotted);

            // Builds the obtain message from the first realGiftCount entries of giftItems; entries
            // past that count appear only in the resolve toast.
            Action callback = () =>
                              {
                                  var itemList = new List<ObtainItemData>();

                                  for (int i = 0; i < curAwardData.realGiftCount; i++)
                                  {
                                      ObtainItemData item = new ObtainItemData();

                                      item.nTemplateId = giftItems[i].itemId;
                                      item.nCount = giftItems[i].giftCount;
                                      item.nDays = giftItems[i].giftTime;
                                      item.nSpecial = giftItems[i].nSpecials;
                                      itemList.Add(item);
                                  }

                                  // Set as the finish callback of the obtain box; the input mask
                                  // is lifted there, not when the highlight stops.
                                  MsgBoxObtainCommon.OnFinishCallBack = () =>
                                                                        {
                                                                            // Stops here if the view was destroyed before the
                                                                            // box closed.
                                                                            if (this == null || gameObject == null)
                                                                                return;
                                                                            gObjBoxColliderMask.SetActive(false);

                                                                            // When isResolve is set, the toast names the first
                                                                            // gift's item and then each gift from realGiftCount
                                                                            // onward with its count; with realGiftCount 1 and
                                                                            // three gifts, gifts 1 and 2 are listed.
                                                                            if (curAwardData.isResolve)
                                                                            {
                                                                                string strAdd =
                                                                                    Singleton<UIText>.Instance.GetTextValue(
                                                                                        "BackPack_UI_HaveSameForeverGoods")
                                                                                    + ItemTemplateConfig.GetInstance()
                                                                                                        .GetTemplateItemInfoByTemplateId(
                                                                                                            giftItems[0]
                                                                                                                .itemId)
                                                                                                        .m_itemName +
                                                                                    Singleton<UIText>.Instance.GetTextValue("Roulette_Resolve");

                                                                                for (int i = curAwardData.realGiftCount;
                                                                                     i < giftItems.Count;
                                                                                     i++)
                                                                                {
                                                                                    int itemId = giftItems[i].itemId;
                                                                                    int giftCount = giftItems[i].giftCount;
                                                                                    strAdd += giftCount.ToString() +
                                                                                              ItemTemplateConfig
                                                                                                  .GetInstance()
                                                                                                  .GetTemplateItemInfoByTemplateId
                                                                                                      (itemId).m_itemName;
                                                                                    strAdd += "";
                                                                                }

                                                                                Toast.MakeKeyText(strAdd);
                                                                            }
                                                                        };
                                  wrapTable.gameObject.SetActive(false);
                                  wrapTable.gameObject.SetActive(true);
                                  WindowPriorityMessageQueue.SendItemObtainMessage(itemList, string.Empty);
                              };

            var typeList = new List<int>();
            var timeList = new List<int>();
            for (int i = 0; i < giftItems.Count; i++)
            {
                if (!giftItems[i].isShowEffect)
                    continue;

                ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance()
                                                              .GetTemplateItemInfoByTemplateId(giftItems[i].itemId);

                if (itemInfo.m_mainItemType == (int) EBagPackItemType.MenPai)
                {
                    typeList.Add(giftItems[i].itemId);
                    timeList.Add(giftItems[i].giftTime);
                }
            }

            // Queues the obtain message first, then unlocks and pops the window queue that the
            // server draw locked. After that the model is updated and UpdatePriceUI reads it for
            // the next price.
            callback.Invoke();

            tranEffect.gameObject.SetActive(false);
            Singleton<WindowPriorityMessageQueue>.Instance.Locked = false;
            Singleton<WindowPriorityMessageQueue>.Instance.Pop();

            //更新本地数据
            Singleton<RouletteViewModel>.Instance.UpdateModelData(curAwardData.rouletteId, curAwardData.itemIndex);

            //第n次抽奖结束， 更新价格UI
            UpdatePriceUI();
        }
        else
        {
            // The input mask blocked the wheel since the draw started, so it is removed here as
            // well.
            gObjBoxColliderMask.SetActive(false);
            curRouletteItem.indexOfHadGotItem.Remove(newAwardIndex);
        }
    }

    private void UpdateAllUIWhenRefreshData()
    {
        // RootCenter is only switched on here, never off, and only when at least one roulette
        // exists.
        if (Singleton<RouletteViewModel>.Instance.rouletteItemList.Count > 0)
        {
            transform.Find("RootCenter").gameObject.SetActive(true);
        }

        // One-shot callback that clears itself so later page loads do not reselect. It opens the
        // roulette whose id is the current scene's subId, then sets subId to 0 so a later refresh
        // does not use it again.
        wrapTable.OnLoadFirstPageFinish = () =>
                                          {
                                              wrapTable.OnLoadFirstPageFinish = null;
                                              if (wrapTable.ItemCount <= 0)
                                              {
                                                  D.LogError("转盘个数为0！！！！");
                                                  UtilsEx.LogError("itemCount == 0 !");
                                                  return;
                                              }
                                              int curIndex =
                                                  Singleton<RouletteViewModel>.Instance.GetIndexById(Singleton<SceneManager>.Instance.CurrentScene.subId);
                                              Singleton<SceneManager>.Instance.CurrentScene.subId = 0;
                                              Transform trans = wrapTable.GetItemTranByIndex(curIndex);
                                              OnChangeRouletteItem(trans);
                                          };
        wrapTable.ItemCount = Singleton<RouletteViewModel>.Instance.rouletteItemList.Count;
    }

    #region 按钮的点击事件

    public void OnChangeRouletteItem(Transform tran)
    {
        // Clicking the roulette that is already selected does nothing; after a failed draw with
        // code -1, currentIndex is -1, so the same roulette is rebuilt in full.
        int theIndex = wrapTable.GetIndexOfItem(tran);

        if (theIndex == currentIndex)
        {
            return;
        }

        // The old cell may no longer exist in the wrap table, so its mask is only cleared when
        // GetItemTranByIndex returns a transform.
        if (currentIndex != -1 && wrapTable.GetItemTranByIndex(currentIndex))
        {
            wrapTable.GetItemTranByIndex(currentIndex).Find("SpriteMask").gameObject.SetActive(false);
        }

        currentIndex = theIndex;
        tran.Find("SpriteMask").gameObject.SetActive(true);

        curRouletteItem = Singleton<RouletteViewModel>.Instance.rouletteItemList[theIndex];
        rouletteType = curRouletteItem.type;

        Dictionary<string,string> dic = new Dictionary<string, string>();
        dic["rouletteId"] = curRouletteItem.id.ToString();
        DataAmbush.OnEventWithMoney(AmbushEvent.ClickChildRoulette,dic);

        ChangeRoulette();
    }

    public void OnRouletteOneTime()
    {
        // Everything a draw does once payment is approved: it blocks input, starts the highlight
        // and sound, then either schedules a local result after callbackTime seconds or locks the
        // window queue and asks the server.
        Action _callback = () =>
                                {
                                    gObjBoxColliderMask.SetActive(true);
                                    InitRouletteEffect();
                                    gObjSound.SetActive(true);
                                    if (isLocalAward)
                                    {
                                        Invoke("TestOnRouletteOneTime", callbackTime);
                                    }
                                    else
                                    {
                                        // Locking holds back queued windows until
                                        // UpdateRouletteAward or the failure path unlocks and pops
                                        // the queue.
                                        Singleton<WindowPriorityMessageQueue>.Instance.Locked = true;
                                        Singleton<RouletteViewModel>.Instance.RequestRouletteAward(curRouletteItem.id);
                                    }
                                };
                               

        // When the money check passes, the callback runs here; _callback is also handed to
        // HasEnoughMoney.
        bool enough = UtilsEx.HasEnoughMoney(curMoneyType, curPrice, true, _callback, null, null, true);
        if (enough)
        {
            _callback();
        }
    }

    private void InitRouletteEffect()
    {
        // The step time spreads one lap over the slots left: circleTimeOfEffect 0.2 with 8 slots
        // left gives 0.025 seconds per step, and with the curve, 8 left samples it at 0.8.
        int leftCount = curAnchorList.Count - curRouletteItem.indexOfHadGotItem.Count;

        float totalTime;
        if (isUseAniCurve)
        {
            totalTime = animationCure.Evaluate((float)leftCount/10);
        }
        else
        {
            totalTime = circleTimeOfEffect;
        }

        timeOfEffect = totalTime/leftCount;
        startTimeOfEffect = DateTime.Now;

        D.Log("====== timeOfEffect = " + timeOfEffect + "\tleftCount = " + leftCount + "\t totalTime = " + totalTime);

        // Moves the starting slot past taken slots, trying at most one full lap.
        for (int i = 0; i < curAnchorList.Count; i++)
        {
            if (!curRouletteItem.indexOfHadGotItem.Contains(indexOfEffect))
            {
                break;
            }
            indexOfEffect = (indexOfEffect + 1) % curAnchorList.Count;
        }

        if (indexOfEffect > curAnchorList.Count - 1)
        {
            D.LogError("this.indexOfEffect = " + indexOfEffect);
        }

        // Reparented to the slot and reset to its origin and unit scale, so the highlight sits on
        // the slot.
        tranEffect.parent = curAnchorList[indexOfEffect];
        tranEffect.localPosition = Vector3.zero;
        tranEffect.localScale = Vector3.one;
        tranEffect.gameObject.SetActive(true);

        shouldStopEffect = false;
        // The handle is kept so that StopEffect and the failure path can stop the coroutine.
        CoroutineEffect = StartCoroutine(ShowEffect());
    }

    private void TestOnRouletteOneTime()
    {
        // Builds a result locally for testing: a random free slot and one gift of that slot's
        // award id, with count 1 and time 0. The result is passed to the model's
        // OnReceiveRouletteOneTime together with the roulette id and slot index.
        int idex = -1;
        int itemId = GetRandomTempId(out idex);
        RouletteGift giftV = new RouletteGift();
        giftV.itemId = itemId;
        giftV.giftCount = 1;
        giftV.giftTime = 0;

        D.Log("=========== 87  56  get roulette award: itemId = " + itemId);

        RouletteAwardData awardData = new RouletteAwardData(0,
            curRouletteItem.id,
            idex,
            1,
            false,
            new List<RouletteGift>(){giftV});

        Singleton<RouletteViewModel>.Instance.OnReceiveRouletteOneTime(awardData);
    }

    private int GetRandomTempId(out int itemIndex)
    {
        int itemId = -1;

        // Only untaken slots are candidates. With 4 slots where 0 and 2 are taken, the candidates
        // are 1 and 3, and Random.Range with ints excludes its upper bound, so nextIndex is 0 or
        // 1. At least one slot must be free, or indexList[0] throws.
        var indexList = new List<int>();
        for (int i = 0; i < curAnchorList.Count; i++)
        {
            if (!curRouletteItem.indexOfHadGotItem.Contains(i))
            {
                indexList.Add(i);
            }
        }

        int nextIndex = UnityEngine.Random.Range(0, indexList.Count);
        itemIndex = indexList[nextIndex];
        itemId = curRouletteItem.awards[itemIndex].id;
        return itemId;
    }

    public void OnShowAwardDetailView(Transform tran)
    {
        tranAwardDetail.gameObject.SetActive(true);

        // The clicked transform's parent must be one of the current anchors; its position in
        // curAnchorList selects the award.
        int indexV = curAnchorList.IndexOf(tran.parent);

        D.LogWarning("index = " + indexV);
        RouletteAwardItem awardItem = curRouletteItem.awards[indexV];

        tranAwardDetail.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureByPath(awardItem.iconStr, false);
        tranAwardDetail.Find("LabelName").GetComponent<UILabel>().text = awardItem.name;
        tranAwardDetail.Find("LabelDes").GetComponent<UILabel>().text = awardItem.des;

        // The label prefix depends on whether the award is timed or counted.
        string typeName = awardItem.awardType == RouletteAwardType.Type_Time ? Singleton<UIText>.Instance.GetTextValue("ChampionRace_RaceRecord_Time") : Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Count");
        tranAwardDetail.Find("LabelCountOrTime").GetComponent<UILabel>().text = typeName + awardItem.strTimeOrCount;
    }

    public void OnHideAwardDetailView()
    {
        tranAwardDetail.gameObject.SetActive(false);
    }

    public void OnShowRouletteRule()
    {
        tranAbout.gameObject.SetActive(true);
        showRuleTween.Play(true);
    }

    public void OnHideRouletteRule()
    {
        // Only starts the hide tween; tranAbout stays active until OnHideTweenFinish deactivates
        // it.
        hideRuleTween.Play(true);
    }

    public void OnHideTweenFinish()
    {
        tranAbout.gameObject.SetActive(false);
    }

    public void OnStopEffectAndShowAward()
    {
        // Only acts while a result is pending. Zeroing totalTimeOfEffect ends waitToEndEffect's
        // wait at its next check, and zeroing blinkTimeOfEffect skips the final blink in
        // ShowEffect; StopEffect restores both.
        if (getNewRouletteAward)
        {
            getNewRouletteAward = false;
            totalTimeOfEffect = 0;
            blinkTimeOfEffect = 0;
        }
    }
    #endregion

    private void UpdateAwardAnchors()
    {
        curAnchorList.Clear();
        // An unknown type is logged and keeps this Type14 list, so a layout is still produced.
        List<int> hideIndex = hideIndexOfType14;
        switch (rouletteType)
        {
            case RouletteType.Type8:
                hideIndex = hideIndexOfType8;
                break;
            case RouletteType.Type10:
                hideIndex = hideIndexOfType10;
                break;
            case RouletteType.Type12:
                hideIndex = hideIndexOfType12;
                break;
            case RouletteType.Type14:
                hideIndex = hideIndexOfType14;
                break;
            default:
                D.LogError("roulette type is big wrong!!!");
                break;
        }

        for (int i = 0; i < allAnchorList.Count; i++)
        {
            Transform tran = allAnchorList[i];

            // Visible anchors are appended in allAnchorList order, which sets the slot numbering
            // used by awards and indexOfHadGotItem.
            bool hasHide = hideIndex.Contains(i);
            tran.gameObject.SetActive(!hasHide);

            if (!hasHide)
            {
                curAnchorList.Add(tran);
            }
        }
    }

    private void HideAwardItem(List<int> hideIndex)
    {
        for (int i = 0; i < curAnchorList.Count; i++)
        {
            Transform tran = curAnchorList[i];
            bool needHide = hideIndex.Contains(i);
            tran.gameObject.SetActive(needHide);
        }
    }

    private IEnumerator ShowEffect()
    {
        if (curAnchorList.Count == curRouletteItem.indexOfHadGotItem.Count)
        {
            D.LogError("big error !!! 该转盘已全部抽完！！！！");
            yield return new WaitForSeconds(timeOfEffect);
        }
        else if(curAnchorList.Count != curRouletteItem.indexOfHadGotItem.Count + 1)
        {
            indexOfEffect--;
        }

        while (!shouldStopEffect)
        {
            // With a single slot left, InitRouletteEffect has already put the highlight on it, so
            // the highlight blinks in place instead of moving.
            if (curAnchorList.Count == curRouletteItem.indexOfHadGotItem.Count + 1)//如果只剩一个没抽，则闪烁
            {
                tranEffect.gameObject.SetActive(!tranEffect.gameObject.activeSelf);
                yield return new WaitForSeconds(blinkTimeOneTime);
            }
            else
            {
                indexOfEffect = (++indexOfEffect) % curAnchorList.Count;

                // Skips taken slots so the highlight only visits free ones; with 4 slots and slot
                // 1 taken, it moves from 0 to 2, then 3, then back to 0.
                while (curRouletteItem.indexOfHadGotItem.Contains(indexOfEffect))
                {
                    indexOfEffect = (++indexOfEffect)%curAnchorList.Count;
                }

                tranEffect.parent = curAnchorList[indexOfEffect];
                tranEffect.localPosition = Vector3.zero;
                tranEffect.localScale = Vector3.one;
                tranEffect.gameObject.SetActive(true);
                yield return new WaitForSeconds(timeOfEffect);
            }

            // The loop ends only after the highlight has been placed on the winning slot; until a
            // result is in, it keeps circling.
            if (hasNewAward && newAwardIndex == indexOfEffect)
            {
                D.Log("=============== get the right index of newAward");
                shouldStopEffect = true;
            }
        }

        // After a spin over several slots, the highlight blinks for about blinkTimeOfEffect
        // seconds, toggling every blinkTimeOneTime.
        if (curAnchorList.Count != curRouletteItem.indexOfHadGotItem.Count + 1)
        {
            DateTime startTimeTemp = DateTime.Now;
            float blinkTime = (float) DateTime.Now.Subtract(startTimeTemp).TotalSeconds;
            while (blinkTimeOfEffect > blinkTime)
            {
                blinkTime = (float)DateTime.Now.Subtract(startTimeTemp).TotalSeconds;
                tranEffect.gameObject.SetActive(!tranEffect.gameObject.activeSelf);
                yield return new WaitForSeconds(blinkTimeOneTime);
            }
        }

        // Leaves the highlight visible on the winning slot and runs StopEffect 0.2 seconds later.
        tranEffect.gameObject.SetActive(true);
        Invoke("StopEffect",0.2f);
        yield return null;
    }

    private void StopEffect()
    {
        D.Log("=============== StopEffect()");
        // The handle is stopped only when the loop was told to end. The flags are reset and the
        // spin and blink times restored for the next draw.
        if (CoroutineEffect != null && shouldStopEffect)
        {
            StopCoroutine(CoroutineEffect);
        }
        gObjSound.SetActive(false);
        CoroutineEffect = null;
        shouldStopEffect = false;
        hasNewAward = false;

        totalTimeOfEffect = totalTimeOfEffectTemp;
        blinkTimeOfEffect = blinkTimeOfEffectTemp;

        getNewRouletteAward = false;

        // Hands the winning slot to the award display.
        UpdateRouletteAward(newAwardIndex);
    }

    private IEnumerator waitToEndEffect()
    {
        // Yields once per frame until totalTimeOfEffect seconds have passed since the highlight
        // started. A fast reply still gets a spin of at least that length, and a late reply goes
        // through at once.
        float durationTime = (float)DateTime.Now.Subtract(startTimeOfEffect).TotalSeconds;
        while (totalTimeOfEffect > durationTime)
        {
            durationTime = (float)DateTime.Now.Subtract(startTimeOfEffect).TotalSeconds;
            yield return false;
        }
        D.Log("=========== effect continue time = " + durationTime);
        // The result is applied from an Invoke 0.01 seconds later.
        Invoke("StopCoroutineOfEndEffect", 0.01f);
        yield return true;
    }

    private void StopCoroutineOfEndEffect()
    {
        D.Log("=========== StopCoroutineOfEndEffect");
        StopCoroutine("waitToEndEffect");

        // On success the winning index and gifts are published and hasNewAward is set, so
        // ShowEffect stops once the highlight reaches that slot.
        if (curAwardData.rtCode == (int) CarRaceGlobal.ResultCode.Success)
        {
            newAwardIndex = curAwardData.itemIndex;
            giftItems = curAwardData.giftItems;
            hasNewAward = true;
        }
        else
        {
            // The failure path unwinds the draw by hand, because ShowEffect is stopped before it
            // can schedule StopEffect: the sound, highlight and input mask are removed and the
            // window queue is unlocked and popped.
            gObjSound.SetActive(false);
            shouldStopEffect = true;
            if (CoroutineEffect != null && shouldStopEffect)
            {
                StopCoroutine(CoroutineEffect);
            }
            CoroutineEffect = null;
            shouldStopEffect = false;
            hasNewAward = false;
            tranEffect.gameObject.SetActive(false);
            gObjBoxColliderMask.gameObject.SetActive(false);
            Singleton<WindowPriorityMessageQueue>.Instance.Locked = false;
            Singleton<WindowPriorityMessageQueue>.Instance.Pop();

            string tip = Singleton<UIText>.Instance.GetTextValue("Roulette_GetAwardFail");

            D.LogError("=========== 转盘 抽奖失败， rtCode = " + curAwardData.rtCode);

            // Code -1 asks the player to reload; currentIndex is reset so the reselection after
            // the refresh is not skipped as a repeat click.
            if (curAwardData.rtCode == -1)
            {
                currentIndex = -1;
                string tipV = Singleton<UIText>.Instance.GetTextValue("Roulette_ClickBtnAndRefreshData");
                MsgBox.Show(tipV,MsgBoxType.OK_ONLY, (obj) =>
                                                     {
                                                         Loading.ShowSimple(-1, true, null);
                                                         Singleton<RouletteViewModel>.Instance.RequestRouletteVersion();
                                                     });

            }
            else
            {
                Toast.MakeText(tip, 2, ToastMark.correct);
            }

        }
    }

    private IEnumerator ShowCountTime()
    {
        // Each pass shows days if there are any, then hours, minutes and seconds, waits one second
        // and subtracts one; 90061 seconds show 1 day, 1 hour, 1 minute and 1 second.
        string closeInfo = String.Empty;
        while (timeSecondOfClose > 0)
        {
            TimeSpan timeSpanEnd = TimeSpan.FromSeconds(timeSecondOfClose);
            int days = timeSpanEnd.Days;
            int hour = timeSpanEnd.Hours;
            int minute = timeSpanEnd.Minutes;
            int second = timeSpanEnd.Seconds;

            closeInfo = String.Empty;
            if (days > 0)
            {
                closeInfo = "" + days + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
            }

            closeInfo += String.Format(Singleton<UIText>.Instance.GetTextValue("Roulette_CountTimeFormat"),hour,minute,second);
            closeInfo = String.Format(Singleton<UIText>.Instance.GetTextValue("Roulette_WillEndStr"), closeInfo);

            tranRefreshTime.Find("Label").GetComponent<UILabel>().text = closeInfo;
            yield return new WaitForSeconds(1);
            timeSecondOfClose--;
        }
        // When the count reaches 0, or if it started at 0 or below, zeros are shown and the stored
        // handle is cleared.
        closeInfo = String.Format(Singleton<UIText>.Instance.GetTextValue("Roulette_CountTimeFormat"), 0, 0, 0);
        closeInfo = String.Format(Singleton<UIText>.Instance.GetTextValue("Roulette_WillEndStr"), closeInfo);
        tranRefreshTime.Find("Label").GetComponent<UILabel>().text = closeInfo;
        if (CoroutineCountTime != null)
        {
            StopCoroutine(CoroutineCountTime);
            CoroutineCountTime = null;
        }
        yield return null;
    }

    private void OnReceiveRouletteVersion(int versionCode, int time)
    {
        // A null stored version means nothing has been loaded yet, so it counts as new.
        if (Singleton<RouletteViewModel>.Instance.version == null 
            || Singleton<RouletteViewModel>.Instance.version.Value != versionCode)
        {
            D.Log("roulette has new version = " + versionCode);
            Singleton<RouletteViewModel>.Instance.version = versionCode;
            // Loading is not dismissed on this path; OnReceiveRouletteData dismisses it when the
            // data arrives.
            Singleton<RouletteViewModel>.Instance.RequestRoulettePrices();
        }
        else
        {
            D.Log("roulette do not need refresh");
            // Same version: the model's existing data is reused and the UI is rebuilt from it at
            // once.
            Loading.DismissImmediate(LoadingKey.Global);
            UpdateAllUIWhenRefreshData();
        }

    }

    private void OnReceiveRouletteData()
    {
        Loading.DismissImmediate(LoadingKey.Global);
        D.Log("OnReceiveRouletteData success");
        UpdateAllUIWhenRefreshData();
    }

    private void OnReceiveRouletteOneTime(RouletteAwardData awardData)
    {
        D.Log("=============== RouletteViewCtrl OnReceiveRouletteOneTime");
        // Marks a result as pending so OnStopEffectAndShowAward can shorten the spin, then waits
        // out the minimum spin time before applying the result.
        getNewRouletteAward = true;
        curAwardData = awardData;
        StartCoroutine(waitToEndEffect());
    }
}
