/*
 * Push-notification contracts. IWYDPush is the side the game calls, with init, register, tag and
 * miscellaneous commands plus version and token queries. IPushDelegate receives each result as a
 * message string, and a receiver is supplied through setPushDelegate and read back through
 * getPushDelegate.
 */
namespace TelsaVel
{
public interface IPushDelegate
{

    //SDK初始化
    void OnInitSDK(string message);



    //注册
    void onRegisterResult(string message);

    //解除注册
    void onUnregisterResult(string message);

    //接收透传消息
    void onTextMessage(string message);

    //返回其它信息
    void onOthersResult(string type, string message);

    //绑定标签回调
    void onSetTagResult(string message);

    //解绑标签回调
    void onDeleteTagResult(string message);

    //展示通知消息
    void onNotifactionShowedResult(string message);

    //点击通知消息
    void onNotifactionClickedResult(string message);
}



public interface IWYDPush
{
    void initSDK(string message);

    IPushDelegate getPushDelegate();

    void setPushDelegate(IPushDelegate iDelegate);

    void register(string values);

    void unregister(string values);

    void setTag(string tag);

    void deleteTag(string tag);

    void others(string values);

    string getVersion();

    string getToken();
}
}
