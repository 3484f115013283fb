/*
 * Fills one item cell in the NGUI interface and forwards clicks on it. UpdateAllUI is the main
 * entry: it calls UpdateBasicUI to look up and cache the item template, which sets the icon, name
 * and description. It then writes either a time text or a count text into the info label,
 * depending on the item's main type. When backpack counts are requested it subscribes to the
 * backpack's global update event, which redraws an "owned/required" text. Each UpdateAllUI call
 * and OnDestroy unsubscribe first, so an instance holds the handler at most once. Clicks report
 * the stored id, count and time to actionOnClick.
 */
using UnityEngine;
using System;

public class ItemViewCtrl : MonoBehaviour
{
    public TextureTemplateViewCtrl ttVC;
    public UILabel labelShowInfo;
    public UILabel labelName;
    public UILabel labelDes;
    public Color colorNormal;
    public Color colorSpec;

    public System.Action<int ,int ,int > actionOnClick;

    public string strOfCountPrefix=string.Empty;
    public string strOfTimePrefix = string.Empty;
    public bool isUseCache = true;          //是否使用纹理缓存，用于更新物品icon（已购买没有的物品为false,背包已有物品为true）

    private int itemId;
    private int itemCount;
    private int itemTime;

    private ItemTemplateInfo templateInfo;

    void Awake()
    {
        var listener = UIEventListener.Get(this.gameObject);
        listener.onClick += OnItemClick;
    }

    void OnDestroy()
    {
        // Unsubscribes so the backpack model stops calling into this destroyed cell.
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= OnPersonBagUpdate;
    }

