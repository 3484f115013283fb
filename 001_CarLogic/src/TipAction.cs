/// <summary>
/// Guide steps shown on the race mode cards. The numbers follow the other screens of the same
/// guides: PVE 6/7, 10/11, 14/15 (UIMainScene, UISectionMainView), gold gamble 9/10/11, diamond
/// gamble 8/9 and 18/19 (UIMainScene, UITopWidget), PVP 3 (UIPvpHallGame).
/// </summary>
public enum TipAction
{
    ShowPVPTip = 3,
    ShowPVEChapter = 6,
    ShowPVETip = 7,
    HidePveTishi = 8,
    KeepPveTishi = 9,
    ShowPVEManual = 10,
    HidePVETip = 11,
    PetTipOnClick = 14,
    ShowPveTishi = 15,
    DiamondGambleOnClickCloseWindow = 18,
    DiamondGambleUseBroadcast = 19,
}
