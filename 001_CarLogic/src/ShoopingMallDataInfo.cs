/*
 * Builds MallItemVo shop entries by joining catalog rows with their item-template rows and their
 * shop-item price options, and wraps many single-value lookups on the config singletons.
 * ItemTemplateInfo holds one parsed template row. ItemTemplateConfig keeps the loaded templates in
 * two dictionaries, one keyed by id and one by picture path, and InitXML must fill them before any
 * lookup. The list builders clear and refill one shared mallItemList on every call. Price options
 * are read by position: their count decides which duration flags GetDaysType sets, and the days
 * type picks the option at that index.
 */
using System.Collections.Generic;

/// <summary>
/// Created lazily through GetInstance. The constructor is public, so a separately constructed
/// instance has its own mallItemList and discountList.
/// </summary>
public class ShopDataManager
{
	private static ShopDataManager m_Instance = null;

	/// <summary>
	/// getDataList, GetDataListByDressUpTypeAndSex and GetDataListBySex each return this same list
	/// object. A caller that keeps one result sees it emptied and refilled by the next call to any
	/// of the three.
	/// </summary>
	public List<MallItemVo> mallItemList = new List<MallItemVo>();
	public List<DiscountVo> discountList = new List<DiscountVo>();
	public static Dictionary<int, int> DebrusShopDictionary = new Dictionary<int, int>();
	
	public ShopDataManager()
	{
	}

	/// <summary>
	/// Creates the instance on the first call and returns that same object on every later call.
	/// </summary>
	public static ShopDataManager GetInstance()
	{
		if (null == m_Instance)
		{
			m_Instance = new ShopDataManager();
		}
		
		return m_Instance;
	}

	/// <summary>
	/// 获取数据列表
	/// </summary>
	/// <param name="list"></param>
	/// <param name="_moneyType"></param>
	/// <returns></returns>
    public List<MallItemVo> getDataList(List<ShopCatalogInfo> list, int _moneyType=0)
    {
        // Clearing first means the returned list holds only this call's rows. Copy the result, for
        // example with new List<MallItemVo>(result), before calling another builder if both
        // results are needed.
        mallItemList.Clear();
        foreach (var catalog in list)
        {
            // GetItemById returns null and logs an error for an unknown template id, so a catalog
            // row with no template entry is skipped.
            ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(catalog.m_templateId);
			
			// A row becomes an item only when its template exists and checkCanSell accepts the
			// catalog row. Because && short-circuits, checkCanSell is not called for rows without
			// a template.
			if (templateInfo != null && ShoppingMall_Utils.checkCanSell(catalog))
            {
                MallItemVo item = new MallItemVo();
                // ToArray and the List constructor give the item its own list. Adding or removing
                // options on item.ShopItemList does not change the list ShopItemConfig returned,
                // though the ShopItemInfo objects are shared.
                item.ShopItemList = new List<ShopItemInfo>(ShopItemConfig.GetInstance().GetInfoByCatalogId(catalog.m_shopCatalogId).ToArray());
                item.templateId = catalog.m_templateId;
                item.shopCatalogId = catalog.m_shopCatalogId;
                item.Catalog_levelNeeded = catalog.m_levelNeeded;
                item.Catalog_VIPLevelNeeded = catalog.m_VIPLevelNeeded;
                item.CataLog_RoleLimitNum = catalog.m_RoleLimit;
                item.CataLog_kinglimit = catalog.m_kinglimit;
                item.Catalog_recommendScore = catalog.m_recommendScore;
                item.Catalog_beginTime = catalog.m_beginTime;
                item.Catalog_endTime = catalog.m_endTime;
                item.Catalog_proBeginTime = catalog.m_proBeginTime;
                item.Catalog_proEndTime = catalog.m_proEndTime;
                item.Catalog_Discount = catalog.m_Discount;
                item.Catalog_shopItemStatus = catalog.m_shopItemStatus;
                item.Catalog_isHide = catalog.m_isHide;
                item.Catalog_isExist = catalog.m_isExist;

			    item.Catalog_isTop = catalog.isTop;
			    item.Catalog_displayTab = catalog.displayTab;

                item.Template_mainItemType = templateInfo.m_mainItemType;
                item.Template_subItemType = templateInfo.m_subItemType;
                item.Template_itemName = templateInfo.m_itemName;
                item.Template_itemClass = templateInfo.m_itemClass;
                item.Template_pic = templateInfo.m_pic;
                item.Template_needLevel = templateInfo.m_needLevel;
                item.Template_needSex = templateInfo.m_needSex;
                item.Template_maxNum = templateInfo.m_maxNum;
                item.Template_BaseGlamour = templateInfo.m_baseGlamour;
                item.Template_Value = templateInfo.m_value;
                item.Template_description = templateInfo.m_description;
				
				// A _moneyType of 0, the default, keeps every sellable row. Any other value keeps
				// a row only when its first price option uses that currency. For example, with
				// _moneyType 2, a row whose ShopItemList[0].m_currencyType is 2 is kept, while a
				// row priced first in another currency is dropped. A row with no options is also
				// dropped, and the Count check comes first so that index 0 is never read on an
				// empty list.
				if(_moneyType == 0)
				{
					mallItemList.Add(item);
				}
			   else
				{
					if(item.ShopItemList.Count > 0 && item.ShopItemList[0].m_currencyType == _moneyType)
					{
						mallItemList.Add(item);
					}
				}
            }
        }
		
        return mallItemList;
    }

