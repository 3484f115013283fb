using System;

/// <summary>
/// 房间类型
/// </summary>
public enum RoomMode
{
    None,//初始化
    Single, //单人模式 
    TeamFreendom, //自由模式 
    /// <summary>
    /// Cupid jumps to 4, so 3 is unused and Cops is 5.
    /// </summary>
    Cupid = 4,//情侣房
    Cops,//警匪追逃
}
