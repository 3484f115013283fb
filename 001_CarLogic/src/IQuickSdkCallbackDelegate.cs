/*
 * Callback contract for quicksdk events: init, login success with UserInfo or failure with
 * ErrorMsg, logout, payment success, failure or cancel, and exit.
 */
using UnityEngine;
using quicksdk;

public interface IQuickSdkCallbackDelegate
{
    void onInitSdk(string message);
    void onLoginSuccess(UserInfo userInfo);
    void onLoginFailed(ErrorMsg errMsg);
    void onLogoutSuccess();
    void onLogoutFailed();
    void onPaySuccess(quicksdk.PayResult payResult);
    void onPayFailed(quicksdk.PayResult payResult);
    void onPayCancel(quicksdk.PayResult payResult);
    void onExitSuccess();
    void onExitFailed();
}
