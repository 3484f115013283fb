/*
 * Loads suit templates from a table and answers which suit a set of equipped car parts belongs to.
 * CarSuitTemplate.Parse turns each template's colon-separated suitItem into suitPartIds, and Init
 * indexes the parsed templates by suitId in allItemDic. The lookups scan those part lists.
 * SuitIdAndNum counts equipped parts per suit, and the icon and effect lookups compare those
 * counts against each suit's needNum. SetCoolLookLevelIcon turns the chosen icon path into a
 * texture. Init must run before any lookup, since they all read allItemDic.
 */
using UnityEngine;
using System.Collections.Generic;
using CarLogic;

[TableFile(PK = "suitId")]
public class CarSuitTemplate : DUniqueInfo
{
    public int suitId = -1;
    public bool isDefault = false;
    public string suitName;
    public int needNum = 1;
    public string suitIcon;
    public string suitAnimation;
    public string suitItem;
    public int sortValue = 1;
    public List<int> suitPartIds = new List<int>();

    public void Parse()
    {
        // Cleared first so a second Parse replaces the list instead of appending duplicates.
        suitPartIds.Clear();
        // Example: "101:102:103" gives part ids 101, 102 and 103. Empty pieces from doubled colons
        // are dropped, and non-numeric pieces are logged and skipped.
        string[] ss = suitItem.Split(new char[] { ':' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < ss.Length; i++)
        {
            int pointId = 0;
            if (int.TryParse(ss[i],out pointId))
            {
                suitPartIds.Add(pointId);
            }
            else
            {
                D.LogError("=========== CarEffectConfigInfo 表有误 ");
            }
        }
    }
}

public class CarSuitConfig : Singleton<CarSuitConfig>, IInit
{
    public Dictionary<int, CarSuitTemplate> allItemDic = new Dictionary<int, CarSuitTemplate>();
    public Dictionary<CarLogoLevel, List<CarSuitTemplate>> logoListByLevel = new Dictionary<CarLogoLevel, List<CarSuitTemplate>>();

    public void Init()
    {
        allItemDic.Clear();
        logoListByLevel.Clear();

        List<CarSuitTemplate> allInfos = TableReader.GetInfos<CarSuitTemplate>();
        foreach (var item in allInfos)
        {
            item.Parse();
            // Dictionary.Add throws if two rows share a suitId.
            allItemDic.Add(item.suitId, item);
        }
    }

    public CarSuitTemplate GetItemById(int id)
    {
        CarSuitTemplate ipi = null;
        // A missing id is logged and returns null, so callers must check for null.
        if (allItemDic.ContainsKey(id))
        {
            ipi = allItemDic[id];
        }

        if (ipi == null)
        {
            D.LogError("======= id有误： id = " + id);
        }
        return ipi;
    }

    public CarSuitTemplate GetItemByPartId(int id)
    {
        CarSuitTemplate ret = null;
        // Linear scan over every suit. If a part id appears in several suits, the first in
        // dictionary enumeration order wins; null means the part belongs to no suit.
        foreach (var item in allItemDic)
        {
            if (item.Value.suitPartIds.Contains(id))
            {
                ret = item.Value;
                break;
            }
        }

        return ret;
    }

    public bool hasSpeCarUseCarPart(int partId)
    {
        bool ret = false;
        CarSuitTemplate cst = GetItemByPartId(partId);
        if (cst == null)
        {
            return ret;
        }
        // True only if an owned car lists this part's suit in AllSuitIds and its end time has not
        // passed.
        List<CarVO> carVOList = GarageViewModel.Instance.OwnCarList;
        for (int i = 0; i < carVOList.Count; i++)
        {
            CarVO car = carVOList[i];
            // A part that belongs to no suit has already returned false above.
            if (car.AllSuitIds.Contains(cst.suitId) && !UtilsEx.IsTimeOut(car.end_time))
            {
                ret = true;
                break;
            }
        }

        return ret;
    }

    public Dictionary<int, int> SuitIdAndNum(List<int> suitPartIds)
    {
        Dictionary<int, int> dic = new Dictionary<int, int>();
        for (int i = 0; i < suitPartIds.Count; i++)
        {
            // Zero marks an empty slot and is skipped, as are parts in no suit. Example: [10, 11,
            // 0, 20], with 10 and 11 in suit 1 and 20 in suit 2, gives {1: 2, 2: 1}.
            if (suitPartIds[i] != 0)
            {
                CarSuitTemplate cst = GetItemByPartId(suitPartIds[i]);
                if (cst != null)
                {
                    if (dic.ContainsKey(cst.suitId))
                    {
                        dic[cst.suitId] += 1;
                    }
                    else
                    {
                        dic.Add(cst.suitId, 1);
                    }
                }
            }
        }

        return dic;
    }

