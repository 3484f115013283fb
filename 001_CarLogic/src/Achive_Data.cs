/*
 * Holds achievement state in static fields shared by the receive code and its readers, along with
 * the item record and a manager that registers achievement conditions. The receive code appends
 * items to AchiveItemList and sets the totals once a list is complete, and CleanData resets them.
 * Achive_QuestManager.Init creates three condition containers. Its other methods report the
 * matching condition to the listener manager only when that container exists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 成就系统的数据类
/// </summary>
public class Achive_Data
{
    /// <summary>
    /// CleanData does not reset this field.
    /// </summary>
    public static int CachePlayerId = -1;
    /// <summary>
    /// 成就总星数
    /// </summary>
    public static int StarNumber = 0;
    /// <summary>
    /// 成就总个数
    /// </summary>
    public static int TotalAchiveNumber = 0;
    /// <summary>
    /// 玩家被授予的称号
    /// </summary>
    public static int titleId = -1;
    /// <summary>
    /// 成就类型的数组列表
    /// </summary>
    public static List<int> AchiveTypeList = new List<int>();
    /// <summary>
    /// 成就项列表
    /// </summary>
    public static List<Achive_ItemVo> AchiveItemList = new List<Achive_ItemVo>();
    /// <summary>
    /// 成就状态列表(小列表)
    /// </summary>
    public static List<Achive_StatusVo> AchiveStatusList = new List<Achive_StatusVo>();
	/// <summary>
    /// 清理数据
    /// </summary>
    public static void CleanData()
    {
        // New lists are assigned rather than the old ones cleared, so any code still holding the
        // old list references keeps the old contents.
        StarNumber = 0;
        TotalAchiveNumber = 0;
        titleId = -1;
        AchiveTypeList = new List<int>();
        AchiveItemList = new List<Achive_ItemVo>();
        AchiveStatusList = new List<Achive_StatusVo>();
    }
}

/// <summary>
/// 成就的属性描述
/// </summary>
public class Achive_ItemVo
{
    /*成就信息*/
    public int achiveItem_Id;
    /// <summary>
    /// The receive code counts an item toward StarNumber when this is 4.
    /// </summary>
    public int achiveItem_Status;
    public string achiveItem_Name = string.Empty;
    public string achiveItem_Desc = string.Empty;
    public int achiveItem_AchiType;
    public int achiveItem_Star;
    public int achiveItem_ProgLen;
    public int achiveItem_Prog;
    public int achiveItem_RewardValue;
    public int achiveItem_TitleId;
    public int achiveItem_TitleGrade;
    public int rValue;
    /// <summary>
    /// The receive code sets this to -2 when the reply has no rId field; rValue falls back to 0 in
    /// the same way.
    /// </summary>
    public int rId;

    public string title;
}
/// <summary>
/// 成就管理类
/// </summary>
public class Achive_QuestManager
{

    public Achive_QuestManager()
    {
    }

    /// <summary>
    /// Each container is created only if none is registered for its id, so repeated calls add
    /// nothing.
    /// </summary>
    public void Init()
    {
        if (CondContainerManager.Manager(CondId.AchiveGetAward) == null)
        {
            BaseId[] baseIds = new BaseId[] {BaseId.AchiveGetAward};
            CondContainer.CreateContainer(CondId.AchiveGetAward, baseIds, true, true);
        }

        if (CondContainerManager.Manager(CondId.AchiveGetStar) == null)
        {
            BaseId[] baseIds = new BaseId[] { BaseId.AchiveGetStar };
            CondContainer.CreateContainer(CondId.AchiveGetStar, baseIds, true, true);
        }
        if (CondContainerManager.Manager(CondId.Achieve_SelectOneTittle) == null)
        {
            BaseId[] baseIds = new BaseId[] { BaseId.Achieve_SelectOneTittle };
            CondContainer.CreateContainer(CondId.Achieve_SelectOneTittle, baseIds, true, true);
        }
    }

    /// <summary>
    /// Does nothing if Init has not yet created the award container; the same check guards
    /// GetStarDone and SelectOneTittle.
    /// </summary>
    public void GetAwardDone()
    {
        if (CondContainerManager.Manager(CondId.AchiveGetAward) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.AchiveGetAward, true, BaseId.AchiveGetAward, null);
        }
    }

    public void GetStarDone()
    {
        if (CondContainerManager.Manager(CondId.AchiveGetStar) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.AchiveGetStar, true, BaseId.AchiveGetStar, null);
        }
    }

    public void SelectOneTittle()
    {
        if (CondContainerManager.Manager(CondId.Achieve_SelectOneTittle) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.Achieve_SelectOneTittle, true, BaseId.Achieve_SelectOneTittle, null);
        }
    }
}
