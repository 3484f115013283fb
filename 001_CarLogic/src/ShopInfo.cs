/*
 * Loads shop catalog rows and derives the shop's tab contents and tab visibility flags from them.
 * ShopCatalogInfo.ParseDataInfo maps each table row to a record, converting flag columns and
 * colon-separated lists. ShopCatalogConfig is a lazily created singleton whose InitXML fills
 * m_Defines and then runs CheckAllOpen and InitAllShopType. Both passes join each catalog entry
 * with its item template through ItemTemplateConfig. SetInfo only edits timing and discount
 * fields, which neither pass reads.
 */
using System;
using System.Collections.Generic;
using CarLogic;

[TableFile(PK= "shopCatalogId")]
//商店类型定义
public class ShopCatalogInfo: DUniqueInfo
{
    [TableColumn(Name = "shopCatalogId")]
    public Int32 m_shopCatalogId;
    [TableColumn(Name = "templateId")]
    public Int32 m_templateId;
    /// <summary>
    /// 角色等级需求
    /// </summary>
    [TableColumn(Name = "levelNeeded")]
    public Int32 m_levelNeeded;
    /// <summary>
    /// VIP等级需求
    /// </summary>
    [TableColumn(Name = "VIPLevelNeeded")]
    public Int32 m_VIPLevelNeeded;
    [TableColumn(Name = "recommendScore")]
    public Int32 m_recommendScore;
    /// 限时开始时间
    public Int32 m_beginTime;
    /// 限时结束时间
    public Int32 m_endTime;
    /// 促销开始时间
    public Int32 m_proBeginTime;
    /// 促销结束时间
    public Int32 m_proEndTime;
    /// 折扣
    public Int32 m_Discount;
    [TableColumn(Name = "shopItemStatus")]
    public Int32 m_shopItemStatus;
    [TableColumn(Name = "isHide")]
    public bool m_isHide;
    [TableColumn(Name = "isExist")]
    public bool m_isExist;
    [TableColumn(Name = "limitCount")]
    public Int32 m_LimitCount;
    [TableColumn(Name = "roleLimit")]
    public Int32 m_RoleLimit;
    [TableColumn(Name = "kinglimit")]
    public Int32 m_kinglimit;
    /// 最近是否有几率被前置
    public Int32 isTop;
    /// <summary>
    /// Parsed from a colon-separated cell; for example, "0:3" gives {0, 3}. The config reads index
    /// 1 as a SvipOpen slot, so each row needs at least two entries.
    /// </summary>
    [TableColumn(Name = "displayTab", Sp = ":")]
    public Int32[] displayTab;

    public ShopCatalogInfo()
	{
	}

    /// <summary>
    /// Builds one new record per row, and an empty table yields an empty list. isHide and isExist
    /// become true only for a cell value of 1, and discount and isTop are read from columns with
    /// those names.
    /// </summary>
    public List<ShopCatalogInfo> ParseDataInfo(TableData tableData)
    {
		List<ShopCatalogInfo> vecInfo = new List<ShopCatalogInfo>();
        for(int i = 0; i < tableData.RowCount; i++)
        {
            ShopCatalogInfo tInfo = new ShopCatalogInfo(); 
            tInfo.m_shopCatalogId = tableData.GetValue<Int32>(i, "shopCatalogId");
            tInfo.m_templateId = tableData.GetValue<Int32>(i, "templateId");
            tInfo.m_levelNeeded = tableData.GetValue<Int32>(i, "levelNeeded");
            tInfo.m_VIPLevelNeeded = tableData.GetValue<Int32>(i, "VIPLevelNeeded");
            tInfo.m_recommendScore = tableData.GetValue<Int32>(i, "recommendScore");
            tInfo.m_Discount = tableData.GetValue<Int32>(i, "discount");
            tInfo.m_shopItemStatus = tableData.GetValue<Int32>(i, "shopItemStatus");
            tInfo.m_isHide = StringToBool(tableData.GetValue(i, "isHide"));
            tInfo.m_isExist = StringToBool(tableData.GetValue(i, "isExist"));
            tInfo.m_LimitCount = tableData.GetValue<Int32>(i, "limitCount");
            tInfo.m_RoleLimit = tableData.GetValue<Int32>(i, "roleLimit");
            tInfo.m_kinglimit = tableData.GetValue<Int32>(i, "kinglimit");
            
            tInfo.isTop = tableData.GetValue<Int32>(i, "isTop");
            // Splits on ':' and converts each piece, so a cell "2" gives a one-entry array.
            tInfo.displayTab = ArrayStringToArrayInt(tableData.GetValue(i, "displayTab").Split(':'));
            vecInfo.Add(tInfo);
        }
        return vecInfo;
    }
    //根据修改后表中的值设定返回 
    public bool StringToBool(string num)
    {
        // Any value other than 1, including 0 or 2, gives false.
        if (num.ToInt32() == 1)
            return true;
        else
            return false;
    }
    //将表中ss格式的时间字符串转换为每年 月 日（第几年 第几月 第几日）的字符串
    public string StringToDate(string name)
    {
        // Joins the first three '/'-separated parts with no separator; for example, "a/b/c" gives
        // "abc". A string with fewer than three parts throws IndexOutOfRangeException.
        string[] date = name.Split('/');
        return date[0] + date[1] + date[2];          
    }
    //将商店表中“1：2”这样的字符串解析为分字符串的数组
    public  Int32[] ArrayStringToArrayInt(string[] str)
    {
        //字符串数组的长度
        int strLen = str.Length;
        // The output holds one Int32 per input piece, in the same order.
        Int32[] intArr = new Int32[strLen];
        for (int i = 0; i < strLen; i++)
        {
            intArr[i] = str[i].ToInt32();
        }
        return intArr;
    }
}

