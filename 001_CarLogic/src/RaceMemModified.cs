using System;

/// <summary>
/// 内存修改检测: Int, Float and Bool report here when their value was changed from outside.
/// </summary>
public static class RaceMemModified
{
    public static bool IsCheckedMem = false;
    public static Action OnMemModifiedEvent;

    static readonly Random random = new Random();

    public static int NewKey()
    {
        lock (random)
        {
            return random.Next(1, int.MaxValue);
        }
    }

    public static void Check(bool same)
    {
        if (!same && IsCheckedMem && OnMemModifiedEvent != null)
            OnMemModifiedEvent();
    }
}
