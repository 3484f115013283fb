/// <summary>
/// Guild office ranks from Captain 0 to Member 3.
/// </summary>
public enum OfficeLevel
{
    Captain,
    ViceCaptain,
    Elder,
    Member,
}
