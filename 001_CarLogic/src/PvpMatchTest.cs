/*
 * Simulates the quick-match exchange locally. QuickMatch answers the caller at once and, after a
 * delay, sends a built room packet to the listener; CancelMatch succeeds immediately.
 */
using NetModule;
using UnityEngine;
using System.Collections;

public static class PvpMatchTest
{
    private static System.Action<NetPacket> _onResp;

    public static void QuickMatch(MonoBehaviour ui, int gameMode, System.Action<int,int> onResp)
    {
        // The listener must be registered through AddQuickMatchListener first, because its current
        // value is passed to the coroutine here. The coroutine stops if the given component's
        // object is disabled or destroyed.
        onResp(0, 40);
        //20秒后进入游戏
        ui.StartCoroutine(CoEnterGame(_onResp));
    }

    public static void AddQuickMatchListener(System.Action<NetPacket> onResp)
    {
        _onResp = onResp;
    }
     
    public static IEnumerator CoEnterGame(System.Action<NetPacket> onResp)
    {
        yield return new WaitForSeconds(20);      
        // The packet carries fixed room fields in place of a server reply.
        NetPacket packet = new NetPacket();
        packet.SetField("rtCode", 0);
        packet.SetField("roomId", 1);
        packet.SetField("gameMode", 1);
        packet.SetField("mapId", 28);
        onResp(packet);

    }

    public static void CancelMatch(System.Action<int> onResp)
    {
        onResp(0);
    }
}
