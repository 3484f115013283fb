using System;

/// <summary>
/// Daily sign-in data kept between views: the last sign info, whether the sign window popped
/// already, and the reply callbacks the receiver raises.
/// </summary>
public class DailySignBuff : Singleton<DailySignBuff>, IInit
{
    /// <summary>
    /// Click indexes from here up are progress bar nodes; the ones below are grid items.
    /// </summary>
    public const int INDEX_CLICK_OFFSET = 1000;

    public DailySignInfo DataDailySign;
    public bool IsPoped;
    public Action<DailySignResult> SignInResponse;
    public Action<bool> SignInResponseEx;

    public void Init()
    {
    }

    public void cleanData()
    {
        DataDailySign = null;
    }
}
