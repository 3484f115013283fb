/// <summary>
/// 
/// 
/// 基础资源类型
/// 
/// 
/// </summary>
public enum BaseAssetType
{
    /// <summary>
    /// The values are 0 to 3, with Atlas as the default.
    /// </summary>
    Atlas = 0,
    TTF,
    image,
    Icon,

}
