//奖励状态
public enum AwardState
{
    /// <summary>
    /// None is 0, then CanGet starts at 3, giving CanGet 3, HadGet 4, WaitGet 5 and NotOpen 6.
    /// Values 1 and 2 are unnamed.
    /// </summary>
    None,
    CanGet=3,       //可获取
    HadGet,          //已获取
    WaitGet,    //等待获取
    NotOpen,    //未开启
}
