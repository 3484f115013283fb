/*
 * Static helpers that each build a NetPacket, set any named fields, and send it through
 * NetManager.GSend under main protocol 97 with a per-request sub-code. None of them reads a reply.
 * The view controllers that call them show a loading indicator and wait for a CopsViewModel
 * callback instead.
 */
using System.Collections.Generic; 

public class CopsSender
{
    public static void RequestStartMatching()
    {
        NetModule.NetPacket pak = new NetModule.NetPacket ();
        // Start and cancel (sub-codes 1 and 3) carry no fields. CopsViewCtrl dismisses the loading
        // indicator it shows for them in its matching-response callback.
        NetManager.Instance.GSend (pak, 97, 1);
    }

    public static void RequestCancelMatching()
    {
        NetModule.NetPacket pak = new NetModule.NetPacket ();
        NetManager.Instance.GSend (pak, 97, 3);
    }
    public static void RequestEquipCarLogo(int id, int index)
    {
        NetModule.NetPacket pak = new NetModule.NetPacket();
        pak.SetField("templateId", id);
        pak.SetField("index", index);
        NetManager.Instance.GSend(pak, 97, 25);
    }

    public static void RequestSelectCarLogos(List<int> carLogos)
    {
        NetModule.NetPacket pak = new NetModule.NetPacket();
        // The list is sent under "carLogos" exactly as passed. CopsSettlementViewCtrl passes its
        // selected row indices here, not logo template ids.
        pak.SetField("carLogos", carLogos);
        NetManager.Instance.GSend(pak, 97, 5);
    }

    public static void RequestOpenDailyBox(int boxId)
    {
        NetModule.NetPacket pack = new NetModule.NetPacket ();
        pack.SetField ("boxId", boxId);
        NetManager.Instance.GSend (pack, 97, 9);
    }

    public static void RequestDailyBoxStatus()
    {
        NetModule.NetPacket pack = new NetModule.NetPacket ();
        NetManager.Instance.GSend (pack, 97, 7);
    }

    public static void RequestGetCarLogoReward(int templateId)
    {
        NetModule.NetPacket pack = new NetModule.NetPacket ();
        pack.SetField ("templateId", templateId);
        NetManager.Instance.GSend (pack, 97, 29);
    }

    public static void RequestCarLogoReward()
    {
        NetModule.NetPacket pack = new NetModule.NetPacket ();
        NetManager.Instance.GSend (pack, 97, 27);
    }

    public static void RequestCarLogoRecord(int templateId)
    {
        NetModule.NetPacket pack = new NetModule.NetPacket ();
        pack.SetField("templateId", templateId);
        NetManager.Instance.GSend (pack, 97, 33);
    }
}
