public enum BaseTimeStatus
{
    /// <summary>
    /// New is 0, so a default-initialized field reads as New.
    /// </summary>
    New,      //新建
    Dirty,  //过期，需要重新创建
    Hold, //保持
}
