/*
 * Builds a table from the shared task rows that maps experience thresholds to wanted levels. It
 * answers which level a given amount of experience reaches.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 通缉等级结构
/// </summary>
public class CopsRaceWantedLevelInfo
{
    // ID
    public int Id;
    // 名称
    public string Name;
    // 说明
    public string Desc;
    // 警方等级
    public int Level;
    // 经验值
    public float Exp; 
}

/// <summary>
/// 通缉等级配置
/// </summary>
public static class CopsRaceWantedLevelConfig
{
    static List<CopsRaceWantedLevelInfo> _allLevelConfig = new List<CopsRaceWantedLevelInfo>();

    /// <summary>
    /// 从配置表中解析通缉等级
    /// </summary>
    public static void InitFromCommonConfig(List<CopsRaceCommonInfo> allCommon)
    {
        _allLevelConfig.Clear();

        for (int i = 0; i < allCommon.Count; i++)
        {
            if ((int)CopsRaceCommonTask.WantedLevel == allCommon[i].type)
            {
                CopsRaceWantedLevelInfo level = new CopsRaceWantedLevelInfo();
                level.Id = allCommon[i].taskId;
                level.Name = allCommon[i].taskName;
                level.Desc = allCommon[i].taskRemark;
                // The threshold comes from addexp. The level number is the value after '=' when
                // the key matches; a row with a malformed condition is still added, with Level 0.
                level.Exp = allCommon[i].addexp;

                string[] parts = allCommon[i].finishCondition.Split('=');
                if (parts.Length == 2)
                {
                    if (parts[0].Equals("tongji"))
                        level.Level = parts[1].ToInt32();
                    else
                    {
                        D.LogError("CopsRaceWantedLevelConfig.InitFromCommonConfig 存在不明通缉类型 " + parts[0]);
                        continue;
                    }
                }
                else
                {
                    D.LogError("CopsRaceWantedLevelConfig.InitFromCommonConfig 解析配置出错 " + allCommon[i].finishCondition);
                }
                _allLevelConfig.Add(level);
            }
        }
        // 根据等级排序，高等级在前
        _allLevelConfig.Sort((x, y) => { return (y.Level - x.Level); });
    }

    /// <summary>
    /// 根据经验值获取对应等级
    /// 规则：从最大的等级遍历比较，等级的经验值比当前累积得到的经验值小
    /// </summary>
    public static int GetLevel(float exp)
    {
        // 默认初始化等级
        int level = 1;

        // With levels 1 at 0, 2 at 100 and 3 at 250, an exp of 180 skips level 3 (250 > 180) and
        // returns 2. When nothing matches or no rows are loaded, the result is 1.
        for (int i = 0; i < _allLevelConfig.Count; i++)
        {
            // 从最大等级依次比较，如果当前等级经验值比自己累积的经验值小则得到此等级
            if (_allLevelConfig[i].Exp <= exp)
            {
                level = _allLevelConfig[i].Level;
                break;
            }
        }
        return level;
    }
}
