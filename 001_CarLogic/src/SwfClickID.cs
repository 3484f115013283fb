/// <summary>
/// Guide steps clicked from menus; the PVP guide's step 2 is the PVP button of the main menu (UIMainScene).
/// </summary>
public enum SwfClickID
{
    CLICK_MENU_FUNCTION = 2,
}
