/// <summary>
/// Shadow view sub-panels from None 0 to Save 3.
/// </summary>
public enum ShadowViewSubType
{
    None,
    Download,
    Upload,
    Save,
}
