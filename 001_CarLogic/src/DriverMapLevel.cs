/// <summary>
/// 地图需要的驾照等级, compared with MapInfo.mapDriverLevel
/// </summary>
public static class DriverMapLevel
{
    public const DriverLevelType MapLv_C = DriverLevelType.LicenseC;
    public const DriverLevelType MapLv_B = DriverLevelType.LicenseB;
}
