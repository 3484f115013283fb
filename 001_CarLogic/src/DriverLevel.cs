/// <summary>
/// 驾照等级
/// </summary>
public enum DriverLevel
{
    None = 0,
    /// <summary>
    /// Junior_1 to Junior run from 10 to 13 and Senior_1 to Senior from 20 to 23, so Prop_1 at 24
    /// comes directly after Senior.
    /// </summary>
    Junior_1 = 10,
    Junior_2,
    Junior_3,
    Junior,

    Senior_1 = 20,
    Senior_2,
    Senior_3,
    Senior,

    Prop_1 = 24,
    Prop_2,
    Prop_3,

    Speed_1 = 27,
    Speed_2,
    Speed_3,

    All = 3
}
