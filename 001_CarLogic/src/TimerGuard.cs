/// <summary>
/// 加速检测开关
/// </summary>
public static class TimerGuard
{
    public static bool IsOpen = false;
}
