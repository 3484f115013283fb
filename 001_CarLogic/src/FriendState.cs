public enum FriendState
{
    /// <summary>
    /// There are two unknown values, -2 and -1. Only 0 to 2, 6, 7 and 8 name real states.
    /// </summary>
    Unknow=-2,
    未知 = -1,//未知
    离线 = 0,//离线
    在线 = 1,//在线
    游戏中 = 2,//游戏中
    已有情侣 = 6,//已有情侣
    订婚中 = 7,//订婚中
    等级不够 = 8,//等级未满45
}
