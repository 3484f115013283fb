/// <summary>
/// 警匪追踪比赛事件类型
/// </summary>
public enum CopsRaceCommonType
{
    /// <summary>
    /// None is 0, and the event kinds are 1 to 3.
    /// </summary>
    None = 0,
    //任务
    Mission = 1,
    //经验值
    ExpUpEvent = 2,
    //星级
    WantedLevel = 3
}
