/// <summary>
/// 
///    显示类型
/// 
/// </summary>
public enum BACKGROUND_SHOW_TYPE
{
    /// <summary>
    /// Car is 1 and Dress is 2. Zero is the default.
    /// </summary>
    None = 0,
    Car,
    Dress
}
