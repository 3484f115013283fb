/// <summary>
/// Championship ranking, on the protocol numbers the caller sets; raceIndex is the race shown.
/// </summary>
public class UIChampionRaceRankWindow : UIRaceRank
{
    public int raceIndex;
}
