/// <summary>
/// Three background colors numbered 0 to 2, with Blue as the default.
/// </summary>
public enum BgColor
{
    Blue = 0,
    Gray,
    Yellow,
}
