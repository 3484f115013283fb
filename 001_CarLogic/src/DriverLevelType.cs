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
    LicenseTop = 11,
    // other names the callers use for the same values
    Unknow = None,
    DL = LicenseD, RPL = LicenseTop, A = LicenseD, SS = LicenseTop,
    D = LicenseD, C = LicenseC, B = LicenseB,
    DICO = LicenseD, BICO = LicenseB, AICO = LicenseA, SICO = LicenseS, ULTIMATE_1 = LicenseTop
}
