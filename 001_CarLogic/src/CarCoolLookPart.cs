//车酷炫部件
public enum CarCoolLookPart
{
    /// <summary>
    /// UnKnow is -1, so CarFront counts from 0 up to CarSeat at 4.
    /// </summary>
    UnKnow = -1,
    CarFront,
    CarBody,
    CarBehind,
    CarTire,
    CarSeat,
}
