/*
 * Client-side cache of the player's backpack. It fills typed item lists and a per-template count
 * dictionary from server packets, keeps them current from incremental pushes, and sends equip,
 * unequip, use, resolve and list requests. A full refresh arrives as several list packets:
 * RequestBackPackList resets the packet counter, each ResponsePersonBagLists call rebuilds one
 * typed list, and the fifth packet fires _callbackOnReceiveBackPackList. ResponsePersonBagUpdate
 * then applies single-slot changes, re-sorts the affected list with that type's comparer and
 * adjusts BagItemNumDic. Response handlers pass their results to replaceable Action fields that
 * the UI sets. A per-server, per-player PlayerPrefs key also records whether the player has
 * changed sex.
 */
using System;
using System.Collections.Generic;
using NetModule;
using UnityEngine;
using CarRaceGlobal;


/// <summary>
/// Process-wide singleton reached through Instance; the constructor is private.
/// </summary>
public class BackPackModel
{
	//当服务器返回穿戴数据时回调
	public Action<int> _callbackOnReceiveDressUpUpdate;
	
	/// <summary>
	/// 背包种数据
	/// </summary>
	public Dictionary<int,int> BagItemNumDic = new Dictionary<int, int>();
	

	/// <summary>
	/// Created on the first read of Instance and reused after that.
	/// </summary>
	private static BackPackModel _instance=null;
	
	/// <summary>
	/// 获得本类的实例
	/// </summary>
    public static BackPackModel Instance
    {
        get
        {
            if (_instance == null){
                _instance = new BackPackModel();
            }
            return _instance;
        }
    }
    
    //背包零件相关数据
    public List<PersonInfo_BagItemVo> BagPartList = new List<PersonInfo_BagItemVo>(); //  玩家零件数据，整备界面使用
    /// <summary>
    /// 背包赛车部件数据（跟整备界面没关系）
    /// </summary>
    public List<PersonInfo_BagItemVo> BagCarPartList = new List<PersonInfo_BagItemVo>();
    /// <summary>
    /// Each typed list is replaced wholesale by a full refresh, so a reference read earlier keeps
    /// the old list.
    /// </summary>
    public List<PersonInfo_BagItemVo> BagDressList = new List<PersonInfo_BagItemVo>(); //  玩家装饰数据 
    public List<PersonInfo_BagItemVo> BagFittingList = new List<PersonInfo_BagItemVo>();//配件的数据
    public List<PersonInfo_BagItemVo> BagPropsList = new List<PersonInfo_BagItemVo>();//道具的数据
    
    private  BackPackModel()
    {
        
    }
    
    /// <summary>
    /// Builds a new list of dress items whose template needs this sex or has a needed sex of 0,
    /// meaning shared. Order follows BagDressList, which is already sorted by
    /// SortCompareForDressUp.
    /// </summary>
    public List<PersonInfo_BagItemVo> GetDressUpBySex(int sex){
        List<PersonInfo_BagItemVo> newList = new List<PersonInfo_BagItemVo>();
        for(int i=0;i<BagDressList.Count;i++){
            PersonInfo_BagItemVo itemVo = BagDressList[i];
            // The lookup result is used without a null check, so every dress item needs a template
            // entry.
            ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(itemVo.BagItem_itemTemplateId);
            if(itemInfo.m_needSex == sex || itemInfo.m_needSex == 0){//属于该性别或者属于共用
                newList.Add(itemVo);
            }
        }
        return newList;
    }

    /// <summary>
    /// 根据大类别获取相应的物品列表
    /// </summary>
    /// <returns></returns>
    public List<PersonInfo_BagItemVo> GetBagItemListByType(int inventoryType)
    {
        // Any inventoryType other than 2, 3, 4, 6 or 9 leaves this null, and the caller gets null.
        List<PersonInfo_BagItemVo> itemList=null;
        switch (inventoryType)
        {
            case 2:
                // Returns the live field, not a copy, so changes the caller makes show up in the
                // model.
                itemList = BagDressList;
                break;
            case 6:
                itemList = BagPartList;
                break;
            case 4:
                itemList = BagPropsList;
                break;
            case 3:
                itemList = BagFittingList;
                break;
            case 9:
                itemList = BagCarPartList;
                break;
        }
        return itemList;
    }

