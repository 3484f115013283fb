/// <summary>
/// Step numbers of the focus guides, named after the place that registers or clicks them.
/// </summary>
public static class FocusStep
{
    // Chosen after the Click(2)/Display(3)/Display(5) calls around it in the garage.
    public const int GoldGambleFocus_State_CarDeveiceViewCtrl_ChooseDevice = 4;
    // The chip unlock is step 4 as ChipIconLargeCtrl checks; the others are numbered in order.
    public const int TechNologyFocus_State_CarChipsViewCtrl_Show = 1;
    public const int TechNologyFocus_State_ChipIconLargeCtrl_InitParams = 2;
    public const int TechNologyFocus_State_CarChipsViewCtrl_OnClickChipUnlock = 3;
    public const int TechNologyFocus_State_CarChiplock_OnClickChipUnlock = 4;
}
