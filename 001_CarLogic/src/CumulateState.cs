/// <summary>
/// 累计完成状态
/// </summary>
public enum CumulateState
{
    /// <summary>
    /// 等待获得
    /// </summary>
    WaitGet = 0,
    /// <summary>
    /// 可获得
    /// </summary>
    CanGet = 1,
    /// <summary>
    /// 已获得
    /// </summary>
    HadGet = 2,
    Cannot = WaitGet
}
