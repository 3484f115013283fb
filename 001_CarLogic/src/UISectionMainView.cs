/*
 * Drives the PVE chapter screen. Centring an item in the left wrap table selects a chapter, picks
 * its layout style under RightTemplate, fills that style's LevelN slots from a level template,
 * redraws two gift boxes and swaps the background. OnSectionMainStartUIMessage loads the chapter
 * list and centres the start chapter once the first page has loaded. Level and gift clicks store
 * the choice in ThroughDefines and let PVESectionData open the fight or gift window through
 * callbacks. Four tutorial Tip flows advance as levels are drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;

/// <summary>
/// 主界面-PVE主界面
/// </summary>
public class UISectionMainView : BaseView
{

    private GameObject objRootTween;   //主界面内容
    private GameObject objFight;      //"FightWindow"
    private GameObject objGift;       //"GiftWindow"
    /// <summary>
    /// Made visible by OnSectionMainStartUIMessage when the last PVE level was failed.
    /// </summary>
    private PVEFailJumpWindowLogic failJumpLogic;

    #region UI组件

    private UIWrapTable indexTable;
    private UIWrapTable mainTable;
    private UIBackScreen backsreen;

    private UICenterOnChild indexCenterChild;
    #endregion

    #region 模板
    private GameObject rightTemplate;
    private GameObject levelTemplate;
    #endregion

    #region 礼包
    private GameObject firstGift;
    private GameObject secondGift;
    /// <summary>
    /// These child objects carry the click handlers for the gift boxes, and OnGiftClick tells them
    /// apart by their names FirstGift and SecondGift.
    /// </summary>
    private GameObject firtstGiftEvent;
    private GameObject secondGiftEvent;
    #endregion

    /// <summary>
    /// The chapter item currently drawn in its enlarged style, kept so it can be switched back when
    /// another chapter is centred.
    /// </summary>
    private Transform centerObject;

    /// <summary>
    /// Rows backing indexTable, replaced with fresh section data each time the screen is started.
    /// </summary>
    private List<SectionIndexTableVo> listSecionIndex = new List<SectionIndexTableVo>();
    private List<SectionMainTableVo> listSecionTable = new List<SectionMainTableVo>();

    //PVE流程
    private Tip tipPve = Singleton<TipManager>.Instance.GetTip(FocusId.PVEFocus);
    //黄金赛车
    private Tip tipGoldGamble = Singleton<TipManager>.Instance.GetTip(FocusId.GoldGambleFocus);
    //钻石赛车
    private Tip tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);
    //章节礼包
    private Tip tipPVEChapter = Singleton<TipManager>.Instance.GetTip(FocusId.PVEChapterFocus);
    public UISectionMainView()
        : base()
    {
    }

    public override void Init()
    {
        // Every Find path here is fixed and must exist in the prefab hierarchy; the later methods
        // use these references without null checks.
        objRootTween = gameObject.Find<GameObject>("RootTween");
        objFight = gameObject.Find<GameObject>("Child/FightWindow");
        objGift = gameObject.Find<GameObject>("Child/GiftWindow");
        failJumpLogic = gameObject.Find<PVEFailJumpWindowLogic>("Child/FailWindow");
        indexTable = gameObject.Find<UIWrapTable>("RootTween/LeftAnchor/IndexWrapTable");
        mainTable = gameObject.Find<UIWrapTable>("RootTween/RightAnchor/MainWrapTable");
        backsreen = gameObject.Find<UIBackScreen>("BackScreen");

        indexCenterChild = gameObject.Find<UICenterOnChild>("RootTween/LeftAnchor/IndexWrapTable/Content/WrapContent");

        //关卡模板
        rightTemplate = gameObject.Find<GameObject>("RootTween/RightAnchor/RightTemplate");
        levelTemplate = gameObject.Find<GameObject>("RootTween/RightAnchor/LevelTemplate");

        firstGift = gameObject.Find<GameObject>("RootTween/BottomAnchor/RootSectionGift/FirstGift");
        secondGift = gameObject.Find<GameObject>("RootTween/BottomAnchor/RootSectionGift/SecondGift");
        firtstGiftEvent = firstGift.Find<GameObject>("FirstGift");
        secondGiftEvent = secondGift.Find<GameObject>("SecondGift");

        // Content stays hidden until OnSectionMainStartUIMessage activates it.
        objRootTween.SetActive(false);

        //初始化新手引导
        InitFocus();

        // 需要重新计算一下 坐标系统的BUG
        Singleton<GlobalDelegate>.Instance.View.CallDelay(() => { 
            // Runs 0.01 s later so the anchor camera on the centring content's parent refreshes
            // after the first layout pass.
            indexCenterChild.transform.parent.gameObject.GetComponent<UIAnchorCamera>().Reflash(); 
        },.01f);
    }

    public override void OnRegister()
    {
        // The wrap tables call these to fill a recycled item for a data index. The main-table
        // handler has an empty body.
        indexTable.OnItemChange = OnSectionIndexItemChange;
        mainTable.OnItemChange = OnSectionMainItemChange;

        // Fires whenever the chapter list snaps an item to the centre, and it is the only path
        // that changes the selected chapter.
        indexCenterChild.onCenter = OnIndexCenterChild;

        AddClickEvent(firtstGiftEvent,OnGiftClick);
        AddClickEvent(secondGiftEvent,OnGiftClick);
    }

    public override void UnRegister()
    {
        // Must remove the same handlers that OnRegister added.
        RemoveClick(firtstGiftEvent,OnGiftClick);
        RemoveClick(secondGiftEvent,OnGiftClick);
    }

    #region 可显示隐藏
    public override void OnVisable(bool val)
    {
    }
    #endregion

    /// <summary>
    /// The chapter whose levels are displayed. Chapters are compared by the first card's
    /// cardStyleID to skip redundant redraws.
    /// </summary>
    private ThroughStyleInfo SelectedSection;

    private void OnSectionIndexItemChange(int index, Transform target)
    {
        // index must lie within listSecionIndex. Every row is first drawn in its not-centred
        // style, and SetBig enlarges the centred one later.
        var spec = listSecionIndex[index];

        //更新图标
        var CenterStyle = target.Find<GameObject>("CenterStyle");
        var NotCenterStyle = target.Find<GameObject>("NotCenterStyle");

        var LabelCenterTitle = target.Find<UILabel>("CenterStyle/LabelTitle");
        var LabelCenterName = target.Find<UILabel>("CenterStyle/LabelName");
        var LabelNotCenterTitle = target.Find<UILabel>("NotCenterStyle/LabelTitle");

        var texture = target.Find<UIIcon>("Texture");

        LabelCenterTitle.text = spec.MainTitle;
        LabelCenterName.text = spec.Name;
        LabelNotCenterTitle.text = spec.MainTitle;

        texture.IconName = spec.Icon;

        CenterStyle.SetActive(false);
        NotCenterStyle.SetActive(true);

        // The row's data object is stored on its listener so OnIndexCenterChild can read it back
        // from whichever object gets centred.
        UIEventListener btn = UIEventListener.Get(target.gameObject);
        btn.parameter = spec;
    }

    private void OnSectionMainItemChange(int index, Transform target)
    {
    }

    /// <summary>
    /// 目录转轴
    /// </summary>
    /// <param name="target"></param>
    private void OnIndexCenterChild(GameObject target)
    {
        // 理论上只有左右滑动能够进行章节切换
        if (target == null)
            return;
        // Reads back the SectionIndexTableVo that OnSectionIndexItemChange attached to this row.
        var listener = target.GetComponentInChildren<UIEventListener>();
        var index = (SectionIndexTableVo)listener.parameter;
        // Re-centring the chapter already shown returns early; for example, snapping back to
        // chapter 2 while chapter 2 is displayed redraws nothing. This relies on CardInfo having
        // at least one entry.
        if (SelectedSection != null && SelectedSection.CardInfo[0].cardStyleID == index.SectionId)
        {
            return;
        }

        //如果是同一章节就不刷新了 -- 必须是同一引用地址
        SelectedSection = ThroughDefines.GetSection(index.SectionId);
        // GetStyle hides every layout style and activates only the one numbered MouldId.
        var styleTrans = GetStyle(index.MouldId);

        var list = SelectedSection.CardInfo;

        var childCount = GetLevelChildCount(styleTrans);

        // A chapter with more levels than the style has Level slots is rejected before anything is
        // redrawn. For example, 9 cards against a style with 8 Level children stops here.
        if (list.Count > childCount)
        {
            MsgBox.ShowDebug("章节配表出错：" + index.MainTitle + "的关卡数量大于关卡模版数");
            return;
        }

        //变更章节的时候就移除鼠标经过的道具描述
        if (centerObject != null)
        {
            // Shrinks the previously centred item and hides any open item-description tip before
            // switching chapters.
            SetBig(centerObject, false);
        }
        Singleton<ItemGetPathTips>.Instance.HideMouse();


        centerObject = listener.transform;
        SetBig(centerObject, true);


        // Levels are drawn first, then the gift boxes for the same chapter, then the background
        // texture.
        UpdateLevels(styleTrans, list);

        UpdateGift(SelectedSection);

        backsreen.TextureName = index.Background;

    }

    /// <summary>
    /// Toggles the two mutually exclusive styles of a chapter row, with exactly one of them active.
    /// </summary>
    private void SetBig(Transform target, bool val)
    {
        var CenterStyle = target.Find<GameObject>("CenterStyle");
        var NotCenterStyle = target.Find<GameObject>("NotCenterStyle");

        CenterStyle.SetActive(val);
        NotCenterStyle.SetActive(!val);
    }

    /// <summary>
    /// Counts direct children whose name contains "Level", which is the number of level slots a
    /// style offers. Line children are not counted, and a null target counts as 0.
    /// </summary>
    private int GetLevelChildCount(Transform target)
    {
        if (target == null)
        {
            return 0;
        }

        int count = 0;
        for (int i = 0, max = target.childCount; i < max; i++)
        {
            var trans = target.GetChild(i);

            if (trans.name.Contains("Level"))
            {
                count++;
            }

        }

        return count;
    }

    /// <summary>
    /// Looks up children by the names Style0 to StyleN-1, where N is the child count, hides each
    /// one and remembers the one numbered modudelId. A child missing from that numbering only logs
    /// a debug message. modudelId must match an existing style, otherwise use stays null at the
    /// activation below.
    /// </summary>
    private Transform GetStyle(int modudelId)
    {
        Transform use = null;
        for (int i = 0, max = rightTemplate.transform.childCount; i < max; i++)
        {
            var trans = rightTemplate.transform.Find("Style" + i);

            if (trans == null)
            {
                MsgBox.ShowDebug("不应该有非Style前缀子节点");
                continue;
            }
            if (modudelId == i)
            {
                use = trans;
            }

            trans.gameObject.SetActive(false);
        }


        use.gameObject.SetActive(true);

        return use;
    }

    /// <summary>
    /// 根据Section和Level获取UISectionLine的组建
    /// </summary>
    /// <param name="toSectionId"></param>
    /// <param name="toLevelId"></param>
    /// <returns></returns>
    private UISectionLine GetStyleLine(int toSectionId, int toLevelId)
    {
        // Looks the style up again through the section's MouldId, which repeats GetStyle's
        // hide-all-then-show pass for that section.
        var curSectionIndex = ThroughDefines.GetSectionIndex(toSectionId);
        var styleTrans = GetStyle(curSectionIndex.MouldId);

        // LineN is tied to level N. When no such line exists the method returns null and the
        // caller skips the foreground.
        var child = styleTrans.Find("Line" + toLevelId);

        if (child == null)
            return null;

        return child.GetComponent<UISectionLine>();
    }

    private void UpdateLevels(Transform transStyle, List<ThroughCardInfo> list)
    {
        // These tutorial tips are hidden before the redraw, and SetLevelInfo re-registers them on
        // whichever matching level is unlocked.
        tipPve.UIHide(TipId.m_pve_8);
        tipPve.UIHide(TipId.m_pve_12);
        tipPve.UIHide(TipId.m_pve_17);
        tipGoldGamble.UIHide(TipId.m_goldGamble_12);

        // The template is briefly activated so the copies made from it start active, and it is
        // hidden again after the loops.
        levelTemplate.SetActive(true);
        for (int i = 0, max = list.Count; i < max; i++)
        {
            // Slots are 1-based, so list[0] goes into Level1. The length check in
            // OnIndexCenterChild ensures enough slots exist.
            Transform child = transStyle.Find("Level" + (i + 1));

            GameObject levelGo = null;
            // A slot's first child is reused as its level object, so each slot is instantiated at
            // most once.
            if (child.childCount <= 0)
            {

                levelGo = GameObject.Instantiate(levelTemplate) as GameObject;
                // Parenting comes first, then the local position and scale are reset so the copy
                // sits exactly on the slot.
                levelGo.transform.parent = child;
                levelGo.transform.localPosition = Vector3.zero;
                levelGo.transform.localScale = Vector3.one;
            }
            else
            {
                levelGo = child.GetChild(0).gameObject;
            }

            levelGo.SetActive(true);
            SetLevelInfo(levelGo, list[i]);
        }

        // Slots beyond the level count keep their instance but hide it. For example, 5 levels in a
        // 7-slot style hide Level6 and Level7.
        for (int i = list.Count, max = GetLevelChildCount(transStyle); i < max; i++)
        {
            Transform child = transStyle.Find("Level" + (i + 1));
            if (child != null && child.childCount > 0)
            {
                child.GetChild(0).gameObject.SetActive(false);
            }
        }

        levelTemplate.SetActive(false);
    }

    private void SetLevelInfo(GameObject transLevel, ThroughCardInfo info)
    {
        var SectionLevel = transLevel.transform.FindChild("LabelSectionLevel").GetComponent<UILabel>();
        var LevelName = transLevel.transform.FindChild("LabelLevelName").GetComponent<UILabel>();
        var LevelIcon = transLevel.transform.FindChild("SpriteLevelIcon").GetComponent<UISprite>();
        var Lock = transLevel.transform.FindChild("SpriteLock").GetComponent<UISprite>();
        var Stars = transLevel.transform.Find<UICellSlider>("TemplateCellSliderStars");

        // Shows chapter and card as "chapter-card", so chapter 2, card 3 displays as 2-3.
        SectionLevel.text = string.Format("{0}-{1}", info.cardStyleID, info.cardID);
        LevelName.text = info.name;
        Stars.Value = info.cardStar;


        // A locked level shows only its lock sprite; the name, icon and stars are hidden.
        bool isLock = ThroughDefines.IsLocked(info.cardStyleID, info.cardID);

        NGUITools.SetActive(LevelName.gameObject, !isLock);
        NGUITools.SetActive(LevelIcon.gameObject, !isLock);
        NGUITools.SetActive(Stars.gameObject, !isLock);
        NGUITools.SetActive(Lock.gameObject, isLock);

        ThroughDefines.SetLeveSprite(LevelIcon, info.cardRaceMode);
        LevelIcon.MakePixelPerfect();

        //根据Level来 渲染前景
        var line = GetStyleLine(info.cardStyleID, info.cardID);

        if (line != null)
        {
            line.SetForeground(!isLock);
        }

        // Stores the card on the listener so OnLevelClick can recover which level was tapped.
        UIEventListener btn = UIEventListener.Get(transLevel);
        btn.parameter = info;
        btn.onClick = OnLevelClick;

        //从个性化头像界面跳转过来
        //符合条件的关卡：个性化头像界面中为这辆车设置了自定义头像，并且关卡解锁
        if (ThroughDefines.subID == ThroughDefines.SceneSubID.showSpecify && Singleton<TipManager>.Instance.IsAllStepDone(FocusId.DiamondGambleFocus))
        {
            // With showSpecify set and the diamond flow finished, only the matching jump level
            // gets the pointer tip, and subID is reset to none in ThroughDefines and in the
            // Through scene. Otherwise subID is reset while the first level is drawn, so later
            // levels in the same pass no longer match.
            if (info.cardStyleID == ThroughDefines.jumpSectionID && info.cardID == ThroughDefines.jumpCheckpointID)
            {
                //在关卡模板上弹框提示
                Singleton<ItemGetPathTips>.Instance.ShowMouse(transLevel.transform);
                ThroughDefines.subID = ThroughDefines.SceneSubID.none;
                var scene_t = Singleton<SceneManager>.Instance.GetScene<SceneThrough>(SceneId.Through.ToString());
                scene_t.subId = (int)ThroughDefines.subID;
            }
        }
        else
        {
            ThroughDefines.subID = ThroughDefines.SceneSubID.none;
            var scene_t = Singleton<SceneManager>.Instance.GetScene<SceneThrough>(SceneId.Through.ToString());
            scene_t.subId = (int)ThroughDefines.subID;
        }

        //每次 Level更新都可能是玩家关卡进度发生变化的时候且是当前章节，检查对应的流程提示
        var step = tipPve.CurStep;
        // At PVE steps 8 or 9, unlocked level 1-1 becomes the anchor for step 8.
        if (step == TipId.m_pve_8 || step == TipId.m_pve_9)
        {
            //The first level of section 1
            if (info.cardStyleID == 1 && info.cardID == 1 && !isLock)
            {
                tipPve.Register(transLevel, TipId.m_pve_8);
                tipPve.CurStep = TipId.m_pve_8;
                tipPve.Display(TipId.m_pve_8);
            }
        }

        // At steps 10, 12 or 13, unlocked level 1-2 is anchored and the flow moves to step 12.
        if (step == TipId.m_pve_10 || step == TipId.m_pve_12 || step == TipId.m_pve_13)
        {
            //The second level of section 1
            if (info.cardStyleID == 1 && info.cardID == 2 && !isLock)
            {
                tipPve.Register(transLevel, TipId.m_pve_12);//注意这里Step之间是相互依赖的9-12-13
                tipPve.CurStep = TipId.m_pve_12;
                tipPve.Display(TipId.m_pve_12);
            }
        }

        if (step == TipId.m_pve_16 || step == TipId.m_pve_17)
        {
            //The third level of section 1
            if (info.cardStyleID == 1 && info.cardID == 3 && !isLock)
            {
                // Step 17 is shown without assigning CurStep, unlike the neighbouring branches.
                tipPve.Register(transLevel, TipId.m_pve_17);
                tipPve.Display(TipId.m_pve_17);
            }
        }

        step = tipGoldGamble.CurStep;
        if (step == TipId.m_goldGamble_12 || step == TipId.m_goldGamble_13)
        {
            //The fourth level of section 1
            if (info.cardStyleID == 1 && info.cardID == 4 && !isLock)
            {
                tipGoldGamble.Register(transLevel, TipId.m_goldGamble_12);
                tipGoldGamble.CurStep = TipId.m_goldGamble_12;
                tipGoldGamble.Display(TipId.m_goldGamble_12);
            }
        }

        //The fifth level of section 1
        if (TipManager.CanDiamondGambleFocus() && tipDiamondGamble.CurStep >= TipId.m_diaGamble_3 && tipDiamondGamble.CurStep <= TipId.m_diaGamble_15)
        {
            if (info.cardStyleID == 1 && info.cardID == 5 && !isLock)
            {
                tipDiamondGamble.Register(transLevel, TipId.m_diaGamble_10);
                tipDiamondGamble.CurStep = TipId.m_diaGamble_10;
                tipDiamondGamble.Display(TipId.m_diaGamble_10);
            }
        }

        // 如果玩家解锁达到了第2章，就充值完成章节领奖流程
        if (!tipPVEChapter.IsAllStepDone() && TipManager.CanPVEChapterFocus() && info.cardStyleID > 1)
        {
            // Drawing any level of chapter 2 or later finishes the chapter-gift flow, whether that
            // level is locked or not.
            tipPVEChapter.OnRelease();
            tipPVEChapter.SendDone();
        }

        // 如果玩家进入第1章各赛车经典车型的第2关，并且还未结束章节领奖流程，则开始引导
        if (info.cardStyleID == 1 && TipManager.CanPVEChapterFocus() && !tipPVEChapter.IsAllStepDone())
        {
            // Each chapter-1 level drawn registers chapter step 3 on index row 1, which is the
            // second chapter row.
            var item = indexTable.GetItemTranByIndex(1);
            tipPVEChapter.Register(item.gameObject, TipId.m_pveChapter_3);
        }
    }

    private void OnLevelClick(GameObject target)
    {
        // Analytics events are sent for the current PVE step before the lock check, so they are
        // recorded even when the click is then refused.
        if (tipPve.CurStep == TipId.m_pve_8)
        {
            DataAmbush.OnEvent(AmbushEvent.ClickPVE1_1);
        }
        if (tipPve.CurStep == TipId.m_pve_12)
        {
            DataAmbush.OnEvent(AmbushEvent.ClickPVE1_2);
        }
        if (tipPve.CurStep == TipId.m_pve_17)
        {
            DataAmbush.OnEvent(AmbushEvent.ClickPVE1_3);
        }
        if (tipPve.CurStep == TipId.m_pve_30)
        {
            DataAmbush.OnEvent(AmbushEvent.ClickPVE1_4);
        }

        UIEventListener btn = UIEventListener.Get(target);
        var level = (ThroughCardInfo)btn.parameter;
        var style = ThroughDefines.GetSection(level.cardStyleID);

        Singleton<ItemGetPathTips>.Instance.HideMouse();
        var playerLevel = (int)Singleton<GlobalData>.Instance.PlayerInfo.Level;



        var needLevel = style.playerLevelToUnlock;
        // The click is refused only when the player is below the chapter's required level and the
        // card also reports locked. For example, player level 9 against a requirement of 10 on a
        // locked card shows the toast for 2 s.
        if (playerLevel < needLevel && level.IsLock())
        {
            string needLevelFormat = Singleton<UIText>.Instance.GetTextValue("SectionPassNeedLevel");//"通关下个章节条件"
            string message = string.Format(needLevelFormat, needLevel);
            Toast.MakeText(message, 2f, ToastMark.correct);
            return;
        }

        // Stores the chosen card globally; PVESectionData then calls back OnSetFightWindowMessage
        // to open the fight window.
        ThroughDefines.FightCard = level;



        PVESectionData.Data.SetFightWindow(OnSetFightWindowMessage);
    }

    private void OnGiftClick(GameObject target)
    {
        // Any other name leaves GiftType at its previous value.
        if (target.name == "FirstGift")
        {
            ThroughDefines.GiftType = 1;
        }
        else if (target.name == "SecondGift")
        {
            ThroughDefines.GiftType = 2;
        }

        if (SelectedSection == null)
            return; //避免在点击同一 关卡礼盒时，SelectedSection为空，礼物窗口出现错误

        ThroughDefines.GiftCard = SelectedSection;
        PVESectionData.Data.SetGiftWindow(OnGiftWindowMessage);
    }

    private void UpdateGift(ThroughStyleInfo styleInfo)
    {
        if (styleInfo == null)
        {
            D.LogError("章节主信息为空");
            return;
        }
        // Box i reads giftStatus[i], so giftStatus needs at least two entries.
        var target = new GameObject[] { firstGift, secondGift };

        for (int i = 0; i < target.Length; i++)
        {
            target[i].SetActive(true);

            int state = styleInfo.giftStatus[i];


            var icon = target[i].transform.FindChild("lihe").gameObject;
            var colorLayer = target[i].transform.FindChild("Background").gameObject;
            var percent = target[i].transform.FindChild("SliderBar").GetComponent<UISlider>();
            var circle = target[i].transform.FindChild("SliderBar/SpriteCirleFontground").gameObject;
            GameObject goEvent = null;

            if (i == 0)
            {
                goEvent = firtstGiftEvent.gameObject;
            }
            else if (i == 1)
            {
                goEvent = secondGiftEvent.gameObject;
            }

            // Status 1 shows the icon, a full bar and the circle without the colour layer. Status
            // 0 shows an empty bar over the colour layer. Status 2 shows a full bar and the circle
            // over the colour layer, without the icon.
            if (state == 1)
            {
                icon.SetActive(true);
                percent.value = 1f;
                circle.SetActive(true);
                colorLayer.SetActive(false);
            }
            else if (state == 0)
            {
                icon.SetActive(false);
                percent.value = 0f;
                circle.SetActive(false);
                colorLayer.SetActive(true);
            }
            else if (state == 2)
            {
                icon.SetActive(false);
                percent.value = 1f;
                circle.SetActive(true);
                colorLayer.SetActive(true);
            }
            else
            {
                D.LogError("XYZ: Unkown gift status!");
            }

            //每次Gift更新都可能是玩家关卡进度发生变化的时候且是当前章节，
            //检查对应的流程提示
            if (state == 1 && !tipPVEChapter.IsAllStepDone() && TipManager.CanPVEChapterFocus())
            {
                if (styleInfo.CardInfo[0].cardStyleID == 1)
                {
                    if (!tipDiamondGamble.IsShowed(TipId.m_diaGamble_16))//如果mDiamondGamble流程已经到达了充值界面
                    {
                        if (!tipPVEChapter.IsShowed(TipId.m_pveChapter_1))//如果mPVEChapter流程已经提示了打开第1个礼盒
                        {
                            if (goEvent != null)
                            {
                                tipPVEChapter.Register(goEvent, TipId.m_pveChapter_1);
                                tipPVEChapter.Display(TipId.m_pveChapter_1);
                            }
                            else
                            {
                                tipPVEChapter.OnRelease();
                                tipPVEChapter.SendDone();
                            }
                        }
                    }
                }
            }
        }
    }

    public void OnSectionMainStartUIMessage()
    {
        objRootTween.SetActive(true);

        ThroughDefines.ScrollSectionId = PVESectionData.Data.GetScrollSectionId();
        // ScrollSectionId is 1-based, so chapter 3 gives startIndex 2.
        var startIndex = ThroughDefines.ScrollSectionId - 1;
        // While the chapter-gift flow is pending, the list always starts on chapter 1.
        if (TipManager.CanPVEChapterFocus() && !tipPVEChapter.IsAllStepDone())
        {
            D.Log("进行章节礼包流程，强行转至第1章");
            startIndex = 0;
        }
        // The callback clears itself when it runs, so centring happens once, after the first page
        // loads.
        indexTable.OnLoadFirstPageFinish = null;
        indexTable.OnLoadFirstPageFinish = () =>
        {
            indexTable.OnLoadFirstPageFinish = null;
            var transform = indexTable.GetItemTranByIndex(startIndex);
            indexCenterChild.CenterOn(transform);
        };
        listSecionIndex = ThroughDefines.GetSectionIndexs();
        indexTable.UpdateWrapTable(listSecionIndex.Count, startIndex);
        // The fail window appears only when the last level failed and no tutorial is running. The
        // flag is reset either way, so the window shows once per failure.
        if (PVESectionData.IsRanSectionLevelFail && !TipManager.IsRuningFocus())
        {
            failJumpLogic.Visable = true;
        }
        PVESectionData.IsRanSectionLevelFail = false;
    }

    #region 消息处理
    private void OnSetFightWindowMessage()
    {
        // The window component is added on first use and reused afterwards.
        UISectionFightWindow fight = objFight.GetComponent<UISectionFightWindow>();
        if (fight == null)
            fight = objFight.AddComponent<UISectionFightWindow>();

        // 设置为全局返回上一个窗口的操作
        UITopWidget.Current.SetGoBackDelegate("Through-1", () =>
        {
            if (fight != null) fight.SetVisable(false);
        }, true);

        fight.Controller = Controller;
        fight.SetVisable(true);
    }

    private void OnGiftWindowMessage()
    {
        UISectionGiftWindow win = objGift.GetComponent<UISectionGiftWindow>();

        if (win == null)
            win = objGift.AddComponent<UISectionGiftWindow>();

        win.Controller = Controller;
        // The callback assigned here redraws the gift boxes for the selected chapter through
        // UpdateGift.
        win.AcOnDisable = () =>
        {
            UpdateGift(SelectedSection);
        };

        win.SetVisable(true);
    }
    #endregion


    /// <summary>
    /// 统一新手引导管理：全部存于个人资料
    /// </summary>
    void InitFocus()
    {
        // 第一章第一关：选择关卡Tip
        tipPve.Click(TipId.m_pve_6, false, 1);
        // 第一章第一关：选择关卡Tip
        tipPve.Click(TipId.m_pve_7, false, 1);
        // 第一章第二关：选择关卡
        tipPve.Click(TipId.m_pve_10, false, 1);
        // 第一章第二关：选择关卡
        tipPve.Click(TipId.m_pve_11, false, 1);
        // 第一章第三关：选择关卡
        tipPve.Click(TipId.m_pve_14, false, 1);
        // 第一章第三关：选择关卡
        tipPve.Click(TipId.m_pve_15, false, 1);
        // 第四关单纯为了让屏蔽层生效
        tipPve.Register(null, TipId.m_pve_16);

        // PVE流程引导的全部8-8-9
        if (ThroughDefines.CurrentStyle > 1 || (ThroughDefines.CurrentStyle == 1 && ThroughDefines.CurrentCard >= 2))
        {
            // CurrentStyle and CurrentCard are compared as chapter and card, so 1-2 or any card of
            // chapter 2 or later qualifies. PVE steps up to 9 are then finished unless the flow
            // has already passed them.
            if (tipPve.CurStep <= TipId.m_pve_9)
            {
                tipPve.SendDone(TipId.m_pve_9);
            }
        }
        // 第一章第二关之后的引导（全部8-8-13）
        if (ThroughDefines.CurrentStyle > 1 || (ThroughDefines.CurrentStyle == 1 && ThroughDefines.CurrentCard >= 3))
        {
            // From 1-3 onward, steps up to 13 are finished, and a flow sitting at 14 or 16 is
            // moved to step 16 and shown.
            if (tipPve.CurStep <= TipId.m_pve_13)
            {
                tipPve.SendDone(TipId.m_pve_13);
            }
            if (tipPve.CurStep == TipId.m_pve_14 || tipPve.CurStep == TipId.m_pve_16)
            {
                tipPve.CurStep = TipId.m_pve_16;
                tipPve.Display(TipId.m_pve_16);
            }
        }


        // 黄金赛车流程可以开始（进度语句中务必保证前置步骤已完成，请再仔细检查）
        tipGoldGamble.Click(TipId.m_goldGamble_9, false, 1);
        tipGoldGamble.Click(TipId.m_goldGamble_10, false, 1);
        tipGoldGamble.Click(TipId.m_goldGamble_11, false, 1);
        tipGoldGamble.Register(null, TipId.m_goldGamble_1);
        if (ThroughDefines.CurrentStyle > 1 || (ThroughDefines.CurrentStyle == 1 && ThroughDefines.CurrentCard >= 4))
        {
            // From 1-4 onward the whole PVE flow is finished before the gold flow's first step is
            // displayed below.
            if (!tipPve.IsAllStepDone())
            {
                tipPve.SendDone();//保证PVE流程已经结束
            }
        }
        tipGoldGamble.Display(TipId.m_goldGamble_1);
        // From 1-5 onward the gold flow is finished as well.
        if (ThroughDefines.CurrentStyle > 1 || (ThroughDefines.CurrentStyle == 1 && ThroughDefines.CurrentCard >= 5))
        {
            if (!tipGoldGamble.IsAllStepDone())
            {
                tipGoldGamble.SendDone();
            }
        }

        // 钻石赛车流程可以开始（进度语句中务必保证前置步骤已完成，请再仔细检查）
        tipDiamondGamble.Register(null, TipId.m_diaGamble_1);
        tipDiamondGamble.Display(TipId.m_diaGamble_1);
        tipDiamondGamble.Click(TipId.m_diaGamble_9, false, 1);

        tipDiamondGamble.Register(null, TipId.m_diaGamble_16);
        var tipData_DiamondGamble16 = tipDiamondGamble[TipId.m_diaGamble_16];
        // Step 16's custom action opens the first-recharge window and marks it as automatically
        // popped.
        tipData_DiamondGamble16.CustomActionCallBack = () =>
        {
            SceneRecharge.CreateSimpleRechargeWindow(RechargeType.FirstRecharge);
            SceneRecharge.IsPoped = true;    //标记为自动弹出的第一次充值界面
        };
        //流程结束时设置礼盒引导
        tipData_DiamondGamble16.OnStepFinish = () =>
        {
            if (TipManager.CanPVEChapterFocus())
            {
                tipPVEChapter.Register(firtstGiftEvent, TipId.m_pveChapter_1);
                tipPVEChapter.Display(TipId.m_pveChapter_1);
            }
            else
            {
                //无SceneHome流程时，直接到Id 17
                tipDiamondGamble.Display(TipId.m_diaGamble_17);
            }
        };

        // Reaching 2-1 or later finishes diamond steps up to 15.
        if (ThroughDefines.CurrentStyle > 2 || (ThroughDefines.CurrentStyle == 2 && ThroughDefines.CurrentCard >= 1))
        {
            if (tipDiamondGamble.CurStep <= TipId.m_diaGamble_15)
            {
                tipDiamondGamble.SendDone(TipId.m_diaGamble_15);
            }
        }
        tipDiamondGamble.Display(TipId.m_diaGamble_16);
        // If first recharge is not available, step 16 is passed with a Click call right after it
        // is displayed.
        if (!SceneRecharge.CheckCanFirstRecharge())
            tipDiamondGamble.Click(TipId.m_diaGamble_16, true, 1);
    }
}
