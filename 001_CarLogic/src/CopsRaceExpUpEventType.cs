using UnityEngine;

/// <summary>
/// 警匪追踪赛游戏经验值途径类型
/// </summary>
public enum CopsRaceExpUpEventType
{
    /// <summary>
    /// The numbers are explicit. The comment beside each member describes the name on the line
    /// after it.
    /// </summary>
    None = 0,
    //距离
    Distance = 1,
    //撞击
    Escape = 2,
    //被捕
    Strong = 3,
    //脱逃
    Destroyed = 4,
    //撞击警车
    CopCarDestroyed = 5
}
