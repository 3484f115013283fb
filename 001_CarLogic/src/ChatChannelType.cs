/*
    聊天频道名
 */
//频道类型
public enum ChatChannelType
{
    /// <summary>
    /// World starts at 1, so 0 is not a channel. Later channels follow as 2 to 8.
    /// </summary>
    None = -1,
    World = 1,    //世界
    Private,      //私聊
    Guild,        //公会
    System,       //系统
    Current,      //当前
    LoverRoom,    // 情侣频道
    Champion,     // 超级赛车手频道
    Cops,         // 警匪追踪频道
}
