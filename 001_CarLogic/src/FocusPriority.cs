/// <summary>
/// Diamond gamble guide steps of the prize window: the draw (3, registered by UIDiamondGamble) ends when prizes show,
/// and the confirm button is step 4, which SpineGambleCtrl displays.
/// </summary>
public enum FocusPriority
{
    TipDraw = 3,
    DiamondGambleConfirm = 4
}
