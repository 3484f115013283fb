/*
 * Shows the stage-advance panel for one pet inside the pet info window. SelectedPet and ThePetData
 * must be set before SetVisable(true), which fills the current and next stage, the exp slider and
 * the required item, then lists the stage items from the bag. Tapping a listed item feeds one of
 * it to raise upgradeExp. The phase button sends ReqPhaseUp once PetData's checks and the item
 * count pass, then refreshes the main view and the parent info window with the returned pet. A pet
 * with no next stage shows the max-stage block instead of the left side.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPetPhasePanel : BaseView
{
    private UIWrapTable wrapTable;

    private UITexture textureCurrentPet;
    private UILabel labelCurrentName;
    private UITexture textureNextPet;
    private UILabel labelNextName;

    /// <summary>
    /// The item the next stage needs, with its held/required count.
    /// </summary>
    private GameObject phaseItem;
    private UILabel labelPhaseItem;

    private UIIcon texturePhaseItem;
    private UIButton buttonPhase;

    private UIMSlider sliderPhase;

    private GameObject leftSide;

    protected GameObject maxPet;
    protected UILabel labelMaxPhase;
    protected UILabel labelMaxName;
    protected UITexture textureMaxPet;
    protected UILabel labelMaxPetLevel;

    /// <summary>
    /// Read-only access to the current, next and max stage textures for code outside the panel.
    /// </summary>
    public UITexture SelectedTexture
    {
        get
        {
            return textureCurrentPet;
        }
    }

    public UITexture NextedTexture
    {
        get
        {
            return textureNextPet;
        }
    }

    public UITexture MaxedTexture
    {
        get
        {
            return textureMaxPet;
        }
    }

    public PetNetVo SelectedPet;
    public PetData ThePetData;

    /// <summary>
    /// Bag items listed in the table; feeding lowers the counts in these entries directly.
    /// </summary>
    private List<PersonInfo_BagItemVo> list;

    public override void Init()
    {
        wrapTable = transform.Find("_WrapTable").gameObject.GetComponent<UIWrapTable>();
        textureCurrentPet = transform.Find("_LeftSide/CurrentPhase/_TextureCurrentPet").gameObject.GetComponent<UITexture>();
        labelCurrentName = transform.Find("_LeftSide/CurrentPhase/_LabelCurrentName").gameObject.GetComponent<UILabel>();
        textureNextPet = transform.Find("_LeftSide/NextPhase/_TextureNextPet").gameObject.GetComponent<UITexture>();
        phaseItem = transform.Find("_LeftSide/_PhaseItem").gameObject;
        labelNextName = transform.Find("_LeftSide/NextPhase/_LabelNextName").gameObject.GetComponent<UILabel>();
        labelPhaseItem = transform.Find("_LeftSide/_PhaseItem/Sprite/_LabelPhaseItem").gameObject.GetComponent<UILabel>();
        texturePhaseItem = transform.Find("_LeftSide/_PhaseItem/_TexturePhaseItem").gameObject.GetComponent<UIIcon>();
        buttonPhase = transform.Find("_LeftSide/_ButtonPhase").gameObject.GetComponent<UIButton>();
        sliderPhase = transform.Find("_LeftSide/_SliderPhase").gameObject.GetComponent<UIMSlider>();
        leftSide = transform.Find("_LeftSide").gameObject;
        maxPet = transform.Find("_MaxPet").gameObject;
        labelMaxPhase = transform.Find("_MaxPet/Sprite/_LabelMaxPhase").gameObject.GetComponent<UILabel>();
        labelMaxName = transform.Find("_MaxPet/Sprite/_LabelMaxName").gameObject.GetComponent<UILabel>();
        textureMaxPet = transform.Find("_MaxPet/_TextureMaxPet").gameObject.GetComponent<UITexture>();
        labelMaxPetLevel = transform.Find("_MaxPet/_LabelMaxPetLevel").gameObject.GetComponent<UILabel>();


        NGUIEvent.AddClick(buttonPhase, OnButtonPhaseClick);
        wrapTable.OnItemChange = OnItemChange;
    }

    public override void Release()
    {

    }

    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            UpdateUI();
            BuildTable();
        }
    }

    /// <summary>
    /// The left side and the max block are exclusive, chosen by whether GetNextStagePet returns a
    /// config; the max labels are filled in either case. The slider runs from 0 to the stage's
    /// advancedExp, with upgradeExp as its value.
    /// </summary>
    private void UpdateUI()
    {
        int id = SelectedPet.petId;
        PetCfgVo petVo = SelectedPet.CfgVo;
        PetCfgVo nextStagePetVo = ThePetData.GetNextStagePet(petVo.petId);
        bool hasNextStage = nextStagePetVo != null;
        leftSide.SetActive(hasNextStage);
        maxPet.SetActive(!hasNextStage);
        string curName = string.Empty;
        curName += petVo.petName;
        string nextName = string.Empty;
        if (hasNextStage)
        {
            nextName += nextStagePetVo.petName;
        }
        labelMaxPetLevel.text = "Lv:" + SelectedPet.petLevel;
        labelMaxName.text = SelectedPet.petName;
        labelMaxPhase.text = SelectedPet.CfgVo.PetStageName;
        labelCurrentName.text = curName;
        labelNextName.text = nextName;
        
        sliderPhase.min = 0;
        sliderPhase.max = SelectedPet.CfgVo.advancedExp;
        sliderPhase.cur = SelectedPet.upgradeExp;



        // An item id of 0 or less means no item is needed, so its icon is hidden, though the count
        // label is still written as cur/max.
        int phaseItemId = ThePetData.GetNextPetItemId(id);
        if( phaseItemId > 0)
        {
            texturePhaseItem.TempateId = phaseItemId;
            phaseItem.SetActive(true);
            
        }
        else
        {
            phaseItem.SetActive(false);
        }
        int cur = 0;
        int max = 0;
        ThePetData.GetNextPetItemCount(id, out cur, out max);
       labelPhaseItem.text = string.Format("{0}/{1}",cur,max);

    }

    private void BuildTable()
    {
        list = ThePetData.GetStageItems();
        wrapTable.startIndex = 0;
        wrapTable.ItemCount = list.Count;
    }

    /// <summary>
    /// Checks run in order: PetData.CanPhase with its message, then the held item count against the
    /// required count; the request is sent only if both pass.
    /// </summary>
    protected void OnButtonPhaseClick()
    {
        string error = string.Empty;
        bool canPhase = PetData.CanPhase(SelectedPet, out error);
        if (!canPhase)
        {
            Toast.MakeText(error, 2, ToastMark.correct);
            return;
        }

        int cur = 0;
        int max = 0;
        int id = SelectedPet.petId;
        ThePetData.GetNextPetItemCount(id, out cur, out max);
        if (cur < max)
        {
            Toast.MakeKeyText("PetPhase_PhaseUp_Item_Not_Enough");
            return;
        }

        // Whether the pet is the one in use is decided before the request, because the returned
        // pet record replaces SelectedPet in both views.
        PetNetVo mainVo = ThePetData.GetMainPet();
        bool bIsUsingPet = mainVo != null && SelectedPet.petId == mainVo.petId;
        ThePetData.ReqPhaseUp(SelectedPet, (vo) =>
        {
            UIPetMain main = ThePetData.MainView;
            if (bIsUsingPet)
            {
                main.SelectedPet = vo;
            }
            if (main != null)
                main.Reflash();
            UIPetInfoWindow wndInfo = GetParentView() as UIPetInfoWindow;
            // The old id is read before the window's pet is replaced, so ShowGotWindow can show
            // the change from the old pet to the new one.
            int oldPetId = wndInfo.SelectedPet.petId;
            wndInfo.SelectedPet = vo;
            if (wndInfo != null)
                wndInfo.Reflash();
            PetData.ShowGotWindow(oldPetId, vo.petId);
            // Advancing a stage ends the pet guide if it is still running.
            Tip tip = Singleton<TipManager>.Instance.GetTip(FocusId.PetFocus);
            if (!tip.IsAllStepDone())
            {
                tip.SendDone();
                tip.OnRelease();
            }
        });

        
    }

    /// <summary>
    /// Fills one row from list[index]: the name from the item template, the exp from the feed
    /// config, and the held count. Items with none left are tinted a dim gray. The click handler is
    /// rebound each time with the row's item.
    /// </summary>
    private void OnItemChange(int index, Transform target)
    {
        UIIcon icon = null;
        UILabel labelName = null;
        UIMLabel labelExp = null;
        UIMLabel labelCount = null;

        icon = target.Find("_IconItem").gameObject.GetComponent<UIIcon>();
        labelName = target.Find("_LabelName").gameObject.GetComponent<UILabel>();
        labelExp = target.Find("_LabelExp").gameObject.GetComponent<UIMLabel>();
        labelCount = target.Find("_LabelCount").gameObject.GetComponent<UIMLabel>();

        PersonInfo_BagItemVo pVo = list[index];
        int tempId = pVo.BagItem_itemTemplateId;
        ItemTemplateInfo itemVo = ItemTemplateConfig.GetInstance().m_Defines[tempId];
        PetFeedCfgVo feedVo = ThePetData.GetFeed(tempId);

        icon.TempateId = pVo.BagItem_itemTemplateId;
        labelName.text = itemVo.m_itemName;
        labelExp.SetFormatValue(feedVo.num);
        labelCount.text = pVo.BagItem_count.ToString();
        if (pVo.BagItem_count > 0)
        {
            icon.gameObject.SetColor(Color.white);
        }
        else
        {
            icon.gameObject.SetColor(new Color32(0x62, 0x62, 0x62, 0xff));
        }

        UIEventListener eventListener = UIEventListener.Get(target.gameObject);
        eventListener.parameter = pVo;
        eventListener.onClick = OnFoodItemClick;
    }

    /// <summary>
    /// Feeds one item after these checks, in order. If none is held, the item's source tips open.
    /// Max level or no next stage, a level below the stage's levelLimit, or exp already at
    /// advancedExp each show a toast and stop.
    /// </summary>
    private void OnFoodItemClick(GameObject target)
    {
        UIEventListener eventListener = UIEventListener.Get(target);
        PersonInfo_BagItemVo item = eventListener.parameter as PersonInfo_BagItemVo;

        if (item.BagItem_count <= 0)
        {
            Singleton<ItemGetPathTips>.Instance.ShowView(null, item.BagItem_itemTemplateId);
            return;
        }

        int petId = SelectedPet.petId;
        if (PetData.IsPetMaxLevel(SelectedPet) || !PetData.HasNextStage(petId))
        {
            Toast.MakeKeyText("PetFeed_Level_Max1");
            return;
        }
        var petLevel = SelectedPet.petLevel;
        int levelLimit = SelectedPet.CfgVo.levelLimit;
        if (petLevel < levelLimit)
        {
            Toast.MakeKeyText("PetPhase_Not_Engouh_Level");
            return;
        }
        var exp = SelectedPet.upgradeExp;
        var maxExp = SelectedPet.CfgVo.advancedExp;
        if (exp >= maxExp)
        {
            Toast.MakeKeyText("PetPhase_Stage_Current_Max");
            return;
        }
        ThePetData.ReqFeed(SelectedPet, item.BagItem_itemTemplateId, 1, (realUse, multiply, up) =>
        {
            // The local count drops by the amount the server reports as used, then the panel and
            // the rows are redrawn.
            item.BagItem_count -= realUse;
            UpdateUI();
            wrapTable.WrapValue();
            if (multiply > 0)
            {
                var view = GetParentView() as UIPetInfoWindow;
                // multiply is scaled by 10000 and truncated to one decimal: 15000 gives 1.5, and
                // 12345 gives 1.2.
                var showMultiply = (int)(multiply / 10000f * 10) / 10f;
                view.PlayBaoJi(showMultiply);
            }
        }); ;
    }
}
