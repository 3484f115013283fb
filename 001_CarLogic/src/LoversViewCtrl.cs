/*
 * Runs a lovers space screen in Unity. On enable it takes the space data, either the built-in
 * sample in spaceInfo or the view model's info, loads both partners' characters, pets and cars
 * onto anchors, and shows or hides buttons by whether the viewer is the master and has a lover. UI
 * buttons open sub-panels for help, rings, friends, records, actions and theme backgrounds, and
 * send requests through LoversSender; with IsLocalData set, several of these flows call the view
 * model's response methods after a delay instead. Replies come back through LoversViewModel
 * callbacks that are attached in OnEnable and detached in OnDisable, and they update the panels,
 * the courtship countdown and the models. Lists are drawn through UIWrapTable item callbacks that
 * read ringList, friendList, LoveRecordList, actionIds and spaceInfo.loverThemeIds by index, so
 * each list has to be filled before its table's ItemCount is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoversViewCtrl : MonoBehaviour
{
    /// <summary>
    /// Parent under which ShowMsgBox instantiates the message-box prefab on its first use.
    /// </summary>
    public Transform tranAnchorMsgBox;

    public GameObject gObjHelpView;
    public GameObject gObjRecordView;
    public GameObject gObjFriendView;
    public GameObject gObjActionView;
    public GameObject gObjSceneBgView;

    public GameObject gObjBtnBreakUp;

    public GameObject gObjRingRootView;
    public GameObject gObjRingInfoView;

    public GameObject gObjWaittingView;
    public UILabel labelCountTime;

    public GameObject gObjNoLoverView;
    public GameObject gObjBtnHelp;
    public GameObject gObjBtnRing;
    public GameObject gObjBtnCapture;
    public GameObject gObjBtnRecord;
    public GameObject gObjBtnAction;
    public GameObject gObjBtnSceneBg;
    public GameObject gObjLoverInfo;

    public GameObject gObjLabelTips;
    public GameObject gObjLabelCrossServerTips;

    public UILabel labelThemeTitle;
    public UILabel labelThemeDes;
    public UILabel labelLoverDegree;

    /// <summary>
    /// Each table draws its rows through the OnItemChange callback assigned in InitUI, indexing
    /// into the matching list field.
    /// </summary>
    public UIWrapTable wrapTableRing;
    public UIWrapTable wrapTableRecord;
    public UIWrapTable wrapTableFriend;
    public UIWrapTable wrapTableAct;
    public UIWrapTable wrapTableSceneBg;
    /// <summary>
    /// Reports which background item is centred; OnSelectBgItem reads it and InitUI centres the
    /// first item through it.
    /// </summary>
    public UICenterOnChild centerOnChild;

    public TextureTemplateViewCtrl ttvcBg;

    public Transform anchorPlayerLeft;
    public Transform anchorPlayerRight;
    public Transform anchorPlayerCenter;

    public Transform anchorCarLeft;
    public Transform anchorCarRight;

    public CaptureViewCtrl capViewCtrl;
    /// <summary>
    /// UpdateModels does nothing unless this is set: no models are loaded or removed, and the
    /// buttons and lover info are not refreshed.
    /// </summary>
    public bool IsLoadModels;
    private LoversMsgBoxViewCtrl msgBoxViewCtrl;

    /// <summary>
    /// When true, spaceInfo keeps its built-in sample values, and the record, ring, courtship and
    /// break-up flows call the view model's response or receive methods after a CallDelay instead
    /// of sending through LoversSender.
    /// </summary>
    public bool IsLocalData = true;
    /// <summary>
    /// Friend page size. OnItemChangeFriend asks for the next page only when the loaded count is an
    /// exact multiple of this value.
    /// </summary>
    private int itemPageCount = 20;
    /// <summary>
    /// Kept static so it can seed itemTotalCount below, because a C# instance field initializer
    /// cannot read another instance field.
    /// </summary>
    private static int itemMostCount = 100;
    /// <summary>
    /// Upper bound on the friend count checked before another page is requested.
    /// </summary>
    private int itemTotalCount = itemMostCount;

    private List<int> actionIds = new List<int>();
    private List<RingInfo> ringList = new List<RingInfo>();
    private List<FrinendInfo> friendList = new List<FrinendInfo>();

    /// <summary>
    /// Initial space data, used unchanged in local-data mode and replaced by OnResponseSpaceInfo
    /// otherwise. Its loverDatas must hold two entries, since UpdateBasicView, LoadModels,
    /// OnCaptureShare and the person-info buttons index 0 and 1.
    /// </summary>
    private LoverSpaceInfo spaceInfo = new LoverSpaceInfo(true, true, 130, 310, 1, 2, "|||||||||||||||||||||", "|||||||||||||||||||||");

    #region 纯本地数据测试
    /// <summary>
    /// Seconds of countdown left at the moment focus was lost. OnApplicationFocus subtracts the
    /// time spent away from it when focus returns.
    /// </summary>
    private int countTimeLeft = -1;
    /// <summary>
    /// Action id whose row shows the selection sprite in the action list. It is taken from the
    /// space info and replaced on each accepted action click.
    /// </summary>
    private int defualtActId = -1;
    #endregion

    private CharacterGenerate playerLeft;
    private CharacterGenerate playerRight;
    private BaseGenerate carMaster;
    private BaseGenerate carLover;
    private PetView petMaster;
    private PetView petLover;

    /// <summary>
    /// AnimationPlayer of the left character, fetched or added once by PlayAnimation through
    /// SetAnimationPlayer.
    /// </summary>
    private AnimationPlayer aniPlayerLeft;
    private AnimationPlayer aniPlayerRight;

    /// <summary>
    /// Set only when focus is lost while CourtshipCountdown is repeating, so the countdown is
    /// corrected once when focus returns.
    /// </summary>
    private bool shouldResetCountTime;
    private DateTime stopDt;
    /// <summary>
    /// Remaining courtship wait in seconds. CourtshipCountdown displays it and then decrements it
    /// once per second.
    /// </summary>
    private int countTime;

    /// <summary>
    /// Animation resource names split by AnalsisActs from actionIds and handed to the left
    /// AnimationPlayer.
    /// </summary>
    private List<string> loverActsStandBy = new List<string>();
    private List<string> loverActsRelex = new List<string>();

    /// <summary>
    /// Selection sprite currently lit in the action list, kept so the next click can switch it off.
    /// </summary>
    private GameObject spriteSelected;
    /// <summary>
    /// Theme under the centre of the background scroller. OnSelectBgItem sets it and
    /// OnSelectSceneBg applies it.
    /// </summary>
    private LoversThemeInfo selectTheme;
    /// <summary>
    /// Ring picked in the ring list. OnSendCourship reads its id and OnResponseGiveRing refreshes
    /// its count, so OnUseRing must run before either.
    /// </summary>
    private RingInfo currentRingInfo;
    private FrinendInfo friendInfo;

    /// <summary>
    /// Camera field of view in degrees, chosen from the screen aspect by SetFieldOfViewByAspect.
    /// </summary>
    private float fieldOfView = 40f;

    private void Awake()
    {
        // UI callbacks are wired once here, while view-model callbacks are attached in OnEnable so
        // they follow the enabled state.
        InitUI();
        SetFieldOfViewByAspect();
    }

    private void OnEnable()
    {
        ResLoading.DismissLoading();
        InitDelegate();

        // Local-data mode builds the scene at once from the sample spaceInfo; server mode reads
        // the space info the view model already holds.
        if(IsLocalData)
        {
            UpdateModels();
        }
        else
        {
            // Shows a three-second loading indicator; OnResponseSpaceInfo, called directly after
            // it, dismisses the indicator itself.
            Loading.ShowSimple(3f, false, null);
            OnResponseSpaceInfo();
        }
    }

    /// <summary>
    /// Decides whether opening the record view requests data or just shows the cached
    /// LoveRecordList.
    /// </summary>
    private bool NeedRequestRecord = true;
    private List<RecordInfo> LoveRecordList = new List<RecordInfo>();
    /// <summary>
    /// Cooldown length in seconds for the action buttons. Update drains each mask's fillAmount from
    /// 1 to 0 over this time.
    /// </summary>
    public float coldTime = 3f;
    /// <summary>
    /// Mask sprites of the action rows, collected by OnItemChangeLoverAct. SetCoding fills them and
    /// Update drains them.
    /// </summary>
    private List<UISprite> listSpriteAct = new List<UISprite>();
    public void Update()
    {
        // Update only works while an action cooldown is running.
        if (isCoding)
        {
            foreach (var item in listSpriteAct)
            {
                // Subtracts deltaTime/coldTime each frame. With coldTime 3 at 60 fps that is about
                // 0.0056 per frame, so a full mask empties in about 3 seconds.
                item.fillAmount -= 1 / coldTime * Time.deltaTime;
                // The small threshold absorbs float error. Because SetCoding starts all masks at 1
                // together, the first mask to reach it ends the cooldown for all of them.
                if (item.fillAmount <= 0.0005)
                {
                    item.fillAmount = 0;
                    isCoding = false;
                }
            }
        }
    }
    /// <summary>
    /// 释放动作按钮是否是cd
    /// </summary>
    private bool isCoding = false;

    /// <summary>
    /// Mirrors InitDelegate and UpdateBasicView: it detaches the same ten view-model callbacks and
    /// both dispatcher listeners, then tears down the loaded models so a later OnEnable starts from
    /// an empty scene.
    /// </summary>
    private void OnDisable()
    {
        Singleton<LoversViewModel>.Instance.callbackResponseSpaceInfo -= OnResponseSpaceInfo;

        Singleton<LoversViewModel>.Instance.callbackResponseCourtship -= OnResponseCourtship;
        Singleton<LoversViewModel>.Instance.callbackResponseBreakUp -= OnResponseBreakUp;
        Singleton<LoversViewModel>.Instance.callbackResponseGiveRing -= OnResponseGiveRing;
        Singleton<LoversViewModel>.Instance.callbackResponseRingList -= OnResponseRingList;
        Singleton<LoversViewModel>.Instance.callbackResponseRecordList -= OnResponseLoveRecord;
        Singleton<LoversViewModel>.Instance.callbackResponseFriendList -= OnResponseFriendList;
        Singleton<LoversViewModel>.Instance.callbackReceiveRefuses -= OnReceiveLoverRefuses;
        Singleton<LoversViewModel>.Instance.callbackReceiveOwnLover -= OnReceiveOwnLover;
        Singleton<LoversViewModel>.Instance.callbackReceiveBreakUp -= OnReceiveBreakUp;

        Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener(EventSpace.EventConstant.UPDATE_Lovers_Degree, UpdateLoversDegree);

        Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener(EventSpace.EventConstant.UPDATE_Lovers_Acts, UpdateLoverActs);

        DestroyModels();
    }

    /// <summary>
    /// 相当于前台，后台切换 回收游戏回到前台的时候，调用
    /// </summary>
    /// <param name="isFocus"></param>
    private void OnApplicationFocus(bool isFocus)
    {
        // On regaining focus, the seconds spent away are rounded up and subtracted. For example,
        // 90 seconds left and 30.2 seconds away give spaceTime 31 and countTime 59. If the time
        // away covers what was left, the waiting panel is hidden.
        if (isFocus)
        {
            if (shouldResetCountTime)
            {
                shouldResetCountTime = false;
                int spaceTime = Mathf.CeilToInt((float)(DateTime.Now - stopDt).TotalSeconds);

                if (spaceTime < countTimeLeft)
                {
                    D.Log("========== still has time");
                    countTime = countTimeLeft - spaceTime;
                }
                else
                {
                    D.Log("========== time over");
                    gObjWaittingView.SetActive(false);
                  
                }
            }
        }
        else
        {
            // On losing focus, the pause time and remaining seconds are recorded only when a
            // countdown is running.
            if (IsInvoking("CourtshipCountdown"))
            {
                shouldResetCountTime = true;
                stopDt = DateTime.Now;
                countTimeLeft = countTime;
            }
        }
    }

    /// <summary>
    /// Binds each wrap table to its row renderer and makes the background scroller report its
    /// centred item when it stops moving. Once the first background page has loaded, the first
    /// background is centred, so there is a centred item from the start.
    /// </summary>
    private void InitUI()
    {
         wrapTableRing.OnItemChange = OnItemChangeRing;
         wrapTableRecord.OnItemChange = OnItemChangeLoveRecord;
         wrapTableFriend.OnItemChange = OnItemChangeFriend;
         wrapTableAct.OnItemChange = OnItemChangeLoverAct;
         wrapTableSceneBg.OnItemChange = OnItemChangeLoverSceneBg;
         wrapTableSceneBg.transform.Find("Content").GetComponent<UIScrollView>().onStoppedMoving = OnSelectBgItem;
         wrapTableSceneBg.OnLoadFirstPageFinish = delegate
         {
             centerOnChild.CenterOn(wrapTableSceneBg.GetItemTranByIndex(0));
         }; 
    }

    /// <summary>
    /// Removing each handler before adding it keeps one subscription per callback from this code,
    /// even though OnEnable runs every time the object is re-enabled.
    /// </summary>
    private void InitDelegate()
    {
        Singleton<LoversViewModel>.Instance.callbackResponseSpaceInfo -= OnResponseSpaceInfo;

        Singleton<LoversViewModel>.Instance.callbackResponseCourtship -= OnResponseCourtship;
        Singleton<LoversViewModel>.Instance.callbackResponseBreakUp -= OnResponseBreakUp;
        Singleton<LoversViewModel>.Instance.callbackResponseGiveRing -= OnResponseGiveRing;
        Singleton<LoversViewModel>.Instance.callbackResponseRingList -= OnResponseRingList;
        Singleton<LoversViewModel>.Instance.callbackResponseRecordList -= OnResponseLoveRecord;
        Singleton<LoversViewModel>.Instance.callbackResponseFriendList -= OnResponseFriendList;
        Singleton<LoversViewModel>.Instance.callbackReceiveRefuses -= OnReceiveLoverRefuses;
        Singleton<LoversViewModel>.Instance.callbackReceiveOwnLover -= OnReceiveOwnLover;
        Singleton<LoversViewModel>.Instance.callbackReceiveBreakUp -= OnReceiveBreakUp;

        Singleton<LoversViewModel>.Instance.callbackResponseSpaceInfo += OnResponseSpaceInfo;

        Singleton<LoversViewModel>.Instance.callbackResponseCourtship += OnResponseCourtship;
        Singleton<LoversViewModel>.Instance.callbackResponseBreakUp += OnResponseBreakUp;
        Singleton<LoversViewModel>.Instance.callbackResponseGiveRing += OnResponseGiveRing;
        Singleton<LoversViewModel>.Instance.callbackResponseRingList += OnResponseRingList;
        Singleton<LoversViewModel>.Instance.callbackResponseRecordList += OnResponseLoveRecord;
        Singleton<LoversViewModel>.Instance.callbackResponseFriendList += OnResponseFriendList;
        Singleton<LoversViewModel>.Instance.callbackReceiveRefuses += OnReceiveLoverRefuses;
        Singleton<LoversViewModel>.Instance.callbackReceiveOwnLover += OnReceiveOwnLover;
        Singleton<LoversViewModel>.Instance.callbackReceiveBreakUp += OnReceiveBreakUp;
    }

    #region 数据显示
    /// <summary>
    /// With a lover, the two partners' models are loaded; without one, any existing models are
    /// removed. In both cases the buttons and lover info are then refreshed from spaceInfo.
    /// </summary>
    private void UpdateModels()
    {
        if (IsLoadModels)
        {
            if (spaceInfo.hasLover)
            {
                //双方都按loverInfo加载     
                D.Log("================= visit friend");
                ResetSceneWithLover(spaceInfo.isMaster, spaceInfo.hasLover);
            }
            else
            {
                D.Log("================= isMaster but without lover");
                ResetSceneWithoutLover(spaceInfo.isMaster, spaceInfo.hasLover);
            }
            UpdateBasicView(spaceInfo.isMaster, spaceInfo.hasLover);
        }
    }

    private void ResetSceneWithoutLover(bool isMaster = true, bool hasLover = false)
    {
        DestroyModels();
    }

    /// <summary>
    /// Loads the pair, unless the viewer is the master without a lover, in which case models are
    /// only removed.
    /// </summary>
    private void ResetSceneWithLover(bool isMaster, bool hasLover)
    {
        if (isMaster && !hasLover)
        {
            DestroyModels();
        }
        else
        {
            LoadModels();
        }
    }

    /// <summary>
    /// Visibility rules: help and ring buttons for the master only; record and action buttons for a
    /// master with a lover; the no-lover panel for a master without one; lover info and degree for
    /// anyone viewing a space that has a lover. The capture button stays hidden.
    /// </summary>
    private void UpdateBasicView(bool isMaster, bool hasLover)
    {
        gObjBtnHelp.SetActive(isMaster);
        gObjBtnRing.SetActive(isMaster);
        gObjBtnCapture.SetActive(false);
        gObjBtnRecord.SetActive(isMaster && hasLover);
        gObjBtnAction.SetActive(isMaster && hasLover);
        gObjNoLoverView.SetActive(isMaster && !hasLover);
        gObjLoverInfo.SetActive(hasLover);
        labelLoverDegree.transform.parent.gameObject.SetActive(hasLover);
        if (hasLover)
        {
            string leftName = string.Empty;
            // Names get NGUI colour markup by online state. Any state other than 离线 and 在线 leaves
            // the name label empty.
            switch (spaceInfo.loverDatas[0].state)
            {
                case FriendState.离线:
                    leftName = "[000000FF]" + spaceInfo.loverDatas[0].name + "[-]";
                    break;
                case FriendState.在线:
                    leftName = "[60D92BFF]" + spaceInfo.loverDatas[0].name + "[-]";
                    break;
                default:
                    break;
            }
            
            gObjLoverInfo.transform.Find("SpritePictureLeft/LabelLeft").GetComponent<UILabel>().text = leftName;
            var avatarTextureLeft = gObjLoverInfo.transform.Find("SpritePictureLeft/TextureLeft").GetComponent<UITexture>();
            // Texture and material are cleared before GetAvatarTexture assigns the avatar for this
            // lover entry.
            avatarTextureLeft.mainTexture = null;
            avatarTextureLeft.material = null;
            AvatarUtil.GetAvatarTexture(spaceInfo.loverDatas[0].playerId, spaceInfo.loverDatas[0].avatarStr, (SexType)spaceInfo.loverDatas[0].sex, avatarTextureLeft);

            string rightName = string.Empty;
            switch (spaceInfo.loverDatas[1].state)
            {
                case FriendState.离线:
                    rightName = "[000000FF]" + spaceInfo.loverDatas[1].name + "[-]";
                    break;
                case FriendState.在线:
                    rightName = "[60D92BFF]" + spaceInfo.loverDatas[1].name + "[-]";
                    break;
                default:
                    break;
            }

            gObjLoverInfo.transform.Find("SpritePictureRight/LabelRight").GetComponent<UILabel>().text = rightName;
            var avatarTextureRight = gObjLoverInfo.transform.Find("SpritePictureRight/TextureRight").GetComponent<UITexture>();
            avatarTextureRight.mainTexture = null;
            avatarTextureRight.material = null;
            AvatarUtil.GetAvatarTexture(spaceInfo.loverDatas[1].playerId, spaceInfo.loverDatas[1].avatarStr, (SexType)spaceInfo.loverDatas[1].sex, avatarTextureRight);

            labelLoverDegree.text = spaceInfo.loverDegree.ToString();
        }
        // Degree and action updates are followed only by a master with a lover. Removing before
        // adding keeps a single listener across repeated calls, and OnDisable removes both.
        if (isMaster && hasLover)
        {
            Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener(EventSpace.EventConstant.UPDATE_Lovers_Degree, UpdateLoversDegree);
            Singleton<EventSpace.EventDispatcher>.Instance.AddEventListener(EventSpace.EventConstant.UPDATE_Lovers_Degree, UpdateLoversDegree);

            Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener(EventSpace.EventConstant.UPDATE_Lovers_Acts, UpdateLoverActs);
            Singleton<EventSpace.EventDispatcher>.Instance.AddEventListener(EventSpace.EventConstant.UPDATE_Lovers_Acts, UpdateLoverActs);
        }
    }

    /// <summary>
    /// Fills one friend row. The server marker shows when the friend's zoneId differs from the
    /// local server, and either the courtship button or a mask shows depending on CanCourtship.
    /// </summary>
    private void OnItemChangeFriend(int index, Transform tran)
    {
        FrinendInfo info = friendList[index];

        tran.Find("LabelName").GetComponent<UILabel>().text = info.name;
        tran.Find("LabelLevel").GetComponent<UILabel>().text = info.level.ToString();
        tran.Find("LabelFriendDegree").GetComponent<UILabel>().text = UIText.Str("Txt_FriendDegree") + ":" + info.friendDegree;

        tran.Find("SpriteVIP/Label").GetComponent<UILabel>().text = info.vip.ToString();
        tran.Find("LabelState").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue(info.state.ToString());

        tran.Find("SpriteMember").gameObject.SetActive(info.memLevel > 0);
        tran.Find("SpriteMember").GetComponent<UISprite>().spriteName = info.GetMemberShipIconName();

        UITexture avatarTexture = tran.transform.Find("TextureHead").GetComponent<UITexture>();
        AvatarUtil.GetAvatarTexture(info.id, info.avatarStr, (SexType)info.sex, avatarTexture);

        bool isSameServer = info.zoneId == PlayerData.Data.ServerId;
        tran.Find("SpriteServer").gameObject.SetActive(!isSameServer);

        bool canCourtship = info.CanCourtship();
        tran.Find("SpriteMask").gameObject.SetActive(!canCourtship);
        tran.Find("BtnCourtship").gameObject.SetActive(canCourtship);

        // Paging triggers when the last loaded row is drawn, the loaded count is a multiple of 20
        // and at most itemTotalCount. For example, drawing index 19 of 20 rows calls
        // RequestFriendList(20, 20). A short page, or a count above 100, stops further requests.
        int count = friendList.Count;
        if (index + 1 == count && index + 1 <= itemTotalCount && (index + 1) % itemPageCount == 0)
        {
            RequestFriendList(index + 1, itemPageCount);
        }
    }

    /// <summary>
    /// Owned rings, with a count above zero, show the use button and the count. Unowned rings show
    /// the get-path button and the not-owned label instead.
    /// </summary>
    private void OnItemChangeRing(int index, Transform tran)
    {
        RingInfo info = ringList[index];
        tran.GetComponent<ItemViewCtrl>().UpdateBasicUI(info.id);    
        tran.Find("LabelNum").GetComponent<UILabel>().text = info.count + Singleton<UIText>.Instance.GetTextValue("个");

        tran.Find("BtnUse").gameObject.SetActive(info.count > 0);
        tran.Find("LabelNum").gameObject.SetActive(info.count > 0);

        tran.Find("BtnGetPath").gameObject.SetActive(info.count <= 0);
        tran.Find("LabelNotOwn").gameObject.SetActive(info.count <= 0);
    }

    /// <summary>
    /// Builds a record line from a type-specific text passed to RecordDes.
    /// </summary>
    private void OnItemChangeLoveRecord(int index, Transform tran)
    {
        RecordInfo info = LoveRecordList[index];

        // The viewer counts as the sender when the player id matches sendId. This only changes the
        // wording for ring records; courtship records use one text for both sides.
        bool isActive = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId == info.sendId ;
        string recordType = string.Empty;
        if (info.type == RecordType.Courtship)
        {
            recordType = Singleton<UIText>.Instance.GetTextValue("LoversScenes_RecordCourtship");
        }
        else 
        {
            if (isActive)
            {
                recordType = Singleton<UIText>.Instance.GetTextValue("LoversScenes_RecordSendRingActive");
            }
            else
            {
                recordType = Singleton<UIText>.Instance.GetTextValue("LoversScenes_RecordSendRingPassive");
            }
        }

        string textDes = info.RecordDes(recordType);
        tran.Find("LabelDes").GetComponent<UILabel>().text = textDes;
    }

    /// <summary>
    /// Draws an action icon from the act config and lights the selection sprite only for
    /// defualtActId, remembering that sprite for the next click.
    /// </summary>
    private void OnItemChangeLoverAct(int index, Transform tran)
    {
        int actId = actionIds[index];
        LoversActInfo info = Singleton<LoversActConfig>.Instance.GetItemById(actId);
        tran.Find("Sprite").GetComponent<UISprite>().spriteName = info.spriteName;

        GameObject sele = tran.Find("SpriteSelected").gameObject;
        if (defualtActId == actId)
        {
            spriteSelected = sele;
            sele.SetActive(true);
        }
        else
        {
            sele.SetActive(false);
        }
 
        // Every row draw appends its mask, which is why OnShowActionView clears this list before
        // resetting the table.
        listSpriteAct.Add(tran.Find("SpriteMask").GetComponent<UISprite>());
    }

    private void OnItemChangeLoverSceneBg(int index, Transform tran)
    {
        // Backgrounds are read from spaceInfo.loverThemeIds by index, and the texture loads from
        // the theme's resourceName.
        int id = spaceInfo.loverThemeIds[index];
        LoversThemeInfo info = Singleton<LoversThemeConfig>.Instance.GetItemById(id);
        TextureTemplateViewCtrl ttvc = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
        ttvc.SetTextureByPath(Utils.GetIconPath(info.resourceName), false);   
    }

    /// <summary>
    /// Called when the background scroller stops. It finds the centred row's index, looks up that
    /// theme, stores it as selectTheme and shows its name and description.
    /// </summary>
    private void OnSelectBgItem()
    {
        Transform tranCenter = centerOnChild.centeredObject.transform;
        // The centred object may be a wrapper whose name contains "unit"; its first child is the
        // transform the wrap table can index.
        if (tranCenter.gameObject.name.Contains("unit"))
        {
            tranCenter = tranCenter.GetChild(0);
        }
        int index = wrapTableSceneBg.GetIndexOfItem(tranCenter);

        int id = spaceInfo.loverThemeIds[index];
        LoversThemeInfo info = Singleton<LoversThemeConfig>.Instance.GetItemById(id);
        selectTheme = info;
        labelThemeTitle.text = info.name;
        labelThemeDes.text = info.des;
    }

    #endregion

    #region 创建删除模型
    /// <summary>
    /// 删除模型
    /// </summary>
    private void DestroyModels()
    {
        // Removes the two characters and the two cars, then both pets. Each step tolerates a
        // missing model, and pet fields are nulled after their OnDestroy.
        DestroyModel(playerLeft);
        DestroyModel(playerRight);
        DestroyModel(carMaster);
        DestroyModel(carLover);

        if (petMaster != null)
        {
            petMaster.OnDestroy();
            petMaster = null;
        }
        if (petLover != null)
        {
            petLover.OnDestroy();
            petLover = null;
        }
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="bg"></param>
    private void DestroyModel(BaseGenerate bg)
    {
        // Only models whose instance still exists are destroyed, with zero delay.
        if (bg != null)
        {
            if (bg.BaseObjectInstance != null)
            {
                bg.OnDestory(0f);
            }
        }
        bg = null;
    }

    /// <summary>
    /// 加载模型
    /// </summary>
    private void LoadModels()
    {
        // Loading indicator with an 8-second timeout. It toasts a load failure if the six loads do
        // not finish first.
        ShowLoading(() =>
        {
            Toast.MakeText("load model fail");
        });

        // Counter shared by six completion callbacks: two characters, two pets and two cars. The
        // sixth call resets it, plays the animation and dismisses loading. Pet loads report even
        // when skipped, so a missing pet does not hold this up.
        int loadedCount = 0;

        Action loadOver = () =>
        {
            loadedCount++;

            if (loadedCount == 6)
            {
                loadedCount = 0;
                D.Log("=================== load models finish");
                PlayAnimation();
                Loading.DismissSimple();
            }
        };
        // Existing models are removed before new loads are requested.
        DestroyModels();
        // Both characters and both pets use the centre anchor; only the cars have separate left
        // and right anchors.
        Transform tranPlayerLeft = anchorPlayerCenter;
        Transform tranPlayerRight = anchorPlayerCenter;

        LoadPlayerModel(tranPlayerLeft, spaceInfo.loverDatas[0], loadOver, "left");
        LoadPlayerModel(tranPlayerRight, spaceInfo.loverDatas[1], loadOver, "right");

        LoadPetModel(tranPlayerLeft, spaceInfo.loverDatas[0].petId, loadOver, "left");
        LoadPetModel(tranPlayerRight, spaceInfo.loverDatas[1].petId, loadOver, "right");


        LoadCarModel(anchorCarLeft, spaceInfo.loverDatas[0].carId, spaceInfo.loverDatas[0].carParts, loadOver, "left");
        LoadCarModel(anchorCarRight, spaceInfo.loverDatas[1].carId, spaceInfo.loverDatas[1].carParts, loadOver, "right");
    }

    /// <summary>
    /// 加载角色
    /// </summary>
    /// <param name="anchor"></param>
    /// <param name="data"></param>
    /// <param name="callback"></param>
    private void LoadPlayerModel(Transform anchor, LoverData data, Action callback, string msgEx = "")
    {
        // The clothes string is parsed into suit entries for the given sex and adjusted in place
        // by IdentityClothes. The result goes to the async character loader, whose callback
        // stores, attaches and reports the model.
        string[] suits = new string[21];
        suits = Utils.AnalyzeApearStringSuit(data.clothes, data.sex);
        ChangeClothesLogic.IdentityClothes(ref suits);
        
        Singleton<ResourcesManager>.Instance.Character(suits
            , (CharacterGenerate cg, object o) =>
        {
            // msgEx chooses the field: a tag containing "left" sets playerLeft and "right" sets
            // playerRight. Any other tag stores nothing but still attaches the model and reports.
            if (msgEx.Contains("left"))
            {
                playerLeft = cg;
            }
            else if (msgEx.Contains("right"))
            {
                playerRight = cg;
            }

            D.Log("=============== load character " + msgEx + " finish");
            AttachModel(anchor, cg.BaseObjectInstance.transform);


            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 加载赛车
    /// </summary>
    private void LoadCarModel(Transform anchor, int carId, List<int> carParts, Action callback, string msgEx = "")
    {
        // Loads the car with its part list. The callback records the side, attaches the model to
        // the anchor, turns the wheels for display, and adds front and rear lights when the model
        // has a CarView.
        CarGenerate.getInstance().LoadModifyCar(carId, carParts, true, (bg, obj) =>
        {
            if (msgEx.Contains("left"))
            {
                carMaster = bg;
            }
            else if (msgEx.Contains("right"))
            {
                carLover = bg;
            }
            D.Log("=============== load car " + msgEx + " finish");
            AttachModel(anchor, bg.BaseObjectInstance.transform);

            CarView view = bg.BaseObjectInstance.transform.GetComponent<CarView>();
            CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);
            if (null != view)
            {
                Utils.LoadCarLight(view);
                Utils.LoadCarRearLamp(view);
            }

            if (callback != null)
            {
                callback();
            }
        }, false, -1, carId);
    }

    /// <summary>
    /// 加载宠物
    /// </summary>
    private void LoadPetModel(Transform anchor, int petId, Action callback, string msgEx = "")
    {
        // An id with no pet config skips loading but still calls the callback, so LoadModels still
        // reaches its count of six.
        if (PetData.GetCfgPet(petId) == null)
        {
            D.Log("=============== petId is illegal = " + petId);
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // The side tag also chooses where the pet performs; an untagged call keeps None.
        PetPerformer.PerformPlace place = PetPerformer.PerformPlace.None;
        if (msgEx.Contains("left"))
        {
            place = PetPerformer.PerformPlace.LoversZoneLeft;
        }
        else if (msgEx.Contains("right"))
        {
            place = PetPerformer.PerformPlace.LoversZoneRight;
        }

        Singleton<ResourcesManager>.Instance.Pet(petId, place, (PetView view, object obj) =>
        {
            // A null view is neither stored nor attached, but the callback still runs.
            if (view != null)
            {
                if (msgEx.Contains("left"))
                {
                    petMaster = view;
                }
                else if (msgEx.Contains("right"))
                {
                    petLover = view;
                }

                D.Log("=============== load pet " + msgEx + " finish");
                AttachModel(anchor, view.transform);
            }
     
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 挂接模型
    /// </summary>
    /// <param name="tranAnchor"></param>
    /// <param name="tranModel"></param>
    private void AttachModel(Transform tranAnchor, Transform tranModel)
    {
        // Reparents the model onto the anchor and resets local position, rotation and scale so it
        // sits exactly at the anchor. It then gives it the anchor's layer through SetLayer and
        // activates it.
        if (null != tranAnchor)
        {
            tranModel.parent = tranAnchor;
        }
        tranModel.localPosition = Vector3.zero;
        tranModel.localScale = Vector3.one;
        tranModel.localEulerAngles = Vector3.zero;
        GameObjectTools.SetLayer(tranModel, tranAnchor.gameObject.layer, true);
        tranModel.gameObject.SetActive(true);
    }
    #endregion

    #region 动作
    /// <summary>
    /// Rebuilds the two animation lists from actionIds. Only acts with scene 1 count: type 1 goes
    /// to standby, type 2 goes to relax, and other types are ignored.
    /// </summary>
    private void AnalsisActs()
    {
        loverActsRelex.Clear();
        loverActsStandBy.Clear();
        for (int i = 0; i < actionIds.Count; i++)
        {
            LoversActInfo info = Singleton<LoversActConfig>.Instance.GetItemById(actionIds[i]);
            if (info.scene == 1)
            {
                if (info.type == 1)
                {
                    loverActsStandBy.Add(info.resource);
                }
                else if (info.type == 2)
                {
                    loverActsRelex.Add(info.resource);
                }
            }
        }
    }

    /// <summary>
    /// 播放动作
    /// </summary>
    private void PlayAnimation(string actionName = null)
    {
        // PlayAnimation needs both characters loaded, because it reads playerRight's instance;
        // LoadModels calls it only after all six loads report.
        SetAnimationPlayer(ref aniPlayerLeft, playerLeft);

        AnalsisActs();

        // The left player drives the pair: it receives the right model as its partner and the
        // standby and relax lists just rebuilt.
        aniPlayerLeft.SetLover(playerRight.BaseObjectInstance);
        aniPlayerLeft.SetCurAnimGroup(AnimationPlayer.AnimationGroup.LoversZone);
        aniPlayerLeft.SetLoversZoneAnimations(loverActsStandBy, loverActsRelex);

        // Without a name, the space's default act is used; an id missing from the config gives an
        // empty name.
        if (string.IsNullOrEmpty(actionName))
        {
            LoversActInfo act = Singleton<LoversActConfig>.Instance.GetItemById(spaceInfo.loverDefaultActId);
            actionName = act == null ? string.Empty : act.resource;
        }

        aniPlayerLeft.PlayAnimationByName(actionName);
    }
    /// <summary>
    /// Assigns only while the reference is still null and the character instance exists. An
    /// existing AnimationPlayer is reused; otherwise one is added.
    /// </summary>
    private void SetAnimationPlayer(ref AnimationPlayer player, CharacterGenerate cg)
    {
        if (player == null && cg != null && cg.BaseObjectInstance != null)
        {
            player = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
            if (player == null)
            {
                player = cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
            }
        }
    }
    #endregion

    #region 信物
    /// <summary>
    /// Friend order: lower StateWeight first, then higher friendDegree, then higher level, then
    /// lower id.
    /// </summary>
    private int SortFriend(FrinendInfo info1, FrinendInfo info2)
    {
        int result = 0;
        if (info1.StateWeight() != info2.StateWeight())
        {
            result = info1.StateWeight() < info2.StateWeight() ? -1 : 1;
        }
        else if (info1.friendDegree != info2.friendDegree)
        {
            result = info1.friendDegree > info2.friendDegree ? -1 : 1;
        }
        else if (info1.level != info2.level)
        {
            result = info1.level > info2.level ? -1 : 1;
        }
        else
        {
            result = info1.id < info2.id ? -1 : 1;
        }
        return result;
    }

    /// <summary>
    /// Ring order: owned first, then rings with overHead set, then higher rarity, then lower id.
    /// </summary>
    private int SortRing(RingInfo info1, RingInfo info2)
    {
        int result = 0;
        if (info1.hasOwn != info2.hasOwn)
        {
            result = info1.hasOwn ? -1 : 1;
        }
        else if (info1.overHead != info2.overHead)
        {
            result = info1.overHead ? -1 : 1;
        }
        else if (info1.rarity != info2.rarity)
        {
            result = info1.rarity > info2.rarity ? -1 : 1;
        }
        else
        {
            result = info1.id < info2.id ? -1 : 1;
        }
        return result;
    }

    /// <summary>
    /// Builds ringList from every ring in the config, each with its backpack count. Owned and
    /// unowned rings are sorted separately and owned ones placed first, so within each half the
    /// later SortRing keys decide the order.
    /// </summary>
    private void UpdateRingList()
    {
        ringList.Clear();

        List<RingInfo> hadOwnList = new List<RingInfo>();
        List<RingInfo> hadNotOwnList = new List<RingInfo>();

        foreach (var item in Singleton<RingItemConfig>.Instance.allItemDic)
        {
            int count = BackPackModel.Instance.GetItemCountById(item.Key);
            if (count > 0)
            {
                RingInfo info1 = new RingInfo(item.Key, count, true, item.Value.overhead, item.Value.rarity);
                hadOwnList.Add(info1);
            }
            else
            {
                RingInfo info2 = new RingInfo(item.Key, count, false, item.Value.overhead, item.Value.rarity);
                hadNotOwnList.Add(info2);
            }
        }
        hadOwnList.Sort(SortRing);
        hadNotOwnList.Sort(SortRing);
        ringList.AddRange(hadOwnList);
        ringList.AddRange(hadNotOwnList);
    }

    private void UpdateRingsCount()
    {
    }
    #endregion

    #region 辅助
    /// <summary>
    /// Opens the get-path tips for the ring and listens for a purchase. Removing before adding
    /// keeps a single listener when the tips are opened repeatedly.
    /// </summary>
    private void ShowGetPath(int id)
    {
        Singleton<ItemGetPathTips>.Instance.ShowView(null, id);
        Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener(EventSpace.EventConstant.GlobalBuySuccess, UpdateRingNum);
        Singleton<EventSpace.EventDispatcher>.Instance.AddEventListener(EventSpace.EventConstant.GlobalBuySuccess, UpdateRingNum);
    }

    /// <summary>
    /// Runs once per purchase listener: it unsubscribes itself first, then rebuilds the ring list
    /// and resets the table count so the new count shows.
    /// </summary>
    private void UpdateRingNum()
    {
        Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener(EventSpace.EventConstant.GlobalBuySuccess, UpdateRingNum);
        UpdateRingList();
        wrapTableRing.ItemCount = ringList.Count;
    }

    /// <summary>
    /// 亲密度更新
    /// </summary>
    private void UpdateLoversDegree()
    {
        // Only the master's label follows this event, and it reads the degree from the global
        // player info rather than from spaceInfo.
        if (spaceInfo.isMaster)
        {
            labelLoverDegree.text = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.loverData.loverDegree + string.Empty;
        }
    }
    private void UpdateLoverActs()
    {
        // Takes the acts from the local player data and rebuilds the animation lists. If the
        // action panel is open, it is closed and reopened so the table count and masks match the
        // new list.
        actionIds = PlayerData.Data.loverData.LoverActs;
        AnalsisActs();
        if (gObjActionView.GetActive())
        {
            OnCloseActionView();

            OnShowActionView();
        }
    }

    /// <summary>
    /// Runs once a second through InvokeRepeating: it shows countTime as mm:ss, then decrements it.
    /// For example, 90 shows 01:30 and 5 shows 00:05. After 00:00 is shown the value becomes -1, so
    /// the repeat is cancelled and the waiting panel hidden.
    /// </summary>
    private void CourtshipCountdown()
    {
        int m = countTime / 60;
        int s = countTime % 60;
        labelCountTime.text = m.ToString().PadLeft(2, '0') + ":" + s.ToString().PadLeft(2, '0');

        countTime--;

        if (countTime < 0)
        {
            CancelInvoke("CourtshipCountdown");
            gObjWaittingView.SetActive(false);
        }
    }

    /// <summary>
    /// Opens loading for up to 8 seconds. On timeout it dismisses loading and runs ac, or shows a
    /// default toast when ac is null. On success the reply handlers dismiss it themselves.
    /// </summary>
    private void ShowLoading(Action ac = null)
    {
        Loading.ShowSimple(8f, false, () =>
        {
            Loading.DismissSimple();
            if (ac != null)
            {
                ac();   
            }
            else
            {
                Toast.MakeText("服务器协议没返回");
            }
        });
    }
    #endregion

    #region 视窗调节
    /// <summary>
    /// Wider screens get a narrower field of view. Aspect at least 16/9 gives 40, at least 1.6
    /// gives 43, at least 1.5 gives 46, at least 4/3 gives 50, and anything narrower gives 55.
    /// </summary>
    private void SetFieldOfViewByAspect()
    {
        const float aspectOf_3_2 = 1.25f;
        const float aspectOf_4_3 = 4f / 3f;
        const float aspectOf_3_1 = 3 / 2f;
        const float aspectOf_16_10 = 1.6f;
        const float aspectOf_16_9 = 16 / 9f;

        float screenWidth = Screen.width;//屏幕宽，UNITY自动获取的。
        float screenHeight = Screen.height;//屏幕高。
        float scale = screenWidth / screenHeight;


        // For example, 2340x1080 (about 2.17) gives 40, 1280x800 (1.6) gives 43, 1400x1000 (1.4)
        // gives 50, and 1200x1000 (1.2) gives 55.
        if (scale >= aspectOf_16_9)
        {
            fieldOfView = 40f;
        }
        else if (scale >= aspectOf_16_10)
        {
            fieldOfView = 43;
        }
        else if (scale >= aspectOf_3_1)
        {
            fieldOfView = 46;
        }
        else if (scale >= aspectOf_4_3)
        {
            fieldOfView = 50;
        }
        else if (scale >= aspectOf_3_2)
        {
            fieldOfView = 55;
        }
        else
        {
            fieldOfView = 55;
        }
        // The camera is found at a fixed child path under this object, so the prefab has to keep
        // that hierarchy for the assignment below to work.
        Camera cameraInstance = (Camera)this.transform.Find("3DModel/AnchorCamera/Camera").GetComponent<Camera>();

        cameraInstance.fieldOfView = fieldOfView;
    }
    #endregion

    #region 外部接触

    /// <summary>
    /// The break-up button inside help is offered only to a master who has a lover.
    /// </summary>
    public void OnShowHelpView()
    {
        gObjBtnBreakUp.SetActive(spaceInfo.isMaster && spaceInfo.hasLover);
        gObjHelpView.SetActive(true);
    }

    /// <summary>
    /// Hides the record button while the record panel is open; OnCloseLoveRecord restores it. When
    /// a request is needed, the panel is opened by OnResponseLoveRecord; otherwise the cached list
    /// is shown at once.
    /// </summary>
    public void OnShowLoveRecord()
    {
        gObjBtnRecord.SetActive(false);
        if (NeedRequestRecord)
        {
            if (IsLocalData)
            {
                // Local-data mode calls the view model's ResponseRecordList with null after one
                // second instead of sending a request.
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
                {
                   
                    Singleton<LoversViewModel>.Instance.ResponseRecordList(null);

                }, 1f);
            }
            else
            {
                ShowLoading();
                LoversSender.RequestLoveRecord();
            }
        }
        else
        {
            gObjRecordView.SetActive(true);
            wrapTableRecord.ItemCount = LoveRecordList.Count;
        }
    }

    /// <summary>
    /// Fills the waiting text with the player name and opens the waiting panel.
    /// </summary>
    private void OnShowWaittingView(string playerName)
    {
        UILabel labelContent = gObjWaittingView.transform.Find("Content/LabelContent").GetComponent<UILabel>();
        string textContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_HadSendCourtship");
        textContent = string.Format(textContent, playerName);
        labelContent.text = textContent;
        gObjWaittingView.SetActive(true);
    }

    public void OnCloseWaittingView()
    {
        gObjWaittingView.SetActive(false);
    }

    public void OnCloseHelpView()
    {
        gObjHelpView.SetActive(false);
    }

    public void OnCloseLoveRecord()
    {
        gObjRecordView.SetActive(false);
        // Restores the record button under the same rule UpdateBasicView uses.
        gObjBtnRecord.SetActive(spaceInfo.isMaster && spaceInfo.hasLover);
    }

    #region 跳转个人信息界面
    /// <summary>
    /// 跳转个人信息界面
    /// </summary>
    public void OnShowPersonInfoLeft()
    {
        // Left slot is loverDatas[0]. The static PlayerID is set before the person-info scene is
        // pushed.
        UIPersonInfoWindow.PlayerID = spaceInfo.loverDatas[0].playerId;
        Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo);
    }
    /// <summary>
    /// 跳转个人信息界面
    /// </summary>
    public void OnShowPersonInfoRight()
    {
        UIPersonInfoWindow.PlayerID = spaceInfo.loverDatas[1].playerId;
        Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo);
    }
    #endregion

    #region 信物
    /// <summary>
    /// The list is rebuilt before ItemCount is set, because the ring rows read ringList by index.
    /// </summary>
    public void OnShowRingView()
    {
        gObjRingRootView.SetActive(true);
        UpdateRingList();
        wrapTableRing.ItemCount = ringList.Count;
    }
    public void OnShowRingInfoView(Transform tran)
    {
        // The clicked row's index is looked up from its transform through the table, then used to
        // pick the ring.
        int index = wrapTableRing.GetIndexOfItem(tran);
        RingInfo info = ringList[index];

        ItemViewCtrl ivc = gObjRingInfoView.transform.Find("ItemTemplatePrefab").GetComponent<ItemViewCtrl>();
        ivc.UpdateAllUI(info.id, info.count);
        gObjRingInfoView.SetActive(true);
    }
    public void OnCloseRingInfoView()
    {
        gObjRingInfoView.SetActive(false);
    }
    public void OnCloseRingView()
    {
        gObjRingRootView.SetActive(false);
    }
    public void OnRingGetPath(Transform tran)
    {
        int index = wrapTableRing.GetIndexOfItem(tran);
        RingInfo info = ringList[index];
        ShowGetPath(info.id);
    }
    /// <summary>
    /// Remembers the chosen ring, then branches on whether the viewer has a lover.
    /// </summary>
    public void OnUseRing(Transform tran)
    {
        int index = wrapTableRing.GetIndexOfItem(tran);
        RingInfo ringInfo = ringList[index];
        currentRingInfo = ringInfo;

        string textCustom = string.Empty;
        ItemRingInfo itemRing = Singleton<RingItemConfig>.Instance.GetItemRingById(ringInfo.id);
        // Rings with isSpecShow prefill the message box with their default message.
        if (itemRing.isSpecShow)
        {
            textCustom = itemRing.defaultCustomMsg;
        }

        // With a lover, the ring is given to that lover; without one, the flow moves to choosing a
        // friend to court, whose list arrives through OnResponseFriendList.
        if (spaceInfo.hasLover)
        {
            string textMain = Singleton<UIText>.Instance.GetTextValue("LoversScenes_GiveRingTextMain");
            string textSub = Singleton<UIText>.Instance.GetTextValue("LoversScenes_GiveRingTextSub");

            Action<string> confrimAction = (strCustom) =>
            {
                ShowLoading();
                if (IsLocalData)
                {
                    Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
                    {

                        Singleton<LoversViewModel>.Instance.ResponseGiveRing(null);
                        Singleton<LoversViewModel>.Instance.ReceiveRingGift(null);

                    }, 2f);
                }
                else
                {
                    // A special ring that allows a custom message falls back to its default
                    // message when the player leaves the text empty.
                    if (itemRing.isSpecShow && itemRing.isCustomMsg && string.IsNullOrEmpty(strCustom))
                    {
                        strCustom = itemRing.defaultCustomMsg;
                    }
                    D.LogWarning("====== RingId = " + itemRing.itemId + "\tMsg = " + strCustom);
                    LoversSender.RequestGiveRing(ringInfo.id, strCustom);
                }
            };

            ShowMsgBox(textMain, string.Empty, textSub, true, false, confrimAction, null, string.Empty, string.Empty, itemRing.isSpecShow, itemRing.isCustomMsg, textCustom);
        }
        else
        {
            if (IsLocalData)
            {
                gObjRingRootView.SetActive(false);
                gObjFriendView.SetActive(true);
                friendList.Clear();

                // Local-data mode shows one default-constructed friend row.
                FrinendInfo info = new FrinendInfo();
                friendList.Add(info);
                wrapTableFriend.ItemCount = 1;
            }
            else
            {
                friendList.Clear();
                // Starting from an empty list, the first page is requested from position 1.
                RequestFriendList(friendList.Count + 1, itemPageCount);
            }
        }
    }

    /// <summary>
    /// Requests count friends starting at index, with state value 1, for the local player. Loading
    /// stays up until OnResponseFriendList dismisses it or the timeout fires.
    /// </summary>
    private void RequestFriendList(int index, int count)
    {
        ShowLoading();
        int playerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        int state = 1;
        LoversSender.RequestFriendList(playerId, state, index, count);
    }
    #endregion

    #region 好友
    public void OnCloseFriendView()
    {
        gObjFriendView.SetActive(false);
    }
    public void OnSendCourship(Transform tran)
    {
        // Only one courtship may be pending; OnResponseCourtship sets this flag.
        if (Singleton<LoversViewModel>.Instance.isWaittingCourtshipAnswer)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("You_are_engaged"));
            return;
        }
        int index = wrapTableFriend.GetIndexOfItem(tran);
        FrinendInfo info = friendList[index];
        friendInfo = info;

        bool isAllow = true;
        // The level gate applies only when an unlock entry for Lovers exists and new features are
        // on. A friend below its PlayerLevel cannot be courted.
        UnlockLimitInfo unlockInfo = TableReader.GetInfo<UnlockLimitInfo>(SystemLimitType.Lovers.ToString());
        if (unlockInfo != null)
        {
            if (GlobalConfig.IsOpenNewFeature)
            {
                if (info.level < unlockInfo.PlayerLevel)
                {
                    isAllow = false;
                }
            }
        }
        if (!isAllow)
        {
          Toast.MakeText(Singleton<UIText>.Instance.GetTextValue(string.Format(Singleton<UIText>.Instance.GetTextValue("Text_Cannot_send_invitation"), unlockInfo.PlayerLevel)));
          
            return;
        }

        string textMain = Singleton<UIText>.Instance.GetTextValue("LoversScenes_CourtshipConfrimMain");

        textMain = string.Format(textMain, info.name);

        string textSub = string.Empty;

        string customMsg = string.Empty;
        // Uses the ring chosen in OnUseRing. Here the box is prefilled with the default message
        // only for special rings that do not take a custom message.
        ItemRingInfo itemRing = Singleton<RingItemConfig>.Instance.GetItemRingById(currentRingInfo.id);
        if (itemRing.isSpecShow && !itemRing.isCustomMsg)
        {
            customMsg = itemRing.defaultCustomMsg;
        }

        Action<string> confrimAction = (msg) =>
        {
            ShowLoading();
            if (IsLocalData)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
                {

                    // Local-data mode sends a success reply with 80 seconds, which
                    // OnResponseCourtship turns into a 90-second countdown, and then calls the
                    // matching receive method.
                    Singleton<LoversViewModel>.Instance.callbackResponseCourtship.Invoke(0, 80, string.Empty, string.Empty);
                    Singleton<LoversViewModel>.Instance.ReceiveCourtShip(null);

                }, 2f);
            }
            else
            {
                if (itemRing.isSpecShow && itemRing.isCustomMsg && string.IsNullOrEmpty(msg))
                {
                    msg = itemRing.defaultCustomMsg;
                }

                D.LogWarning("====== RingName = " + info.name + "\tMsg = " + customMsg);
                // The request carries the friend id, the ring id, the friend's zoneId and the
                // message.
                LoversSender.RequestBeLover(info.id, currentRingInfo.id, info.zoneId, msg);
            }
            gObjFriendView.SetActive(false);
        };

        ShowMsgBox(textMain, string.Empty, textSub, true, false, confrimAction, null, string.Empty, string.Empty, itemRing.isSpecShow, itemRing.isCustomMsg, customMsg);
    }
    #endregion

    #region 情侣动作
    /// <summary>
    /// Opens the action panel and clears the collected masks before ItemCount redraws the rows,
    /// ending any running cooldown. Masks collected after the clear start empty.
    /// </summary>
    public void OnShowActionView()
    {
        gObjActionView.SetActive(true);
        listSpriteAct.Clear();
     

        wrapTableAct.ItemCount = actionIds.Count;
        isCoding = false;

        foreach (var item in listSpriteAct)
        {
            item.fillAmount = 0;
        }
    }
    public void OnCloseActionView()
    {
        gObjActionView.SetActive(false);
    }
    /// <summary>
    /// Ignored with a toast while the cooldown runs. Otherwise it plays the act, sends it as the
    /// new default, moves the selection highlight to the clicked row and starts the cooldown.
    /// </summary>
    public void OnActionItemClick(Transform tran)
    {
        if (!isCoding)
        {
            isCoding = true;
            int index = wrapTableAct.GetIndexOfItem(tran);
            int actId = actionIds[index];

            LoversActInfo info = Singleton<LoversActConfig>.Instance.GetItemById(actId);
            PlayAnimation(info.resource);
            LoversSender.RequestSetDefaultActId(actId);
            if (spriteSelected != null)
            {
                spriteSelected.SetActive(false);
            }
            // The new default is remembered so rows drawn later keep its highlight.
            defualtActId = actId;
            tran.Find("SpriteSelected").gameObject.SetActive(true);
            spriteSelected = tran.Find("SpriteSelected").gameObject;

            SetCoding();
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Please_wait_a_moment"));
        }
    }

    /// <summary>
    /// Fills every collected mask to 1; Update then drains them over coldTime while isCoding is
    /// true.
    /// </summary>
    public void SetCoding()
    {
        foreach (var item in listSpriteAct)
        {
            item.fillAmount = 1;
        }
    }
    #endregion

    #region 主题
    public void OnShowBgView()
    {
        gObjSceneBgView.SetActive(true);
        // The item count comes from the space's theme ids, which the background rows index into.
        wrapTableSceneBg.ItemCount = spaceInfo.loverThemeIds.Count;
    }
    public void OnCloseBgView()
    {
        gObjSceneBgView.SetActive(false);
    }
    /// <summary>
    /// Works only while the background panel is open. selectTheme is null until OnSelectBgItem has
    /// run at least once.
    /// </summary>
    public void OnSelectSceneBg()
    {
        if (gObjSceneBgView.activeSelf)
        {
            ttvcBg.SetTextureByPath(Utils.GetIconPath(selectTheme.resourceName), false);
            OnCloseBgView();
        }
    }
    #endregion

    #region 解除情侣
    public void OnBreakUp()
    {
        gObjHelpView.SetActive(false);
        string textMain = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BreakUpConfrimMain");
        string textSub = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BreakUpConfrimSub");

        string textBtnCancel = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BreakUpBtnCancel");
        string textBtnOK = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BreakUpBtnOK");

        // Confirmed break-up shows loading, then either sends the request or, in local-data mode,
        // fakes the reply flow.
        Action confrimAction = () =>
        {
            ShowLoading();
            if (IsLocalData)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
                {

                    // Local-data mode invokes a success reply and the receive handler after one
                    // second.
                    Singleton<LoversViewModel>.Instance.callbackResponseBreakUp.Invoke(0, string.Empty, string.Empty);
                    Singleton<LoversViewModel>.Instance.ReceiveBreakUp(null);

                }, 1f);
            }
            else
            {
                LoversSender.RequestBreakUp();
            }
        };
        // The break-up action goes in the cancel slot, whose button carries the OK text, while the
        // confirm slot gets no action and the cancel text.
        ShowMsgBox(textMain, string.Empty, textSub, true, false, null, confrimAction, textBtnCancel, textBtnOK, false, false, string.Empty);
    }
    #endregion

    /// <summary>
    /// Attaches analytics events for share start, share success and close, and picks the
    /// Capture-type share config with the fixed Id. It then passes both lover names and starts a
    /// full-screen capture, and finally logs the popup with the local player's loverId.
    /// </summary>
    public void OnCaptureShare()
    {
        capViewCtrl.onShardBeforeDelegate = () =>
        {
            DataAmbush.OnEvent(AmbushEvent.shareFromLoversZone, new Dictionary<string, string>());
        };
        capViewCtrl.onShardSuccessDelegate = () =>
        {
            DataAmbush.OnEvent(AmbushEvent.shareFromLoversZoneSuccess, new Dictionary<string, string>());  
        };

        capViewCtrl.onShareConfigDelegate = () =>
        {
            ShareSdkConfigItem info = TableReader.GetInfos<ShareSdkConfigItem>(delegate(ShareSdkConfigItem shareSdkInfo)
            {
                return shareSdkInfo.type == ShareType.Capture && shareSdkInfo.Id == 47;
            }).First();

            return info;
        };

        capViewCtrl.onCloseCapture = () =>
        {
            DataAmbush.OnEvent(AmbushEvent.clossLoversZone, new Dictionary<string, string>());     
        };

        capViewCtrl.SetPlayerName(spaceInfo.loverDatas[0].name, spaceInfo.loverDatas[1].name);
        capViewCtrl.FullScreenCapture();


        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("loverId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.loverData.loverId.ToString());
        DataAmbush.OnEvent(AmbushEvent.popCaptureLoversZone, map);
    }
    public void OnCloseCaptureView()
    {
        capViewCtrl.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// 消息提示框
    /// </summary>
    /// <param name="textMain">默认消息</param>
    /// <param name="title">标题</param>
    /// <param name="textSub">子标题</param>
    /// <param name="isShowBtnCancel">是否显示取消按钮</param>
    /// <param name="isShowEffect">是否显示玫瑰特效</param>
    private void ShowMsgBox(string textMain, string title, string textSub = "", bool isShowBtnCancel = false, bool isShowEffect = false, Action<string> _acConfrim = null
        , Action _acCancel = null, string textBtnConfrim = "", string textBtnCancel = "", bool isRingShow = false, bool isCustom = false, string strCustom = "")
    {
        // The prefab is loaded asynchronously on first use under tranAnchorMsgBox, and its
        // controller is kept so later calls reuse it. That first show happens inside the load
        // callback, which also dismisses the loading indicator started here.
        if (msgBoxViewCtrl == null)
        {

            string path = "ResUIPrefabs/Lovers/MsgBoxCommon";
          
            Action<Transform> loadCompleteHandler = (tran) =>
            {
                msgBoxViewCtrl = tran.GetComponent<LoversMsgBoxViewCtrl>();
                msgBoxViewCtrl.Show(textMain, title, textSub, isShowBtnCancel, isShowEffect, _acConfrim, _acCancel, textBtnConfrim, textBtnCancel, isRingShow, isCustom, strCustom);
                Loading.DismissSimple();
            };

            ShowLoading(() =>
            {
                Toast.MakeText("load prefab fail");
            });
            UtilsEx.LoadPrefabAsyn(path, tranAnchorMsgBox, loadCompleteHandler);
        }
        else
        {
            msgBoxViewCtrl.Show(textMain, title, textSub, isShowBtnCancel, isShowEffect, _acConfrim, _acCancel, textBtnConfrim, textBtnCancel, isRingShow, isCustom, strCustom);
        }
    }

    #region 协议回调

    /// <summary>
    /// Server mode adopts the view model's space info, default act and act ids; local-data mode
    /// keeps the sample data. Both then rebuild the models and the view.
    /// </summary>
    private void OnResponseSpaceInfo()
    {
        Loading.DismissSimple();

        if (IsLocalData)
        {
        }
        else
        {
            spaceInfo = Singleton<LoversViewModel>.Instance.info;
            defualtActId = Singleton<LoversViewModel>.Instance.info.loverDefaultActId;
            actionIds = Singleton<LoversViewModel>.Instance.info.loverActIds;
        }

        UpdateModels();
    }

    private void OnResponseCourtship(int rtCode, int countTime, string loverName, string msg)
    {
        Loading.DismissSimple();
        gObjFriendView.SetActive(false);

        if (rtCode == 0)
        {
            Singleton<LoversViewModel>.Instance.isWaittingCourtshipAnswer = true;
            // Adds 10 seconds to the server's time, so 80 becomes 90 and the first tick shows
            // 01:30. The label stays blank until that tick.
            this.countTime = countTime + 10;
            labelCountTime.text = string.Empty;
            InvokeRepeating("CourtshipCountdown", 0f, 1f);
            

            UILabel labelContent = gObjWaittingView.transform.Find("Content/LabelContent").GetComponent<UILabel>();
            string textContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_HadSendCourtship");
            textContent = string.Format(textContent, loverName);
            labelContent.text = textContent;
            gObjWaittingView.SetActive(true);
        }
        else
        {
            // A failed request shows the fail title followed by the server message.
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("LoversScenes_TitleFail")+msg);
        }
    }

    /// <summary>
    /// Closes help and shows the result in a message box with an OK button, formatting the success
    /// text with the name.
    /// </summary>
    private void OnResponseBreakUp(int rtCode, string name, string msg)
    {
        Loading.DismissSimple();
        gObjHelpView.SetActive(false);
        string textContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BreakUpActiveSuccess");
        textContent = string.Format(textContent, name);

        string btnTitle = Singleton<UIText>.Instance.GetTextValue("LoversScenes_BtnOK");
        // Code 1 replaces the success text with the server's message.
        if (rtCode == 1)
        {
            textContent = msg;  
        }
        ShowMsgBox(textContent, string.Empty, string.Empty, false, false, null, null, btnTitle, null);

        // Only local-data mode clears hasLover here and rebuilds the scene without models.
        if (IsLocalData && rtCode == 0)
        {
            spaceInfo.hasLover = false;
            UpdateModels();
        }
    }

    /// <summary>
    /// Reopens the ring view; a non-zero code only toasts. On success it shows a message box with
    /// the effect and reads the ring's new backpack count.
    /// </summary>
    private void OnResponseGiveRing(int rtCode, string loverName, string ringName)
    {
        Loading.DismissSimple();
        gObjRingRootView.SetActive(true);
        if (rtCode != 0)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("LoversScenes_TitleFail"));
            return;
        }
        string textContent = Singleton<UIText>.Instance.GetTextValue("LoversScenes_SendRingSuccess");
        textContent = string.Format(textContent, loverName, ringName);
        
        ShowMsgBox(textContent, string.Empty, string.Empty, false, true);

        currentRingInfo.count = BackPackModel.Instance.GetItemCountById(currentRingInfo.id);
        // At zero, the ring moves from the owned group to the unowned one, so the list is rebuilt
        // and re-sorted; otherwise the table is refreshed in place with WrapValue.
        if (currentRingInfo.count == 0)
        {
            UpdateRingList();
            wrapTableRing.ItemCount = ringList.Count;
        }
        else
        {
            wrapTableRing.WrapValue();
        }
    }

    private void OnResponseRingList()
    {
    }

    /// <summary>
    /// Swaps the ring view for the friend view. Each page is sorted with SortFriend on its own
    /// before it is appended, so the order holds within a page. The first page rebuilds the table
    /// and shows the empty tip when no friends came back; later pages are added with AddItems. The
    /// tip label text follows IsOpenCrossServer.
    /// </summary>
    private void OnResponseFriendList(int count, int num, int max, List<FrinendInfo> info)
    {
        Loading.DismissSimple();
        gObjRingRootView.SetActive(false);
        gObjFriendView.SetActive(true);
        info.Sort(SortFriend);
        if (friendList.Count == 0)
        {
            friendList.AddRange(info);
            wrapTableFriend.UpdateWrapTable(info.Count, 0);
            gObjLabelTips.SetActive(info.Count == 0);
            gObjLabelCrossServerTips.GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue(Singleton<LoversViewModel>.Instance.IsOpenCrossServer ? Singleton<UIText>.Instance.GetTextValue("Text_NotSame_service_online") : Singleton<UIText>.Instance.GetTextValue("Text_Same_service_online"));
        }
        else
        {
            friendList.AddRange(info);

            gObjLabelCrossServerTips.GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue(Singleton<LoversViewModel>.Instance.IsOpenCrossServer ? Singleton<UIText>.Instance.GetTextValue("Text_NotSame_service_online") : Singleton<UIText>.Instance.GetTextValue("Text_Same_service_online"));
            wrapTableFriend.AddItems(info.Count, true);
        }
    }

    /// <summary>
    /// The record panel opens whatever the code; only code 0 replaces LoveRecordList and resets the
    /// table.
    /// </summary>
    private void OnResponseLoveRecord(int rtCode, List<RecordInfo> infoList)
    {
        Loading.DismissSimple();
        gObjRecordView.SetActive(true);

        if (rtCode == 0)
        {
            LoveRecordList = infoList;
            wrapTableRecord.ItemCount = LoveRecordList.Count;
        }
        else 
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Request_data_failed"));
        }
    }

    /// <summary>
    /// A refusal ends the wait: the countdown stops and the waiting panel closes.
    /// </summary>
    private void OnReceiveLoverRefuses(string name)
    {
        CancelInvoke("CourtshipCountdown");
        gObjWaittingView.SetActive(false);
    }

    /// <summary>
    /// Acceptance also closes the friend picker. In local-data mode it sets hasLover and rebuilds
    /// the scene with both partners.
    /// </summary>
    private void OnReceiveOwnLover(string name)
    {
        gObjFriendView.SetActive(false);
        CancelInvoke("CourtshipCountdown");
        gObjWaittingView.SetActive(false);

        if (IsLocalData)
        {
            spaceInfo.hasLover = true;
            UpdateModels();
        }
    }

    /// <summary>
    /// When the partner breaks up, all sub-panels close, along with the message box if it has been
    /// loaded.
    /// </summary>
    private void OnReceiveBreakUp()
    {
        gObjHelpView.SetActive(false);
        gObjRingInfoView.SetActive(false);
        gObjRingRootView.SetActive(false);
        gObjFriendView.SetActive(false);
        gObjRecordView.SetActive(false);
        gObjActionView.SetActive(false);
        if (msgBoxViewCtrl != null)
        {
            msgBoxViewCtrl.gameObject.SetActive(false);
        }
    }
    #endregion
}
