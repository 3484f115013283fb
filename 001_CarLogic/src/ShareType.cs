using UnityEngine;

public enum ShareType
{
    /// <summary>
    /// None is 0; share kinds are explicit 1 to 3.
    /// </summary>
    None=0,

    /// <summary>
    /// 分享竞速证书
    /// </summary>
    DriverLicense = 1,
    /// <summary>
    /// 分享秀车
    /// </summary>
    ShowCar = 2,

    /// <summary>
    /// 分享截图
    /// </summary>
    Capture = 3,
}
