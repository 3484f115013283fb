/// <summary>
/// A single static result type shared program-wide, zero by default.
/// </summary>
public class GambleResultType
{
    public static int ResultType = 0;
}
