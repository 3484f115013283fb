/*
 * Runs the card-flip reward screen shown after a PVP race. When the shared reward list is empty,
 * it calls the finish callback at once and shows nothing. Otherwise it loads the prefab, then
 * every reward icon, and only then shows and shuffles the six cards. After the shuffle, a 4-second
 * choice timer and an 8-second total timer start: the local player may click one card, which shows
 * their own reward, and when the choice timer ends an unclicked screen gets a random click before
 * the other rewards fill the remaining face-down cards. When the total timer ends, OnDestroy tears
 * everything down, calls the finish callback and releases the loaded icons, and its null handler
 * tells late callbacks to do nothing.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
///     PVP游戏结束发奖励
/// </summary>
class PVPGamble
{
    /// <summary>
    /// Seconds the player has to pick a card; the whole screen lasts twice this, as set in
    /// TotalTime.
    /// </summary>
    public const float CHOICE_TIME = 4f;
    public const float SHOW_TIME = 3f;

    /// <summary>
    /// GetChildObjects looks up one object per index, named CARD_PREFIX plus the index, e.g. Card0
    /// to Card5.
    /// </summary>
    public const int CARD_COUNT = 6;

    private const string PVPGambleCardEffect= "Effects/UI/fanpai";
    /// <summary>
    /// GetCard relies on this prefix being four characters long when it splits a name like Card3
    /// into prefix and index.
    /// </summary>
    public const string CARD_PREFIX = "Card";

    const string CanTurnOverSprite = "RaceScene_fanpaitxt_Background_Normal1";
    const string CanNotTurnOverSprite = "RaceScene_fanpaitxt_Background_Normal2";

    Color32 cCanFlop = new Color32(251, 171, 35, 255);
    Color32 cCanNotFlop = new Color32(174, 192, 255, 255);
    
    UILabel lbTime;
    UISprite spTitle;
    PVPGambleCard[] cards = new PVPGambleCard[CARD_COUNT];
    
    /// <summary>
    /// choiceTimer drives the countdown label and the forced flip, remainTimer ends the screen;
    /// both are created only after the shuffle finishes.
    /// </summary>
    CountDownSTimer choiceTimer;
    CountDownSTimer remainTimer;

    GameObject effect;
    System.Action OnFinish;
    /// <summary>
    /// Set once a card has been flipped for the local player, or straight away when that player has
    /// no reward; it blocks further clicks and tells ChoiceTime whether a random flip is still
    /// needed.
    /// </summary>
    bool hasFloped = false;

    int TotalTime = -1;

    string TimeFormat;

    UIHandler handler;
    BaseGenerate bg;

    /// <summary>
    /// The returned object may never show anything, because Create finishes immediately when there
    /// are no rewards.
    /// </summary>
    public static PVPGamble Show(System.Action callback)
    {
        PVPGamble card = new PVPGamble();
        card.Create(callback);
        return card;
    }

    private PVPGamble()
    {
        // 4 * 2 = 8 seconds in total, counted from the end of the shuffle: 4 to choose, then the
        // rest until the screen closes.
        TotalTime = (int)(CHOICE_TIME * 2);
    }

    void Create(System.Action callback)
    {
        OnFinish = callback;

        // Format string for the countdown label; ChoiceTime passes the remaining seconds as its
        // only argument.
        TimeFormat = Singleton<UIText>.Instance.GetTextValue("PVPGamble_Time");

        // With nothing to hand out, the callback runs here and no effect, handler or prefab is
        // created, so the screen never loads.
        if (PVPGambleReceiveData.Rewards == null || PVPGambleReceiveData.Rewards.Count <= 0)
        {
            if (OnFinish != null)
                OnFinish();
            return;
        }
        // One flip effect is created up front and kept hidden; PlayEffect moves it onto whichever
        // card gets flipped.
        effect = GameObject.Instantiate(Resources.Load(PVPGambleCardEffect)) as GameObject;
        NGUITools.SetActive(effect, false);

        handler = new UIHandler(true);
        // The prefab loads asynchronously; LoadPVPGamble continues the setup once it arrives.
        Singleton<ResourcesManager>.Instance.CreatBase("Custom/PVPGamble/PVPGamblePrefab", LoadPVPGamble, null, true, true, true, false, false);
    }

    void LoadPVPGamble(BaseGenerate bg, object extra)
    {
        this.bg = bg;
        this.bg.BaseObjectInstance.transform.parent = Utils.GetUICamera("UIRoot(Clone)").transform;
        this.bg.BaseObjectInstance.transform.localScale = Vector3.one;
        this.bg.BaseObjectInstance.transform.localPosition = new Vector3(0f,0f,-350f);

        // Order matters: the child references must exist before SetVisable and LoadTextures use
        // them, and the root stays hidden until every icon has loaded.
        GetChildObjects();
        SetVisable(false);
        LoadTextures();

    }

    void GetChildObjects()
    {
        lbTime = handler.GetScriptByName<UIMessageSender>("Time").GetComponent<UILabel>();
        spTitle = handler.GetScriptByName<UIMessageSender>("TextureTop").GetComponent<UISprite>();

        //为啥写个4呢，解决立即用ChoiceTime的sec的值.....
        ChoiceTime(0, 0, 0, 4, null);

        for (int i = 0; i < CARD_COUNT; i++)
        {
            cards[i] = handler.GetScriptByName<UIMessageSender>(CARD_PREFIX + i).GetComponent<PVPGambleCard>();
        }
    }

    void LoadTextures()
    {
        // Builds one icon load per reward, passing the reward item itself as the extra value so
        // the callback can store the loaded icon on it.
        List<PVPGambleRewardItem> list = PVPGambleReceiveData.Rewards;
        LoadParams[] loadParams = new LoadParams[list.Count];
        for (int i = 0; i < loadParams.Length; i++)
        {
            PVPGambleRewardItem item = list[i];
            loadParams[i] = ResourcesManager.BuildLoadParma(item.rewardId, item);
            if (item.rewardId == -2)//领了碎片12个小时宝箱
                DataAmbush.Instance.Bonus(item.rewardCount, BonusSource.游戏奖励);
        }

        // The callback runs per icon and finished marks the last one, so the screen is shown only
        // after all icons are stored; the handler check drops icons that arrive after OnDestroy.
        Singleton<ResourcesManager>.Instance.LoadIcons(loadParams, delegate(BaseGenerate bg, object extra, bool finished)
        {
            if (handler == null)
                return;
			PVPGambleRewardItem rewardItem = extra as PVPGambleRewardItem;
			rewardItem.rewardBg = bg;
			if (finished)
				SetVisable (true);
		});
            
    }

    /// <summary>
    /// Showing also starts the shuffle; the click listener and both timers are set up only in its
    /// completion callback, so nothing can be clicked and no countdown runs while cards are still
    /// moving.
    /// </summary>
    void SetVisable(bool visable)
    {
        if (bg != null)
            bg.BaseObjectInstance.SetActive(visable);

        if (visable)
        {
            Singleton<PVPGambleUtily>.Instance.Shuffle4(cards, handler, delegate
            {
                // A player without a reward never gets the click listener; marking hasFloped makes
                // the timeout reveal all cards without a random click.
                if (CanFlop())
                {
                    handler.AddListener(OnMessage);
                }
                else
                {
                    hasFloped = true;
                }

                // Earlier timers are stopped before being replaced so two countdowns never call
                // back at once.
                if (choiceTimer != null)
                    choiceTimer.Stop();
                choiceTimer = new CountDownSTimer(CHOICE_TIME, null, ChoiceTime);

                if (remainTimer != null)
                    remainTimer.Stop();
                remainTimer = new CountDownSTimer(TotalTime, null, RemainTime);
            });

            spTitle.spriteName = CanFlop() ? CanTurnOverSprite : CanNotTurnOverSprite;
            spTitle.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Stops the timers, runs the finish callback, destroys the effect and prefab, and releases
    /// every reward's loaded icon; RemainTime calls it when the total time runs out.
    /// </summary>
    public void OnDestroy()
    {
        if (bg != null)
            bg.OnDestory(0f);
        if (handler != null)
            handler.RemoveListener(OnMessage);

        if (choiceTimer != null)
            choiceTimer.Stop();

        if (remainTimer != null)
            remainTimer.Stop();
        if (OnFinish != null)
            OnFinish();
        GameObject.Destroy(effect);
        PVPGambleReceiveData.Clear();

        // handler becomes null here, and the icon callback, RandomFlopFront and LeftFlopFront
        // check it to know the screen is gone.
        bg = null;
        handler = null;
        choiceTimer = null;
        remainTimer = null;
        effect = null;
    }

    /// <summary>
    /// Only one click counts, and the clicked card always shows the local player's own reward,
    /// whichever card it is.
    /// </summary>
    void OnMessage(UIMessage msg)
    {
        switch (msg.Type)
        {
            case FunctionType.COMMON_CLICK:
                if (!CanFlop())
                {
                    return;
                }

                if (hasFloped)
                {
                    return;
                }

                // The sender's object name picks the card, e.g. Card2 maps to cards[2]; a name
                // that does not map to a card gives null and the click is ignored.
                PVPGambleCard card = GetCard(msg.Script.name);
                PVPGambleRewardItem selfReward = PVPGambleReceiveData.GetMyRewarItem();
                if (card != null && selfReward != null)
                {
                    string playerName = string.Empty;
                    if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId == selfReward.playerId)
                    {
                        // NGUI colour markup: the name is wrapped in a colour tag that [-] closes.
                        playerName = "[61C2FF]" + selfReward.playerName + "[-]";
                    }
                    else
                    {
                        playerName = "[B4A78C]" + selfReward.playerName + "[-]";
                    }
                    card.FlopFront(playerName, selfReward.rewardBg.BaseLoadObject as Texture, selfReward.rewardName, selfReward.rewardCount);

                    Singleton<SoundUtily>.Instance.PlayPvpGamble();
                    PlayEffect(card);
                    // hasFloped and removing the listener together stop a second card from being
                    // flipped.
                    hasFloped = true;

                    if (handler != null)
                        handler.RemoveListener(OnMessage);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Tick callback of the choice timer, also called once by GetChildObjects with sec 4 while
    /// choiceTimer is still null, which only writes the label. At 0 it either reveals the other
    /// cards at once or, if nothing was picked, clicks a random card now and reveals the rest one
    /// second later; the label is hidden a second later in both cases.
    /// </summary>
    void ChoiceTime(int day, int hour, int min, int sec, object extra)
    {
        if (choiceTimer != null && sec <= 0)
        {
            choiceTimer.Stop();

            if (hasFloped)
            {
                LeftFlopFront();
            }
            else
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
                {
                    LeftFlopFront();
                }, 1f);
                // The delayed reveal is scheduled before this call but runs only after the random
                // card has been clicked.
                RandomFlopFront();
            }

            Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
            {
                if (lbTime != null)
                    lbTime.gameObject.SetActive(false);
            }, 1f);
        }

        if (lbTime != null)
        {
            lbTime.text = string.Format(TimeFormat, sec);
        }
    }

    /// <summary>
    /// When the 8-second timer reaches 0, the whole screen is destroyed.
    /// </summary>
    void RemainTime(int day, int hour, int min, int sec, object extra)
    {
        if (remainTimer != null && sec <= 0)
        {
            remainTimer.Stop();
            OnDestroy();
        }
    }

    bool IsCardObject(string name)
    {
        return name.Substring(0, 4) == CARD_PREFIX;
    }

    /// <summary>
    /// Card4 gives Substring(4) = "4" and so cards[4]; CardX fails to parse and Card7 is past the
    /// six cards, both returning null.
    /// </summary>
    PVPGambleCard GetCard(string name)
    {
        if (!IsCardObject(name))
            return null;
        string cardIndex = name.Substring(4);
        int i = -1;
        if (!int.TryParse(cardIndex, out i))
            return null;

        if (i < 0 || i >= cards.Length)
            return null;

        return cards[i];
    }

    void RandomFlopFront()
    {
        if (cards == null || handler == null)
            return;

        // With int arguments the upper bound is excluded, so index is 0 to 5.
        int index = UnityEngine.Random.Range(0, CARD_COUNT);

        if (index >= 0 && index < cards.Length)
        {
            // Sends OnClick to the card's components, standing in for a player click when the
            // choice time runs out.
            cards[index].SendMessage("OnClick");
        }
    }

    /// <summary>
    /// Pairs the rewards from GetLeftRewardItems with face-down cards taken in a random order; it
    /// stops when either queue runs out, and the names carry no colour markup.
    /// </summary>
    void LeftFlopFront()
    {
        if (cards == null || handler == null)
            return;

        Queue<PVPGambleRewardItem> rewardItems = Singleton<PVPGambleUtily>.Instance.GetLeftRewardItems(PVPGambleReceiveData.Rewards);
        List<PVPGambleCard> listCards = new List<PVPGambleCard>(cards);
        Singleton<PVPGambleUtily>.Instance.Shuffle(listCards);
        Queue<PVPGambleCard> backSideCards = Singleton<PVPGambleUtily>.Instance.GetBackSideCard(listCards);

        while (rewardItems.Count > 0 && backSideCards.Count > 0)
        {
            PVPGambleRewardItem item = rewardItems.Dequeue();
            PVPGambleCard card = backSideCards.Dequeue();
            card.FlopFront(item.playerName, item.rewardBg.BaseLoadObject as Texture, item.rewardName, item.rewardCount);
        }
    }

    /// <summary>
    /// The local player can flip only if the reward list holds an entry with their player id.
    /// </summary>
    bool CanFlop()
    {
        return PVPGambleReceiveData.GetMyRewarItem() != null;
    }

    void PlayEffect(PVPGambleCard card)
    {
        if (effect == null)
        {
            return;
        }

        // Local scale is saved and restored because reparenting keeps the world scale, which would
        // change the local scale under the new parent.
        Vector3 scale = effect.transform.localScale;

        Vector3 pos = card.transform.position;
        // x and y follow the card, while z is a fixed world value.
        pos.z = -1.5f;
        effect.transform.parent = bg.BaseObjectInstance.transform;
        effect.transform.position = pos;
        effect.transform.localScale = scale;
        NGUITools.SetActive(effect, true);

        Animator anim = effect.GetComponent<Animator>();
        // Turning the Animator off and on restarts its animation, so each flip plays the effect
        // from the start.
        anim.enabled = false;
        anim.enabled = true;
    }
}
