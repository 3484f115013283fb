/*
 * Feeds a pet. UpdateUI shows the selected pet's name, stage, level and in-level experience, and
 * BuildTable fills a wrap table with the items from ThePetData.GetExpItems. OnItemChange binds
 * each recycled row to a bag item stored on the row's listener, and OnFoodItemClick reads that
 * item back. A click with stock requests feeding one item. The reply updates the count, refreshes
 * the panel, table and seats, and triggers crit, level-up and guide effects on the parent
 * UIPetInfoWindow.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPetFeedPanel : BaseView
{
    private UIMSlider sliderPhase;

    private UIWrapTable wrapTable;

    private UILabel labelPhase;

    private UILabel labelName;

    private UITexture texturePet;

    private UILabel labelPetLevel;

    public PetNetVo SelectedPet;

    public PetData ThePetData;

    /// <summary>
    /// Filled in BuildTable; rows index into it by position.
    /// </summary>
    private List<PersonInfo_BagItemVo> list;

    public UITexture PetTexture
    {
        get
        {
            return texturePet;
        }
    }

    public override void Init()
    {
        sliderPhase = transform.Find("_SliderPhase").gameObject.GetComponent<UIMSlider>();
        wrapTable = transform.Find("_WrapTable").gameObject.GetComponent<UIWrapTable>();
        labelPhase = transform.Find("_RootPet/Sprite/_LabelPhase").gameObject.GetComponent<UILabel>();
        labelName = transform.Find("_RootPet/Sprite/_LabelName").gameObject.GetComponent<UILabel>();
        texturePet = transform.Find("_RootPet/_TexturePet").gameObject.GetComponent<UITexture>();
        labelPetLevel = transform.Find("_RootPet/_LabelPetLevel").gameObject.GetComponent<UILabel>();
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

    private void UpdateUI()
    {
        labelName.text = SelectedPet.petName;
        labelPhase.text = SelectedPet.CfgVo.PetStageName;
        int petExp = SelectedPet.petExp;
        int petNextExp = SelectedPet.petNextExp;
        int petBaseExp = SelectedPet.petBaseExp;
        sliderPhase.max = petNextExp;
        sliderPhase.min = petBaseExp;
        sliderPhase.cur = petExp;

        labelPetLevel.text = "Lv:" + SelectedPet.petLevel.ToString();
    }

    private void BuildTable()
    {
        wrapTable.startIndex = 0;
        list = ThePetData.GetExpItems();
        wrapTable.ItemCount = list.Count;
    }

    /// <summary>
    /// index is a position in list. Rows are reused, so parameter and onClick are assigned here,
    /// replacing the earlier values.
    /// </summary>
    private void OnItemChange(int index, Transform target)
    {
        UIIcon iconItem = null;
        UILabel labelName = null;
        UIMLabel labelExp = null;
        UIMLabel labelCount = null;
        iconItem = target.Find("_IconItem").gameObject.GetComponent<UIIcon>();
        labelName = target.Find("_LabelName").gameObject.GetComponent<UILabel>();
        labelExp = target.Find("_LabelExp").gameObject.GetComponent<UIMLabel>();
        labelCount = target.Find("_LabelCount").gameObject.GetComponent<UIMLabel>();
        PersonInfo_BagItemVo personInfo_BagItemVo = list[index];
        int petId = personInfo_BagItemVo.BagItem_itemTemplateId;
        ItemTemplateInfo itemTemplateInfo = ItemTemplateConfig.GetInstance().m_Defines[petId];
        PetFeedCfgVo feed = ThePetData.GetFeed(petId);

        iconItem.TempateId = personInfo_BagItemVo.BagItem_itemTemplateId;
        labelName.text = itemTemplateInfo.m_itemName;
        labelExp.SetFormatValue(feed.num);
        labelCount.text = personInfo_BagItemVo.BagItem_count.ToString();

        // Zero stock tints the icon grey (98, 98, 98) but keeps the row clickable.
        if (personInfo_BagItemVo.BagItem_count > 0)
        {
            iconItem.gameObject.SetColor(Color.white);
        }
        else
        {
            iconItem.gameObject.SetColor(new Color32(98, 98, 98, 255));
        }
        UIEventListener listener = UIEventListener.Get(target.gameObject);
        listener.parameter = personInfo_BagItemVo;
        listener.onClick = OnFoodItemClick;
    }

    private void OnFoodItemClick(GameObject target)
    {
        UIEventListener listener = UIEventListener.Get(target);
        PersonInfo_BagItemVo item = listener.parameter as PersonInfo_BagItemVo;
        // The checks run in order. No stock opens the get-path tip, while max level or a reached
        // phase level shows a toast, and only after that is one item requested.
        if (item.BagItem_count <= 0)
        {
            Singleton<ItemGetPathTips>.Instance.ShowView(null, item.BagItem_itemTemplateId);

            return;
        }

        if (PetData.IsPetMaxLevel(SelectedPet))
        {
            Toast.MakeKeyText("PetFeed_Level_Max");
            return;
        }
        if (PetData.HavePhaseLevel(SelectedPet))
        {
            Toast.MakeKeyText("PetPhase_Stage_Current_Level_Max");
            return;
        }
        ThePetData.ReqFeed(SelectedPet, item.BagItem_itemTemplateId, 1, delegate (int realUse, int multiply, bool up)
        {
            // Subtracts the reply's realUse from the item object held in list, after which
            // WrapValue redraws the rows.
            item.BagItem_count -= realUse;
            UpdateUI();
            wrapTable.WrapValue();
            UIPetMain mainView = ThePetData.MainView;
            if (mainView != null)
            {
                mainView.UpdateSeats();
            }

            UIPetInfoWindow petInfoWindow = GetParentView() as UIPetInfoWindow;

            if (multiply > 0)
            {
                // Truncates the multiplier to one decimal, e.g. 15500 / 10000 = 1.55, times 10 is
                // 15.5, cast to 15, then 1.5.
                float critMultiple = (int)((float)multiply / 10000f * 10f) / 10f;
                petInfoWindow.PlayBaoJi(critMultiple);
            }

            if (up)
            {
                petInfoWindow.PlayShengji();
                Toast.MakeKeyText("PetPhase_Level_Up");
            }

            Tip tip = Singleton<TipManager>.Instance.GetTip(FocusId.PetFocus);
            // Guide step 4 is pointed at the phase tab only while the PetFocus guide is unfinished
            // and the pet is due to phase up.
            if (!tip.IsAllStepDone() && SelectedPet.IsTimeToPhaseUp)
            {
                tip.userData = SelectedPet.petId;
                tip.CurStep = 4;
                tip.Register(petInfoWindow.toggle3Phase.gameObject, 4);

                tip.Display(4);
            }
        });
    }
}