	/// <summary>
	/// 获取商城数据列表
	/// </summary>
	/// <param name="list"></param>
	/// <param name="nSubType"></param>
	/// <param name="nSex"></param>
	/// <returns></returns>
	public List<MallItemVo> GetDataListByDressUpTypeAndSex(List<ShopCatalogInfo> list, int nSubType, int nSex)
	{
		// Keeps only rows whose template sub type equals nSubType and whose needSex equals nSex
		// exactly. So a template with needSex 0 matches only when nSex is 0, unlike
		// GetDataListBySex. Role limit, king limit, top flag and display tab are not copied onto
		// these items. No currency filter is applied.
		mallItemList.Clear();
		foreach (var catalog in list)
		{
			ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(catalog.m_templateId);
			// The null test comes first in the && chain, so the sub-type and sex checks never
			// dereference a missing template.
			if (templateInfo != null && ShoppingMall_Utils.checkCanSell(catalog) && templateInfo.m_subItemType == nSubType && templateInfo.m_needSex == nSex)
			{
				MallItemVo item = new MallItemVo();
				item.ShopItemList = new List<ShopItemInfo>(ShopItemConfig.GetInstance().GetInfoByCatalogId(catalog.m_shopCatalogId).ToArray());
				item.templateId = catalog.m_templateId;
				item.shopCatalogId = catalog.m_shopCatalogId;
				item.Catalog_levelNeeded = catalog.m_levelNeeded;
				item.Catalog_VIPLevelNeeded = catalog.m_VIPLevelNeeded;
				item.Catalog_recommendScore = catalog.m_recommendScore;
				item.Catalog_beginTime = catalog.m_beginTime;
				item.Catalog_endTime = catalog.m_endTime;
				item.Catalog_proBeginTime = catalog.m_proBeginTime;
				item.Catalog_proEndTime = catalog.m_proEndTime;
				item.Catalog_Discount = catalog.m_Discount;
				item.Catalog_shopItemStatus = catalog.m_shopItemStatus;
				item.Catalog_isHide = catalog.m_isHide;
				item.Catalog_isExist = catalog.m_isExist;

				item.Template_mainItemType = templateInfo.m_mainItemType;
				item.Template_subItemType = templateInfo.m_subItemType;
				item.Template_itemName = templateInfo.m_itemName;
				item.Template_itemClass = templateInfo.m_itemClass;
				item.Template_pic = templateInfo.m_pic;
				item.Template_needLevel = templateInfo.m_needLevel;
				item.Template_needSex = templateInfo.m_needSex;
				item.Template_maxNum = templateInfo.m_maxNum;
				item.Template_BaseGlamour = templateInfo.m_baseGlamour;
				item.Template_Value = templateInfo.m_value;
				item.Template_description = templateInfo.m_description;

				mallItemList.Add(item);
			}
		}
		return mallItemList;
	}
	
	/// <summary>
	/// 获取 总体要展示的 例如 车，改装
	/// </summary>
	/// <param name="list"></param>
	/// <param name="_sex"></param>
	/// <returns></returns>
	public List<MallItemVo> GetDataListBySex(List<ShopCatalogInfo> list, int _sex)
	{
		mallItemList.Clear();
		foreach (var catalog in list)
		{
			ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(catalog.m_templateId);
			
			// A catalog row with no template is skipped rather than dereferenced.
			if (templateInfo == null)
			{
				continue;
			}	
			// needSex 0 matches any _sex. With _sex 1, templates with needSex 1 or 0 are kept and
			// needSex 2 is dropped. The sellability check runs only after the sex test passes.
			if (templateInfo.m_needSex == _sex || templateInfo.m_needSex == 0)
			{
				if(ShoppingMall_Utils.checkCanSell(catalog))
				{
					MallItemVo item = new MallItemVo();
					item.ShopItemList = new List<ShopItemInfo>(ShopItemConfig.GetInstance().GetInfoByCatalogId(catalog.m_shopCatalogId).ToArray());
					item.templateId = catalog.m_templateId;
					item.shopCatalogId = catalog.m_shopCatalogId;
					item.CataLog_RoleLimitNum = catalog.m_RoleLimit;
                    item.CataLog_kinglimit = catalog.m_kinglimit;
					item.Catalog_levelNeeded = catalog.m_levelNeeded;
					item.Catalog_VIPLevelNeeded = catalog.m_VIPLevelNeeded;
					item.Catalog_recommendScore = catalog.m_recommendScore;
					item.Catalog_beginTime = catalog.m_beginTime;
					item.Catalog_endTime = catalog.m_endTime;
					item.Catalog_proBeginTime = catalog.m_proBeginTime;
					item.Catalog_proEndTime = catalog.m_proEndTime;
					item.Catalog_Discount = catalog.m_Discount;
					item.Catalog_shopItemStatus = catalog.m_shopItemStatus;
					item.Catalog_isHide = catalog.m_isHide;
					item.Catalog_isExist = catalog.m_isExist;

				    item.Catalog_isTop = catalog.isTop;
				    item.Catalog_displayTab = catalog.displayTab;

					item.Template_mainItemType = templateInfo.m_mainItemType;
					item.Template_subItemType = templateInfo.m_subItemType;
					item.Template_itemName = templateInfo.m_itemName;
					item.Template_itemClass = templateInfo.m_itemClass;
					item.Template_pic = templateInfo.m_pic;
					item.Template_needLevel = templateInfo.m_needLevel;
					item.Template_needSex = templateInfo.m_needSex;
					item.Template_maxNum = templateInfo.m_maxNum;
					item.Template_BaseGlamour = templateInfo.m_baseGlamour;
					item.Template_Value = templateInfo.m_value;
					item.Template_description = templateInfo.m_description;
					
					mallItemList.Add(item);
				}				
			}
		}
		
		return mallItemList;
	}