public class ShopCatalogConfig
{
    /// <summary>
    /// Null until InitXML runs; keyed by shop catalog id.
    /// </summary>
    public Dictionary<Int32, ShopCatalogInfo> m_Defines;

    //是否是VIP专属X级用的
    public bool[] SvipOpen;

    //是否拥有超跑
    public bool[] theCarCtoSss;

    //换装的开放
    public bool[] dressOpen;

    /// <summary>
    /// CheckAllOpen sets index 0 for main type 7 templates, and index 1 for main type 4 subtypes 50
    /// or 51 and for main type 2 subtype 10. Both apply only to visible, existing entries.
    /// </summary>
    public bool[] petOpen;

    //道具的开放
    public bool[] propsOpen;

    //换装'已售完'的开放
    public bool[] dressCannotBuyOpen;

    //道具'已售完'的开放
    public bool PropCannotBuyOpen;

    public bool PetCannotBuyOpen;

    //车辆'已售完'的开放
    public bool CarCannotBuyOpen;

    /// <summary>
    /// These tab lists are filled by InitAllShopType and stay null until InitXML runs. Each getter
    /// returns the list itself, not a copy.
    /// </summary>
    public List<ShopCatalogInfo> AllRecommend;

    public List<ShopCatalogInfo> AllCarInfo;

    public List<ShopCatalogInfo> AllCannotBuy;

    public List<ShopCatalogInfo> AllPet;

    public List<ShopCatalogInfo> AllSvip;

    public List<ShopCatalogInfo> AllDressUp;

    public List<ShopCatalogInfo> AllProps;
    static ShopCatalogConfig m_Instance = null;

    public ShopCatalogConfig()
    {
    }

