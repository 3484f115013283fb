// Stand-in for the passport SDK login bridge (not rebuilt): keeps the login state and turns a
// "LoginSuccess" message into CommonSdkInstance.OnSDKLoginSuccess, anything else into a failure.
using SimpleJSON;

public class DdfcSdkInstance
{
    private static DdfcSdkInstance _instance;
    public static DdfcSdkInstance Instance
    {
        get { return _instance ?? (_instance = new DdfcSdkInstance()); }
    }

    public SdkLoginMode SdkLoginMode = SdkLoginMode.None;
    public string Uid = string.Empty;
    public string token = string.Empty;
    public bool IsSwitchAccount;

    /// <summary>
    /// msg must be JSON with ReturnType; any value but "LoginSuccess" raises the failure callback
    /// and changes no state.
    /// </summary>
    public void OnLogin(string msg)
    {
        CommonSdkInstance common = CommonSdkInstance.Instance;
        JSONNode node = JSON.Parse(msg);
        if (node["ReturnType"].Value != "LoginSuccess")
        {
            if (common.OnSDKLoginFailed != null)
                common.OnSDKLoginFailed();
            return;
        }
        // ResultMessage holds a JSON string of its own, so it is parsed a second time.
        JSONNode result = JSON.Parse(node["ResultMessage"].Value);
        // Both AccountUtil and this instance get the uid and token, which CommonSdkInstance.Uid
        // and EnterGame read.
        Uid = AccountUtil.UID = result["uid"].Value;
        token = AccountUtil.Token = result["token"].Value;
        // A mode set before login is kept; only None becomes Normal.
        if (SdkLoginMode == SdkLoginMode.None)
            SdkLoginMode = SdkLoginMode.Normal;
        if (common.OnSDKLoginSuccess != null)
            common.OnSDKLoginSuccess(Uid, token);
    }

    /// <summary>
    /// CommonSdkInstance.Logout and ResetLoginState call this.
    /// </summary>
    public void ResetLoginState()
    {
        SdkLoginMode = SdkLoginMode.None;
        Uid = token = string.Empty;
        IsSwitchAccount = false;
    }
}