	/// <summary>
	/// 通过装备的ItemId获取商品id列表
	/// </summary>
	/// <param name="_itemId"></param>
	/// <returns></returns>	
	public List<int> GetItemInfoByItemId(int _itemId)
	{
		// The empty list created here is replaced by whatever GetShopItemIdListByCatalogId
		// returns. The catalog id is found by treating _itemId as a template id.
		List<int> shopItemList = new List<int>();

		int catalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(_itemId);
		shopItemList = ShopItemConfig.GetInstance().GetShopItemIdListByCatalogId(catalogId);

        return shopItemList;
	}
	
	/// <summary>
	/// 通过templateId 获取物品信息
	/// </summary>
	/// <param name="_templateId"></param>
	/// <returns></returns>	
	public MallItemVo GetItemInfoByTemplateId(int _templateId)
	{
		// Returns null only when the template is missing. When the catalog row is missing, it logs
		// and still returns an item with its template fields and price options filled, leaving the
		// catalog fields unset.
		MallItemVo item = null;
		ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(_templateId);
				
		if(templateInfo != null)
		{
			item = new MallItemVo ();
			
			int catalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(templateInfo.m_templateId);
			// The catalog id is what gets passed to GetInfoByTemplateId. GetDaysType,
			// GetCurrentShopItemId and GetDrawingItemInfoByTemplateId fetch their option lists the
			// same way.
			item.ShopItemList = new List<ShopItemInfo>(ShopItemConfig.GetInstance().GetInfoByTemplateId(catalogId).ToArray());
			item.templateId = _templateId;

			ShopCatalogInfo catalogInfo = ShopCatalogConfig.GetInstance().GetSingleShopCatalogItemByCatlogId(catalogId);
			
			if(catalogInfo != null)
			{
				// Replaces the templateId set above with the catalog row's own template id.
				item.templateId = catalogInfo.m_templateId;
				item.shopCatalogId = catalogInfo.m_shopCatalogId;
				item.Catalog_levelNeeded = catalogInfo.m_levelNeeded;
				item.Catalog_VIPLevelNeeded = catalogInfo.m_VIPLevelNeeded;
				item.CataLog_RoleLimitNum = catalogInfo.m_RoleLimit;
                item.CataLog_kinglimit = catalogInfo.m_kinglimit;
                item.Catalog_recommendScore = catalogInfo.m_recommendScore;
				item.Catalog_beginTime = catalogInfo.m_beginTime;
				item.Catalog_endTime = catalogInfo.m_endTime;
				item.Catalog_proBeginTime = catalogInfo.m_proBeginTime;
				item.Catalog_proEndTime = catalogInfo.m_proEndTime;
				item.Catalog_Discount = catalogInfo.m_Discount;
				item.Catalog_shopItemStatus = catalogInfo.m_shopItemStatus;
				item.Catalog_isHide = catalogInfo.m_isHide;
				item.Catalog_isExist = catalogInfo.m_isExist;

				item.Catalog_isTop = catalogInfo.isTop;
				item.Catalog_displayTab = catalogInfo.displayTab;
			} else {
				D.LogError("没有该物品上架信息No match cataItem is found >> cataItem is null templateId=" + templateInfo.m_templateId);
			}
			
			item.Template_mainItemType = templateInfo.m_mainItemType;
			item.Template_subItemType = templateInfo.m_subItemType;
			item.Template_itemName = templateInfo.m_itemName;
			item.Template_itemClass = templateInfo.m_itemClass;
			item.Template_pic = templateInfo.m_pic;
			item.Template_needLevel = templateInfo.m_needLevel;
			item.Template_needSex = templateInfo.m_needSex;
			item.Template_maxNum = templateInfo.m_maxNum;
			item.Template_BaseGlamour = templateInfo.m_baseGlamour;
			item.Template_Value = templateInfo.m_value;
			item.Template_description = templateInfo.m_description;
		}		
		
		return item;
	}

	/// <summary>
	/// 从itemTemplate表中获取魅力值
	/// </summary>
	/// <param name="_templateId"></param>
	/// <returns></returns>
	public int GetItemTemplate_GlamourByID(int _templateId)
	{
		// Returns 0 for an unknown template id, after GetItemById has logged the miss.
		ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(_templateId);
		if (info!=null) {
			return info.m_baseGlamour;
		}
		return 0;
	}
	