    /// <summary>
    /// Created on first call; no locking is done.
    /// </summary>
    public static ShopCatalogConfig GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new ShopCatalogConfig();
        }
        return m_Instance;
    }

    /// XML初始化
    public void InitXML()
    {        
        // Both passes below read m_Defines, so it must be loaded first; neither pass uses the
        // other's output.
        m_Defines = XmlOperation.Instance.LoadXMLShopCatalog();
        CheckAllOpen();
        InitAllShopType();
    }

    public void SetInfo(Int32 shopCatalogId, Int32 templateId, Int32 beginTime, Int32 endTime, Int32 proBeginTime, Int32 proEndTime, Int32 Discount)
    {
        // Applies only when the id exists and its template matches; any other call is ignored
        // without error. ParseDataInfo does not fill the four time fields, so this is how they get
        // values, and the discount read at parse time is overwritten.
        if (m_Defines.ContainsKey(shopCatalogId) && m_Defines[shopCatalogId].m_templateId == templateId)
        {
            m_Defines[shopCatalogId].m_beginTime = beginTime;
            m_Defines[shopCatalogId].m_endTime = endTime;
            m_Defines[shopCatalogId].m_proBeginTime = proBeginTime;
            m_Defines[shopCatalogId].m_proEndTime = proEndTime;
            m_Defines[shopCatalogId].m_Discount = Discount;
        }
    }

    /// <summary>
    /// 所有的推荐商品
    /// </summary>
    /// <returns></returns>
    public List<ShopCatalogInfo> GetAllRecommend()
    {
        return AllRecommend;
    }

    /// <summary>
    /// 所有可购买的车辆
    /// </summary>
    /// <returns></returns>
    public List<ShopCatalogInfo> GetAllCarInfo()
    {       
        return AllCarInfo;
    }

    /// <summary>
    /// 所有的已售罄
    /// </summary>
    /// <returns></returns>
    public List<ShopCatalogInfo> GetAllCannotBuy()
    {
        return AllCannotBuy;
    }

    /// <summary>
    /// 所有的宠物
    /// </summary>
    /// <returns></returns>
    public List<ShopCatalogInfo> GetAllPet()
    {
        return AllPet;
    }

    /// <summary>
    /// 所有的SVIP
    /// </summary>
    /// <returns></returns>
    public List<ShopCatalogInfo> GetAllSvip()
    {
        return AllSvip;
    }

    public List<ShopCatalogInfo> GetAllDressUp()
    {
        return AllDressUp;
    }

    public List<ShopCatalogInfo> GetAllProps()
    {
        return AllProps;
    }
    

    public Int32 GetCatalogIdByTemplateId(Int32 _templateId)
    {
        // Gives -1 when no entry uses the template; otherwise the first match in dictionary
        // enumeration order.
        Int32 catalogId = -1;
        foreach (KeyValuePair<int, ShopCatalogInfo> items in m_Defines)
        {
            if (items.Value.m_templateId == _templateId)
            {
                catalogId = items.Value.m_shopCatalogId;
                break;
            }
        }
        return catalogId;
    }

    public ShopCatalogInfo GetSingleShopCatalogItemByCatlogId(Int32 _catalogId)
    {
        // Scans values for a matching m_shopCatalogId. FLGetSingleShopCatalogItemByCatlogId below
        // finds an entry by direct key lookup instead.
        ShopCatalogInfo vEqInfo = null;
        foreach (KeyValuePair<int, ShopCatalogInfo> items in m_Defines)
        {
            if (items.Value.m_shopCatalogId == _catalogId)
            {
                vEqInfo = items.Value;
                break;
            }
        }
        return vEqInfo;
    }

    public ShopCatalogInfo FLGetSingleShopCatalogItemByCatlogId(Int32 _catalogId)
    {
        ShopCatalogInfo vEqInfo = null;
        if (m_Defines.ContainsKey(_catalogId))
        {
            vEqInfo = m_Defines[_catalogId];
        }
        return vEqInfo;
    }

    public Boolean CheckItemIsHide(Int32 _tmpId)
    {
        bool vHide = false;
        foreach (ShopCatalogInfo shopCatalogInfo in m_Defines.Values)
        {
            // True if any entry for the template is hidden, even when another entry for it is
            // visible.
            if (shopCatalogInfo.m_templateId == _tmpId && shopCatalogInfo.m_isHide)
            {
                vHide = true;
                break;
            }
        }
        return vHide;
    }

    public void InitAllShopType()
    {
        // New lists are made on each call, so rerunning rebuilds the tabs rather than appending
        // duplicates.
        AllRecommend = new List<ShopCatalogInfo>();
        AllCarInfo = new List<ShopCatalogInfo>();
        AllCannotBuy = new List<ShopCatalogInfo>();
        AllPet = new List<ShopCatalogInfo>();
        AllSvip = new List<ShopCatalogInfo>();
        AllDressUp = new List<ShopCatalogInfo>();
        AllProps = new List<ShopCatalogInfo>();
        foreach (KeyValuePair<int, ShopCatalogInfo> items in m_Defines)
        {
            // An entry counts as recommended when recommendScore is exactly 1 and the entry is
            // visible and existing; no template is needed.
            if (items.Value.m_recommendScore == 1 && items.Value.m_isExist && !items.Value.m_isHide)
            {
                AllRecommend.Add(items.Value);
            }
            
            // Entries with no template for their catalog key are skipped by every tab below; only
            // the recommend tab above can include them.
            ItemTemplateInfo tempinfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByShopCatalogId(items.Key);
            if (tempinfo != null)
            {
                // Catalog key 22 is excluded from the car tab, as it is from the car flags in
                // CheckAllOpen.
                if (items.Key!=22&&tempinfo.m_mainItemType == 1  && items.Value.m_isExist && !items.Value.m_isHide)
                {
                    AllCarInfo.Add(items.Value);
                }

                // Sold-out entries are visible ones with isExist false, of any item type.
                if (!items.Value.m_isExist && !items.Value.m_isHide)
                {
                    AllCannotBuy.Add(items.Value);
                }

                if (items.Value.m_isExist && !items.Value.m_isHide && FLUtils.IsPetTip(tempinfo.m_mainItemType, tempinfo.m_subItemType))
                {
                    AllPet.Add(items.Value);
                }

                // Needs displayTab to have at least two entries. A nonzero second entry puts the
                // entry in the SVIP tab whatever its item type.
                if (items.Value.m_isExist && !items.Value.m_isHide && items.Value.displayTab[1] != 0)
                {
                    AllSvip.Add(items.Value);
                }

                if (!items.Value.m_isHide && items.Value.m_isExist && tempinfo.m_mainItemType == 2 && tempinfo.m_subItemType != 10)
                {
                    AllDressUp.Add(items.Value);
                }

                // Props cover main types 3, 4, 6 and 9. Main type 3 entries are all kept, while
                // the other types drop subtypes 5, 15, 50 and 51; main 4 subtype 50, for example,
                // is left out here but sets petOpen[1] in CheckAllOpen.
                if (tempinfo.m_mainItemType == 4 || tempinfo.m_mainItemType == 6 || tempinfo.m_mainItemType == 3 || tempinfo.m_mainItemType == 9)
                {
                    if (items.Value.m_isExist && !items.Value.m_isHide)
                    {
                        if (tempinfo.m_mainItemType != 3)
                        {
                            if (tempinfo.m_subItemType != 5 && tempinfo.m_subItemType != 15 && tempinfo.m_subItemType != 50 && tempinfo.m_subItemType != 51)
                            {
                                AllProps.Add(items.Value);
                            }
                        }
                        else
                        {
                            AllProps.Add(items.Value);
                        }
                    }
                }

            }
        }
    }


    public void CheckAllOpen()
    {
        // The flag arrays are sized to the indices used below: one per CarQualityClass name, 10
        // SVIP slots, 23 dress subtypes, 7 prop groups and 2 pet groups. A displayTab[1], dress
        // subtype or car quality value outside these bounds throws IndexOutOfRangeException.
        theCarCtoSss = new bool[System.Enum.GetNames(typeof(CarQualityClass)).Length];
        SvipOpen = new bool[10];
        dressOpen = new bool[23];
        dressCannotBuyOpen = new bool[23];
        propsOpen = new bool[7];
        petOpen=new bool[2];
        foreach (KeyValuePair<int, ShopCatalogInfo> items in m_Defines)
        {
            ItemTemplateInfo tempinfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByShopCatalogId(items.Key);
            if (tempinfo != null)
            {
                if (items.Key != 22 && tempinfo.m_mainItemType == 1 && !items.Value.m_isHide && items.Value.m_isExist)
                {
                    // Builds a CarVO from the template id to read its quality, then marks that
                    // quality as present.
                    CarQualityClass carQuality = new CarVO(items.Value.m_templateId).carInfo.m_carQuality;
                    theCarCtoSss[(int)carQuality] = true;
                }
                if (items.Value.displayTab[1] != 0 && !items.Value.m_isHide && items.Value.m_isExist)
                {
                    // displayTab[1] is the index here, so it must be from 0 to 9.
                    SvipOpen[items.Value.displayTab[1]] = true;
                }
                if (!items.Value.m_isHide && items.Value.m_isExist && tempinfo.m_mainItemType == 2)
                {
                    dressOpen[tempinfo.m_subItemType] = true;
                }

                if (!items.Value.m_isHide && !items.Value.m_isExist && tempinfo.m_mainItemType == 2)
                {
                    dressCannotBuyOpen[tempinfo.m_subItemType] = true;
                }
                if (tempinfo.m_mainItemType == 4 || tempinfo.m_mainItemType == 6 || tempinfo.m_mainItemType == 3 ||tempinfo.m_mainItemType == 9)
                {
                    if (!items.Value.m_isHide && items.Value.m_isExist)
                    {
                        
                        // Main type 9 sets only slot 6, and main type 3 goes to slots 3 and 4. The
                        // rest of main types 4 and 6, minus subtypes 5 and 15, go to slots 0, 1, 2
                        // and 5.
                        if (tempinfo.m_mainItemType == 9)
                        {
                            propsOpen[6] = true;
                        }
                        else if (tempinfo.m_mainItemType != 3)
                        {
                            if (tempinfo.m_subItemType != 5 && tempinfo.m_subItemType != 15)
                            {
                                
                                // Slot 1 takes subtypes 2 to 7, 11 to 14 and 31; slot 2 takes 8
                                // and 30; slot 5 takes 35; slot 0 takes the rest. Subtype 8 falls
                                // outside slot 1's range (< 8), and slot 0's exclusion (<= 8) also
                                // leaves it out, so it sets only slot 2.
                                if (tempinfo.m_subItemType >= 2 && tempinfo.m_subItemType < 8 || (tempinfo.m_subItemType >= 11 && tempinfo.m_subItemType <=14 || tempinfo.m_subItemType ==31))
                                {
                                    propsOpen[1] = true;

                                }
                                if (tempinfo.m_subItemType == 30 || tempinfo.m_subItemType == 8)
                                {
                                    propsOpen[2] = true;
                                }
                                if (tempinfo.m_subItemType == 35)
                                {
                                    propsOpen[5] = true;
                                }
                                if (!(tempinfo.m_subItemType >= 2 && tempinfo.m_subItemType <= 8) && !(tempinfo.m_subItemType >= 11 && tempinfo.m_subItemType <= 14) && tempinfo.m_subItemType != 31 && tempinfo.m_subItemType != 30&&tempinfo.m_subItemType != 35)
                                {
                                    propsOpen[0] = true;
                                }
                            } 
                        } 
                        else
                        {
                            // Main type 3 subtypes 1 to 9 set slot 3, and 11 to 19 set slot 4.
                            // Subtypes 0, 10 and 20 or above set neither.
                            if (tempinfo.m_subItemType >= 1 && tempinfo.m_subItemType < 10)
                            {
                                propsOpen[3] = true;
                            }
                            if (tempinfo.m_subItemType >= 11 && tempinfo.m_subItemType < 20)
                            {
                                propsOpen[4] = true;
                            }
                        }
                    }
                }
                if (items.Value.m_isExist && !items.Value.m_isHide)
                {
                    if (tempinfo.m_mainItemType == 7)
                    {
                        petOpen[0] = true;
                    }
                    if ((tempinfo.m_mainItemType == 4  && (tempinfo.m_subItemType == 50 || tempinfo.m_subItemType == 51)) || 
                        (tempinfo.m_mainItemType == 2 && tempinfo.m_subItemType == 10))
                    {
                        petOpen[1] = true;
                    }
                }

                // The sold-out prop flag covers main types 3, 6, 9 and 4, but excludes main type 4
                // subtypes 50 and 51.
                if ((tempinfo.m_mainItemType == 4 && tempinfo.m_subItemType != 50 && tempinfo.m_subItemType != 51) || (tempinfo.m_mainItemType == 6 || tempinfo.m_mainItemType == 3 || tempinfo.m_mainItemType == 9))
                {
                    if (!items.Value.m_isHide && !items.Value.m_isExist)
                    {
                        // The three single sold-out flags are only ever set to true here, never
                        // reset, so a repeated call keeps earlier results.
                        PropCannotBuyOpen = true;
                    }
                }
                if (items.Key != 22 && tempinfo.m_mainItemType == 1 && !items.Value.m_isHide && !items.Value.m_isExist)
                {
                    CarCannotBuyOpen = true;
                } 
                if (!items.Value.m_isHide && !items.Value.m_isExist && FLUtils.IsPetTip(tempinfo.m_mainItemType, tempinfo.m_subItemType))
                {
                    PetCannotBuyOpen = true;
                }

            }
        }
    }
}
