public enum DeviceState : int
{
    /// <summary>
    /// Implicit values 0 to 4, with HadEmbed as the default.
    /// </summary>
    HadEmbed,               //已镶嵌
    HaveDevice,             //已拥有
    NotHaveDevice,          //未拥有
    Max,                    //最大值
    Limit,                  //已达上限状态
}
