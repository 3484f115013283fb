/// <summary>
/// Int-backed bundle categories numbered 0 to 7, with NONE at zero.
/// </summary>
public enum BundleType : int
{
    NONE = 0,
    UI_PANEL = 1,
    UI_MAT = 2,
    UI_ATLAS = 3,
    UI_TEXTURE = 4,
    ICON = 5,
    SCENE = 6,
    BONE = 7
}
