/// <summary>
/// Two data kinds: Common as the default zero value, and Police.
/// </summary>
public enum BravoXDataType
{
    Common,
    Police
}
