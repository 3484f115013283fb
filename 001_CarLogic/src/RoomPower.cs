/// <summary>
/// 游戏房间列表频道
/// </summary>
public enum RoomPower
{
    /// <summary>
    /// Explicit values; Normal 0 is the default power.
    /// </summary>
    Normal  = 0,
    Host    = 1,
    Profession = 2,
}
