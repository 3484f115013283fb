using UnityEngine;

/// <summary>
/// 成就子项ITEM对应的数据Vo
/// </summary>
public class AchivementItemVo
{
    /// <summary>
    /// 成就子项名称
    /// </summary>
    public string achiveItemName = string.Empty;

    /// <summary>
    /// 成就当前数量-未完成代表数量，已完成代表
    /// </summary>
    public int achiveItemCurrNum;

    /// <summary>
    /// 完成数量 - 完成后无用
    /// </summary>
    public int achiveItemTotalNum;

    /// <summary>
    /// 成就描述信息
    /// </summary>
    public string achiveItemDes = string.Empty;

    /// <summary>
    /// 图标名称
    /// </summary>
    public string achiveItemIcon = string.Empty;

    /// <summary>
    /// Set per item alongside the counts; read it by the rules of whoever fills it.
    /// </summary>
    public int achiveItemDoneLevel;
}
