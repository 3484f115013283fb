/// <summary>
/// 
///    商店类型
/// 
/// </summary>
public enum CHAMPION_SHOP_TYPE
{
    /// <summary>
    /// DAY starts at 1, so default(CHAMPION_SHOP_TYPE) is 0, which is not a member.
    /// </summary>
    DAY = 1,
    WEEK,
    MONTH
}