    /// <summary>
    /// 单个物品对比排序，对有期限的物品优先显示，按时效排序，
    /// 然后是同样子类型的物品按照魅力值大小排序，魅力值越大越靠前，
    /// 且隶属于套装的物品优先于非套装的物品，最后以物品的templateId为依据排序
    /// </summary>
    public static int SortCompareForDressUp(PersonInfo_BagItemVo item1, PersonInfo_BagItemVo item2)
    {
        // Ties on every key fall through with 1.
        int result = 1;
        ItemTemplateInfo template1 =
            ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item1.BagItem_itemTemplateId);
        ItemTemplateInfo template2 =
            ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item2.BagItem_itemTemplateId);
        //判断是否为套装。
        if (item1.BagItem_subItemType == 5 && item2.BagItem_subItemType != 5)
        {
            result = 1;
        }
        else if (item1.BagItem_subItemType != 5 && item2.BagItem_subItemType == 5)
        {
            result = -1;
        }
        //如果subtype不相同
        else if (item1.BagItem_subItemType < item2.BagItem_subItemType)
        {
            result = -1;
        }
        //如果subtype相同,开始进行判断,近有期限的物品排在有期限的物品前
        else if (item1.BagItem_subItemType == item2.BagItem_subItemType)
        {
            // Within one subtype, an item with timeLeft 0 goes after any item with a nonzero
            // timeLeft.
            if (item1.BagItem_timeLeft == 0 && item2.BagItem_timeLeft != 0)
            {
                return 1;
            }
            if (item1.BagItem_timeLeft != 0 && item2.BagItem_timeLeft == 0)
            {
                return -1; 
            }
            // Expiry is startTime plus timeLeft hours in seconds. For example, startTime 1000 with
            // timeLeft 2 gives 1000 + 7200 = 8200. Earlier expiry sorts first.
            int item1Time = item1.BagItem_startTime + (item1.BagItem_timeLeft * 60 * 60);
            int item2Time = item2.BagItem_startTime + (item2.BagItem_timeLeft * 60 * 60);
            if (item1Time < item2Time)
            {
                result = -1;
            }
            else if (item1Time == item2Time)
            {
                // At equal expiry, higher base glamour comes first, and lower template id breaks
                // the remaining tie.
                if (template1.m_baseGlamour > template2.m_baseGlamour)
                {
                    result = -1;
                }
                else if (template1.m_baseGlamour == template2.m_baseGlamour)
                {
                    if (item1.BagItem_itemTemplateId < item2.BagItem_itemTemplateId)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 1;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Orders by higher subItemType first, then higher count, then lower template id. Any case that
    /// doesn't qualify as "before", including full equality, returns 1. Used for the fitting list.
    /// </summary>
    public static int SortCompareBySubTypeAndCount(PersonInfo_BagItemVo item1, PersonInfo_BagItemVo item2)
    {
        int result = 1;
        if (item1.BagItem_subItemType > item2.BagItem_subItemType)
        {
            result = -1;
        }
        else if (item1.BagItem_subItemType == item2.BagItem_subItemType)
        {
            if (item1.BagItem_count > item2.BagItem_count)
            {
                result = -1;
            }
            else if (item1.BagItem_count == item2.BagItem_count)
            {
                if (item1.BagItem_itemTemplateId < item2.BagItem_itemTemplateId)
                {
                    result = -1;
                }
                else
                {
                    result = 1;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Higher count comes first, then lower template id. This comparer returns 0 only when both
    /// count and template id match. Used for the part and car part lists.
    /// </summary>
    public static int SortCompareByCount(PersonInfo_BagItemVo item1, PersonInfo_BagItemVo item2){
        int result = 0;
        if (item1.BagItem_count > item2.BagItem_count)
        {
            result = -1;
        }
        else if (item1.BagItem_count == item2.BagItem_count)
        {
            if (item1.BagItem_itemTemplateId < item2.BagItem_itemTemplateId)
            {
                result = -1;
            }
            else if (item1.BagItem_itemTemplateId > item2.BagItem_itemTemplateId)
            {
                result = 1;
            }
        }
        else
        {
            result = 1;
        }
        return result;
    }
    
    /// <summary>
    /// 单个物品对比排序，道具物品排序规则：
    /// 优先显示可使用物品（按照物品ID排序）在前，不可使用物品（按照物品ID排序）在后
    /// </summary>
    public static int SortCompareForProps(PersonInfo_BagItemVo item1, PersonInfo_BagItemVo item2)
    {
        int result = 0;
        bool isActiveUseItem1 = GlobalDefines.ActiveUseItemIds.Contains(item1.BagItem_itemTemplateId);
        bool isActiveUseItem2 = GlobalDefines.ActiveUseItemIds.Contains(item2.BagItem_itemTemplateId);
        if (isActiveUseItem1 && !isActiveUseItem2)
        {
            result = -1;
        }else if (!isActiveUseItem1 && isActiveUseItem2)
        {
            result = 1;
        }else if (item1.BagItem_itemTemplateId < item2.BagItem_itemTemplateId)
        {
            result = -1;
        } else
        {
            result = 1;
        }
        return result;
    }
    
    /// <summary>
    /// 根据物品模板Id从背包缓存中获取物品数量
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public int GetItemCountById(int itemId)
    {
        // A template with no cached entry reports 0. Entries are summed over every stack of that
        // template across the lists.
        int count = 0;
        if (BagItemNumDic.ContainsKey(itemId))
        {
            count = BagItemNumDic[itemId];
        }
        return count;
    }
    
     
	    #region   换性别 时 需要重新初始化
	
	/// <summary>
	/// The key joins the gateway server id, a fixed marker and the player id, so the flag is kept
	/// per server and per player on this device.
	/// </summary>
	private string strChangeSexFlag{
	get{
		return NetManager.GateWay.ServerID.ToString()+ "CHANGESEXFLAG" + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
	}
}
		//是否已换过性别
		public bool HadChangeSex(){
		// Only the key's presence matters. The float stored by SetChangeSexFlag is not read here.
		bool had = false;
		if (PlayerPrefs.HasKey(strChangeSexFlag)){
			had =true;
			
		}
		return had;
	}
    
    /// <summary>
    /// 重置 换性别标识,在初始化时，调用该函数
    /// </summary>
    public void ResetChangeSexFlag()
    {
        if (PlayerPrefs.HasKey(strChangeSexFlag))
        {
            PlayerPrefs.DeleteKey(strChangeSexFlag);
        }
    }
	
	/// <summary>
	/// Creating the key in any form makes HadChangeSex return true until ResetChangeSexFlag deletes
	/// it.
	/// </summary>
	public void SetChangeSexFlag(float key){
		PlayerPrefs.SetFloat(strChangeSexFlag,key);
	}
	
	#endregion
	
	#region 玩家背包里 内容
	
	
//	玩家背包里有3004个大礼包，背包里1002个大礼包一次可以打开1个，最多可以打开3004个大礼包，
//	背包里有3036个大礼包，背包数内3002个大礼包一次可以打开1个，背包3003（或者其他）一次可以打开个，最多打开3002（或3036个）
    /// <summary>
    /// 可打开次数
    /// </summary>
    /// <returns></returns>
    public int GetMaxOpenBoxCount(PersonInfo_BagItemVo bagVo)
    {
        // Returns how many of this box can be opened. With no correlated item ("0") that is the
        // box count. Otherwise it is the smaller of the box count and the fewest held of any
        // listed key.
        int maxCount = 0;
        int curBoxCount = Instance.GetItemCountById(bagVo.BagItem_itemTemplateId);
        int keyCount = 0;
        // The box count comes from the cached dictionary, not from bagVo.BagItem_count, so it
        // covers every stack of the template.
        string m_correlationItem = bagVo.m_correlationItem;
        if (m_correlationItem != "0")//为大礼包
        {
            //打开需要的 钥匙(保存格式为： id = 个数)
            string[] keyStrArr = m_correlationItem.Split(new char[] { ';' },
                StringSplitOptions.RemoveEmptyEntries);
            List<int> keyCountList = new List<int>();
            for (int i = 0; i < keyStrArr.Length; i++)
            {
                int keyId = int.Parse(keyStrArr[i]);
                keyCountList.Add(Instance.GetItemCountById(keyId));
            }
            // Takes the minimum key count. For example, 5 boxes with key counts 3 and 7 give
            // keyCount 3, so maxCount is min(3, 5) = 3.
            keyCount = keyCountList[0];
            for (int i = 0; i < keyCountList.Count; i++)
            {
                if (keyCount > keyCountList[i])
                {
                    keyCount = keyCountList[i];
                }
            }
            maxCount = keyCount < curBoxCount ? keyCount : curBoxCount;
        }
        else
        {
            maxCount = curBoxCount;
        }
        return maxCount;
    }
    
    /// <summary>
    /// Counts list packets received since the last request. Reaching 5 ends one full refresh.
    /// </summary>
    private int m_recevieCount = 0;
    
    /// <summary>
    /// 背包列表回调
    /// </summary>
    public Action _callbackOnReceiveBackPackList = () => { };

    /// <summary>
    /// 打开大礼包结果
    /// </summary>
    public Action<List<AwardDataStruct>, bool,int> _callbackOnReceiveBoxDraw = (List<AwardDataStruct> awardData, bool isResolve, int oldGiftCount) => { return; };

    /// <summary>
    /// 分解大礼包结果
    /// </summary>
    public Action<List<AwardDataStruct>,bool, int, List<string>> _callbackOnReceiveResolve = (List<AwardDataStruct> awardData, bool isResolve, int oldGiftCount, List<string> recolveStrings) => { return; };
    
    //物品要使用的回调
    public Action<int, string> _callbackOnReceiveUseItem = (int rtCode, string msg) =>{return;};

    /// <summary>
    /// 背包增量改变回调
    /// </summary>
    public Action<int, int, PersonInfo_BagItemVo, UpdateItemType> onReceivePersonBagUpdateForGlobal 
    = (int type, int index, PersonInfo_BagItemVo itemData, UpdateItemType updateType) => { return; };

    /// <summary>
    /// 打开大礼包结果回调
    /// </summary>
    public Action<List<AwardDataStruct>,bool,int> onReceiveBoxDraw 
    = (List<AwardDataStruct> awardData, bool isResolve, int oldGiftCount) => { return; };

    /// <summary>
    /// 收到装备结果的回调
    /// </summary>
    public Action<int> onResponseEquip = (int rtCode) => {return;};
    
    #endregion
    
    #region 网络请求相关
    
    #region 响应服务器返回数据
    /// <summary>
    /// 响应服务端返回的玩家背包数据
    /// 服务器返回数据规则：如果背包有数据，按指定的背包类型返回对应的数据，如果
    /// 没有指定的类型返回所有类型的背包数据，或者指定类型并且该类型的背包中有数据返回，
    /// 那么如果背包中没有数据，不会返回空数据
    /// </summary>
    /// <param name="pack"></param>
    public void ResponsePersonBagLists(NetPacket pack)
    {
        // The first packet of a refresh clears the count cache. Later packets add to it, so counts
        // of one template in several lists are summed.
        m_recevieCount++;
        if(m_recevieCount == 1)
        {
            BagItemNumDic.Clear();
        }

        int inventoryType = (int)pack.GetField("inventoryType");
        //得到索引对应的应答包
        object itemPackObj = pack.GetField("itemList");
        // The cast returns null if itemList is not a List<NetPacket>, and UpdateBackPackByType
        // then fails on _pkgs.Count.
        List<NetPacket> itemPackList = itemPackObj as List<NetPacket>;
        UpdateBackPackByType(itemPackList, inventoryType);
         //如果对应的应答包个数跟请求背包个数相同，即为服务器已经发送完毕当前玩家的背包数据
        if (m_recevieCount >= 5)
        {
            m_recevieCount = 0;
            _callbackOnReceiveBackPackList();
        }
    }

    /// <summary>
    /// 根据类型跟新相关数据
    /// </summary>
    /// <param name="_pkgs"></param>
    /// <param name="inventoryType"></param>
    /// <param name="isResetCache">true 替换数量  || false 增量</param>
    public void UpdateBackPackByType(List<NetPacket> _pkgs, int inventoryType, bool isResetCache = false)
    {
        // A fresh list is built for the type and swapped in at the end, so the old list object for
        // that type is dropped rather than edited.
        List<PersonInfo_BagItemVo> bagList = new List<PersonInfo_BagItemVo>();
        //如果物品不为空的话，读取物品信息，并填充相关数据
        for (int i = 0; i < _pkgs.Count; i++)
        {
            // Entries without an itemTemplateId are skipped and don't change counts.
            if (_pkgs[i].GetField("itemTemplateId") != null)
            {
                PersonInfo_BagItemVo bagItemVo = new PersonInfo_BagItemVo();
                bagItemVo.BagItem_place = (int)_pkgs[i].GetField("place");
                bagItemVo.BagItem_inventoryType = (int)_pkgs[i].GetField("inventoryType");
                bagItemVo.BagItem_itemTemplateId = (int)_pkgs[i].GetField("itemTemplateId");
                bagItemVo.BagItem_count = (int)_pkgs[i].GetField("count");
                bagItemVo.BagItem_startTime = (int)_pkgs[i].GetField("startTime");
                bagItemVo.BagItem_timeLeft = (int)_pkgs[i].GetField("timeLeft");
                bagItemVo.BagItem_isUsed = (bool)_pkgs[i].GetField("isUsed");
                bagItemVo.BagItem_exData = (string)_pkgs[i].GetField("exData");

                ItemTemplateInfo itemInfo =
                    ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(bagItemVo.BagItem_itemTemplateId);
                // A missing template only logs an error. The item is still kept, with its type,
                // effect and correlation fields left at their defaults.
                if (itemInfo != null)
                {
                    bagItemVo.effectName = itemInfo.m_animationName;
                    bagItemVo.m_correlationItem = itemInfo.m_correlationItem;
                    bagItemVo.BagItem_mainItemType = itemInfo.m_mainItemType;
                    bagItemVo.BagItem_subItemType = itemInfo.m_subItemType;
                    bagItemVo.BagItem_DebrisShop = itemInfo.m_DebrisShop;
                }
                else
                {
                    D.LogError("配置表 ItemTemplateConfig Id: " + bagItemVo.BagItem_itemTemplateId + "  未找到");
                }
                bagList.Add(bagItemVo);
                // Full refreshes call with isResetCache false, so each stack adds to counts left
                // by earlier packets since the clear.
                UpdateBagItemNumDic(bagItemVo.BagItem_itemTemplateId, bagItemVo.BagItem_count, isResetCache);
            }
        }
        UpdateBackPackDataListByType(inventoryType, ref bagList);//根据数据类型，填充相应的数据
    }

    /// <summary>
    /// 存量数据，已经事先清除
    /// 更新背包物品缓存数量
    /// </summary>
    /// <param name="itemId"></param> 物品模板Id
    /// <param name="count"></param>物品数量
    /// <param name="isReset">重置数量</param>
    private void UpdateBagItemNumDic(int itemId, int count, bool isReset = false)
    {
        // For example, an entry of 4 with count 3 becomes 7 in incremental mode and 3 in reset
        // mode. A missing key is added with count in either mode.
        if (BagItemNumDic.ContainsKey(itemId))
        {
            if (isReset)
            {
                BagItemNumDic[itemId] = count;
            }
            else
            {
                BagItemNumDic[itemId] += count;
            }
        }
        else
        {
            BagItemNumDic.Add(itemId,count);
        }
    }

    /// <summary>
    /// 根据类型跟新相关数据
    /// </summary>
    /// <param name="inventoryType"></param>
    /// <param name="bagList"></param>
    private void UpdateBackPackDataListByType(int inventoryType, ref List<PersonInfo_BagItemVo> bagList)
    {
        // Sorts the list in place with that type's comparer and then stores it in the matching
        // field. Unknown types are neither sorted nor stored.
        switch (inventoryType)
        {
                //装饰背包
                case 2:
                    bagList.Sort(SortCompareForDressUp);
                    BagDressList = bagList; //  玩家装饰数据
                    break;
                //零件背包
                case 6:
                    bagList.Sort(SortCompareByCount);
                    BagPartList = bagList; //  玩家零件数据
                    break;
                //赛车部件背包
                case 9:
                    bagList.Sort(SortCompareByCount);
                    BagCarPartList = bagList; //  玩家赛车部件数据
                    break;
                 //道具背包
                 case 4:
                    bagList.Sort(SortCompareForProps);
                    BagPropsList=bagList; //玩家道具数据
                    break;
                //配件背包
                case 3:
                    bagList.Sort(SortCompareBySubTypeAndCount);
                    BagFittingList = bagList;
                    break;
        }
    }

    /// <summary>
    /// 响应服务端在线背包数据的增量推送
    /// </summary>
    /// <param name="pack"></param>
    public void ResponsePersonBagUpdate(NetPacket pack)
    {
        object inventoryTypeObj = pack.GetField("inventoryType");
        object placeObj = pack.GetField("place");
        // A null item means the slot at place was emptied.
        object itemObj = pack.GetField("item"); //服务器传的item为空的时候代表删除背包物品

        // The new item always carries the pushed place and inventory type. Its template fields are
        // filled only when an item is present.
        PersonInfo_BagItemVo newBagItem = new PersonInfo_BagItemVo();
        newBagItem.BagItem_place = (int)placeObj;
        newBagItem.BagItem_inventoryType = (int)inventoryTypeObj;
        if (itemObj != null)
        {
            NetPacket itemPack = itemObj as NetPacket;
            newBagItem.BagItem_itemTemplateId = (int)itemPack.GetField("itemTemplateId");
            newBagItem.BagItem_count = (int)itemPack.GetField("count");
            newBagItem.BagItem_startTime = (int)itemPack.GetField("startTime");
            newBagItem.BagItem_timeLeft = (int)itemPack.GetField("timeLeft");
            newBagItem.BagItem_exData = (string)itemPack.GetField("exData");
            newBagItem.BagItem_isUsed = (bool)itemPack.GetField("isUsed");
            ItemTemplateInfo itemTemplateInfo =
                ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(newBagItem.BagItem_itemTemplateId);
            if (itemTemplateInfo != null)
            {
                newBagItem.effectName = itemTemplateInfo.m_animationName;
                newBagItem.m_correlationItem = itemTemplateInfo.m_correlationItem;
                newBagItem.BagItem_mainItemType = itemTemplateInfo.m_mainItemType;
                newBagItem.BagItem_subItemType = itemTemplateInfo.m_subItemType;
                newBagItem.BagItem_DebrisShop = itemTemplateInfo.m_DebrisShop;
            }
            else
            {
                D.LogError("配置表ItemTemplateConfig : " + newBagItem.BagItem_itemTemplateId + " 未找到");
            }
        }
        int inventoryType = (int)inventoryTypeObj;
        //根据传回来的背包大类型，把相关数据取出来
        List<PersonInfo_BagItemVo> bagList = GetBagItemListByType(inventoryType);
        PersonInfo_BagItemVo oldBagItem = null; //服务器可能会更新物品的数量，需要和全局的列表的数据进行对比，得到相应的物品数量
        //在列表中有相应的物品，则取出相应的物品数据
        oldBagItem = bagList.Find((PersonInfo_BagItemVo vo) =>
            {
                return vo.BagItem_place == newBagItem.BagItem_place;
            });

        UpdateItemType type = UpdateItemType.None;
        ///替换的类型
        if (itemObj == null) //如果背包中没有物品，删除
        {
            if (oldBagItem != null)
                newBagItem.BagItem_subItemType = oldBagItem.BagItem_subItemType;
            type = UpdateItemType.Remove;
        }
        else
        {
            // An item present at an unknown place counts as Add, and one at a known place counts
            // as Update, even when the template changed.
            type = oldBagItem == null ? UpdateItemType.Add : UpdateItemType.Update;
        }

        int itemIndex = -1;
        if (type == UpdateItemType.Update)
            itemIndex = bagList.IndexOf(oldBagItem);

        UpdateBackPackByMainType(inventoryType, ref bagList, newBagItem, oldBagItem, type);
        //通知全局背包增量改变
        onReceivePersonBagUpdateForGlobal(inventoryType, itemIndex, newBagItem, type);
    }

    /// <summary>
    /// 根据大类型，更新数据
    /// </summary>
    /// <param name="inventoryType"></param> 大类型
    /// <param name="bagList"></param>
    /// <param name="newItem"></param>
    /// <param name="oldItem"></param>
    private void UpdateBackPackByMainType(int inventoryType, ref List<PersonInfo_BagItemVo> bagList,
        PersonInfo_BagItemVo newItem, PersonInfo_BagItemVo oldItem,
        UpdateItemType updateType)
    {
        if (updateType == UpdateItemType.Remove)
        {
            if (oldItem != null)
            {
                bagList.Remove(oldItem);
                // Subtracts the removed stack from the template total and writes it back in reset
                // mode. For example, 10 held with a stack of 3 removed leaves 7. A total that
                // reaches 0 stays in the dictionary as 0.
                int count= GetItemCountById(oldItem.BagItem_itemTemplateId)-oldItem.BagItem_count;
                UpdateBagItemNumDic(oldItem.BagItem_itemTemplateId,count,true);
            }
            else
            {
                //新物品传回为null， 但是列表中找不到旧物品数据
                D.LogError("============== data is wrong. itemPlace = " + newItem.BagItem_place);
            }
        }
        else if (updateType == UpdateItemType.Add)//如果没找到的话，肯定添加
        {
            bagList.Add(newItem);
            // Incremental mode is used here, so an added stack adds its count to the template's
            // total, including when other stacks of the same template exist.
            UpdateBagItemNumDic(newItem.BagItem_itemTemplateId, newItem.BagItem_count, false);
        }
        else
        {
            int index = bagList.IndexOf(oldItem);
            // Replaces the slot in place, then moves counts. The old stack is subtracted from the
            // old template and the new stack is added to the new one. For the same template, 5
            // held with a stack of 2 becoming 4 gives 5 - 2 = 3, then 3 + 4 = 7.
            bagList[index] = newItem;
            UpdateBagItemNumDic(oldItem.BagItem_itemTemplateId, GetItemCountById(oldItem.BagItem_itemTemplateId) - oldItem.BagItem_count, true);
            UpdateBagItemNumDic(newItem.BagItem_itemTemplateId, newItem.BagItem_count, false);
        }
        // Re-sorts the same list object and stores it back into its field. This reassignment only
        // matters for lists that weren't already the field.
        UpdateBackPackDataListByType(inventoryType, ref bagList); //根据大类型，更新数据
    }

    /// <summary>
    /// 响应穿戴物品的应答
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseEquip(NetPacket pack)
    {
        // The raw result code is passed on unchanged; this model keeps no equip state.
        int result = (int)pack.GetField("result");
        onResponseEquip(result);
    }

    /// <summary>
    /// 响应服务端服务的分解包
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseResolve(NetPacket pack)
    {
        // All of these are parallel lists. The vTemplateId length drives the first loop, and the
        // other award lists must be at least as long.
        List<int> vTemplateIdList = pack.GetField<List<int>>("vTemplateId");
        List<int> vCountList = pack.GetField<List<int>>("vCount");
        List<int> vValidDateList = pack.GetField<List<int>>("vValidDate");
        List<int> vOriginIdList = pack.GetField<List<int>>("vOriginId");
        List<int> vBonusList = pack.GetField<List<int>>("vSpecial");
        List<int> vBeRecolveList = pack.GetField<List<int>>("vBeRecolve");
        List<int> vReColveList = pack.GetField<List<int>>("vRecolve");
        List<int> vReColveCountList = pack.GetField<List<int>>("vRecolveCount");
        bool isResolve = false;
        List<AwardDataStruct> list = new List<AwardDataStruct>();
        List<AwardDataStruct> changeList = new List<AwardDataStruct>();
        for (int i = 0; i < vTemplateIdList .Count; i++)
        {
            object itemTemplateIdObj = vTemplateIdList [i];
            object countObj = vCountList [i];
            object leftTimeObj = vValidDateList [i];
            object originIdObj = vOriginIdList [i];
            int valid = (int)itemTemplateIdObj;
            int count = (int)countObj;
            int leftTime = (int)leftTimeObj;
            int originId = (int)originIdObj;
            int nBonus = vBonusList[i];
            AwardDataStruct asd = new AwardDataStruct();
            asd.id = valid;
            asd.leftTime = leftTime;
            asd.count = count;
            asd.originalId = originId;
            asd.nSpecial = nBonus;
            changeList.Add(asd);
            // A delivered id different from the origin id means the item was converted, which sets
            // isResolve and also records the entry in list.
            if (valid != originId)//ValidTemplateId不同，说明替换了
            {
                isResolve = true;
                list.Add(asd);
            }
        }
        
        #region 发放的物品提示
        List<string> strs = new List<string>();
        // vBeRecolve, vRecolve and vRecolveCount run in parallel. Each index builds one localized
        // message from the converted item's name, a joining text, the count and the name of the
        // item given instead.
        for (int i = 0; i < vBeRecolveList.Count; i++)
        {
            string recolve = Singleton<UIText>.Instance.GetTextValue ("BackPack_UI_HaveSameForeverGoods");
            // Template lookups here are not null-checked, so every id in these lists needs a
            // config entry.
            ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(vBeRecolveList[i]);
            recolve += itemInfo.m_itemName + Singleton<UIText>.Instance.GetTextValue("Roulette_Resolve");
            ItemTemplateInfo itemInfoRecover = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(vReColveList[i]);
            recolve += vReColveCountList[i].ToString() + itemInfoRecover.m_itemName;
            strs.Add(recolve);
        }
        #endregion
        
        // oldGiftCount marks where the appended converted entries begin. Consumers can read the
        // first oldGiftCount entries as the full award set and the rest as the converted subset.
        int oldGiftCount = changeList.Count;
        changeList.AddRange(list);
        _callbackOnReceiveResolve(changeList,isResolve, oldGiftCount, strs);
    }

    /// <summary>
    /// 响应服务端打开大礼包应答
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseBoxDrawItem(NetPacket pack)
    {
        int result = (int)pack.GetField("result");
        // Result 0 or 1 is handled as success and builds awards. Any other result is handled as a
        // shortfall identified by lack_id.
        if (result == 0 || result == 1)
        {
            bool resolve = pack.GetField<bool>("resolve");
            int resolveCount = pack.GetField<int>("resolveCount");
            List<int> itemId = pack.GetField<List<int>>("itemId");
            List<int> value = pack.GetField<List<int>>("value");
            List<int> day = pack.GetField<List<int>>("day");
            List<int> special = pack.GetField<List<int>>("special");
            
            List<AwardDataStruct> list = new List<AwardDataStruct>();
            #region
            // itemId, value, day and special are parallel; day fills leftTime and value fills
            // count.
            for (int i = 0; i < itemId.Count; i++)
            {
                AwardDataStruct asd = new AwardDataStruct();
                asd.id = itemId[i];
                asd.leftTime = day[i];
                asd.count = value[i];
                asd.nSpecial = special [i];
                list.Add(asd);
            }
            #endregion

            // resolveCount is passed as the callback's third argument.
            _callbackOnReceiveBoxDraw(list, resolve, resolveCount);
        }
        else
        {
            object lackId = pack.GetField("lack_id");
            int id = (int)lackId;
            // The loading indicator is dismissed here only on failure. On success it is left to
            // the callback's handler.
            Loading.DismissSimple();

            //金宝箱
            if (id == 100001)
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("BoxDraw_JinX"), MsgBoxType.OK_ONLY, null);
            }
            else if (id == 100002)
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("BoxDraw_JinY"), MsgBoxType.OK_ONLY, null);
            }
                //银宝箱
            else if (id == 100003)
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("BoxDraw_YinX"), MsgBoxType.OK_ONLY, null);
            }
            else if (id == 100004)
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("BoxDraw_YinY"), MsgBoxType.OK_ONLY, null);
            }
                //铜宝箱
            else if (id == 100005)
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("BoxDraw_TonX"), MsgBoxType.OK_ONLY, null);
            }
            else if (id == 100006)
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("BoxDraw_TonY"), MsgBoxType.OK_ONLY, null);
            }
        }
    }
    
    
    
        /// <summary>
    /// 响应使用物品应答
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseUseItem(NetPacket pack)
    {
        int rtCode = (int)pack.GetField("rtCode");
        string msg = pack.GetField<string>("rtMsg");
        
        // The server's return code and message go straight to the UI callback with no cache change
        // here. Count changes come through separate ResponsePersonBagUpdate pushes.
        _callbackOnReceiveUseItem(rtCode, msg);
    }

    #endregion

    #region 发送请求相关

    /// <summary>
    /// 向服务端请求背包数据
    /// </summary>
    public void RequestBackPackList()
    {
        NetPacket pack = new NetPacket();
        //从全局的玩家信息Vo里面取出玩家ID
        pack.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        // Resetting the counter before sending makes the next five list packets count as a fresh
        // refresh, even if an earlier one was left part-done.
        m_recevieCount = 0;
        // Every request here uses 66 as the first code and a different second code for each
        // operation.
        NetManager.Instance.GSend(pack, 66, 1);
    }

    /// <summary>
    /// 发送脱衣服消息给服务器
    /// </summary>
    /// <param name="bagItemData">衣服数据</param>
    public void RequestGetOffClothes(PersonInfo_BagItemVo bagItemData){
        NetPacket pack = new NetPacket();
        // Unequipping names the slot by inventory, main and sub type rather than by place.
        pack.SetField("inventoryType", bagItemData.BagItem_inventoryType);
        pack.SetField("mainItemType", bagItemData.BagItem_mainItemType);
        pack.SetField("subItemType", bagItemData.BagItem_subItemType);
        
        NetManager.Instance.GSend(pack, 66, 9);
    }

    /// <summary>
    /// 向服务器发送服务请求,穿戴装备
    /// </summary>
    public void RequestPutOnClothes(PersonInfo_BagItemVo bagItemData)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("inventoryType", bagItemData.BagItem_inventoryType);
        // Equipping, using and resolving identify the item by inventory type and place, the same
        // key ResponsePersonBagUpdate uses to match slots.
        pack.SetField("place", bagItemData.BagItem_place);
        NetManager.Instance.GSend(pack, 66, 8);
    }

    public void RequestUseItem(PersonInfo_BagItemVo bagItemData)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("inventoryType", bagItemData.BagItem_inventoryType);
		pack.SetField("place", bagItemData.BagItem_place);
        
        // The outcome comes back through ResponseUseItem, and any bag change through an
        // incremental update.
        NetManager.Instance.GSend(pack, 66, 3);
    }
    
    //请求分解物品
    public void RequestResolveItem(PersonInfo_BagItemVo bagItemData)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("inventoryType", bagItemData.BagItem_inventoryType);
		pack.SetField("place", bagItemData.BagItem_place);
        // The server's answer is handled by ResponseResolve, which reports through
        // _callbackOnReceiveResolve.
        NetManager.Instance.GSend(pack, 66, 10);
    }

        #endregion

    #endregion
}
