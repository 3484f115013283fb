/// <summary>
/// 警匪追踪比赛任务类型
/// </summary>
public enum CopsRaceMissionType
{
    /// <summary>
    /// None is 0, then the limits follow as 1 to 3.
    /// </summary>
    None = 0,
    //比赛时间
    TimeLimit = 1,
    //碰撞次数
    HitLimit = 2,
    //烧油总量
    UseGas = 3
}
