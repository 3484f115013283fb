/*
 * Builds the campaign requests and hands each one to NetManager.GSend under MAIN_PVE, each with
 * its own sub-protocol. The level-specific requests share CardPack, which fills section_id and
 * level_id. The two gift requests share GiftPack, which fills section_id and gift_type. The score
 * request starts from a CardPack and adds the race time, the star and the pass value. Nothing is
 * kept between calls, because each request builds a new packet.
 */
using NetModule;

/// <summary>
/// The sender value of a level-list request (PVE_RequestSection).
/// </summary>
public enum ThroughProtocolMain
{
    Player = 0,
}

/// <summary>
/// Requests of the campaign (PVE, main 29); replies come back through ThroughReceive.
/// </summary>
public static class ThroughSend
{
    public static void ThroughMainSend(ThroughProtocolMain sender)
    {
        NetPacket pack = new NetPacket();
        // The enum is sent as its integer, so Player goes out as 0.
        pack.SetField("sender", (int)sender);
        NetManager.Instance.GSend(pack, Protocol.MAIN_PVE, Protocol.PVE_RequestSection);
    }

    public static void ThroughRequestAISend(int cardStyleID, int cardID)
    {
        NetManager.Instance.GSend(CardPack(cardStyleID, cardID), Protocol.MAIN_PVE, Protocol.PVE_RequestAI);
    }

    /// <summary>
    /// raceTime in milliseconds; pass is the sender value: whether the level was cleared.
    /// </summary>
    public static void ThroughRequestScoreSend(int raceTime, int cardStyleID, int cardID, int star, int pass)
    {
        NetPacket pack = CardPack(cardStyleID, cardID);
        pack.SetField("race_time", raceTime);
        pack.SetField("star", star);
        // The pass flag travels in the same sender field that the level-list request uses for
        // ThroughProtocolMain.
        pack.SetField("sender", pass);
        NetManager.Instance.GSend(pack, Protocol.MAIN_PVE, Protocol.PVE_RequestScore);
    }

    public static void RequestCheckpointInfo(int cardStyleID, int cardID)
    {
        NetManager.Instance.GSend(CardPack(cardStyleID, cardID), Protocol.MAIN_PVE, Protocol.PVE_RequestLevelInfo);
    }

    public static void ThroughRequestGift(int cardStyleID, int type)
    {
        NetManager.Instance.GSend(GiftPack(cardStyleID, type), Protocol.MAIN_PVE, Protocol.PVE_RequestGiftBag);
    }

    public static void ThroughRequestGetGift(int cardStyleID, int type)
    {
        NetManager.Instance.GSend(GiftPack(cardStyleID, type), Protocol.MAIN_PVE, Protocol.PVE_RequestGetGiftBag);
    }

    /// <summary>
    /// cardStyleID goes out as section_id and cardID as level_id.
    /// </summary>
    static NetPacket CardPack(int cardStyleID, int cardID)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("section_id", cardStyleID);
        pack.SetField("level_id", cardID);
        return pack;
    }

    static NetPacket GiftPack(int cardStyleID, int type)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("section_id", cardStyleID);
        pack.SetField("gift_type", type);
        return pack;
    }
}
