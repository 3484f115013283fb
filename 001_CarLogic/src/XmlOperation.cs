/*
 * Turns the rows that TableReader returns into the structures the config classes hold. Most
 * loaders key rows by an id, and later duplicates replace earlier ones. A few loaders merge or
 * group rows. The ref overloads write into dictionaries that the caller owns. LoadXMLGlobalConfig
 * also copies each value by reflection into the GlobalConfig member of the same name, converting
 * the text with ToFieldValue.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 配置表解析: builds the lookups the config classes keep from the rows TableReader reads.
/// </summary>
public class XmlOperation : Singleton<XmlOperation>, IInit
{
    public void Init()
    {
    }

    /// <summary>
    /// Each name/value row goes into GlobalConfig's table and into the GlobalConfig field or
    /// property of that name, if there is one.
    /// </summary>
    public void LoadXMLGlobalConfig()
    {
        foreach (var info in TableReader.GetInfos<GlobalConfigInfo>())
        {
            // Every row is stored as text first, whether or not a matching member exists.
            GlobalConfig.Set(info._name, info._value);
            var field = typeof(GlobalConfig).GetField(info._name, BindingFlags.Public | BindingFlags.Static);
            var property = typeof(GlobalConfig).GetProperty(info._name, BindingFlags.Public | BindingFlags.Static);
            // Only a field that can be assigned takes the value; otherwise a writable static
            // property of that name does. A value that cannot be converted leaves the member
            // unchanged.
            if (field != null && !field.IsInitOnly && !field.IsLiteral)
            {
                object value;
                if (ToFieldValue(info._value, field.FieldType, out value))
                    field.SetValue(null, value);
            }
            else if (property != null && property.CanWrite)
            {
                object value;
                if (ToFieldValue(info._value, property.PropertyType, out value))
                    property.SetValue(null, value, null);
            }
        }
    }

    private static bool ToFieldValue(string text, Type type, out object value)
    {
        string errMsg = string.Empty;
        // Bool goes through a bool conversion. The list types split on commas, so "a,b" gives two
        // entries and an empty text gives one empty entry. Primitives, enums and strings use
        // Utils.ChangeType. Any other type yields null and so false.
        if (type == typeof(Bool))
            value = (Bool)(bool)Utils.ChangeType(text, typeof(bool), out errMsg);
        else if (type == typeof(string[]))
            value = text.Split(',');
        else if (type == typeof(List<string>))
            value = new List<string>(text.Split(','));
        else if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            value = Utils.ChangeType(text, type, out errMsg);
        else
            value = null;
        // Conversion errors are logged, but the value is still used when it is not null.
        if (!string.IsNullOrEmpty(errMsg))
            D.LogError(errMsg);
        return value != null;
    }

    private static Dictionary<K, T> ToDictionary<K, T>(List<T> list, Func<T, K> key)
    {
        var dict = new Dictionary<K, T>();
        // Indexer assignment makes a repeated key keep the last row instead of throwing.
        foreach (var item in list)
            dict[key(item)] = item;
        return dict;
    }

    public Dictionary<int, ShopItemInfo> LoadXMLShopItem()
    {
        return ToDictionary(TableReader.GetInfos<ShopItemInfo>(), info => info.m_shopItemId);
    }

    public Dictionary<int, ShopCatalogInfo> LoadXMLShopCatalog()
    {
        return ToDictionary(TableReader.GetInfos<ShopCatalogInfo>(), info => info.m_shopCatalogId);
    }

    public Dictionary<int, CarItemInfo> LoadXMLCarItem()
    {
        return ToDictionary(TableReader.GetInfos<CarItemInfo>(), info => info.m_tmp_id);
    }

    public Dictionary<int, MapInfo> LoadXMLMapInfo()
    {
        return ToDictionary(TableReader.GetInfos<MapInfo>(), info => info.mapId);
    }

    public Dictionary<int, ChipInfo> LoadXMLChipInfo()
    {
        return ToDictionary(TableReader.GetInfos<ChipInfo>(), info => info.ChipId);
    }

    public List<SkillLevelInfo> LoadXMLChipLevelConfig()
    {
        return TableReader.GetInfos<SkillLevelInfo>();
    }

    /// <summary>
    /// [0] templates by id, [1] templates by picture path (the first template of a path wins)
    /// </summary>
    public List<object> LoadXMLItemTemplate()
    {
        var byId = new Dictionary<int, ItemTemplateInfo>();
        var byPic = new Dictionary<string, ItemTemplateInfo>();
        foreach (var info in TableReader.GetInfos<ItemTemplateInfo>())
        {
            byId[info.m_templateId] = info;
            // Empty paths are not indexed in byPic, while byId keeps the last template of a
            // repeated id.
            if (!string.IsNullOrEmpty(info.m_pic) && !byPic.ContainsKey(info.m_pic))
                byPic.Add(info.m_pic, info);
        }
        return new List<object> { byId, byPic };
    }

    /// <summary>
    /// One entry a box; the item rows of a box are gathered into its lists.
    /// </summary>
    public Dictionary<int, BoxConfigInfo> LoadXMLBoxConfig()
    {
        var dict = new Dictionary<int, BoxConfigInfo>();
        foreach (var row in TableReader.GetInfos<BoxConfigInfo>())
        {
            BoxConfigInfo box;
            // The first row of a box becomes its entry, and the item lists of later rows are
            // appended to it, so that row object changes in place. Two rows of box 7 with items a
            // and b give one entry holding a and b.
            if (!dict.TryGetValue(row.boxID, out box))
            {
                dict.Add(row.boxID, row);
                continue;
            }
            box.itemIds.AddRange(row.itemIds);
            box.itemDescs.AddRange(row.itemDescs);
            box.itemSex.AddRange(row.itemSex);
            box.itemValue.AddRange(row.itemValue);
            box.itemDay.AddRange(row.itemDay);
            box.itemP.AddRange(row.itemP);
            box.itemSpecial.AddRange(row.itemSpecial);
        }
        return dict;
    }

    /// <summary>
    /// Each part of a suit goes to the slot its picture path names.
    /// </summary>
    public Dictionary<int, SuitInfo> LoadXMLSuit()
    {
        var dict = new Dictionary<int, SuitInfo>();
        foreach (var row in TableReader.GetInfos<XmlSuitConfigInfo>())
        {
            var suit = new SuitInfo();
            suit.suitId = row.Suitid.ToInt32();
            string[] parts = { row.Suithair, row.Suitface, row.Suithand, row.Suitubody, row.Suitlbody, row.Suitshoes,
                row.Suiteyes, row.Suitmouth, row.Suitback, row.Suithold, row.Suitcalf, row.Suitheadwear, row.Suitarm,
                row.Suitshoulder, row.Suitwaist, row.Suittail, row.Suiteffect, row.Suitpet, row.Suitfly, row._Float, row.Suitfoot };
            foreach (var pic in parts)
            {
                if (string.IsNullOrEmpty(pic))
                    continue;
                // The slot comes from the picture path, not from the column it was in. Paths that
                // map to None are dropped. When two paths map to the same slot, the later one in
                // this array wins.
                var id = SuitConfig.PicPathToIdentifier(pic);
                if (id != ClothesIdentifier.None)
                    suit.baseInfo.ClothesPart[id] = pic;
            }
            // A repeated suit id replaces the earlier suit.
            dict[suit.suitId] = suit;
        }
        return dict;
    }

    /// <summary>
    /// No lower-body table is among the loaded configs, so there is nothing to define.
    /// </summary>
    public Dictionary<int, LbodyDefineInfo> LoadXML_LBodyConfig()
    {
        return new Dictionary<int, LbodyDefineInfo>();
    }

    public Dictionary<DriverLevelType, List<DriverLicenseVo>> LoadXMLDriveringLicenseCofing()
    {
        var dict = new Dictionary<DriverLevelType, List<DriverLicenseVo>>();
        foreach (var vo in TableReader.GetInfos<DriverLicenseVo>())
        {
            List<DriverLicenseVo> list;
            // Rows are grouped by driver level in table order, and each list is created the first
            // time its level appears.
            if (!dict.TryGetValue(vo.driverLevel, out list))
                dict.Add(vo.driverLevel, list = new List<DriverLicenseVo>());
            list.Add(vo);
        }
        return dict;
    }

    public void LoadXMLPVEConfig(ref ConditionDetailTable table)
    {
        // Each condition row is copied into a new ConditionDetail with its id, argument count and
        // description.
        foreach (var row in TableReader.GetInfos<JudgeConditionList>())
            table.Add(new ConditionDetail { conditionID = row.IdInt, argCount = row.argcount, desc = row.desc });
    }

    public void LoadXMLDeviceUpgradeInfo(ref Dictionary<string, CarDeviceInfoVo> dict)
    {
        // The passed dictionary is not cleared: rows add to it and replace entries with the same
        // key.
        foreach (var vo in TableReader.GetInfos<CarDeviceInfoVo>())
            dict[vo.Id_Key] = vo;
    }

    public void LoadXMLStarUpgradeInfo(ref Dictionary<string, StarUpgradeInfoVo> dict)
    {
        foreach (var vo in TableReader.GetInfos<StarUpgradeInfoVo>())
            dict[vo.id_key] = vo;
    }

    public void loadXMlCarUpgradeInfo(ref Dictionary<int, CarUpgradeInfoVo> dict)
    {
        foreach (var vo in TableReader.GetInfos<CarUpgradeInfoVo>())
            dict[vo.fromCarId] = vo;
    }

    /// <summary>
    /// Keyed by car type and device type, e.g. power is LineSpeed and drift is MaxSpeed.
    /// </summary>
    public void LoadXMLDeviceAdd(ref Dictionary<string, float> grade, ref Dictionary<string, float> factor)
    {
        foreach (var v in TableReader.GetInfos<DeviceScoreInfo>())
        {
            // The key is the car type's enum name followed by the device type's name.
            string carType = ((CarType)v.carType).ToString();
            DeviceType[] types = { DeviceType.LineSpeed, DeviceType.AccPower, DeviceType.GasRate, DeviceType.JetPower, DeviceType.JetTime, DeviceType.MaxSpeed };
            // Columns pair with types by position: power, acc, gc, turning, superTime and drift go
            // to LineSpeed, AccPower, GasRate, JetPower, JetTime and MaxSpeed. The score array
            // uses the same order.
            float[] factors = { v.power, v.acc, v.gc, v.turning, v.superTime, v.drift };
            float[] scores = { v.powerScore, v.accScore, v.gcScore, v.turningScore, v.superTimeScore, v.driftScore };
            for (int i = 0; i < types.Length; i++)
            {
                factor[carType + types[i]] = factors[i];
                grade[carType + types[i]] = scores[i];
            }
        }
    }

    public void LoadXMLBasicGrade(ref Dictionary<CarLevelClass, float> starGrade, ref Dictionary<CarLevelClass, float> deviceGrade)
    {
        foreach (var node in TableReader.GetInfos<CarBasicScore>())
        {
            // Rows are keyed by car level, so a later row for the same level replaces the earlier
            // values in both dictionaries.
            starGrade[node.carLevel] = node.starLevelScore;
            deviceGrade[node.carLevel] = node.strengthenScore;
        }
    }
}
