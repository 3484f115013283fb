using UnityEngine;

/// <summary>
/// The game's logger: formats when args are given and writes to the Unity console while EnableLog is on.
/// </summary>
public static class D
{
    public static bool EnableLog = true;

    static string Format(object message, object[] args)
    {
        var text = message == null ? "null" : message.ToString();
        return args != null && args.Length > 0 ? string.Format(text, args) : text;
    }

    public static void Log(object message, params object[] args)
    {
        if (EnableLog)
            Debug.Log(Format(message, args));
    }

    public static void LogWarning(object message, params object[] args)
    {
        if (EnableLog)
            Debug.LogWarning(Format(message, args));
    }

    public static void LogError(object message, params object[] args)
    {
        if (EnableLog)
            Debug.LogError(Format(message, args));
    }

    // Written even when logging is off.
    public static void LogImportant(object message, params object[] args)
    {
        Debug.Log(Format(message, args));
    }
}
