/// <summary>
///  道具获得方式 
/// </summary>
public enum BonusSource
{
    /// <summary>
    /// The member names are the Chinese labels themselves. Values start at 1, so 0 is not a defined
    /// source.
    /// </summary>
    游戏奖励 = 1, // 游戏
    邮件奖励 = 2, // 邮件
    月卡奖励 = 3, // 月卡
}
