/// <summary>
/// 车辆分类（实际分3类，多了一个NONE）
/// </summary>
public enum CarType
{
    /// <summary>
    /// NONE is 0, and the three real car kinds are 1 to 3. Gas, at 4, follows them.
    /// </summary>
    NONE = 0,
    Blance,
    Speed,
    Acclerate,
    Gas
}
