/// <summary>
/// 当关心手指相关事件时，用来传递相关参数。
/// </summary>
public struct FingerData
{
    public bool moveEnble;
    public bool quickPress;
    /// <summary>
    /// startPos, currentPos and originalPos are three separate 2D positions kept side by side.
    /// </summary>
    public UnityEngine.Vector2 startPos;
    public UnityEngine.Vector2 currentPos;
    public FingerGestures.SwipeDirection direction;
    public UnityEngine.Vector2 originalPos;
    public int fingerIndex;
    /// <summary>
    /// 长按方向
    /// </summary>
    public System.Collections.Generic.List<FingerGestures.SwipeDirection> dirList;
    /// <summary>
    /// MotionState holds one of the EventState stages, from Motion_FingerDown (0) to
    /// Motion_StationaryEnd (6).
    /// </summary>
    public EventState MotionState;//手指活动状态
    public LongPressState longPress;//是否是长按


}
