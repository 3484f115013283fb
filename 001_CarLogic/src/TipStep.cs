/// <summary>
/// Steps of the pet guide as UIPetInfoWindow clicks them; the pet row is step 3 and the phase tab
/// step 4 (UIPetMain, UIPetFeedPanel), and the reinforce step follows.
/// </summary>
public static class TipStep
{
    public const int TipToPetInfo_One = 3;
    public const int TipToPhase_One = 4;
    public const int TipReinforce_One = 5;
}
