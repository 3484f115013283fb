/*
 * Static builders for protocol 92 requests. Each one creates a NetPacket, sets named fields and
 * sends it with GSend under its own sub id. An optional customMsg is added only when it is
 * non-empty, so the packet leaves the field out rather than sending an empty string. Answers to
 * these requests arrive in LoversReceiver.
 */
using NetModule;

public class LoversSender
{
    public static void RequestSpaceInfo(int masterId,int zoneId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("masterId", masterId);
        packet.SetField("zoneId", zoneId);

        NetManager.Instance.GSend(packet, 92, 1);
    }

    public static void RequestBeLover(int friendId, int ringId,int zoneId, string strCustom = "")
    {
        NetPacket packet = new NetPacket();
        packet.SetField("loverId", friendId);
        packet.SetField("ringId", ringId);
        packet.SetField("zoneId", zoneId);

        if (string.IsNullOrEmpty(strCustom) == false)
        {
            packet.SetField("customMsg", strCustom);
        }

        NetManager.Instance.GSend(packet, 92, 3);
    }

    public static void RequestBreakUp()
    {
        NetPacket packet = new NetPacket();
        NetManager.Instance.GSend(packet, 92, 5);
    }

    public static void RequestSetDefaultActId(int actId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("actionId", actId);

        NetManager.Instance.GSend(packet, 92, 17);
    }

    public static void RequestGiveRing(int ringId, string strCustom = "")
    {
        NetPacket packet = new NetPacket();
        // The ring id goes out under the key "giftId", not "ringId".
        packet.SetField("giftId", ringId);

        if (string.IsNullOrEmpty(strCustom) == false)
        {
            packet.SetField("customMsg", strCustom);
        }

        NetManager.Instance.GSend(packet, 92, 7);
    }

    public static void RequestRingList()
    {
        NetPacket packet = new NetPacket();
        NetManager.Instance.GSend(packet, 92, 9);
    }

    public static void RequestLoveRecord()
    {
        NetPacket packet = new NetPacket();
        NetManager.Instance.GSend(packet, 92, 11);
    }

    /// <summary>
    /// Requests one page of a friend group: index and count pick the window of entries.
    /// </summary>
    public static void RequestFriendList(int playerId,int groupId,int index,int count)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("playerId", playerId);
        packet.SetField("groupId", groupId);
        packet.SetField("index", index);
        packet.SetField("count", count);

        NetManager.Instance.GSend(packet, 92, 13);
    }

    public static void RequestFeedbackCourtship(int answer)
    {
        NetPacket packet = new NetPacket();
        // 0 means agree and 1 means refuse, as sent by LoversGlobalShowViewCtrl.
        packet.SetField("answer", answer);

        NetManager.Instance.GSend(packet, 92, 27);
    }
}
