/// <summary>
/// 车酷炫等级
/// </summary>
public enum CarCoolLookRare
{
    /// <summary>
    /// The rarity values rise from ZhenXi at 1 to ChuanQi at 4, with 0 meaning unknown.
    /// </summary>
    UnKnow=0,
    /// <summary>
    ///  珍稀
    /// </summary>
    ZhenXi,
    /// <summary>
    ///  史诗
    /// </summary>
    ShiShi,
    /// <summary>
    /// 传说
    /// </summary>
    ChuanShuo,
    /// <summary>
    /// 传奇
    /// </summary>
    ChuanQi
}
