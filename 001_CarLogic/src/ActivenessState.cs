/// <summary>
/// State of an activeness reward box; the server's claimed ids ("hasTakeIds") come as 0.
/// </summary>
public enum ActivenessState
{
    hasTakeIds = 0,
    canTakeIds = 1,
    CanNotTakeIds = 2,
}
