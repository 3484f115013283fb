/*
 * Callback contract IWelverenPPCallbackDelegate, taking string messages for init, login, logout,
 * account switch, purchase start, payment outcome and others.
 */
using UnityEngine;

public interface IWelverenPPCallbackDelegate
{
    void OnInitSDK(string msg);
    void OnLogin(string msg);
    void OnLogout(string msg);
    void OnSwitchAccount(string msg);
    void OnStartPurchase(string msg);
    void OnpaySuccessORFail(string msg);
    void OnOthers(string msg);
}
