/// <summary>
/// 车辆等级
/// </summary>
public enum CarQualityClass
{
    /// <summary>
    /// Grades rise in value from G at 0 to X3 at 11. R is 12, placed after X3.
    /// </summary>
    G = 0,
    F,
    E,
    D,
    C,
    B,
    A,
    S,
    X,
    X1,
    X2,
    X3,
    R//备案
}
