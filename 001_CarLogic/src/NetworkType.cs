/// <summary>
/// 本机网络状态
/// </summary>
public enum NetworkType
{
    /// <summary>
    /// 错误状态
    /// </summary>
    Error = -1,
    /// <summary>
    /// 未知
    /// </summary>
    None = 0, //TYPE_NONE
    Unknown = None,
    Unavailable = None,
    /// <summary>
    /// 手机网络
    /// </summary>
    Monet = 1, //TYPE_MOBILE
    /// <summary>
    /// Wifi网络
    /// </summary>
    WiFi = 2, //TYPE_WIFI
}
