/// <summary>
/// 切换动画
/// </summary>
public enum SwitchAnimation
{
    /// <summary>
    /// NONE 0 is the default, meaning no animation.
    /// </summary>
    NONE = 0,//无动画
    HOLD,//短片
    WIN,//选中
    READY,//准备游戏
    POSS,//游戏开始时
}
