public enum DeviceType : int
{
    /// <summary>
    /// The values run 1 to 6, then ALL jumps to 10, so values 7 to 9 are unnamed.
    /// </summary>
    NONE = 0,
    LineSpeed = 1,        //直线速度
    JetPower = 2,         //喷气强度
    AccPower = 3,         //氮气量
    GasRate = 4,          //消耗速度
    JetTime = 5,          //持续时间
    MaxSpeed = 6,         //最大速度
    ALL = 10,             //全部
}
