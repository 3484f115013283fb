using D = D;

public static class StringValidEx
{
    public static string TrimEx(this string source)
    {
        return CharacterFilter.TrimNotSupport(source);
    }
    public static bool IsContainsEmoji(this string source)
    {
        return CharacterFilter.IsContainsEmoji(source);
    }
    public static bool IsNotSupported(this string source)
    {
        return CharacterFilter.IsNotSupported(source);
    }
}
