/*
 * Reports a protocol timeout as an analytics event: InitAmbush registers one watch with
 * ProtocolTimeout, and when it fires, OnTimeout builds a "reason" based on whether the gateway is
 * still connected and sends it through DataAmbush.OnEvent.
 */
using System.Collections.Generic;

public class TimeoutAmbush
{
    public TimeoutAmbush()
    {
    }

    public static void InitAmbush()
    {
        AddTimeoutAmbush(10, 0x16, 0x17, AmbushEvent.CharaLoginFailed);
    }


    static void AddTimeoutAmbush(int mian, int sendSub, int receiveSub, AmbushEvent eventId)
    {
        ProtocolTimeout.Instance.WatchTimeout(mian, sendSub, receiveSub, (info) => OnTimeout(info.SendMain, info.ReceiveSub, eventId));
    }

    static void OnTimeout(int main, int sub, AmbushEvent eventId)
    {
        var reason = NetManager.GateWay.IsConnected() ? string.Format("main {0},sub {1} 协议没返回", main, sub) : "断网或者没有网络";
        var dic = new Dictionary<string, string> { { "reason", reason } };
        DataAmbush.OnEvent(eventId, dic);
    }
}
