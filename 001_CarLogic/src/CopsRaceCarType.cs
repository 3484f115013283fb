/// <summary>
/// 警匪追踪比赛车辆类型
/// </summary>
public enum CopsRaceCarType
{
    /// <summary>
    /// None is 0, so an unset car type matches neither a player nor a cop.
    /// </summary>
    None = 0,
    //玩家
    PLAYER = 1,
    //警车
    COP = 2
}