	/// <summary>
	/// 获取道具对应天数类型：长期，七天，二十四小时
	/// </summary>
	/// <param name="_templateId"></param>
	public bool[] GetDaysType (int _templateId)
	{
		// The flags start false, so an empty option list yields [false, false, false]. Otherwise
		// the option count sets flags left to right: 1 option gives [true, false, false], 2 give
		// [true, true, false], and 3 or more set all three. Flag indices 0 to 2 are the _daysType
		// values GetCurrentShopItemId reads.
		bool[] dayType = new bool[3];
		
		// The MallItemVo serves only as a holder for the fetched option list.
		MallItemVo item = new MallItemVo();
		
		int catalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(_templateId);
		item.ShopItemList = new List<ShopItemInfo>(ShopItemConfig.GetInstance().GetInfoByTemplateId(catalogId).ToArray());

		if(item.ShopItemList.Count > 0)
		{
			if(item.ShopItemList.Count == 1)
			{ 
				dayType[0] = true;
				dayType[1] = false;
				dayType[2] = false;
			}

			if(item.ShopItemList.Count == 2)
			{
				dayType[0] = true;
				dayType[1] = true;
				dayType[2] = false;
			}	

			if(item.ShopItemList.Count >= 3)
			{
				dayType[0] = true;
				dayType[1] = true;
				dayType[2] = true;
			}	
		}
		
		//返回数组类型包含了几天的道具信息
		return dayType;
	}

	/// <summary>
	/// 获取对应当前天数类型的道具   shopItemId , currencyType, currencyNeeded, validDate, count 
	/// </summary>
	/// <param name="_templateId"></param>
	/// <param name="_daysType"></param>
	public int[] GetCurrentShopItemId (int _templateId, int _daysType)
	{
		int shopItemId = 0;   //1 = 长期  2 = 7天  3 = 24h  注意每个天数的数组listShopItemId里的各个值都不尽相同
								//并非对应0 = 1 、1 = 2、 2 = 3
		int currencyType = 0;
		int currencyNeeded = 0;
		int validDate = 0;
		int count = 0;
        
        int mainType = 0;
        int subType = 0;

		
        // Result layout is [shopItemId, currencyType, currencyNeeded, validDate, count, mainType,
        // subType]. The initializer only creates seven zeros, since each slot is reassigned at the
        // end.
        int[] itemIndo ={shopItemId, currencyType, currencyNeeded, validDate, count, mainType,subType};

		MallItemVo item = new MallItemVo();

		int catalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(_templateId);
		item.ShopItemList = new List<ShopItemInfo>(ShopItemConfig.GetInstance().GetInfoByTemplateId(catalogId).ToArray());

        // Goes through this class's GetTemplateVoByTemplateId. An unknown id leaves mainType and
        // subType at 0, and GetItemById logs the miss.
        ItemTemplateInfo templateInfo = GetInstance().GetTemplateVoByTemplateId(_templateId);
        if (templateInfo != null)
        {
            mainType = templateInfo.m_mainItemType;
            subType = templateInfo.m_subItemType;
        }

		// _daysType picks an option by position: 0, 1 or 2 reads ShopItemList at that index. A
		// list shorter than the index throws ArgumentOutOfRangeException, so check GetDaysType's
		// flags first. Any other _daysType leaves the first five slots 0 while the two type slots
		// are still filled.
		if (_daysType == 0)
		{
			shopItemId = item.ShopItemList[0].m_shopItemId;
			currencyType = item.ShopItemList[0].m_currencyType;
			currencyNeeded = item.ShopItemList[0].m_currencyNeeded;
			validDate = item.ShopItemList[0].m_validDate;
			count = item.ShopItemList[0].m_count;
		}
		
		if (_daysType == 1)
		{
			shopItemId = item.ShopItemList[1].m_shopItemId;
			currencyType = item.ShopItemList[1].m_currencyType;
			currencyNeeded = item.ShopItemList[1].m_currencyNeeded;
			validDate = item.ShopItemList[1].m_validDate;
			count = item.ShopItemList[1].m_count;
		}
		
		if (_daysType == 2)
		{
			shopItemId = item.ShopItemList[2].m_shopItemId;
			currencyType = item.ShopItemList[2].m_currencyType;
			currencyNeeded = item.ShopItemList[2].m_currencyNeeded;
			validDate = item.ShopItemList[2].m_validDate;
			count = item.ShopItemList[2].m_count;
		}

        itemIndo[0] = shopItemId;
        itemIndo[1] = currencyType;
        itemIndo[2] = currencyNeeded;
        itemIndo[3] = validDate;
        itemIndo[4] = count;
        itemIndo[5] = mainType;
        itemIndo[6] = subType;

        return itemIndo;
	}

