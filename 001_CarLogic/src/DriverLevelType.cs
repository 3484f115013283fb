public enum DriverLevelType
{
    /// <summary>
    /// The license values run 6 to 11, with 0 as none.
    /// </summary>
    None = 0,
    LicenseD = 6,
    LicenseC = 7,
    LicenseB = 8,
    LicenseA = 9,
    LicenseS = 10,
    LicenseTop = 11
}
