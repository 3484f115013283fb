/// <summary>
/// Display style of an activity; no member is read yet.
/// </summary>
public class ActivityStyle
{
}
