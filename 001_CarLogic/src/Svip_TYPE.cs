/// <summary>
/// 会员卡类型
/// </summary>
public enum Svip_TYPE
{
    /// <summary>
    /// 月卡
    /// </summary>
    MONTH,

    /// <summary>
    /// 季卡
    /// </summary>
    SEASON,
    /// <summary>
    /// 年卡
    /// </summary>
    YEAR,
}
