/// <summary>
/// Second value of a catalog item's displayTab, as MsgBoxPurchase tests it by number (0, 1, 5).
/// </summary>
public enum DisplayTabType
{
    UnSale = 0,
    SvipFree = 1,
    Svip = 5
}