    /// <summary>
    /// Six-slot form of GetCurrentShopItemId, without subType. It always reads the first price
    /// option, so the template's catalog needs at least one option or the index throws.
    /// </summary>
    public int[] GetDrawingItemInfoByTemplateId(int _templateId)
    {
        int shopItemId = 0;
        int currencyType = 0;
        int currencyNeeded = 0;
        int validDate = 0;
        int count = 0;
        int mainType = 0;

        int[] itemIndo = { shopItemId, currencyType, currencyNeeded, validDate, count, mainType };

        MallItemVo item = new MallItemVo();

        int catalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(_templateId);
        item.ShopItemList = new List<ShopItemInfo>(ShopItemConfig.GetInstance().GetInfoByTemplateId(catalogId).ToArray());

        ItemTemplateInfo templateInfo = GetInstance().GetTemplateVoByTemplateId(_templateId);
        if (templateInfo != null)
        {
            mainType = templateInfo.m_mainItemType;
        }
        shopItemId = item.ShopItemList[0].m_shopItemId;
        currencyType = item.ShopItemList[0].m_currencyType;
        currencyNeeded = item.ShopItemList[0].m_currencyNeeded;
        validDate = item.ShopItemList[0].m_validDate;
        count = item.ShopItemList[0].m_count;

        itemIndo[0] = shopItemId;
        itemIndo[1] = currencyType;
        itemIndo[2] = currencyNeeded;
        itemIndo[3] = validDate;
        itemIndo[4] = count;
        itemIndo[5] = mainType;

        return itemIndo;
    }
	
	/// <summary>
	/// 图片路径查找ItemTemplate表
	/// </summary>
	/// <param name="_picString"></param>
	/// <returns></returns>
	public ItemTemplateInfo GetTemplateInfoByPicPath(string _picString)
	{
		var templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByPicPath(_picString);
		return templateInfo;
	}

    /// <summary>
    /// ItemTemplateConfig returns int.MinValue for a null or unknown path. The initial value here
    /// is always overwritten.
    /// </summary>
    public int GetTemplateIdByPicPath(string _picString)
    {
		int templateId = int.MinValue;
		
		templateId = ItemTemplateConfig.GetInstance().GetTemplateIdByPicPath(_picString);
		
		return templateId;
    }
	
	/// <summary>
	/// ItemTemplateConfig returns an empty string when no template has this id.
	/// </summary>
	public string GetPicPathByTemplateId(int _id)
	{
		string picPath = string.Empty;
		
		picPath = ItemTemplateConfig.GetInstance().GetPicPathByTemplateId(_id);
		
		return picPath;
	}

    /// <summary>
    /// -10 is what ItemTemplateConfig returns when no template name matches.
    /// </summary>
    public int GetTemplateIdByItemName(string _name)
    {
        int templateId = -10;
        templateId = ItemTemplateConfig.GetInstance().GetTemplateIdByItemName(_name);
        return templateId;
    }

	public ItemTemplateInfo GetTemplateVoByTemplateId(int _templateId)
	{
		ItemTemplateInfo itemTemplateInfo = null;
				
		itemTemplateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(_templateId);
		
		return itemTemplateInfo;
	}
	
	/// <summary>
	/// The result comes from ShopItemConfig. The local 0 is overwritten before return.
	/// </summary>
	public int GetTemplateIdByShopItemId(int _shopItemId)
	{
		int templateId = 0;
		
		templateId = ShopItemConfig.GetInstance().GetTemplateIdByShopItemId(_shopItemId);
		
		return templateId;
	}
	
	/// <summary>
	/// ItemTemplateConfig returns -10 when the id is not found, matching the initial value here.
	/// </summary>
	public int GetMainItemTypeByTemplateId(int _templateId)
	{
		int mainItemType = -10;
		
		mainItemType = ItemTemplateConfig.GetInstance().GetMainItemTypeByTemplateId(_templateId);
		
		return mainItemType;
	}
	
	public int GetSubItemTypeByTemplateId(int _templateId)
	{
		int subItemType = -10;
		
		subItemType = ItemTemplateConfig.GetInstance().GetSubItemTypeByTemplateId(_templateId);
		
		return subItemType;
	}
	
	/// <summary>
	/// Yields an empty string for ids that are not car templates, or whose sub type is not one of
	/// the four mapped car types.
	/// </summary>
	public string GetCarTypeByCarId(int _carId)
	{
		string carTypeString = string.Empty;
		
		carTypeString = ItemTemplateConfig.GetInstance().GetCarTypeStringByCarId(_carId);
		
		return carTypeString;
	}

	/// <summary>
	/// 通过商品id获取对应天数（表中存储是秒）
	/// </summary>
	/// <param name="_shopItemId"></param>
	public int GetValidDateByShopItemId(int _shopItemId)
	{
		int validDate = 0;
		
		validDate = ShopItemConfig.GetInstance().GetValidDateByShopItemId(_shopItemId);
		
		return validDate;
	}

    public int GetCarScoreByTemplateId(int _templateId)
    {
        int carScore = 0;

        carScore = CarItemConfig.GetInstance().GetCarScoreByCarId(_templateId);

        return carScore;
    }

	public CarLevelClass GetCarItemClassByTemplateId(int _templateId)
	{
		return ItemTemplateConfig.GetInstance().GetCarItemClassByTemplateId(_templateId);
	}