    public int SuitNum(List<int> suitPartIds, int suitId)
    {
        int partCount = 0;
        // Counts the nonzero ids that belong to the given suit; an unknown suit id is logged and
        // gives 0.
        CarSuitTemplate cst = GetItemById(suitId);
        if (cst != null)
        {
            for (int i = 0; i < suitPartIds.Count; i++)
            {
                if (suitPartIds[i] != 0 && cst.suitPartIds.Contains(suitPartIds[i]))
                {
                    partCount += 1;
                }
            }
        }

        return partCount;
    }

    public void SetCoolLookLevelIcon(CarVO car, TextureTemplateViewCtrl ttvc)
    {
        // A null car or control leaves any texture untouched.
        if (car == null || ttvc == null)
        {
            D.Log("=========== ttvc is null = " + (ttvc == null));
            return;
        }
        bool isShowIcon = false;
        if (car.IsOpenCoolLook)
        {
            string iconName = Singleton<CarSuitConfig>.Instance.GetCarCoolLookLevelIconName(car.equipSuitPartIds);
            if (!string.IsNullOrEmpty(iconName))
            {
                isShowIcon = true;
                ttvc.SetTextureByPath(iconName, false);
            }
        }

        // Clearing the texture when no icon applies keeps a recycled source-book row from showing
        // a previous car's icon.
        if (!isShowIcon)
        {
            ttvc.OwnTexture.mainTexture = null;
        }
    }

    /// <summary>
    /// 得到车身个性化打底图标名称
    /// </summary>
    public string GetCarCoolLookLevelIconName(List<int> suitPartIds)
    {
        // The first match wins. A completed suit uses its own icon. Otherwise, if every slot holds
        // a part and all share one item class, the name is "xuanicon" plus that class, e.g.
        // "xuanicon3" for class 3. Otherwise any filled slot gives plain "xuanicon", and no parts
        // gives an empty string.
        string ret = string.Empty;
        bool hasGet = false;
        Dictionary<int, int> dic = Singleton<CarSuitConfig>.Instance.SuitIdAndNum(suitPartIds);
        foreach (var item in dic)
        {
            CarSuitTemplate cst = GetItemById(item.Key);
            // A suit is complete when its counted parts reach needNum; among several complete
            // suits, the first in dictionary order is used.
            if (item.Value >= cst.needNum)
            {
                ret = cst.suitIcon;
                hasGet = true;
                break;
            }
        }

        //查看是否同级
        if (!hasGet)
        {
            int? qua = IsSameQua(suitPartIds);
            if (qua != null)
            {
                ret = "xuanicon" + qua;
                hasGet = true;
            }
        }

        //选配图标
        if (!hasGet)
        {
            int index = suitPartIds.FindIndex(temp => temp != 0);
            if (index != -1)
            {
                ret = "xuanicon";
            }
        }

        if (!string.IsNullOrEmpty(ret))
        {
            // Only a nonempty name is lowercased and turned into an icon path, so an empty result
            // stays empty for SetCoolLookLevelIcon.
            ret = Utils.GetIconPath(ret.ToLower());
        }

        return ret;
    }

    /// <summary>
    /// 获取车身个性化效果name
    /// </summary>
    public string GetCarPartEffectName(List<int> suitPartIds)
    {
        // Uses the same completeness test as the icon lookup and returns that suit's animation
        // name, or an empty string when no suit is complete.
        string ret = string.Empty;
        Dictionary<int, int> dic = Singleton<CarSuitConfig>.Instance.SuitIdAndNum(suitPartIds);
        foreach (var item in dic)
        {
            CarSuitTemplate cst = GetItemById(item.Key);
            if (item.Value >= cst.needNum)
            {
                ret = cst.suitAnimation;
                break;
            }
        }

        return ret;
    }

    //是否有同等级的s 同等级返回品质
    //(使用之前一定要检查空位没有0) null代表不同等级
    int? IsSameQua(List<int> suitPartIds)
    {
        // Returns the item class shared by all slots, or null if any slot is 0, two classes
        // differ, or the list is empty.
        int? qua = null;
        for (int i = 0; i < suitPartIds.Count; i++)
        {
            int id = suitPartIds[i];
            if (id != 0)
            {
                ItemTemplateInfo iti = ItemTemplateConfig.GetInstance().GetItemById(id);
                if (qua == null)
                {
                    qua = (int)iti.m_itemClass;
                }
                else
                {
                    if (qua.Value != (int)iti.m_itemClass)
                    {
                        qua = null;
                        break;
                    }
                }
            }
            else
            {
                qua = null;
                break;
            }
        }

        return qua;
    }
}
