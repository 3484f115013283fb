// Stand-in for the platform SDK front (sign-in and billing are not rebuilt): no SDK signs
// the player in, and every payment ends unpaid.
using System;

/// <summary>
/// Sign-in and payment here never reach an SDK; results come only from these callbacks and the
/// state DdfcSdkInstance keeps.
/// </summary>
public class CommonSdkInstance
{
    private static CommonSdkInstance _instance;
    public static CommonSdkInstance Instance
    {
        get { return _instance ?? (_instance = new CommonSdkInstance()); }
    }

    public Action<string, string> OnSDKLoginSuccess;
    public Action OnSDKLoginFailed;
    public Action OnSDKLoginCancel;
    public Action<SdkPayResult> ActionPayResult;

    public string Uid { get { return AccountUtil.UID; } }
    public bool IsQuickSwitchAccount { get { return QuickSdkInstance.Instance.IsSwitchAccount; } }
    public bool IsPPSwitchAccount { get { return DdfcSdkInstance.Instance.IsSwitchAccount; } }

    /// <summary>
    /// Raises only the failure callback, so a login started here always fails.
    /// </summary>
    public void Login()
    {
        if (OnSDKLoginFailed != null)
            OnSDKLoginFailed();
    }

    public void Logout(string reLoginType)
    {
        // reLoginType is not read; logging out only clears the state DdfcSdkInstance holds.
        ResetLoginState();
    }

    public void ResetLoginState()
    {
        DdfcSdkInstance.Instance.ResetLoginState();
    }

    public void EnterGame()
    {
        // Sends the UID and token that DdfcSdkInstance.OnLogin copied into AccountUtil, so that
        // login must have succeeded first.
        AccountSend.LoginCode(AccountUtil.UID, AccountUtil.Token, string.Empty);
    }

    /// <summary>
    /// Nothing is sent; ActionPayResult is raised at once with Failure.
    /// </summary>
    public void RequestPay(ProductData pdtData, string orderNumber, string serialNumber, PlayerData plyData)
    {
        if (ActionPayResult != null)
            ActionPayResult(SdkPayResult.Failure);
    }

    public void AccountOthers(string strJson) { }
    public void BindAccount() { }
    public bool hasOthersExit() { return false; }
    public bool bNeedProcessBackPress() { return false; }
    public void onBackPress() { }
}
