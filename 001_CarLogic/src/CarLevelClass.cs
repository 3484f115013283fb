/// <summary>
/// 车等级
/// </summary>
public enum CarLevelClass
{
    R0 = 0,
    /// <summary>
    /// The numeric values do not follow name order; for example, R1 is 4 and R5 is 1.
    /// </summary>
    R1 = 4,
    R2 = 6,
    R3 = 3,
    R4 = 2,
    R5 = 1,
    R6 = 5,
    R7 = 7,
    R8 = 8,
    R9 = 9,
    R10 = 10
}