    /// <summary>
    /// 获得所有可出售的车
    /// </summary>
    /// <returns></returns>
    public List<MallItemVo> GetAllCar()
    {
        // GetAllCar, GetAllDressUp and GetAllProps use the default money type 0, so no currency
        // filter applies. All three return mallItemList, so a GetAllCar result is emptied by a
        // later GetAllDressUp call.
        return getDataList(ShopCatalogConfig.GetInstance().GetAllCarInfo());
    }

    /// <summary>
    /// 获得所有的可出售的衣服
    /// </summary>
    /// <returns></returns>
    public List<MallItemVo> GetAllDressUp()
    {
        return getDataList(ShopCatalogConfig.GetInstance().GetAllDressUp());
    }

    /// <summary>
    /// 获得所有的可出售的道具
    /// </summary>
    /// <returns></returns>
    public List<MallItemVo> GetAllProps()
    {
        return getDataList(ShopCatalogConfig.GetInstance().GetAllProps());
    }

    /// <summary>
    /// 判断该物品是否隐藏
    /// </summary>
    /// <param name="_tmpId"></param>
    /// <returns></returns>
    public bool CheckItemIsHide(int _tmpId)
    {
        bool ishide = false;
        ishide = ShopCatalogConfig.GetInstance().CheckItemIsHide(_tmpId);
        return ishide;
    }

	/// <summary>
	/// Needs LbodyConfig.InitXML to have run, because that lookup iterates its dictionary. Returns
	/// null when no definition matches.
	/// </summary>
	public LbodyDefineInfo GetLbodyVoByTemplateId(int _templateId)
	{
		LbodyDefineInfo lbodyDefineInfo = null;
			
		lbodyDefineInfo=LbodyConfig.GetInstance().GetLbodyVoByTemplateId(_templateId);
			
		return lbodyDefineInfo;
	}
}



/// <summary>
/// One row of the item-template table. The TableColumn names are the same column strings
/// ParseDataInfo reads from TableData.
/// </summary>
[TableFile(PK = "templateId")]
public class ItemTemplateInfo : DUniqueInfo
{
    [TableColumn(Name = "templateId")]
    public int m_templateId;

    [TableColumn(Name = "mainItemType")]
    public int m_mainItemType;
    // As the bags are kept: 2 dress-up, 6 parts, 9 car parts (skins).
    public enum MainItemMode { Costume = 2, Part = 6, CarSkin = 9 }

    [TableColumn(Name = "subItemType")]
    public int m_subItemType;

    [TableColumn(Name = "itemName")]
    public string m_itemName;

    [TableColumn(Name = "itemClass")]
    public CarLevelClass m_itemClass;

    [TableColumn(Name = "pic")]
    public string m_pic;

    [TableColumn(Name = "needLevel")]
    public int m_needLevel;

    [TableColumn(Name = "needSex")]
    public int m_needSex;

    [TableColumn(Name = "maxNum")]
    public int m_maxNum;

    [TableColumn(Name = "baseGlamour")]
    public int m_baseGlamour;

    [TableColumn(Name = "value")]
    public int m_value;

    [TableColumn(Name = "baseBufferType")]
    public int m_bufType;

    [TableColumn(Name = "baseBufferValue")]
    public float m_bufValue;

    [TableColumn(Name = "globalBuy")]
    public bool m_globalBuy;//全局限购标志
    
    [TableColumn(Name = "mainSource")]
    public string m_mainSource;

    [TableColumn(Name = "subSource")]
    public string m_subSource;

    [TableColumn(Name = "getPathWarn")]
    public string m_getPathDes;

    [TableColumn(Name = "description")]
    public string m_description;

	[TableColumn(Name = "useActive")]
	public bool m_useActive;
	
	[TableColumn(Name = "chipShop")]
	public int m_DebrisShop;// 碎片合成商品Catalog标志
	
    [TableColumn(Name = "correlationItem")]
    public string m_correlationItem;

    [TableColumn(Name = "animation")]
    public string m_animationName;

    [TableColumn(Name = "actorRaise")]
    public float m_actorRaise;

    [TableColumn(Name = "modelResource")]
    public string m_modelResource;

    public ItemTemplateInfo()
    {
    }

    /// <summary>
    /// Looks up the car config on every access rather than storing it.
    /// </summary>
    public CarItemInfo CarInfo
    {
        get { return CarItemConfig.GetInstance().GetCarConfigInfoByCarId(m_templateId); }
    }

    /// <summary>
    /// A main item type of 1 marks a car. GetCarTypeByCarId applies the same test.
    /// </summary>
    public bool IsCar
    {
        get { return m_mainItemType == 1; }
    }

    public bool IsDressUp
    {
        get { return m_mainItemType == 2; }
    }

