/// <summary>
/// 闪光体的类型
/// </summary>
public enum FlashType
{
    /// <summary>
    /// Implicit values 0 to 2.
    /// </summary>
    Cube,
    BaseSprite,
    BaseTexture,
}
