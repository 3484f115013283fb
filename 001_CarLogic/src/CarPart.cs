/// <summary>
/// 车辆部位
/// </summary>
public enum CarPart
{
    /// <summary>
    /// Implicit values 0 to 4, so the enum can index a five-part array.
    /// </summary>
    FRONT_BODY = 0,
    MID_BODY,
    BACK_BODY,
    CAR_WHELL,
    CAR_SEAT,
}