    /// <summary>
    /// Reads only tableData and builds one new info per row, in row order. itemClass is parsed by
    /// name with Enum.Parse, which throws ArgumentException for text that is not a CarLevelClass
    /// member, ending the whole parse.
    /// </summary>
    public List<ItemTemplateInfo> ParseDataInfo(TableData tableData)
    {
        List<ItemTemplateInfo> itemTemplateInfoList = new List<ItemTemplateInfo>();
        for (int i = 0; i < tableData.RowCount; ++i)
        {
            ItemTemplateInfo itemTemplateInfo = new ItemTemplateInfo();
            itemTemplateInfo.m_templateId = tableData.GetValue<int>(i, "templateId");
            itemTemplateInfo.m_mainItemType = tableData.GetValue<int>(i, "mainItemType");
            itemTemplateInfo.m_subItemType = tableData.GetValue<int>(i, "subItemType");
            itemTemplateInfo.m_itemName = tableData.GetValue(i, "itemName");
			itemTemplateInfo.m_itemClass = (CarLevelClass)System.Enum.Parse(typeof(CarLevelClass), (tableData.GetValue(i, "itemClass")));
            itemTemplateInfo.m_pic = tableData.GetValue(i, "pic");
            itemTemplateInfo.m_needLevel = tableData.GetValue<int>(i, "needLevel");
            itemTemplateInfo.m_needSex = tableData.GetValue<int>(i, "needSex");
            itemTemplateInfo.m_maxNum = tableData.GetValue<int>(i, "maxNum");
			itemTemplateInfo.m_baseGlamour =  tableData.GetValue<int>(i, "baseGlamour");  //魅力基值
			itemTemplateInfo.m_value = tableData.GetValue<int>(i, "value");
            itemTemplateInfo.m_bufType = tableData.GetValue<int>(i, "baseBufferType");
            itemTemplateInfo.m_bufValue = tableData.GetValue<float>(i, "baseBufferValue");
			itemTemplateInfo.m_mainSource = tableData.GetValue(i, "mainSource");
			itemTemplateInfo.m_subSource = tableData.GetValue(i, "subSource");
            itemTemplateInfo.m_getPathDes = tableData.GetValue(i, "getPathWarn");
			itemTemplateInfo.m_description = tableData.GetValue(i, "description");
            itemTemplateInfo.m_useActive = StringToBool(tableData.GetValue(i, "useActive"));
            itemTemplateInfo.m_correlationItem = tableData.GetValue(i, "correlationItem");
			itemTemplateInfo.m_animationName = tableData.GetValue(i, "animation");
			itemTemplateInfo.m_actorRaise = tableData.GetValue<float>(i, "actorRaise");
			itemTemplateInfo.m_globalBuy = StringToBool(tableData.GetValue(i, "globalBuy"));
			itemTemplateInfo.m_modelResource = tableData.GetValue(i, "modelResource");
			itemTemplateInfo.m_DebrisShop = tableData.GetValue<int>(i, "chipShop");
			
			itemTemplateInfoList.Add(itemTemplateInfo);
		}
		
		return itemTemplateInfoList;
	}
	
