/*
 * Sends lucky-cat requests on main protocol 81: sub 1 asks for info, and sub 3 uses the cat with
 * the isMutiUse flag.
 */
using UnityEngine;
using NetModule;

public class LuckyCatSend
{

    public static void LuckyCatGetInfo()
    {
        NetPacket pack = new NetPacket();
        NetManager.Instance.GSend(pack, 81, 1);
    }

    public static void LuckyCatUse(bool isMutiNum)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("isMutiUse", isMutiNum);
        NetManager.Instance.GSend(pack, 81, 3);
    }
}
