/// <summary>
/// 丘比特之箭模式
/// </summary>
public enum CupidRaceMode
{
    /// <summary>
    /// 飙速模式
    /// </summary>
    Speed = 0,
    /// <summary>
    /// 道具模式
    /// </summary>
    Item
}
