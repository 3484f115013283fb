/// <summary>
/// 碎片类型
/// </summary>
public enum ChipType
{
    /// <summary>
    /// None is 0, then 1 is for cars and 2 is for props.
    /// </summary>
    None=0,
    /// <summary>
    /// 赛车
    /// </summary>
    ChipRace=1,
    /// <summary>
    ///  道具
    /// </summary>
    ChipProp=2
}
