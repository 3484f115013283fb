/// <summary>
/// Main item types as plain numbers, for comparing with template fields. HEAD is the dress type, which carries charm.
/// </summary>
public static class CommonMallItemType
{
    public const int CAR = (int)ItemMainType.CAR;
    public const int HEAD = (int)ItemMainType.DRESS;
}
