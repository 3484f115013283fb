/// <summary>
/// 车标品质
/// </summary>
public enum CarLogoQuality
{
    /// <summary>
    /// Quality rises from Copper at 1 to Diamond at 4, with 0 as unknown.
    /// </summary>
    UnKnow=0,
    Copper=1,
    Silver=2,
    Gold=3,
    Diamond=4
}