    /// <summary>
    /// 根据冒号分隔的字符串，来更新显示。-1则不显示
    /// </summary>
    /// <param name="info">道具ID:道具数量:道具时效(小时)</param>
    public void UpdateAllUIByString(string info)
    {
        // For example "1001:5:24" gives id 1001, count 5 and 24 hours. Fewer than three parts
        // throws an index exception, and a non-numeric part makes int.Parse throw.
        var temp = info.Split(':');
        UpdateAllUI(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]));
    }

    public void UpdateAllUIBySexString(string info)
    {
        var temp = info.Split(':');
        // The second field is skipped, so "1001:1:5:24" gives id 1001, count 5 and 24 hours.
        UpdateAllUI(int.Parse(temp[0]), int.Parse(temp[2]), int.Parse(temp[3]));
    }

    public void UpdateAllUI(int id, int count, int timeHour = 0, bool isShowPrefix = true, bool isUsePrefabPrefix = true,bool isShowBackpackNum = false)
    {
        // Must run first, because templateInfo is read below.
        UpdateBasicUI(id);

        itemId = id;
        itemCount = count;
        itemTime = timeHour;

        // Drops any earlier subscription so that repeated calls never stack handlers.
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= OnPersonBagUpdate;

        if (templateInfo == null)
        {
            D.LogError("templateInfo为空！配置表有误找策划！TemplateId = {0}", id);
            return;
        }

        if (labelShowInfo != null)
        {
            // Costume, part and car-skin items show a duration instead of a count.
            if (templateInfo.m_mainItemType == (int)ItemTemplateInfo.MainItemMode.Costume ||
                 templateInfo.m_mainItemType == (int)ItemTemplateInfo.MainItemMode.Part ||
                 templateInfo.m_mainItemType == (int)ItemTemplateInfo.MainItemMode.CarSkin)
            {
                UpdateShowInfoWithEndTime(timeHour, isShowPrefix, isUsePrefabPrefix);
            }

            else
            {
                if (!isShowPrefix)
                {
                    // A count of -1 empties the label.
                    if (count == -1)
                    {
                        labelShowInfo.text = string.Empty;
                    }
                    else
                    {
                        labelShowInfo.text = count.ToString();
                    }
                }

                else
                {
                    if (count == -1)
                    {
                        labelShowInfo.text = string.Empty;
                    }
                    else
                    {
                        if (!isUsePrefabPrefix)
                        {
                            // Overwrites the field, so this prefix also stays for later calls.
                            strOfCountPrefix = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Count");
                        }
                        labelShowInfo.text = UIText.Str(strOfCountPrefix) + count;
                    }

                    // When true, this replaces the count text just written with "owned/required"
                    // and keeps it updated.
                    if (isShowBackpackNum)
                    {
                        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal += OnPersonBagUpdate;
                        UpdateShowInfoWithBackpackNum(itemId,itemCount);
                    }
                }
            }
        }
    }

    // 时间显示
    private void UpdateShowInfoWithEndTime(int ownTimeHour, bool isShowPrefix = false, bool isUsePrefabPrefix = true)
    {
        string strTimeHour = string.Empty;
        // -1 empties the label, 0 shows the "forever" text, and any other value is formatted as
        // hours.
        if (ownTimeHour == -1)
        {
            labelShowInfo.text = strTimeHour;
            return;
        }
        
        if (ownTimeHour == 0)
        {
            strTimeHour = Singleton<UIText>.Instance.GetTextValue("Garage_Forever");
        }
        else
        {
            strTimeHour = UtilsEx.GetStrOfTimeHour(ownTimeHour);
        }

        labelShowInfo.text = UIText.Str(strOfTimePrefix) + strTimeHour;

        if (!isShowPrefix)
        {
            labelShowInfo.text = strTimeHour;
        }
        else
        {
            if (!isUsePrefabPrefix)
            {
                strOfTimePrefix = Singleton<UIText>.Instance.GetTextValue("ChampionRace_RaceRecord_Time");
            }
            labelShowInfo.text = UIText.Str(strOfTimePrefix) + strTimeHour;
        }
    }

    public void UpdateBasicUI(int id)
    {
        // The config lookup runs only when the id changes or no template is loaded yet.
        if (templateInfo == null || itemId != id)
        {
			if(!ItemTemplateConfig.GetInstance().m_Defines.ContainsKey(id))
			{
				D.LogError("=== 配表有误，找策划。  TemplateId = " + id);
				return;
			}

			// Only ids found in the config reach this point, so the indexer cannot throw.
			ItemTemplateInfo item = ItemTemplateConfig.GetInstance().m_Defines[id];

            if (isUseCache)
            {
                ttVC.SetTextureById(item.m_templateId, true);
            }
            else
            {
                ttVC.SetTextureById(item.m_templateId, true);
            }

            templateInfo = item;

            itemId = id;
        }


        if (labelName != null)
        {
            labelName.text = templateInfo.m_itemName;
        }

        if (labelDes != null)
        {
            labelDes.text = templateInfo.m_description;
        }
    }

    // 更新颜色, 特殊(可购买,未开启);普通(默认背包增量颜色用 isNormalColor)
    public void UpdateLabelColor(bool isNormalColor, bool isLabelName)
    {
        // Chooses both the target label and the colour from the two flags.
        UILabel lb = isLabelName ? labelName : labelShowInfo;
        Color c = isNormalColor ? colorNormal : colorSpec;

        lb.color = c;
    }

    public bool IsForeverItem()
    {
        bool r = false;

        if (templateInfo != null)
        {
            if (templateInfo.m_mainItemType == (int)ItemTemplateInfo.MainItemMode.Costume ||
                templateInfo.m_mainItemType == (int)ItemTemplateInfo.MainItemMode.Part ||
                templateInfo.m_mainItemType == (int)ItemTemplateInfo.MainItemMode.CarSkin)
            {
                // A time of 0 counts as permanent, which matches the "forever" text shown for 0.
                if (itemTime == 0)
                {
                    r = true;
                }
            }
        }

        return r;
    }

    // Icon文件名(小写),Label_Name
    public void UpdateByIconName(string iconName, string name)
    {
        // Lowercases the name before building the path. The stored id, count and time are left as
        // they were, so clicks still report the values from the last UpdateAllUI call.
        ttVC.SetTextureByPath(Utils.GetIconPath(iconName.ToLower()), false);

        if (labelName != null)
        {
            labelName.text = name;
        }
    }

    #region 点击事件
	private void OnItemClick(GameObject gObj)
	{
        if (actionOnClick != null)
        {
            actionOnClick(this.itemId ,this.itemCount, this.itemTime);
        }
	}
    #endregion

    private void UpdateShowInfoWithBackpackNum(int id, int itemcount)
    {
        int backItemCount = BackPackModel.Instance.GetItemCountById(id);

        labelShowInfo.color = new Color(1f ,1f, 1f);

        // Compares against the itemCount field. For example, owning 3 of 5 shows a red "3" then a
        // black "/5", while owning 5 of 5 shows both parts in black.
        if (backItemCount >= itemCount)
        {
            labelShowInfo.text = "[000000]" + backItemCount.ToString() + "[-][000000]/" + itemCount.ToString() + "[-]";
        }
        else
        {
            labelShowInfo.text = "[ff001e]" + backItemCount.ToString() + "[-][000000]/" + itemCount.ToString() + "[-]";
        }
    }

    private void OnPersonBagUpdate(int type, int index, PersonInfo_BagItemVo itemData, UpdateItemType updateType)
    {
        // Redraws on every bag change, whichever item changed.
        UpdateShowInfoWithBackpackNum(itemId, itemCount);
    }

}
