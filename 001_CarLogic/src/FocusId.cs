/// <summary>
/// 总焦点id
/// </summary>
public enum FocusId
{
    /// <summary>
    /// None is -1, so PVEFocus is 0 and TreasurePassive, the last member, is 13.
    /// </summary>
    None = -1,
    PVEFocus,
    GoldGambleFocus,
    DiamondGambleFocus,
    PVEChapterFocus,
    DressFocus,
    GarageFocus,
    TechNologyFocus,
    GrabParkFocus,
    RaceHitWallFocus,
    PetFocus,
    PVPFocus,
    PVPShopPassive,
    RechargeFocus,
    TreasurePassive,
}
