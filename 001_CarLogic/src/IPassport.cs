/// <summary>
/// Passport plugin contract exposing CallbackGOName, plus init, login, logout, pay, back-press and
/// catch-all calls taking strings.
/// </summary>
public interface IPassport
{
    string CallbackGOName { get; }
    void InitPlugin(string sdkName);
    void InitSdk(string strJson);
    void Login(string strJson);
    void Logout(string strJson);
    void Pay(string msg);
    void OnBackpress();
    void AccountOthers(string strJson);		//其他
    void PurchaseOthers(string strJson);		    //其他
}
