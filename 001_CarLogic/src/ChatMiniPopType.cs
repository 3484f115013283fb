/// <summary>
/// Pop-up content with None at 0, Face at 1 and Quick at 2.
/// </summary>
public enum ChatMiniPopType
{
    None = 0,
    Face,
    Quick
}