    /// <summary>
    /// Returns true only when the value converts to 1, so "0" or "2" both give false.
    /// </summary>
    public bool StringToBool(string num)
    {
        if (num.ToInt32() == 1)
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// Lazily created singleton holding the template dictionaries. Every lookup below depends on
/// InitXML having filled them.
/// </summary>
public class ItemTemplateConfig
{
    private static ItemTemplateConfig m_Instance = null;

    public Dictionary<int, ItemTemplateInfo> m_Defines;
    public Dictionary<string, ItemTemplateInfo> m_DicPicDefines;

    public ItemTemplateConfig()
    {
    }

    public static ItemTemplateConfig GetInstance()
    {
        if (m_Instance == null)
            m_Instance = new ItemTemplateConfig();
        return m_Instance;
    }

    /// <summary>
    /// The loaded list's first element is the id-keyed dictionary and its second the picture-keyed
    /// one. The as casts leave a field null if an element has another type.
    /// </summary>
    public void InitXML()
    {
        List<System.Object> definesList = XmlOperation.Instance.LoadXMLItemTemplate();
        m_Defines = definesList[0] as Dictionary<int, ItemTemplateInfo>;
        m_DicPicDefines = definesList[1] as Dictionary<string, ItemTemplateInfo>;
    }

    /// <summary>
    /// Checks the key before indexing so a miss does not throw. A miss logs an error and returns
    /// null, and every caller in ShopDataManager null-checks or passes the null on.
    /// </summary>
    public ItemTemplateInfo GetItemById(int id)
    {
        ItemTemplateInfo result = null;
        if (m_Defines.ContainsKey(id))
        {
            result = m_Defines[id];
        }
        else
        {
            D.LogError("=========== itemTemplate 表找不到  id = " + id);
        }
        return result;
    }

    /// <summary>
    /// The catalog id is used unchanged as the key into the template dictionary.
    /// </summary>
    public ItemTemplateInfo GetTemplateItemInfoByShopCatalogId(int _ShopCatalogId)
    {
        return GetItemById(_ShopCatalogId);
    }

    public ItemTemplateInfo GetTemplateItemInfoByTemplateId(int _templateId)
    {
        return GetItemById(_templateId);
    }
	
	public ItemTemplateInfo GetTemplateItemInfoByPicPath(string _picString)
    {
		ItemTemplateInfo itemTemplateInfo = null;
		
		// The null check comes first because Dictionary.ContainsKey throws ArgumentNullException
		// on a null key. A miss returns null without logging, unlike GetItemById.
		if(_picString != null && m_DicPicDefines.ContainsKey(_picString))
		{
			itemTemplateInfo = m_DicPicDefines[_picString];
            return itemTemplateInfo;
		}
        return null;
    }
	
	public int GetTemplateIdByPicPath(string _picString)
	{
		int templateId = int.MinValue;
		
		// Same guard as above. A null or unknown path returns int.MinValue.
		if(_picString != null && m_DicPicDefines.ContainsKey(_picString))
		{
			templateId = m_DicPicDefines[_picString].m_templateId;
		}
		
		return templateId;
	}
	
    /// <summary>
    /// Scans all entries comparing m_templateId rather than using the key. The first match in
    /// enumeration order wins, and an empty string means none matched.
    /// </summary>
    public string GetPicPathByTemplateId(int _id)
    {
        string picPath = string.Empty;
        foreach (KeyValuePair<int, ItemTemplateInfo> pair in m_Defines)
        {
            if (pair.Value.m_templateId == _id)
            {
                picPath = pair.Value.m_pic;
                break;
            }
        }
        return picPath;
    }

    /// <summary>
    /// Uses exact, case-sensitive string equality. If two templates share a name, the one
    /// enumerated first is returned. -10 means no match.
    /// </summary>
    public int GetTemplateIdByItemName(string _name)
    {
        int templateId = -10;
        foreach (KeyValuePair<int, ItemTemplateInfo> pair in m_Defines)
        {
            if (pair.Value.m_itemName == _name)
            {
                templateId = pair.Value.m_templateId;
                break;
            }
        }
        return templateId;
    }
	
	/// <summary>
	/// Linear scan by m_templateId. -10 is returned when the id is absent.
	/// </summary>
	public int GetSubItemTypeByTemplateId(int _templateId)
	{
		int subItemType = -10;
		
		foreach (KeyValuePair<int, ItemTemplateInfo> pair in m_Defines)
		{
			if (pair.Value.m_templateId == _templateId)
			{
                subItemType = pair.Value.m_subItemType;
				break;
			}
		}
		
		return subItemType;
	}
	
	/// <summary>
	/// Maps four CarType values to UI text keys. NONE and any other value fall through the switch,
	/// leaving the empty string.
	/// </summary>
	public string GetCarTypeStringByCarId(int _carId)
	{
		string carTypeString = string.Empty;
		
		switch (GetCarTypeByCarId(_carId))
        {
            case CarType.Blance:
				carTypeString = Singleton<UIText>.Instance.GetTextValue("GarageScene_CarType_JunHeng");
                break;
            case CarType.Speed:
				carTypeString = Singleton<UIText>.Instance.GetTextValue("GarageScene_CarType_SuDu");
                break;
            case CarType.Acclerate:
				carTypeString = Singleton<UIText>.Instance.GetTextValue("GarageScene_CarType_JiaSu");
                break;
            case CarType.Gas:
				carTypeString = Singleton<UIText>.Instance.GetTextValue("GarageScene_CarType_JiQi");
                break;
        }
	
		return carTypeString;
	}

    /// <summary>
    /// Only entries with main item type 1 count, so the id of a non-car template returns NONE. The
    /// sub type is cast straight to CarType without a range check.
    /// </summary>
    public CarType GetCarTypeByCarId(int _carId)
    {
        CarType type = CarType.NONE;
        foreach (KeyValuePair<int, ItemTemplateInfo> pair in m_Defines)
        {
            //只能使用itemTemplate表中的车
            if (pair.Value.m_templateId == _carId && pair.Value.m_mainItemType == 1)
            {
                return (CarType)pair.Value.m_subItemType;
            }
        }
        return type;
    }
  
	/// <summary>
	/// R0 doubles as the not-found result. A null dictionary logs a warning and returns R0 without
	/// scanning. A missing id logs an error, and a template whose configured class is itself R0
	/// logs the same error, since the two cases look alike.
	/// </summary>
	public CarLevelClass GetCarItemClassByTemplateId(int _templateId)
	{
        if (null == m_Defines)
        {
            D.LogWarning("Null m_Defines in ItemTemplateConfig");
            return CarLevelClass.R0;
        }

		CarLevelClass carItemClass = CarLevelClass.R0;
	
		foreach (KeyValuePair<int, ItemTemplateInfo> pair in m_Defines)
		{
			if (pair.Value.m_templateId == _templateId)
			{
				carItemClass = pair.Value.m_itemClass;
				break;
			}
		}

        if (CarLevelClass.R0 == carItemClass)
        {
            D.LogError("ItemTemplate表中没有找到templateId={0}的配置项", _templateId);
        }

		return carItemClass;
	}
	
	/// <summary>
	/// Linear scan by m_templateId. -10 is returned when no entry matches.
	/// </summary>
	public int GetMainItemTypeByTemplateId(int _templateId)
	{
		int mainItemType = -10;
		
		foreach (KeyValuePair<int, ItemTemplateInfo> pair in m_Defines)
		{
			if (pair.Value.m_templateId == _templateId)
			{
				mainItemType = pair.Value.m_mainItemType;
				break;
			}
		}
		
		return mainItemType;
	}
}
