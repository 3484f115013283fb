/*
 * Builds the mission pool from the shared task rows and hands out missions at random. Each draw
 * removes the chosen mission from the pool, as long as more than one remains.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// 警匪赛车任务结构
/// </summary>
public class CopsRaceMissionInfo
{
    // ID
    public int Id;
    // 名称
    public string MissionName;
    // 说明
    public string MissionDesc;
    // 类型
    public CopsRaceMissionType MissionType;
    // 距离
    public float Distance;
    // 条件
    public float Condition;
    // 通缉经验值
    public int Exp;
}

/// <summary>
/// 警匪赛车任务配置
/// </summary>
public static class CopsRaceMissionConfig
{
    static List<CopsRaceMissionInfo> _allMissions = new List<CopsRaceMissionInfo>();

    /// <summary>
    /// 读取任务配置
    /// </summary>
    public static void InitFromCommonConfig(List<CopsRaceCommonInfo> allCommon)
    {
        _allMissions.Clear();

        for (int i = 0; i < allCommon.Count; i++)
        {
            if ((int)CopsRaceCommonTask.Mission == allCommon[i].type)
            {
                CopsRaceMissionInfo mission = new CopsRaceMissionInfo();
                mission.Id = allCommon[i].taskId;
                mission.MissionName = allCommon[i].taskName;
                mission.MissionDesc = allCommon[i].taskRemark;
                // Distance comes from finishRange and Exp from addexp. Condition is parsed from
                // the value after '=' as a float.
                mission.Distance = allCommon[i].finishRange;
                mission.Exp = allCommon[i].addexp;

                string[] parts = allCommon[i].finishCondition.Split('=');
                if (parts.Length == 2)
                {
                    if (parts[0].Equals("time"))
                        mission.MissionType = CopsRaceMissionType.TimeLimit;
                    else if (parts[0].Equals("dapen"))
                        mission.MissionType = CopsRaceMissionType.UseGas;
                    else if (parts[0].Equals("pengzhuang"))
                        mission.MissionType = CopsRaceMissionType.HitLimit;
                    else
                    {
                        D.LogError("CopsRaceMissionConfig.InitFromCommonConfig 存在不明警匪任务类型 " + parts[0]);
                        // A row with an unrecognised key is logged and dropped. A row whose
                        // condition lacks exactly one '=' is logged but still added, keeping the
                        // default type and a Condition of 0.
                        continue;
                    }

                    mission.Condition = parts[1].ToFloat();
                }
                else
                {
                    D.LogError("CopsRaceMissionConfig.InitFromCommonConfig 解析配置出错 " + allCommon[i].finishCondition);
                }
                _allMissions.Add(mission);
            }
        }
    }

    /// <summary>
    /// 随机出一个任务
    /// </summary>
    public static CopsRaceMissionInfo GetMissionRandom()
    {
        CopsRaceMissionInfo info = null;

        // Returns null when the pool is empty. Random.Range with int bounds excludes the upper
        // bound, so the index always lies inside the list.
        if (null != _allMissions && _allMissions.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, _allMissions.Count) % _allMissions.Count;
            info = _allMissions[index];
            // 如果配置表里的成绩要求配置> 1 个 那么 随机过后删除掉 当前ID的任务 以免随机重复模式一样的任务
            if (_allMissions.Count > 1)
                _allMissions.RemoveAt(index);
        }
        return info;
    }
}
