/// <summary>
/// Three priority levels, Level1 0 through Level3 2.
/// </summary>
public enum PriorityLevel
{
    Level1,
    Level2,
    Level3,
}
