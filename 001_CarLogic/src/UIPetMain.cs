/*
 * Drives the pet home screen for the local player, and is the base that UIPetOtherMain reuses to
 * view another player's pets. Init looks up the widgets and wires their handlers. SetVisable(true)
 * then builds the 3D show place, fetches the pet list and lays out the seats, in that order
 * because UpdateUI needs the show place. Opening the backpack fills the wrap table from the owned
 * or unowned list chosen by the tabs, and OnItemChange binds each row's clicks to its pet.
 * Selection changes go through PetData requests, and the seats are refreshed when those requests
 * return.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 宠物界面基类
/// </summary>
public class UIPetMain : BaseView
{
    #region UI成员
    /// <summary>
    /// 顶部预设
    /// </summary>
    protected GameObject rightAnchor;
    /// <summary>
    /// 详细信息
    /// </summary>
    protected UIButton buttonHelpDetail;
    /// <summary>
    /// 我的宠物
    /// </summary>
    protected UIButton buttonMyPet;
    /// <summary>
    /// 截屏比赛
    /// </summary>
    protected UIButton buttonCapture;
    /// <summary>
    /// 重置房间布局
    /// </summary>
    protected UIButton buttonResetShowPlace;
    /// <summary>
    /// 我的背包
    /// </summary>
    protected UIButton buttonMyBack;
    /// <summary>
    /// 领取截图奖励
    /// </summary>
    protected UIButton buttonGotCapture;

    /// <summary>
    /// Scrolling pet list; OnItemChange fills its rows from whichever list is held in pets.
    /// </summary>
    protected UIWrapTable wrapTable;
    /// <summary>
    /// 已拥有的宠物
    /// </summary>
    protected UIToggle toggleOwened;
    /// <summary>
    /// 去领取的宠物
    /// </summary>
    protected UIToggle toggleUnowned;
    /// <summary>
    /// Closes the right-hand backpack panel.
    /// </summary>
    protected UIButton buttnCloseBackPackage;
    /// <summary>
    /// 测试领宠物用
    /// </summary>
    protected UIInput inputGotCapture;
    #endregion

    /// <summary>
    /// Release destroys the info and help windows kept here; the show place is set by BuildModel
    /// and must exist before UpdateSeats runs.
    /// </summary>
    protected UIPetInfoWindow wndInfo;
    protected UIPetHelpDetailWindow wndHelpDetail;
    protected UIPetShowPlace petShowPlace;

    private UIPetPortableWindow protableWnd;

    /// <summary>
    /// Data source and owner of the shown pets; the base SetVisable takes both from global data,
    /// while UIPetOtherMain takes them from the other-pet scene.
    /// </summary>
    protected PetData ThePetData;
    protected PlayerData ThePlayerData;
    /// <summary>
    /// List currently backing the wrap table, either OwnedPetList or UnOwnedPets; row indexes refer
    /// into it.
    /// </summary>
    protected List<PetNetVo> pets;

    /// <summary>
    /// 当前使用的宠物
    /// </summary>
    public PetNetVo SelectedPet;
    /// <summary>
    /// Pet guide tip and the owned pet it points at; focusPetId stays -1 until an owned pet that
    /// can phase up is found, and it is not cleared afterwards.
    /// </summary>
    private Tip tipPet;
    private int focusPetId = -1;

    public UIPetMain()
    {

    }

    /// <summary>
    /// Must run before SetVisable: it resolves every widget by its fixed path under RootTween and
    /// leaves the backpack panel, both tabs and the test capture button hidden until used.
    /// </summary>
    public override void Init()
    {
        rightAnchor = transform.Find("RootTween/_RightAnchor").gameObject;
        buttonHelpDetail = transform.Find("RootTween/LeftBottomAnchor/_ButtonHelpDetail").gameObject.GetComponent<UIButton>();
        buttonCapture = transform.Find("RootTween/LeftBottomAnchor/_ButtonCapture").gameObject.GetComponent<UIButton>();
        buttonResetShowPlace = transform.Find("RootTween/LeftBottomAnchor/_ButtonResetShowPlace").gameObject.GetComponent<UIButton>();
        buttonMyBack = transform.Find("RootTween/RightBottomAnchor/_ButtonMyBack").gameObject.GetComponent<UIButton>();
        buttonMyPet = transform.Find("RootTween/LeftBottomAnchor/_ButtonMyPet").gameObject.GetComponent<UIButton>();
        buttonGotCapture = transform.Find("RootTween/LeftBottomAnchor/_ButtonGotCapture").gameObject.GetComponent<UIButton>();
        wrapTable = transform.Find("RootTween/_RightAnchor/_WrapTable").gameObject.GetComponent<UIWrapTable>();
        toggleOwened = transform.Find("RootTween/_RightAnchor/ToggleList/_ToggleOwened").gameObject.GetComponent<UIToggle>();
        toggleUnowned = transform.Find("RootTween/_RightAnchor/ToggleList/_ToggleUnowned").gameObject.GetComponent<UIToggle>();
        buttnCloseBackPackage = transform.Find("RootTween/_RightAnchor/_ButtnCloseBackPackage").gameObject.GetComponent<UIButton>();
        inputGotCapture = transform.Find("RootTween/LeftBottomAnchor/_ButtonGotCapture/_InputGotCapture").gameObject.GetComponent<UIInput>();

        NGUIEvent.AddClick(buttonHelpDetail, OnButtonHelpDetailClick);
        NGUIEvent.AddClick(buttonMyBack, OnButtonMyBackClick);
        NGUIEvent.AddClick(buttonCapture, OnButtonCaptureClick);
        NGUIEvent.AddClick(buttonResetShowPlace, OnButtonResetShowPlaceClick);
        NGUIEvent.AddToggle(toggleOwened, OnToggleOwenedClick);
        NGUIEvent.AddToggle(toggleUnowned, OnToggleUnownedClick);
        NGUIEvent.AddClick(buttnCloseBackPackage, OnButtnCloseBackPackageClick);
        NGUIEvent.AddClick(buttonMyPet, OnButtnMyPetClick);
        NGUIEvent.AddClick(buttonGotCapture, OnGotCaptureClick);

        // Both tabs start off, so no list is built until the backpack is opened.
        rightAnchor.SetActive(false);
        toggleOwened.gameObject.SetActive(false);
        toggleUnowned.gameObject.SetActive(false);
        toggleOwened.Set(false);
        toggleUnowned.Set(false);
        buttonMyPet.gameObject.SetActive(false);
        buttonHelpDetail.gameObject.SetActive(true);
        buttonCapture.gameObject.SetActive(true);
        buttonResetShowPlace.gameObject.SetActive(false);
        buttonGotCapture.gameObject.SetActive(false);
        // Row binding stays on this class's OnItemChange, so subclasses that override the click
        // handlers still reuse it.
        wrapTable.OnItemChange = OnItemChange;
        tipPet = Singleton<TipManager>.Instance.GetTip(FocusId.PetFocus);
    }

    /// <summary>
    /// Destroys the info and help windows, then releases the pet UI held by PetData; ThePetData
    /// must already be set by SetVisable.
    /// </summary>
    public override void Release()
    {
        base.Release();
        if (wndInfo != null)
            Destroy(wndInfo.gameObject);
        wndInfo = null;

        if (wndHelpDetail != null)
            Destroy(wndHelpDetail.gameObject);
        wndHelpDetail = null;

        ThePetData.DestroyUI();
    }

    /// <summary>
    /// On refresh of a visible screen, reloads the model and pets, then rebuilds the tab that is
    /// on; each toggle handler does nothing while its toggle is off, so calling both rebuilds only
    /// the active list.
    /// </summary>
    protected override void OnReflash()
    {
        base.OnReflash();
        if (GetVisable())
        {
            SetVisable(true);
            OnToggleOwenedClick();
            OnToggleUnownedClick();
            D.LogError("重刷宠物主界面");
        }
    }

    /// <summary>
    /// Asks PetData for the show place, keeps it, activates it and places the player's character
    /// before invoking callback, so code in callback may use petShowPlace.
    /// </summary>
    protected void BuildModel(Action callback)
    {
        ThePetData.petModel((petShowPlace) =>
        {
            this.petShowPlace = petShowPlace;
            this.petShowPlace.gameObject.SetActive(true);
            this.petShowPlace.SetCharactor(ThePlayerData);
            callback();
        });
    }

    /// <summary>
    /// The data references and MainView are refreshed even when hiding, because they are set before
    /// the early return.
    /// </summary>
    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        ScenePet scene = Singleton<SceneManager>.Instance.GetScene<ScenePet>(SceneId.Pet);
        ThePetData = Singleton<CarRaceGlobal.GlobalData>.Instance.ThePetData;
        ThePetData.MainView = this;
        ThePlayerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
        if (!val)
            return;

        // Order matters: the model is built first, pets are fetched inside its callback, and
        // UpdateUI runs only after both.
        BuildModel(() =>
        {
            ThePetData.ReqPets(() =>
            {
                // A petId of 0 or less means no pet is in use, so SelectedPet keeps its previous
                // value.
                int mainId = ThePlayerData.petId;
                if (mainId > 0)
                    SelectedPet = ThePetData.GetPet(mainId);
                UpdateUI();
                tipPet = Singleton<TipManager>.Instance.GetTip(FocusId.PetFocus);
                tipPet.Click(1);
                // Here both ids come from the global player and match; the same check in
                // OnItemChange is what keeps the guide off another player's pets.
                int viewPlayerId = ThePlayerData.PlayerId;
                int attachPlayerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
                // While the pet guide is unfinished, step 2 is anchored on the backpack button and
                // displayed.
                if (!tipPet.IsAllStepDone() && TipManager.CanPetFocus() && viewPlayerId == attachPlayerId)
                {
                    tipPet.Register(buttonMyBack.gameObject, 2);
                    tipPet.CurStep = 2;
                    tipPet.Display(2);
                }

            });
        });
    }

    /// <summary>
    /// Reads the sub-view id from the parent game scene; BackPack is the only recognised value and
    /// does nothing, while any other value shows a debug message.
    /// </summary>
    private void SwithScene()
    {
        SceneGame cur = Singleton<SceneManager>.Instance.CurrentScene.ParentScene as SceneGame;
        ScenePetSub subView = (ScenePetSub)cur.subId;
        switch (subView)
        {
            case ScenePetSub.BackPack:
                {

                }
                break;
            default:
                MsgBox.ShowDebug("未定义的宠物子场景跳转 subId = " + subView);
                break;
        }
    }

    /// <summary>
    /// Loads the help window asynchronously and shows it once ready, keeping it in wndHelpDetail
    /// for Release.
    /// </summary>
    protected void OnButtonHelpDetailClick()
    {
        ThePetData.GetView<UIPetHelpDetailWindow>((wnd) =>
            {
                wndHelpDetail = wnd;
                wndHelpDetail.SetVisable(true);
            });
    }

    /// <summary>
    /// Opens the backpack on the owned tab; the unowned tab is cleared before the owned one is set,
    /// so only one tab is on.
    /// </summary>
    protected virtual void OnButtonMyBackClick()
    {
        rightAnchor.SetActive(true);
        buttonMyBack.gameObject.SetActive(false);
        toggleOwened.gameObject.SetActive(true);
        toggleUnowned.gameObject.SetActive(true);
        toggleUnowned.Set(false);
        toggleOwened.Set(true);
    }

    /// <summary>
    /// Builds a full-screen capture with the player's name and avatar on the show place's
    /// background camera, so BuildModel must have run first. Pop-ups stay locked until the top-left
    /// area is tapped, which destroys the capture and unlocks them.
    /// </summary>
    protected virtual void OnButtonCaptureClick()
    {

        ThePetData.CaptureView((capture) =>
        {
            capture.camBg = petShowPlace.BackgroundCamera;
            Transform trans = capture.transform;
            UIMLabel labelName = trans.Find("Sprite/_LabelPlayerName").GetComponent<UIMLabel>();
            UIWidget _LeftTopAnchor = trans.Find("_LeftTopAnchor").GetComponent<UIWidget>();
            UITexture headTexture = trans.Find("_TextureHead").GetComponent<UITexture>();
            UIMLabel headPlayerName = trans.Find("_TextureHead/LabelPlayerName").GetComponent<UIMLabel>();
            labelName.text = ThePlayerData.PlayerName;
            headPlayerName.text = ThePlayerData.PlayerName;
            capture.onShareConfigDelegate = delegate()
                {
                    // Share settings come from the first table row of capture type with carId 100;
                    // First throws if no such row exists.
                    ShareSdkConfigItem config = TableReader.GetInfos<ShareSdkConfigItem>(info => info.type == ShareType.Capture && info.carId == 100).First();
                    return config;
                };
            capture.FullScreenCapture();
            AvatarUtil.GetAvatarTexture(ThePlayerData, headTexture);
            LockPop();
            // cb is declared before it is assigned so the lambda can clear its own reference after
            // destroying the capture.
            System.Action cb = null;
            cb = () =>
            {
                if (capture != null)
                    Destroy(capture.gameObject);
                capture = null;
                cb = null;
                UnLockPop();
            };
            NGUIEvent.AddClick(_LeftTopAnchor, cb);
        });
    }

    protected virtual void OnButtonResetShowPlaceClick()
    {
        
    }

    /// <summary>
    /// Hides the panel, shows the backpack button again and clears both tabs, so reopening starts
    /// again from the owned tab.
    /// </summary>
    protected virtual void OnButtnCloseBackPackageClick()
    {
        rightAnchor.SetActive(false);
        buttonMyBack.gameObject.SetActive(true);
        toggleUnowned.Set(false);
        toggleOwened.Set(false);
    }

    /// <summary>
    /// Pushes the pet scene with sub id 0 to return to one's own pets; the button is shown only in
    /// UIPetOtherMain.
    /// </summary>
    protected void OnButtnMyPetClick()
    {
        Singleton<SceneManager>.Instance.AutoPush(SceneId.Pet, 0, false);
    }

    /// <summary>
    /// Test entry: the input holds '|'-separated entries, each 'shareId-petId' or just 'petId';
    /// '3-1001|1002' becomes (3, 1001) and (-1, 1002). A part that fails to parse shows a toast and
    /// is left at 0 by TryParse. Entries whose petId has no config are dropped, so the two arrays
    /// stay paired by index for ShowGotsWindow.
    /// </summary>
    protected void OnGotCaptureClick()
    {
        string inputValue = inputGotCapture.value;

        string[] split = inputValue.Split('|');
        var shareIds = new List<int>();
        var petIds = new List<int>();
        for (int i = 0, n = split.Length; i < n; i++)
        {
            D.LogError(split[i]);
            string[] ss = split[i].Split('-');
            // A single value is a pet id with no share id, so -1 is put in front of it.
            if (ss.Length == 1)
            {
                ss = new[] { "-1", ss[0] };
            }
            int shareId = -1;
            int petId = -1;
            if (ss.Length >= 1 && !Int32.TryParse(ss[0], out shareId))
            {
                Toast.MakeText("没法解释 ID = " + ss[0], 2, ToastMark.correct);
            }
            if (ss.Length >= 2 && !Int32.TryParse(ss[1], out petId))
            {
                Toast.MakeText("没法解释 ID = " + ss[1], 2, ToastMark.correct);
            }
            var petCfg = PetData.GetCfgPet(petId);
            if (petCfg == null)
            {
                Toast.MakeText("不存在PetId = " + petId + "的宠物", 2, ToastMark.correct);
            }
            else
            {
                shareIds.Add(shareId);
                petIds.Add(petId);
            }
        }
        PetData.ShowGotsWindow(shareIds.ToArray(), petIds.ToArray());
    }

    /// <summary>
    /// Marks the first owned pet that can phase up as the guide's focus, then shows all owned pets
    /// from the top.
    /// </summary>
    protected void OnToggleOwenedClick()
    {
        if (toggleOwened.value)
        {
            var list = ThePetData.OwnedPetList;
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                var vo = list[i];
                if (vo.IsTimeToPhaseUp)
                {
                    focusPetId = vo.petId;
                    break;
                }
            }
            wrapTable.startIndex = 0;
            pets = ThePetData.OwnedPetList;
            wrapTable.ItemCount = pets.Count;
        }
    }

    /// <summary>
    /// Shows the pets not yet owned, from the top of the list.
    /// </summary>
    protected void OnToggleUnownedClick()
    {
        if (toggleUnowned.value)
        {
            wrapTable.startIndex = 0;
            pets = ThePetData.UnOwnedPets;
            wrapTable.ItemCount = pets.Count;
        }
    }

    /// <summary>
    /// Fills one row for pets[index]. Handlers and parameters are reassigned on every call, so a
    /// row always carries the pet it currently shows.
    /// </summary>
    protected void OnItemChange(int index, Transform target)
    {
        GameObject buttonBottomObj = null;
        GameObject buttonGetWayObj = null;
        GameObject spriteBgObj = null;
        GameObject spriteCheckObj = null;
        UIIcon textureObj = null;
        UILabel labelNameObj = null;
        GameObject notGotObj = null;

        buttonBottomObj = target.Find("_ButtonBottom").gameObject;
        buttonGetWayObj = target.Find("_ButtonGetWay").gameObject;
        spriteBgObj = target.Find("_SpriteBg").gameObject;
        spriteCheckObj = target.Find("_SpriteCheck").gameObject;
        textureObj = target.Find("_Texture").gameObject.GetComponent<UIIcon>();
        labelNameObj = target.Find("_LabelName").gameObject.GetComponent<UILabel>();
        notGotObj = target.Find("SpriteNotGot").gameObject;

        PetNetVo petVo = pets[index];
        // The check mark appears only on the owned tab, on the row of the pet in use.
        spriteCheckObj.gameObject.SetActive(SelectedPet != null && toggleOwened.value && SelectedPet.petId == petVo.petId);
        textureObj.TempateId = petVo.petId;
        string labelNameText = string.Empty;
        labelNameText += petVo.petName;
        labelNameObj.text = labelNameText;

        buttonBottomObj.SetActive(petVo.owened);
        buttonGetWayObj.SetActive(!petVo.owened);
        notGotObj.SetActive(!petVo.owened);

        UIEventListener eventListener = null;

        // On owned rows, tapping the row selects the pet and the bottom button opens its info. On
        // unowned rows, tapping shows the portable preview and the get-way button shows where to
        // obtain the pet.
        if (petVo.owened)
        {
            eventListener = UIEventListener.Get(target.gameObject);
            eventListener.parameter = petVo;
            eventListener.onClick = OnPetItemClick;
            eventListener = UIEventListener.Get(buttonBottomObj);
            eventListener.parameter = petVo;
            eventListener.onClick = OnInfoButtonClick;
        }
        else
        {
            eventListener = UIEventListener.Get(target.gameObject);
            eventListener.parameter = petVo;
            eventListener.onClick = OnUnGotInfoButtonClick;
            eventListener = UIEventListener.Get(buttonGetWayObj);
            eventListener.parameter = petVo;
            eventListener.onClick = OnPetGetWayButtonClick;
        }
        int viewPlayerId = ThePlayerData.PlayerId;
        int attachPlayerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        // Guide step 3 is anchored on this row only for the focus pet found in
        // OnToggleOwenedClick, when it is owned, can phase up and belongs to the viewing player;
        // userData carries its id.
        if (!tipPet.IsAllStepDone() && petVo.IsTimeToPhaseUp && petVo.petId == focusPetId && petVo.owened && viewPlayerId == attachPlayerId)
        {
            tipPet.Click(2);
            tipPet.Register(target.gameObject, 3);
            tipPet.Display(3);
            tipPet.userData = petVo.petId;
        }
    }

    /// <summary>
    /// Opens the preview window for an unowned pet and keeps the returned window in protableWnd.
    /// </summary>
    protected virtual void OnUnGotInfoButtonClick(GameObject target)
    {
        UIEventListener eventListener = UIEventListener.Get(target);
        PetNetVo petVo = eventListener.parameter as PetNetVo;
        int petId = petVo.petId;
        ThePetData.ShowPortablePetWindow(petId, (wnd) =>
        {
            protableWnd = wnd;
        });
    }

    /// <summary>
    /// Loads the info window, parents it under the UI root camera at unit scale and at the origin,
    /// then passes in the pet and data before showing it.
    /// </summary>
    protected virtual void OnInfoButtonClick(GameObject target)
    {
        ThePetData.GetPanel<UIPetInfoWindow>((wnd) =>
        {
            UIEventListener eventListener = UIEventListener.Get(target);
            PetNetVo petVo = eventListener.parameter as PetNetVo;
            wnd.transform.parent = Utils.GetUICamera("UIRoot").transform;
            wnd.transform.localScale = Vector3.one;
            wnd.transform.localPosition = Vector3.zero;
            wndInfo = wnd;
            wndInfo.SelectedPet = petVo;
            wndInfo.ThePetData = ThePetData;
            wndInfo.ThePlayerData = ThePlayerData;
            wndInfo.SetVisable(true);
        });
    }
    /// <summary>
    /// Tapping a different pet makes it current and sends ReqChoicPet with the old and new pet.
    /// Tapping the current pet sends ReqUnChoicPet and clears the selection. SelectedPet changes at
    /// once, and the seats refresh when the request returns.
    /// </summary>
    protected virtual void OnPetItemClick(GameObject target)
    {
        UIEventListener eventListener = UIEventListener.Get(target);
        PetNetVo petVo = eventListener.parameter as PetNetVo;
        if (SelectedPet == null || SelectedPet.petId != petVo.petId)
        {
            var oldVo = SelectedPet;
            SelectedPet = petVo;
            if (petVo.owened)
            {
                ThePetData.ReqChoicPet(oldVo, SelectedPet, () =>
                {
                    UpdateUI();
                });
            }
        }
        else
        {
            // ReqUnChoicPet receives SelectedPet before it is set to null below, so the request
            // names the pet being released.
            if (petVo.owened)
            {
                ThePetData.ReqUnChoicPet(SelectedPet, () =>
                {
                    UpdateUI();
                });
            }
            SelectedPet = null;
        }
        // Redraws the visible rows so the check mark follows the new selection.
        wrapTable.WrapValue();
    }

    /// <summary>
    /// Opens the source tips for the unowned pet's id.
    /// </summary>
    private void OnPetGetWayButtonClick(GameObject target)
    {
        UIEventListener eventListener = UIEventListener.Get(target);
        PetNetVo petVo = eventListener.parameter as PetNetVo;
        Singleton<ItemGetPathTips>.Instance.ShowView(null, petVo.petId);
    }


    /// <summary>
    /// Overridable refresh; here it only rearranges the seats.
    /// </summary>
    protected virtual void UpdateUI()
    {
        UpdateSeats();
    }

    /// <summary>
    /// Needs petShowPlace, which exists only after BuildModel's callback has run.
    /// </summary>
    public void UpdateSeats()
    {
        petShowPlace.UpdateSeats(ThePetData, ThePlayerData);
    }
}
