/// <summary>
/// Car base information type
/// </summary>
public enum CarBaseInfoType
{
    /// <summary>
    /// The values follow declaration order, with None as 0 and Drift as 6.
    /// </summary>
    None,
    MaxSpeed,
    Steer,
    AccSpeed,
    GasCollection,
    BigPower,
    Drift

}
