/// <summary>
/// Role choices of character creation; Sex is sent to the server as the sex number.
/// </summary>
public static class RoleCategory
{
    public enum Sex
    {
        BOY = SexType.male,
        GIRL = SexType.female,
    }
}
