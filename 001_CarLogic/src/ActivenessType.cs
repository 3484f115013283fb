/// <summary>
/// Kind of activeness, as the server's "type": daily 1, weekly 2.
/// </summary>
public enum ActivenessType
{
    DayActiveness = 1,
    WeekActiveness = 2,
}
