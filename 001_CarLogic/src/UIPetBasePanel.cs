/*
 * Shows one pet's details. When made visible, UpdateUI fills the name, level, description, and the
 * experience and stamina sliders from SelectedPet, then SetShowButtonState picks which action
 * buttons show. SelectedPet, ThePetData and ThePlayerData are assigned by the owner before
 * showing, and ThePlayerData decides whether the viewed pet belongs to the local player. Show and
 * hide requests go through ThePetData, and on reply they refresh the buttons and the main view's
 * seats. The unowned button opens a get-path tip and listens once for a pet being added.
 */
using CarRaceGlobal;
using UnityEngine;

public class UIPetBasePanel : BaseView
{
    protected UILabel labelName;

    protected UILabel labelLevel;

    protected UIMSlider sliderExp;

    protected UIMSlider sliderStamina;

    protected UILabel labelAdd;

    protected UILabel labelDes;

    protected UIMButton buttonShow;

    protected UIMButton buttonHide;

    protected UIMButton buttonHadMain;

    protected UIMButton buttonOwned;

    protected UIMButton buttonUnOwned;

    public PetNetVo SelectedPet;

    public PetData ThePetData;

    public PlayerData ThePlayerData;

    /// <summary>
    /// Taken from GlobalData in Init and used only for the add-pet event, unlike the owner-assigned
    /// ThePetData.
    /// </summary>
    private PetData MyPetData;

    public UIMButton ButtonShow
    {
        get
        {
            return buttonShow;
        }
    }

    public UIMButton ButtonHide
    {
        get
        {
            return buttonHide;
        }
    }

    public UIMButton ButtonOwned
    {
        get
        {
            return buttonOwned;
        }
    }

    public UIMButton ButtonUnOwned
    {
        get
        {
            return buttonUnOwned;
        }
    }

    public override void Init()
    {
        labelName = transform.Find("Detail/_LabelName").gameObject.GetComponent<UILabel>();
        labelLevel = transform.Find("Detail/_LabelLevel").gameObject.GetComponent<UILabel>();
        sliderExp = transform.Find("Detail/_SliderExp").gameObject.GetComponent<UIMSlider>();
        sliderStamina = transform.Find("Detail/_SliderStamina").gameObject.GetComponent<UIMSlider>();
        labelAdd = transform.Find("Detail/_SliderStamina/_LabelAdd").gameObject.GetComponent<UILabel>();
        labelDes = transform.Find("Detail/_LabelDes").gameObject.GetComponent<UILabel>();
        buttonShow = transform.Find("_ButtonShow").gameObject.GetComponent<UIMButton>();
        buttonHide = transform.Find("_ButtonHide").gameObject.GetComponent<UIMButton>();
        buttonHadMain = transform.Find("_ButtonHadMain").gameObject.GetComponent<UIMButton>();
        buttonOwned = transform.Find("_ButtonOwned").gameObject.GetComponent<UIMButton>();
        buttonUnOwned = transform.Find("_ButtonUnOwned").gameObject.GetComponent<UIMButton>();
        NGUIEvent.AddClick(buttonShow, OnButtonShowClick);
        NGUIEvent.AddClick(buttonHide, OnButtonHideClick);
        NGUIEvent.AddClick(buttonUnOwned, OnButtonUnOwnedClick);
        MyPetData = Singleton<GlobalData>.Instance.ThePetData;
    }

