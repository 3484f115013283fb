/// <summary>
/// Purchase limit kinds of a limited shop item: the player's own count, refreshed daily (1), or
/// the permanent count (2).
/// </summary>
public static class LimitType
{
    public const int ONLY_ROLE = 1;
    public const int ONLY_KING = 2;
}
