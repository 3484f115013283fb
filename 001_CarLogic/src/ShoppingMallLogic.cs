/*
 * Builds the item list for each shop category and hands it to the view. Catalog entries come from
 * ShopCatalogConfig and become MallItemVo objects through ShopDataManager. They are then ordered
 * by FLUtils.SortMallList and passed to UpdateItemList, except in GetAllSvip, which returns the
 * list. Recommendations filter by the player's own sex. Dress-up, cannot-buy, pet and svip lists
 * use the sex selected in ShoppingMallControl.Instance.
 */
using System.Collections.Generic;
using NetModule;
using UnityEngine;

public class ShoppingMallLogic {

    /// <summary>
    /// Receives results, although the selected sex is read from ShoppingMallControl.Instance rather
    /// than from this reference.
    /// </summary>
    ShoppingMallControl _ShoppingView;
    UnityEngine.Animation m_roleAnimation;
    public int _currentClass = 1;
    public int _currentCategory;
    public int _currentMoneyType;
    /// <summary>
    /// Read from the global player info once, when the object is created, and not refreshed
    /// afterwards.
    /// </summary>
    public int _currentSex = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex;
    public ShoppingMallLogic(ShoppingMallControl view)
    {
        this._ShoppingView = view;
    }
    internal void SetCurrentCategory(int currentCategory)
    {
        this._currentCategory = currentCategory;
    }

    public void On_CategoryByRecommend()
    {
        GetAllRecommendItemBySex();
    }

    public void On_CategoryByCar()
    {
        GetAllCar();
    }

    public void on_CategoryDressUpBySex()
    {
        int sex = ShoppingMallControl.Instance.nSelectSex;
        List<MallItemVo> itemSortList = this.GetDressUpBySex(sex);
        this._ShoppingView.UpdateItemList(FLUtils.SortMallList(itemSortList));
    }

    public void On_CategoryByProps()
    {
        GetAllProps();
    }

    private void GetAllCar()
    {
        List<ShopCatalogInfo> carls = ShopCatalogConfig.GetInstance().GetAllCarInfo();
        // Cars are listed without a sex filter and pass 0 as the second argument.
        List<MallItemVo> allDataInfo = ShopDataManager.GetInstance().getDataList(carls, 0);
        this._ShoppingView.UpdateItemList(FLUtils.SortMallList(allDataInfo));
    }

    /// <summary>
    /// Lists all dress-up entries without filtering by sex, unlike on_CategoryDressUpBySex.
    /// </summary>
    private void GetAllDressUp()
    {
        List<ShopCatalogInfo> allDressUpList = ShopCatalogConfig.GetInstance().GetAllDressUp();
        List<MallItemVo> allDataInfo = ShopDataManager.GetInstance().getDataList(allDressUpList, 0);
        this._ShoppingView.UpdateItemList(FLUtils.SortMallList(allDataInfo));
    }

    private List<MallItemVo> GetDressUpBySex(int nSex)
    {
        List<ShopCatalogInfo> allDressUpList = ShopCatalogConfig.GetInstance().GetAllDressUp();
        List<MallItemVo> lists = ShopDataManager.GetInstance().GetDataListBySex(allDressUpList, nSex);
        return lists;
    }

    private void GetAllProps()
    {
        // Props pass _currentMoneyType instead of 0, so they depend on whatever value the field
        // holds, which defaults to 0.
        this._ShoppingView.UpdateItemList(FLUtils.SortMallList(ShopDataManager.GetInstance().getDataList(ShopCatalogConfig.GetInstance().GetAllProps(), _currentMoneyType)));
    }

    public void GetAllRecommendItemBySex()
    {
        List<ShopCatalogInfo> listRecommend = ShopCatalogConfig.GetInstance().GetAllRecommend();
        // Uses the player's own sex, not the selection in ShoppingMallControl that the other
        // filtered lists use.
        int sex = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex;
        List<MallItemVo> itemSortList = ShopDataManager.GetInstance().GetDataListBySex(listRecommend, sex);
        this._ShoppingView.UpdateItemList(FLUtils.SortMallList(itemSortList));
    }

    public void GetAllCannotBuyBySex()
    {
        List<ShopCatalogInfo> listRecommend = ShopCatalogConfig.GetInstance().GetAllCannotBuy();
        int sex = ShoppingMallControl.Instance.nSelectSex;
        List<MallItemVo> itemSortList = ShopDataManager.GetInstance().GetDataListBySex(listRecommend, sex);
        this._ShoppingView.UpdateItemList(FLUtils.SortMallList(itemSortList));
    }

    public void GetAllPet()
    {
        List<ShopCatalogInfo> listPet = ShopCatalogConfig.GetInstance().GetAllPet();
        int sex = ShoppingMallControl.Instance.nSelectSex;
        List<MallItemVo> itemSortList = ShopDataManager.GetInstance().GetDataListBySex(listPet, sex);
        

        this._ShoppingView.UpdateItemList(FLUtils.SortMallList(itemSortList));
    }
    /// <summary>
    /// Returns the sorted list instead of pushing it to the view, leaving display to the caller.
    /// </summary>
    public List<MallItemVo> GetAllSvip()
    {
        List<ShopCatalogInfo> listPet = ShopCatalogConfig.GetInstance().GetAllSvip();
        int sex = ShoppingMallControl.Instance.nSelectSex;
        List<MallItemVo> itemSortList = ShopDataManager.GetInstance().GetDataListBySex(listPet, sex);


        return FLUtils.SortMallList(itemSortList);
    }
}
