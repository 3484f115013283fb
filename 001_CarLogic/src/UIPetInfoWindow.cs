/*
 * Shows one pet (SelectedPet) in a window with five toggle-driven tabs: base, skill, feed, phase
 * and preview. Each toggle handler asks ThePetData for its panel through a callback, moves it
 * under the right anchor, gives it the pet data, and then SetTheVisable shows only that panel and
 * decides which pet models are loaded into which anchors of petInfoModel. Pet views are pooled by
 * id in dictPets through GetCachePet, and the cameras' renders are shown by assigning their
 * textures to UITextures. SetTheVisable, the texture setters and the test button use petInfoModel
 * without a null check, so SetVisable(true)'s callback must have assigned it first. A bag update
 * that adds a pet piece refreshes the whole window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIPetInfoWindow : BaseView {
    /// <summary>
    /// Each panel stays null until its tab is first opened; SetTheVisable skips null panels.
    /// </summary>
    protected UIPetBasePanel panelBase;
    protected UIPetSkillPanel panelSkill;
    protected UIPetFeedPanel panelFeed;
    protected UIPetPhasePreviewPanel panelPreview;
    protected UIPetPhasePanel panelPhase;

    protected UISprite spriteBackgroud;
    protected UITexture texturePet;

    /// <summary>
    /// Every tab panel is moved under this object by SetPanel.
    /// </summary>
    protected GameObject rightAnchor;
    protected GameObject rootPet;

    protected UIMToggle toggle0Base;
    protected UIMToggle toggle1Skill;
    protected UIMToggle toggle2Feed;
    public UIMToggle toggle3Phase;
    protected UIMToggle toggle4Preview;
    protected UILabel labelPhase;
    protected UILabel labelName;

    protected UIButton buttonClose;
    protected UIButton buttonPetTest;
    protected UIInput inputPetTest;

    /// <summary>
    /// Both effects are created on first play and reused; UpdateUI hides them whenever they exist.
    /// </summary>
    protected GameObject baoJiEffect;
    protected GameObject shengjiEffect;

    /// <summary>
    /// This class never assigns these three fields; it only clears ThePetData in Release.
    /// SetVisable, UpdateUI, SetTheVisable and the tab handlers read them without null checks, so
    /// they must be set before the window is shown.
    /// </summary>
    public PetNetVo SelectedPet;
    public PetData ThePetData;
    public PlayerData ThePlayerData;

    private UIPetInfoModel petInfoModel;

    // 服务器宠物的id和客户端的宠物预览对象的id是直接对应的.就是池子
    protected Dictionary<int, PetView> dictPets;

    /// <summary>
    /// Stays null until the first SetVisable(true) callback; the phase tab's callback reads
    /// tipPet.userData without a check.
    /// </summary>
    private Tip tipPet;

    public UIPetInfoWindow()
    {
        dictPets = new Dictionary<int, PetView>();
    }

    public GameObject RootPet { get { return this.rootPet; } }

    public override void Init () {
        // Each path must match the prefab hierarchy; if Find returns null, reading .gameObject
        // throws a NullReferenceException.
        rootPet = transform.Find("RootTween/Content/RightAnchor/_RootPet").gameObject;
        spriteBackgroud = transform.Find("RootTween/Content/RightAnchor/_SpriteBackgroud").gameObject.GetComponent<UISprite>();
        texturePet = transform.Find("RootTween/Content/RightAnchor/_RootPet/_TexturePet").gameObject.GetComponent<UITexture>();

        rightAnchor = transform.Find("RootTween/Content/RightAnchor").gameObject;
        toggle0Base = transform.Find("RootTween/Content/LeftAnchor/ToggleList/_Toggle0Base").gameObject.GetComponent<UIMToggle>();
        toggle1Skill = transform.Find("RootTween/Content/LeftAnchor/ToggleList/_Toggle1Skill").gameObject.GetComponent<UIMToggle>();
        toggle2Feed = transform.Find("RootTween/Content/LeftAnchor/ToggleList/_Toggle2Feed").gameObject.GetComponent<UIMToggle>();
        toggle3Phase = transform.Find("RootTween/Content/LeftAnchor/ToggleList/_Toggle3Phase").gameObject.GetComponent<UIMToggle>();
        toggle4Preview = transform.Find("RootTween/Content/LeftAnchor/ToggleList/_Toggle4Preview").gameObject.GetComponent<UIMToggle>();

        labelPhase = transform.Find("RootTween/Content/RightAnchor/_RootPet/Sprite/_LabelPhase").gameObject.GetComponent<UILabel>();
        labelName = transform.Find("RootTween/Content/RightAnchor/_RootPet/Sprite/_LabelName").gameObject.GetComponent<UILabel>();

        buttonClose = transform.Find("RootTween/Template/Close").gameObject.GetComponent<UIButton>();
        buttonPetTest = transform.Find("_ButtonPetTest").gameObject.GetComponent<UIButton>();
        inputPetTest = transform.Find("_InputPetId").gameObject.GetComponent<UIInput>();
        NGUIEvent.AddToggle(toggle0Base, () => OnToggle0BaseClick());
        NGUIEvent.AddToggle(toggle1Skill, () => OnToggle1SkillClick());
        NGUIEvent.AddToggle(toggle2Feed, () => OnToggle2FeedClick());
        NGUIEvent.AddToggle(toggle3Phase, () => OnToggle3PhaseClick());
        NGUIEvent.AddToggle(toggle4Preview, () => OnToggle4PreviewClick());
        NGUIEvent.AddClick(buttonClose, () => OnButtonCloseClick());
        NGUIEvent.AddClick(buttonPetTest, () => OnButtonPetTestClick());

        // Removing before adding keeps a single subscription even if Init runs again, so one bag
        // update does not trigger several refreshes.
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= OnPersonBagUpdate;
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal += OnPersonBagUpdate;
    }

    public override void Release () {
        base.Release();

        ThePetData = null;

        // The singleton model keeps its event list, so without this it would keep calling into a
        // released window.
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= OnPersonBagUpdate;
    }

    protected override void OnReflash () {
        base.OnReflash();

        // All five handlers are called, but each one acts only while its toggle's value is true,
        // so only the open tab is rebuilt.
        if (GetVisable()) {
            OnToggle0BaseClick();
            OnToggle1SkillClick();
            OnToggle2FeedClick();
            OnToggle3PhaseClick();
            OnToggle4PreviewClick();

            SetVisable(true); // 这个弹窗,里面的东西是相对复杂的.大部分时候是需要重新显示
        }
    }

    public override void SetVisable(bool val) {
        base.SetVisable(val); // 默认需要重新显示
        
        if (val) {
            // The model holding cameras and anchors arrives through a callback, so UpdateUI and
            // the tutorial setup run only after it exists; OnVisable's hide branch skips it and
            // tipPet until they are set.
            ThePetData.PetInfoModel(petInfoModel=> {
                this.petInfoModel = petInfoModel;
                this.petInfoModel.gameObject.SetActive(true);

                UpdateUI();
                // Tutorial tip: userData holds a pet id; when it matches the shown pet, the step
                // is clicked and the marker is shown on the phase toggle, otherwise the marker is
                // hidden.
                tipPet = Singleton<TipManager>.Instance.GetTip(FocusId.PetFocus);
                tipPet.Register(toggle3Phase.gameObject, TipPetPos.GotoPhase_CSZ);
                // Falls back to -1 when userData is null.
                int petid = -1;
                object o = tipPet.userData;
                if (o != null) {
                    petid = (int)o;
                }
                if (petid == SelectedPet.petId) {
                    tipPet.Click(TipStep.TipToPetInfo_One);
                    tipPet.Display(TipPetPos.GotoPhase_CSZ);
                }
                else {
                    tipPet.UIHide(TipPetPos.GotoPhase_CSZ);
                }
            });
        }
    }
    public override void OnVisable(bool val)
    {
        base.OnVisable(val);
        // Showing always resets to the base tab.
        if (val)
        {
            toggle1Skill.Set(false);
            toggle2Feed.Set(false);
            toggle3Phase.Set(false);
            toggle4Preview.Set(false);
            toggle0Base.Set(true);
        }
        else {
            // Hiding clears all five toggles, shows the GotoPhase tip again and deactivates the
            // model and its anchors.
            toggle1Skill.Set(false);
            toggle2Feed.Set(false);
            toggle3Phase.Set(false);
            toggle4Preview.Set(false);
            toggle0Base.Set(false);
            if (tipPet != null) {
                tipPet.Display(TipPetPos.GotoPhase);
            }
            if (petInfoModel != null) {
                petInfoModel.gameObject.SetActive(false);
                petInfoModel.HideAnchor();
            }
        }
    }

    protected virtual void UpdateUI() {
        labelName.text = SelectedPet.petName;
        labelPhase.text = SelectedPet.CfgVo.PetStageName;

        // Hides effects left from an earlier PlayBaoJi or PlayShengji so they are not visible when
        // the window is shown again.
        if (baoJiEffect != null) {
            baoJiEffect.SetActive(false);
        }

        if (shengjiEffect != null) {
            shengjiEffect.SetActive(false);
        }
    }

    protected void SetPanel(GameObject child) {
        // After reparenting, the local transform is reset so the panel sits at the right anchor's
        // origin at unit scale.
        child.transform.parent = rightAnchor.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Panels are matched by GameObject name, so each panel needs a distinct name; target is the
    /// one being opened. Example, phase tab: isPhaseActive is true, so rootPet is hidden and the
    /// background and selected-pet anchor are shown. With a next stage, the current pet and nextId
    /// are loaded into two anchors and both textures are set; without one, only the current pet
    /// goes to MaxedTexture.
    /// </summary>
    protected void SetTheVisable(GameObject target) {
        bool isBaseActive = false;
        bool isSkillActive = false;
        bool isFeedActive = false;
        bool isPhaseActive = false;
        bool isPreviewActive = false;

        isBaseActive = panelBase != null && panelBase.name == target.name;
        isSkillActive = panelSkill != null && panelSkill.name == target.name;
        isFeedActive = panelFeed != null && panelFeed.name == target.name;
        isPhaseActive = panelPhase != null && panelPhase.name == target.name;
        isPreviewActive = panelPreview != null && panelPreview.name == target.name;


        if (panelBase != null) {
            panelBase.SetVisable(isBaseActive);
        }
        if (panelSkill != null) {
            panelSkill.SetVisable(isSkillActive);
        }
        if (panelFeed != null) {
            panelFeed.SetVisable(isFeedActive);
        }
        if (panelPhase != null) {
            panelPhase.SetVisable(isPhaseActive);
        }
        if (panelPreview != null) {
            panelPreview.SetVisable(isPreviewActive);
        }

        int selectedPetId = SelectedPet.petId;
        // hasNextStage is taken from GetNextStagePet, while the id loaded below comes from
        // SelectedPet.CfgVo.nextId.
        PetCfgVo petCfgVoNested = ThePetData.GetNextStagePet(SelectedPet.petId);
        bool hasNextStage = petCfgVoNested == null ? false : true;

        // rootPet, which holds texturePet and both labels, is shown for base and skill; the
        // background is shown for feed and phase; the selected-pet anchor is shown for every tab
        // except preview.
        rootPet.gameObject.SetActive(isBaseActive || isSkillActive);
        spriteBackgroud.gameObject.SetActive(isFeedActive || isPhaseActive);
        petInfoModel.anchorSelectedPet.SetActive(isBaseActive || isSkillActive || isFeedActive || isPhaseActive);
        if (isBaseActive || isSkillActive) {
            LoadSelectedPet(selectedPetId, petInfoModel.anchorSelectedPet);
            SetSelectedPetTexture(texturePet);
        }
        if (isFeedActive) {
            LoadSelectedPet(selectedPetId, petInfoModel.anchorSelectedPet);
            SetSelectedPetTexture(panelFeed.PetTexture);
        }
        if (isPhaseActive) {
            if (hasNextStage) {
                int nextPetId = SelectedPet.CfgVo.nextId;
                LoadSelectedPet(selectedPetId, petInfoModel.anchorSelectedPet);
                LoadSelectedPet(nextPetId, petInfoModel.anchorNextPet);
                SetSelectedPetTexture(panelPhase.SelectedTexture);
                SetNextedPetTexutre(panelPhase.NextedTexture);
            } else {
                LoadSelectedPet(selectedPetId, petInfoModel.anchorSelectedPet);
                SetSelectedPetTexture(panelPhase.MaxedTexture);
            }
        }
        // The preview tab only binds its texture here; a pet is put into the preview anchor
        // through LoadPreview.
        if (isPreviewActive) {
            SetPreviewPetTexture(panelPreview.PreviewTexture);
        }
    }

    /// <summary>
    /// Runs on every change of the toggle but acts only when it turns on. The panel arrives through
    /// a callback and gets its data before SetTheVisable shows it.
    /// </summary>
    protected virtual void OnToggle0BaseClick() {
        if (toggle0Base.value) {
            ThePetData.GetPanel<UIPetBasePanel>(panel => {
                panelBase = panel;
                SetPanel(panelBase.gameObject);
                panelBase.SelectedPet = SelectedPet;
                panelBase.ThePetData = ThePetData;
                panelBase.ThePlayerData = ThePlayerData;

                SetTheVisable(panelBase.gameObject);
            });
        }
    }
    protected virtual void OnToggle1SkillClick() {
        if (toggle1Skill.value) {
            ThePetData.GetPanel<UIPetSkillPanel>(panel => {
                panelSkill = panel;
                SetPanel(panelSkill.gameObject);
                panelSkill.SelectedPet = SelectedPet;
                panelSkill.ThePetData = ThePetData;
                panelSkill.ThePlayerData = ThePlayerData;

                SetTheVisable(panelSkill.gameObject);
            });
        }
    }
    protected virtual void OnToggle2FeedClick() {
        if (toggle2Feed.value) {
            ThePetData.GetPanel<UIPetFeedPanel>(panel => {
                panelFeed = panel;
                SetPanel(panelFeed.gameObject);
                panelFeed.SelectedPet = SelectedPet;
                panelFeed.ThePetData = ThePetData;

                SetTheVisable(panelFeed.gameObject);
            });
        }
    }
    protected virtual void OnToggle3PhaseClick() {
        if (toggle3Phase.value) {
            ThePetData.GetPanel<UIPetPhasePanel>(panel => {
                panelPhase = panel;
                SetPanel(panelPhase.gameObject);
                panelPhase.SelectedPet = SelectedPet;
                panelPhase.ThePetData = ThePetData;

                SetTheVisable(panelPhase.gameObject);
                // When the tutorial is at TipToPhase_One for this pet, opening the phase tab
                // completes that step, reports it, moves to TipReinforce_One and shows the
                // reinforce marker.
                int petid = -1;
                object o = tipPet.userData;
                if (o != null) {
                    petid = (int)o;
                }
                if (tipPet.CurStep == TipStep.TipToPhase_One && petid == SelectedPet.petId) {
                    tipPet.Click(TipStep.TipToPhase_One);
                    tipPet.SendDone();
                    tipPet.CurStep = TipStep.TipReinforce_One;
                    tipPet.Register(null, TipPetPos.Reinforce);
                    tipPet.Display(TipPetPos.Reinforce);
                    tipPet.Register(null, TipPetPos.ToPhase_CSZ);
                }
            });
        }
    }
    protected virtual void OnToggle4PreviewClick() {
        if (toggle4Preview.value) {
            ThePetData.GetPanel<UIPetPhasePreviewPanel>(panel => {
                panelPreview = panel;
                SetPanel(panelPreview.gameObject);
                panelPreview.SelectedPet = SelectedPet;
                panelPreview.ThePeteData = ThePetData;

                SetTheVisable(panelPreview.gameObject);

                // Each time the preview tab opens, another handler is added that resets the
                // preview panel's toggles when the window is hidden.
                OnVisableEventOnce += val => {
                    if (!val) {
                        panelPreview.ResetToggle();
                    }
                };
            });
        }
    }

    protected virtual void OnButtonCloseClick() {
        // Only deactivates the GameObject; Release is not called here.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads any typed pet id into the selected-pet anchor; text that is not an integer shows a
    /// toast and nothing is loaded.
    /// </summary>
    protected void OnButtonPetTestClick() {
        string text = inputPetTest.value;
        int petId = -1;
        if (!int.TryParse(text, out petId)) {
            Toast.MakeText("不合法", 2f, ToastMark.correct);
            return;
        }
        LoadSelectedPet(petId, petInfoModel.anchorSelectedPet);
    }

    public void SetSelectedPetRenderVisable(bool val) {
        petInfoModel.selectPetCameraView.SetActive(val);
    }
    public void SetNextedPetRenderVisable(bool val) {
        petInfoModel.nextPetCameraView.SetActive(val);
    }
    public void SetPreviewRenderVisable(bool val) {
        petInfoModel.previewPetCameraView.SetActive(val);
    }

    /// <summary>
    /// These setters assign a camera's render texture to the UITexture, so the UITexture shows
    /// whatever that camera currently sees.
    /// </summary>
    public void SetSelectedPetTexture(UITexture tex) {
        tex.mainTexture = petInfoModel.selectedShotPlace.MainTexture;
    }
    public void SetNextedPetTexutre(UITexture tex) {
        tex.mainTexture = petInfoModel.nextPetShotPlace.MainTexture;
    }
    public void SetPreviewPetTexture(UITexture tex) {
        tex.mainTexture = petInfoModel.previewedShotPlace.MainTexture;
    }

    /// <summary>
    /// The pet is parented under the anchor and given the anchor's layer, so it is drawn by the
    /// camera that renders that layer.
    /// </summary>
    private void SetPetAnchor(PetView pet, GameObject anchor) {
        pet.transform.parent = anchor.transform;
        pet.transform.Identity();

        pet.gameObject.SetLayer(anchor.layer);
        pet.gameObject.SetActive(true);
        anchor.SetActive(true);
    }
    /// <summary>
    /// A null entry is added before loading starts. Example: the first request for id 5 stores
    /// 5→null, loads the view, then stores it and calls cb; a later request for 5 gets the cached
    /// view at once without loading.
    /// </summary>
    private void GetCachePet(int petId, Action<PetView> cb) {
        if (dictPets.ContainsKey(petId) && dictPets[petId] != null) {
            if (cb !=null) cb(dictPets[petId]);
            return;
        }
        if (!dictPets.ContainsKey(petId)) {
            dictPets.Add(petId, null);
        }
        Singleton<ResourcesManager>.Instance.Pet(petId, PetPerformer.PerformPlace.None, (p, userDat) => {
            dictPets[petId] = p;
            if (cb!=null)cb(p);
        });
    }

	/// <summary>
	/// An id with no config shows a debug toast and returns without changing the anchor.
	/// </summary>
	public void LoadSelectedPet (int petId, GameObject anchor) {
        PetCfgVo vo = PetData.GetCfgPet(petId);
        if (vo == null) {
            Toast.Debug("宠物ID = " + petId + "不存在");
            return;
        }
        // Hides the anchor's current children, including pooled pets from earlier loads, so only
        // the requested pet is visible.
        anchor.SetActiveChild(false);
        GetCachePet(petId, (p) => {
            SetPetAnchor(p, anchor);
            // The anchor, not the pet, is scaled: interfaceSize 1.5 gives the anchor a scale of
            // (1.5, 1.5, 1.5).
            float size = vo.interfaceSize;
            anchor.transform.localScale = new Vector3(size, size, size);

            // The first four tabs play the stand animation; only when just the preview tab is on
            // is the default animation restored.
            if (toggle0Base.value || toggle1Skill.value || toggle2Feed.value || toggle3Phase.value) {
                p.ThePetPerformer.PlayStandAnimationStrategy();
            }
            else if (toggle4Preview.value) {
                p.ThePetPerformer.RestoreDefaultAnimationStrategy();
            }
        });
	}

    public void LoadPreview(int petId) {
        LoadSelectedPet(petId, petInfoModel.anchorPreviewedPet);
    }

    /// <summary>
    /// The multiplier is shown with float.ToString, so 2 shows "2" and 1.5 shows "1.5".
    /// </summary>
    public void PlayBaoJi(float multiply) {
        if (baoJiEffect == null) {
            baoJiEffect = Instantiate(Resources.Load("Effects/Pet/baoji")) as GameObject;
            baoJiEffect.transform.parent = this.transform;
            baoJiEffect.transform.localPosition = Vector3.zero;
            baoJiEffect.transform.localScale = Vector3.one;
        }
        baoJiEffect.SetActive(true);

        UILabel labelMultiple = baoJiEffect.transform.Find("baoji/BJ/Plane03/_LabelMultiply").gameObject.GetComponent<UILabel>();
        labelMultiple.text = multiply.ToString();

        Utils.PlayAnimator(baoJiEffect);
    }

    /// <summary>
    /// The effect is placed at the selected-pet anchor only when it is created; later calls replay
    /// it where it already is.
    /// </summary>
    public void PlayShengji() {
        if (shengjiEffect == null) {
            shengjiEffect = Instantiate(Resources.Load("Effects/Pet/weiyang_shengji")) as GameObject;
            shengjiEffect.transform.parent = this.transform;
            shengjiEffect.transform.position = petInfoModel.anchorSelectedPet.transform.position;
            shengjiEffect.transform.localScale = Vector3.one;

            shengjiEffect.SetLayer(petInfoModel.anchorSelectedPet.gameObject.layer);
        }
        shengjiEffect.SetActive(true);

        Utils.PlayAnimator(shengjiEffect);
    }

    private void OnPersonBagUpdate(int type, int index, PersonInfo_BagItemVo itemData, UpdateItemType updateType) {
        // Only pet-piece additions refresh the window; other bag types and other update kinds are
        // ignored.
        if (type == (int)_ItemBagType.PetPiece && updateType == UpdateItemType.Add) {
            Reflash();
        }
    }

}
