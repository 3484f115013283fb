/*
 * Builds race map record requests on main protocol 82 and sends each one with GSend; the replies
 * are handled elsewhere. The three methods differ only in sub protocol and in the key used for the
 * map ids.
 */
using NetModule;


public class MapSend
{
    private const int RACE_MAINPROTOCAL = 82;
    private const int RACE_CSUBPROTOCAL_MULTIMAP = 1;
    private const int RACE_CSUBPROTOCAL_MULTIPROOM_RECORD = 3;
    private const int RACE_CSUBPROTOCAL_PERRECORD = 4;

	public MapSend ()
	{
	}

    /// <summary>
    /// 请求房间地图记录
    /// </summary>
    public static void RACE_RequestPerRecord(int playerId, string mapIds, int gameMode)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("playerId", playerId);

        // This request uses the key map_ids, while the two multi-room requests use mapIds.
        pack.SetField("map_ids", mapIds);
        pack.SetField("game_mode", gameMode);
        NetManager.Instance.GSend(pack, RACE_MAINPROTOCAL, RACE_CSUBPROTOCAL_PERRECORD);
    }

    /// <summary>
    /// 请求多人房间地图记录
    /// </summary>
    public static void RequestRecord(int playerId,  string mapIds, int roomMode, int gameMode)
    {
        NetPacket pack = new NetPacket();

        pack.SetField("playerId", playerId);

        pack.SetField("mapIds", mapIds);
        pack.SetField("room_mode", roomMode);
        pack.SetField("game_mode", gameMode);
        // Sends exactly the same fields as RequestRecordList; only the sub protocol, 3 here
        // against 1 there, tells the two requests apart.
        NetManager.Instance.GSend(pack, RACE_MAINPROTOCAL, RACE_CSUBPROTOCAL_MULTIPROOM_RECORD);
    }

    /// <summary>
    /// 请求PK记录
    /// </summary>
    public static void RequestRecordList(int playerId,  string mapIds, int roomMode, int gameMode)
    {
        NetPacket pack = new NetPacket();

        pack.SetField("playerId", playerId);

        pack.SetField("mapIds", mapIds);
        pack.SetField("room_mode", roomMode);
        pack.SetField("game_mode", gameMode);

        NetManager.Instance.GSend(pack, RACE_MAINPROTOCAL, RACE_CSUBPROTOCAL_MULTIMAP);
    }

}
