/*
 * Sends the two sign-in requests to the server; both are empty packets under the C_SIGN main
 * protocol and differ only in their sub-protocol.
 */
using NetModule;
using CarRaceGlobal;

/// <summary>
/// 每日签到相关发送信息类
/// </summary>
public class DailySignSend 
{
    /// <summary>
    /// 每日当天是否签到请求
    /// </summary>
    public static void RequestDailyTodaySign()
    {
        NetPacket pack = new NetPacket();
        NetManager.Instance.GSend(pack, (int)P_Main.C_SIGN, (int)P_Sub.C_SIGN_REQUEST);
    }
    /// <summary>
    /// 每日签到请求
    /// </summary>
    public static void  RequestSignIn()
    {
        NetPacket pack = new NetPacket();
        NetManager.Instance.GSend(pack, (int)P_Main.C_SIGN, (int)P_Sub.C_SIGN_CS);
    }
}
