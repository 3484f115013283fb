/// <summary>
/// Shadow ranking kinds; None is -1, so a default of 0 reads as Total.
/// </summary>
public enum ShadowRankingType
{
    None = -1,
    Total = 0,
    Week = 1,
    Local = 2,
}
