/// <summary>
/// Six car colors numbered from 1, so zero names no member.
/// </summary>
public enum CarColor : int
{
    White = 1,
    Black,
    Red,
    Green,
    Blue,
    Purple,
}
