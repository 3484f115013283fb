/// <summary>
/// NONE is 0 and the corner badges are 1 to 4, so an unset value shows no badge.
/// </summary>
public enum CornerType
{
    /// <summary>
    /// 无
    /// </summary>
    NONE = 0,
    /// <summary>
    /// NEW
    /// </summary>
    NEW = 1,
    /// <summary>
    /// 打折
    /// </summary>
    DISCOUNT = 2,
    /// <summary>
    /// 会员
    /// </summary>
    VIP = 3,
    /// <summary>
    /// 限时
    /// </summary>
    LIMIT = 4
}
