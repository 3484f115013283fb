/*
 * Loads every police task row and gives the same list to three splitters. Each splitter keeps only
 * the rows of its own type. Init must run before the mission, wanted-level and experience-event
 * configs are read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 从配置表里读出来的警匪任务配置结构
/// </summary>
[TableFile(Name = "policeTask.bytes")]
public class CopsRaceCommonInfo : DBaseInfo
{
    public int taskId;
    public int type;
    public string taskName;
    public string taskRemark;
    public string finishCondition;
    public int addexp;
    public int finishRange;
}

/// <summary>
/// 警匪赛车任务基础类
/// </summary>
public static class CopsRaceCommonConfig
{
    static List<CopsRaceCommonInfo> _allCommonConfigs = new List<CopsRaceCommonInfo>();

    public static List<CopsRaceCommonInfo> AllCommonConfigs { get { return _allCommonConfigs; } }

    public static void Init()
    {
        // 从表里读取警匪赛车任务信息
        _allCommonConfigs.Clear();
        // The field now refers to the newly read list; the Clear above acted on the previous one.
        _allCommonConfigs = TableReader.GetInfos<CopsRaceCommonInfo>();

        // 从基础配置中分离具体的配置信息
        CopsRaceMissionConfig.InitFromCommonConfig(_allCommonConfigs);
        // 从基础配置中分离出通缉等级升级配置
        CopsRaceWantedLevelConfig.InitFromCommonConfig(_allCommonConfigs);
        // 从基础配置中分离出经验升级配置
        CopsRaceExpUpEventConfig.InitFromCommonConfig(_allCommonConfigs);
    }
}