    public override void Release()
    {
        // Drops the handler in case the panel closes before any pet is added.
        MyPetData.OnAddPetDelegate -= OnAddPetCallBack;
    }

    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// For the local player, Show appears when the pet is not placed and not the main pet, Hide
    /// when placed and not main, and HadMain when it is the main pet. For another player, Owned or
    /// UnOwned depends on whether the local player owns that pet id. A null ThePlayerData counts as
    /// neither local nor main.
    /// </summary>
    protected void SetShowButtonState()
    {
        var existInPlace = ThePetData.ExitInPlace(SelectedPet);
        var isMainPet = ThePlayerData != null && SelectedPet.petId == ThePlayerData.petId;
        var ownedPet = PetData.IOwnedPet(SelectedPet.petId);

        var isFromLocalPlayer = ThePlayerData != null && ThePlayerData.PlayerId == Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;

        buttonShow.gameObject.SetActive(!existInPlace && !isMainPet && isFromLocalPlayer);
        buttonHide.gameObject.SetActive(existInPlace && !isMainPet && isFromLocalPlayer);
        buttonHadMain.gameObject.SetActive(isMainPet && isFromLocalPlayer);
        buttonOwned.gameObject.SetActive(ownedPet && !isFromLocalPlayer);
        buttonUnOwned.gameObject.SetActive(!ownedPet && !isFromLocalPlayer);


    }

    protected void OnButtonShowClick()
    {
        if (SelectedPet == null)
        {
            return;
        }
        // Placing needs a free place; otherwise a toast appears and no request is sent.
        if (!ThePetData.HasPlace())
        {
            Toast.MakeKeyText("PetInfo_Place_Had_Empty");
            return;
        }
        ThePetData.ReqShowPlace(SelectedPet, delegate
        {
            SetShowButtonState();
            UIPetMain mainView = ThePetData.MainView;
            if (mainView != null)
            {
                mainView.UpdateSeats();
            }
        });
    }

    protected void OnButtonHideClick()
    {
        if (SelectedPet == null)
        {
            return;
        }
        int petId = SelectedPet.petId;
        ThePetData.ReqHidePlace(SelectedPet, delegate
        {
            SetShowButtonState();
            UIPetMain mainView = ThePetData.MainView;
            if (mainView != null)
            {
                mainView.UpdateSeats();
            }
        });
    }

    protected void OnButtonUnOwnedClick()
    {
        Singleton<ItemGetPathTips>.Instance.ShowView(null, SelectedPet.petId);
        // Removing before adding leaves a single subscription after repeated clicks.
        MyPetData.OnAddPetDelegate -= OnAddPetCallBack;
        MyPetData.OnAddPetDelegate += OnAddPetCallBack;
    }

    private void OnAddPetCallBack(int petId)
    {
        // Unsubscribes on the first added pet of any id, so only a matching id refreshes the
        // buttons.
        MyPetData.OnAddPetDelegate -= OnAddPetCallBack;
        if (SelectedPet != null && petId == SelectedPet.petId)
        {
            SetShowButtonState();
        }
    }

    private void UpdateUI()
    {
        if (SelectedPet == null)
        {
            D.LogWarning("宠物基本信息");
            return;
        }
        int petId = SelectedPet.petId;
        string str = string.Empty;
        str += SelectedPet.petName;
        // The description comes from the item template whose key equals the pet id.
        ItemTemplateInfo itemTemplateInfo = ItemTemplateConfig.GetInstance().m_Defines[petId];

        labelName.text = str;
        labelLevel.text = SelectedPet.petLevel.ToString();
        labelDes.text = itemTemplateInfo.m_description;
        // The experience slider covers only the current level, e.g. base 100, next 300 and exp 200
        // give min 100, max 300 and cur 200.
        sliderExp.min = (float)SelectedPet.petBaseExp;
        sliderExp.max = (float)SelectedPet.petNextExp;
        sliderExp.cur = (float)SelectedPet.petExp;
        sliderStamina.min = 0f;
        sliderStamina.max = (float)SelectedPet.petFatigeMax;
        sliderStamina.cur = (float)SelectedPet.petFatige;
        // The bonus label shows only when the stamina cap exceeds CfgVo.petTired. Its text
        // switches to the second string when SvipData returns a positive value for ThePlayerData.
        bool petFatigeMax = SelectedPet.petFatigeMax > SelectedPet.CfgVo.petTired;
        labelAdd.gameObject.SetActive(petFatigeMax);
        labelAdd.text = "会员加成";
        if (SvipData.Instance.GetPetEnergyValue(ThePlayerData) > 0f)
        {
            labelAdd.text = "王爵加成";
        }
        SetShowButtonState();
    }
}
