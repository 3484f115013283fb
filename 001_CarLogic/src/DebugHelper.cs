/// <summary>
/// Logs message through D.LogError when condition is false, without throwing.
/// </summary>
public static class DebugHelper
{
    public static void Assert(bool condition, string message)
    {
        if (!condition)
            D.LogError(message);
    }
}
