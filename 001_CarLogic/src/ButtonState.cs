/// <summary>
/// 按钮状态
/// </summary>
public enum ButtonState
{
    STATE_NORMAL = 0,
    STATE_PRESSED,
    STATE_DISABLE,
    STATE_OTHER,
    /// <summary>
    /// STATE_SELECT equals STATE_OTHER (3), so the two cannot be told apart.
    /// </summary>
    STATE_SELECT = STATE_OTHER,
}
