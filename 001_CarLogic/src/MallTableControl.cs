/*
 * Drives an NGUI wrap table over a list of shop items. The table recycles cells and calls
 * OnItemChange to fill each one. A click records the selected index and item, then either loads a
 * preview through ShoppingMallControl or opens a detail popup cloned from a prefab that InitObject
 * loads into a static. The ad strip's page dots and the to-buy list are kept apart from the
 * selection.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's item table and ad strip: shows the items it is given, keeps the selected one and
/// previews it, opens its detail popup and keeps the items marked to buy.
/// </summary>
public class MallTableControl : MonoBehaviour
{
    const string DetailPath = "ResUIPrefabs/ShopMall/MallItemDetail";
    public static GameObject DetailNewPop;

    public UIWrapTable _UIWrapTable;
    public GameObject _UIWrapTableAD;
    public UIGrid ADPointGrid;
    public Transform DetailPoint;

    public MallItemVo CurMallItemVo;
    public int NCurSelectIndex = -1;
    public bool FirstChange;
    public bool bLoadingCarorDressUp;
    public List<MallItemVo> ToBuyList = new List<MallItemVo>();

    private List<MallItemVo> _items = new List<MallItemVo>();
    private GameObject _detail;

    public static void InitObject()
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(DetailPath, (obj, o) => DetailNewPop = obj, null, true);
    }

    void Awake()
    {
        _UIWrapTable.OnItemChange = OnItemChange;
    }

    public void UpdateTableNow(List<MallItemVo> list)
    {
        _items = list;
        // Scrolls to the top when FirstChange is set or nothing is selected (-1), else to the
        // selection. With NCurSelectIndex 5 it starts at 5, or at 0 if FirstChange is set;
        // FirstChange is then cleared, so only this one update resets.
        _UIWrapTable.UpdateWrapTable(list.Count, FirstChange ? 0 : Mathf.Max(NCurSelectIndex, 0));
        FirstChange = false;
    }

    void OnItemChange(int index, Transform tran)
    {
        ItemInfo info = tran.GetComponent<ItemInfo>();
        info.ID = index;
        info.itemVo = _items[index];
        info.labelItemName.text = info.itemVo.Template_itemName;
        info.labelPrice.text = ShoppingMall_Utils.curPrice(info.itemVo).ToString();
        // Cells are reused for other indexes, so the highlight and the click handler are set again
        // on every fill.
        info.curBg.SetActive(index == NCurSelectIndex);
        UIEventListener.Get(tran.gameObject).onClick = go => OnItemClick(index);
    }

    void OnItemClick(int index)
    {
        // Clicks are dropped while a car or dress-up preview is loading.
        if (bLoadingCarorDressUp)
        {
            return;
        }
        NCurSelectIndex = index;
        CurMallItemVo = _items[index];
        _UIWrapTable.WrapValue();
        // Main item types 1, 2 and 7 go to ShoppingMallControl's loaders with the index; every
        // other type opens the detail popup.
        switch (CurMallItemVo.Template_mainItemType)
        {
            case 1: ShoppingMallControl.Instance.LoadCarInfo(index); break;
            case 2: ShoppingMallControl.Instance.LoadDressUp(index); break;
            case 7: ShoppingMallControl.Instance.LoadPetOrPlayerWithPet(index); break;
            default: ShowDetail(true); break;
        }
    }

    public bool LocationItemById(int shopItemId)
    {
        int index = _items.FindIndex(vo => vo.shopItemId == shopItemId);
        if (index < 0)
        {
            return false;
        }
        // Scrolls the item into view before selecting it; the result is true whenever the id is
        // found, even if the click is then dropped during a load.
        _UIWrapTable.UpdateWrapTable(_items.Count, index);
        OnItemClick(index);
        return true;
    }

    public void ShowDetail(bool bShowDetail)
    {
        if (!bShowDetail || CurMallItemVo == null)
        {
            closeDetailNow();
            return;
        }
        if (_detail == null)
        {
            // Created once from DetailNewPop and reused, so InitObject must have finished loading
            // before the first detail is shown.
            _detail = NGUITools.AddChild(DetailPoint.gameObject, DetailNewPop);
        }
        _detail.SetActive(true);
        _detail.GetComponent<MallItemDetail>().UpdateInfo(CurMallItemVo);
    }

    public void closeDetailNow()
    {
        if (_detail != null)
        {
            _detail.SetActive(false);
        }
    }

    public void InitMallTableADPoint(int count)
    {
        // Child 0 is the template. Dots are cloned until there are count children but never
        // destroyed, so extras are only hidden: with 2 dots and count 4, two are added, and a
        // later count of 3 hides the fourth.
        Transform template = ADPointGrid.transform.GetChild(0);
        for (int i = ADPointGrid.transform.childCount; i < count; i++)
        {
            NGUITools.AddChild(ADPointGrid.gameObject, template.gameObject);
        }
        for (int i = 0; i < ADPointGrid.transform.childCount; i++)
        {
            ADPointGrid.transform.GetChild(i).gameObject.SetActive(i < count);
        }
        ADPointGrid.Reposition();
    }

    public bool CheckVipLimitBuyTimesFull(int templateId)
    {
        return PlayerData.Data.CheckVipLimitBuyTimesFull(templateId);
    }

    public void updateToBuyList(MallItemVo mallVo, bool isAdd)
    {
        // Removing by templateId first keeps at most one entry per template, and adding again
        // replaces the old entry with this one.
        ToBuyList.RemoveAll(vo => vo.templateId == mallVo.templateId);
        if (isAdd)
        {
            ToBuyList.Add(mallVo);
        }
    }
}
