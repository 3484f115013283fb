/// <summary>
/// Account SDK contract covering init, login, logout, relogin, game entry and payment.
/// </summary>
public interface IAccountSdk
{
    void InitSDK();
    void Login();
    void Logout();
    void ReLogin();
    void EnterGame();
    void Pay(ProductData pdtData,PlayerData plyData,string orderid,string serialno);
}
