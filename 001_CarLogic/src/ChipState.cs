/// <summary>
/// 碎片状态
/// </summary>
public enum ChipState
{
    /// <summary>
    /// The values 1, 2 and 4 look like bit values, but the enum has no Flags attribute, so a
    /// combined value prints as a number.
    /// </summary>
    None=0,
    /// <summary>
    ///  未解锁
    /// </summary>
    Lock=1,
    /// <summary>
    ///  可解锁
    /// </summary>
    CanUnLock=2,
    /// <summary>
    ///  已解锁
    /// </summary>
    UnLock=4
}
