/// <summary>
/// Pet guide steps by the place their hint points at: the pet row (3), the phase tab (4, as
/// UIPetFeedPanel registers it), then the reinforce hint; ToPhase_CSZ is numbered after it.
/// </summary>
public static class TipPetPos
{
    public const int GotoPhase = 3;
    public const int GotoPhase_CSZ = 4;
    public const int Reinforce = 5;
    public const int ToPhase_CSZ = 6;
}
