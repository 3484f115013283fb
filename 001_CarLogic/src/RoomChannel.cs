/// <summary>
/// 游戏房间列表频道
/// </summary>
public enum RoomChannel
{
    /// <summary>
    /// Channels are explicit 0 to 4, from NewBee up to Profession.
    /// </summary>
    NewBee = 0,
    Low = 1,
    Middle = 2,
    Master = 3,
    Profession = 4,
}
