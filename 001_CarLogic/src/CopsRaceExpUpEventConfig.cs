/*
 * Builds the events that award wanted experience from the shared task rows. Each row's
 * finishCondition has the form "key=value": the key picks the event type, and the value becomes
 * the integer Condition.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 使警方通缉等级升级类型结构
/// </summary>
public class CopsRaceExpUpEventInfo
{
    // ID
    public int Id;
    // 名称
    public string Name;
    // 说明
    public string Desc;
    // 类型
    public CopsRaceExpUpEventType Type;
    // 条件
    public int Condition;
    // 经验值
    public float Exp;
}

/// <summary>
/// 使警方通缉等级升级类型配置
/// </summary>
public static class CopsRaceExpUpEventConfig
{
    static List<CopsRaceExpUpEventInfo> _allExpUpEventConfig = new List<CopsRaceExpUpEventInfo>();

    public static List<CopsRaceExpUpEventInfo> AllExpUpEventConfig { get { return _allExpUpEventConfig; } }

    public static void InitFromCommonConfig(List<CopsRaceCommonInfo> allCommon)
    {
        _allExpUpEventConfig.Clear();

        for (int i = 0; i < allCommon.Count; i++)
        {
            // Only rows of the experience-event task type are kept. Exp is the table's integer
            // addexp stored as a float.
            if ((int)CopsRaceCommonTask.ExpUpEvent == allCommon[i].type)
            {
                CopsRaceExpUpEventInfo level = new CopsRaceExpUpEventInfo();
                level.Id = allCommon[i].taskId;
                level.Name = allCommon[i].taskName;
                level.Desc = allCommon[i].taskRemark;
                level.Exp = allCommon[i].addexp;

                string[] parts = allCommon[i].finishCondition.Split('=');
                // A condition without exactly one '=' is logged, but the entry is still added with
                // the enum's default Type and a Condition of 0.
                if (parts.Length == 2)
                {
                    if (parts[0].Equals("zhuizhu"))
                        level.Type = CopsRaceExpUpEventType.Distance;
                    else if (parts[0].Equals("taopao"))
                        level.Type = CopsRaceExpUpEventType.Escape;
                    else if (parts[0].Equals("juli"))
                        level.Type = CopsRaceExpUpEventType.Strong;
                    else if (parts[0].Equals("naijiudu"))
                        level.Type = CopsRaceExpUpEventType.Destroyed;
					else if (parts[0].Equals("destroy"))
						level.Type = CopsRaceExpUpEventType.CopCarDestroyed;
					else
                    {
                        D.LogError("CopsRaceExpUpEventConfig.InitFromCommonConfig 存在不明经验升级类型 " + parts[0]);
                        // A row with an unrecognised key is logged and not added.
                        continue;
                    }

                    level.Condition = parts[1].ToInt32();
                }
                else
                {
                    D.LogError("CopsRaceExpUpEventConfig.InitFromCommonConfig 解析配置出错 " + allCommon[i].finishCondition);
                }
                _allExpUpEventConfig.Add(level);
            }
        }
    }
}
