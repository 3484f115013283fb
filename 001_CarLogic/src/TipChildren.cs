/// <summary>
/// Diamond gamble guide steps of the gamble window, numbered as their names end.
/// </summary>
public static class TipChildren
{
    public const int CashPage4 = 4;
    public const int MountHolder6 = 6;
}
