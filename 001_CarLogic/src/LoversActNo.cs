/// <summary>
/// Lover act ids looked up in LoversActConfig. Nothing shows their numbers; they are numbered in the order the callers name them.
/// </summary>
public enum LoversActNo
{
    LOVERS_SAMESEX_KISS,
    LOVERS_NORMALSEX_KISS
}
