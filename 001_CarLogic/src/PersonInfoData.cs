/*
 * A static store for the local player's profile fields and for the profile of another player being
 * viewed, plus helpers that query the backpack. Packed items are bag entries with main type ITEM
 * and sub type PACKED_ITEM, and the m_value of a packed item's template gives the template id it
 * unpacks to. GetPackItems collects packed items, TryChangeToUnPack and ChangeToUnPack map them to
 * the unpacked template, and the int overload of GetPackItems filters packed items by the main
 * type they unpack to. All fields are public statics, so any code can overwrite them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonInfoData
{
    #region 个人资料相关

    //性别
    public static int m_trueSex = 0;

    //年龄
    public static int m_trueAge = 0;

    //出生年月
    public static string m_trueBirthy = string.Empty;

    /// <summary>
    /// Setting the city through this property also sends the new value with
    /// AccountSend.UpdateAreaId; assigning m_trueCity directly does not send it.
    /// </summary>
    public static string TrueCity
    {
        get
        {
            return m_trueCity;
        }
        set
        {
            m_trueCity = value;
            AccountSend.UpdateAreaId(m_trueCity);
        }
    }

    //所在城市
    public static string m_trueCity = string.Empty;

    //签名
    public static string m_signature = string.Empty;

    #endregion


    //对方楼名字
    public static string m_otherName = string.Empty;

    //对方的ID
    public static int m_otherId = -1;

    //对方的服务器ID
    public static int m_otherServerId = 0;

    //对方的头衔
    public static string m_otherTitle = string.Empty;

    //对方的VIP等级
    public static int m_otherVip = 0;

    //对方等级
    public static int m_otherLevel = 0;

    //对方驾驶证等级
    public static int m_otherLicenseLevel = 0;

    //对方驾驶证到期时间
    public static long m_otherLicenseUpTime = 0;

    //对方的魅力值
    public static int m_otherGlamour = 0;

    //对方的车队名
    public static string m_otherGuildName = string.Empty;

    //对方的车队职阶
    public static int m_otherOfficeLevel = 0;

    //当前车的Id
    public static int m_otherFereCarID;

    //当前情侣车的Id
    public static int m_otherLoverDefaultAct;

    //当前情侣车的birth主人的Id
    public static int m_otherFereLoverDefaultAct;

    //FereVip特权值
    public static int m_otherFereVip;

    //FereGlamour特权值
    public static int m_otherFereGlamour;

    //FereSex 车手或者情侣车的会员性别
    public static int m_otherFereSex;

    public static int m_otherPetId;
    public static int m_otherFerePetId;

    //导购商标：vip 或 fere
    public static int m_otherGuideLogo = 0;

    //总成就数
    public static int m_otherAchivement = 0;

    //达成的成就数
    public static int m_otherReach = 0;

    public static int m_otherRoleSex = 0;

    //总荣誉值
    public static int m_otherHonor = 0;

    public static List<int> carLogoIdList = new List<int>();
    public static List<int> carHyunList = new List<int>();
    public static List<int> fereCarHyunList = new List<int>();
    public static LoversData loverData = new LoversData();

    public static Dictionary<int, int> m_otherSkill = new Dictionary<int, int>();

    public static int m_otherStatus = 0;

    public static int m_otherQualifyRank = 1;

    public static int m_otherSvipGrade = 0;
    public static int m_otherSviplevel = 0;

    //当前使用车ID
    public static int m_otherCurrCarId = -1;

    //荣誉会员积分
    public static int m_otherMemberShip = 0;

    //荣誉会员积分
    public static int m_otherIntegral = 0;
    public static int m_otherPopularity = 0;
    public static int m_otherFereGuildStatus = 0;
    public static int m_otherBeckoning = 0;

    //外观
    public static string m_otherAppear = string.Empty;

    //女神动态信息
    public static string m_otherAvatar;
    //对方是否为女神
    public static int m_isRobot = 0;
    public static int m_otherSex = 0;
    public static int m_otherAge = 0;
    public static string m_otherCity = string.Empty;
    public static string m_otherBirthy = string.Empty;
    public static string m_otherSignature = string.Empty;
    public static string[] m_otherAppearArr = null;
	public static bool m_otherIsFriend=false;//是否是好友
    /// <summary>
    /// Returns a new list on each call, but the list holds the same item objects as BackPackModel's
    /// bag list, not copies. With no packed items the list is empty.
    /// </summary>
    public static List<PersonInfo_BagItemVo> GetPackItems()
    {
        List<PersonInfo_BagItemVo> items = new List<PersonInfo_BagItemVo>();
        for (int i = 0; i < BackPackModel.Instance.BagPropsList.Count; i++)
        {
            PersonInfo_BagItemVo item = BackPackModel.Instance.BagPropsList[i];
            if (item.BagItem_mainItemType == (int)ItemMainType.ITEM && item.BagItem_subItemType == (int)ItemSubType.PACKED_ITEM)
            {
                items.Add(item);
            }
        }
        return items;
    }

    /// <summary>
    /// Null or empty input returns null rather than an empty list. Each item is copied first, so
    /// bag entries stay unchanged and each copy carries a new ID. Both lookups use the dictionary
    /// indexer, so a missing packed template or a missing unpacked template throws. Example: a
    /// packed item with template 5001 whose m_value is 3002 comes back as a copy with template 3002
    /// and with 3002's main and sub types.
    /// </summary>
    public static List<PersonInfo_BagItemVo> ChangeToUnPack(List<PersonInfo_BagItemVo> list)
    {
        if (null == list || list.Count <= 0)
        {
            return null;
        }
        List<PersonInfo_BagItemVo> ret = new List<PersonInfo_BagItemVo>();
        for (int i = 0; i < list.Count; i++)
        {
            PersonInfo_BagItemVo bagItem = list[i].Copy();
            int templateId = bagItem.BagItem_itemTemplateId;
            ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().m_Defines[templateId];
            itemInfo = ItemTemplateConfig.GetInstance().m_Defines[itemInfo.m_value];
            bagItem.BagItem_itemTemplateId = itemInfo.m_templateId;
            bagItem.BagItem_mainItemType = itemInfo.m_mainItemType;
            bagItem.BagItem_subItemType = itemInfo.m_subItemType;
            ret.Add(bagItem);
        }
        return ret;
    }
    /// <summary>
    /// For an unknown id, ret echoes the input and the method returns false. A true result does not
    /// check that the unpacked id exists in the defines.
    /// </summary>
    public static bool TryChangeToUnPack(int id, out int ret)
    {
        Dictionary<int, ItemTemplateInfo> defines = ItemTemplateConfig.GetInstance().m_Defines;
        if (!defines.ContainsKey(id))
        {
            ret = id;
            return false;
        }
        ItemTemplateInfo itemInfo = defines[id];
        ret = itemInfo.m_value;
        return true;
    }
    public static bool IsHaveChangeTeamCard() 
    {
        bool isHave = false;
        // True when the backpack holds at least one guild rename card; IsHaveCreateTeamCard below
        // does the same for the creation card.
        int hasCount = BackPackModel.Instance.GetItemCountById(GlobalConfig.GuildRenameCardTmpId);
        if (hasCount > 0)
        {
            isHave = true;
        }
        else
        {
            isHave = false;
        }
        return isHave;
    }

    public static bool IsHaveCreateTeamCard()
    {
        bool isHave = false;
        int hasCount = BackPackModel.Instance.GetItemCountById(GlobalConfig.GuildCreatableCardTmpId);
        if (hasCount > 0)
        {
            isHave = true;
        }
        else
        {
            isHave = false;
        }
        return isHave;
    }

    /// <summary>
    /// Only CAR is supported; any other main type throws NotImplementedException.
    /// </summary>
    public static List<PersonInfo_BagItemVo> GetPackItems(ItemMainType itemType)
    {
        if (itemType == ItemMainType.CAR)
        {
            return GetPackItems((int)ItemMainType.CAR);
        }
        else
        {
            throw new System.NotImplementedException("未实现该类型的封闭物品");
        }
    }

    /// <summary>
    /// Filters on the main type of the unpacked template, but returns the packed items themselves.
    /// Items whose template is unknown are skipped, while an unpacked id missing from the defines
    /// makes the indexer throw.
    /// </summary>
    public static List<PersonInfo_BagItemVo> GetPackItems(int mainId)
    {
        Dictionary<int, ItemTemplateInfo> defines = ItemTemplateConfig.GetInstance().m_Defines;
        List<PersonInfo_BagItemVo> items = GetPackItems();
        List<PersonInfo_BagItemVo> ret = new List<PersonInfo_BagItemVo>();
        for (int i = 0; i < items.Count; i++)
        {
            PersonInfo_BagItemVo item = items[i];
            int templateId = -1;
            if (!TryChangeToUnPack(item.BagItem_itemTemplateId, out templateId))
            {
                continue;
            }
            if (defines[templateId].m_mainItemType == mainId)
            {
                ret.Add(item);
            }
        }
        items = null ;
        return ret;
    }

    /// <summary>
    /// Returns the first bag entry that matches both template id and place, as the live object
    /// rather than a copy, or null when none matches.
    /// </summary>
    public static PersonInfo_BagItemVo GetBagItem(int id, int placeId)
    {
        for (int i = 0; i < BackPackModel.Instance.BagPropsList.Count; i++)
        {
            PersonInfo_BagItemVo item = BackPackModel.Instance.BagPropsList[i];
            if (id == item.BagItem_itemTemplateId && placeId == item.BagItem_place)
            {
                return BackPackModel.Instance.BagPropsList[i];
            }
        }
        return null;
    }

}
