// Stand-in for the QuickSDK login bridge (not rebuilt): keeps the last uid and switch flag.
public class QuickSdkInstance
{
    private static QuickSdkInstance _instance;
    public static QuickSdkInstance Instance
    {
        get { return _instance ?? (_instance = new QuickSdkInstance()); }
    }

    public string Uid = string.Empty;
    public bool IsSwitchAccount;
}
