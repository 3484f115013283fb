public static class LogHelper
{
    public static void Log(object message)
    {
        D.Log(message);
    }

    public static void LogWarning(object message)
    {
        D.LogWarning(message);
    }

    public static void LogError(object message)
    {
        D.LogError(message);
    }
}
