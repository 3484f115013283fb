/// <summary>
/// Achievement tiers (achiveItem_Star, 1 to 3); DIAMOND is the top tier, the one that may give a title.
/// </summary>
public enum AChievePrizeType
{
    DIAMOND = 3
}
