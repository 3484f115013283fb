/*
 * Builds display-ready Reward objects from a quest's reward arrays, resolving each id through the
 * shop data to a name, an icon path and a car flag. Each reward first gets a placeholder texture
 * that loads synchronously. When an icon path exists, an asynchronous load later replaces both the
 * texture and the BaseGenerate of that entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class Reward
{
    public static Reward[] AnalyzeReward(QuestData data)
    {
        List<Reward> rewardList = new List<Reward>();
        for (int i=0; i<data.rewardCount; i++)
        {
            Reward item = new Reward();
            item.number = data.rewardValues[i];

            string name;
            // A negative id, or a positive id in a category other than the mall, falls through to
            // the template branch.
            if (data.rewardIds[i] > 0 && data.rewardCategory == RewardCategory.ShoppingMall)
            {
                MallItemVo mallItemVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(data.rewardIds[i]);
                if (mallItemVo == null)
                {
                    D.LogWarning("Null MallItemVo of templateId: " + data.rewardIds[i]);
                    // If one mall item is missing, every reward built so far is dropped and the
                    // method returns an empty array.
                    return new Reward[0];
                }
                item.rewardTemplateId = mallItemVo.templateId;
                name = mallItemVo.Template_itemName;

                item.prefabName = mallItemVo.Template_pic;
                item.path = Utils.GetIconPath(item.prefabName);

                if (mallItemVo.Template_mainItemType == (int)ItemMainType.MainItemTypeCar)
                {
                    item.carLvl = ShoppingMall_Utils.GetCarClass(mallItemVo.Template_itemClass);
                    item.isCar = true;
                }
                else
                {
                    item.isCar = false;
                }
            }
            else if (data.rewardIds[i] != 0)
            {
                item.rewardTemplateId = data.rewardIds[i];
                ItemTemplateInfo templateInfo = null;
                if (ShopDataManager.GetInstance().GetTemplateVoByTemplateId(data.rewardIds[i]) == null)
                {
                    // An unknown id takes its name and picture from template -1, while
                    // rewardTemplateId keeps the requested id.
                    templateInfo = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(-1);
                    D.LogWarning("rewardIds TemplateId is null");
                }
                else
                {
                    templateInfo = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(data.rewardIds[i]);
                }
                name = templateInfo.m_itemName;
                item.path = Utils.GetIconPath(templateInfo.m_pic);
                item.prefabName = templateInfo.m_pic;
                item.isCar = false;
            }
            else
            {
                // A zero id leaves path and prefabName null, so no icon load starts and the
                // placeholder texture stays.
                name = "null";
                D.LogWarning("rewardId is zero");
            }

            item.rewardName = name;
            // A name "Gold" with a value of 5 gives the content "Gold x 5".
            item.content = item.rewardName + " x " + data.rewardValues[i];
            item.bg = Singleton<ResourcesManager>.Instance.CreateBaseSyn("Public/UI/BackGround/itemLoading", true, true, false);
            item.icon = item.bg.BaseLoadObject as Texture;
            rewardList.Add(item);
            // The index is captured for the callback because rewardList keeps growing as the loop
            // continues; it still points at this reward's entry.
            int index = rewardList.Count - 1;

            if (!string.IsNullOrEmpty(item.prefabName) && !string.IsNullOrEmpty(item.path))
            {
                Singleton<ResourcesManager>.Instance.CreatBase(item.path, item.prefabName, (icon, o) =>
                {
                    if (index >= rewardList.Count)
                    {                        
                        return;
                    }

                    rewardList[index].icon = icon.BaseLoadObject as Texture;
                    rewardList[index].bg = icon;
                });
            }
        }
        // ToArray copies the references, so an icon that arrives after the method returns still
        // updates the Reward objects the caller holds.
        return rewardList.ToArray();
    }

    private int rewardTemplateId;
    public int TemplateId { get { return rewardTemplateId; } }

    /// <summary>
    /// bg and icon both start as the placeholder and are replaced together when the real icon has
    /// loaded.
    /// </summary>
    private BaseGenerate bg;
    public BaseGenerate BGIcon { get { return bg; } }

    private Texture icon;
    public Texture Icon { get { return icon; } set { icon = value; } }

    private string content;
    public string Content { get { return content; } }

    private bool isVisable = true;
    public bool IsVisable { get { return isVisable; } }

    private int number;
    public int Number { get { return number; } }

    private int days;
    public int Days { get { return days; } }    

    private string rewardName;
    public string RewardName { get { return rewardName; } }

    private string carLvl;
    public string CarLvl { get { return carLvl; } }

    private bool isCar;
    public bool IsCar { get { return isCar; } }

    private string prefabName;
    public string PrefabName { get { return prefabName; } }

    private string path;
    public string Path { get { return path; } }
}
