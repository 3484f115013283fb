/// <summary>
/// Reward kinds, None 0 then Item, Diamond, Glod and Experience.
/// </summary>
public enum RewardType
{
    None,
    Item,
    Diamond,
    Glod,
    Experience,
}
