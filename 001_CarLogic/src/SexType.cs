public enum SexType
{
    /// <summary>
    /// None 0 is the default; male is 1, female 2.
    /// </summary>
    None,
    male,
    female,
}
