/*
 * Builds achievement requests for the server: each static method puts named fields such as
 * playerId into a new NetPacket and sends it through NetManager.GSend under the achievement main
 * protocol with its own sub code. When NetManager.Instance is null, nothing is sent and no error
 * is raised.
 */
using UnityEngine;

/// <summary>
/// Achive_Sender 发送模块
/// </summary>
public class Achive_Sender
{
    public Achive_Sender()
    {

    }

    /// <summary>
    /// 获得成就列表
    /// </summary>
    /// <param name="_playerId">_player identifier.</param>
    public static void RequestAchivementList(int _playerId)
    {

        // Both cached lists are emptied first, and this happens even when NetManager is missing
        // and no request goes out.
        Achive_Data.AchiveTypeList.Clear();
        Achive_Data.AchiveItemList.Clear();

        NetModule.NetPacket pack = new NetModule.NetPacket();

        // The field key "playerId" is used by every request in this class, so every request
        // carries the player id.
        pack.SetField("playerId", _playerId);

        // This null check is repeated in every method, so a request made before the network
        // manager exists is dropped silently.
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pack, (int)CS_PT_MAIN.CS_PT_ACHIVEMENT, (int)CS_PT_SUB_ACHIVEMENT.CS_PT_GET_ACHI_LIST);
        }
    }

    /// <summary>
    /// 获得成就完成状态列表
    /// </summary>
    /// <param name="_playerId">_player identifier.</param>
    public static void RequestAchivementStatus(int _playerId)
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        pack.SetField("playerId", _playerId);

        if (NetManager.Instance != null)
        {
            D.Log("------RequestAchivementStatus and _playerId="+_playerId);   
            NetManager.Instance.GSend(pack, (int)CS_PT_MAIN.CS_PT_ACHIVEMENT, (int)(CS_PT_SUB_ACHIVEMENT.CS_PT_GET_ACHI_STATUS));
        }
    }

    /// <summary>
    /// 领取成就奖励
    /// </summary>
    /// <param name="_playerId">_player identifier.</param>
    /// <param name="_reqID">_req I.</param>
    public static void RequestAchivementAward(int _playerId, int _reqID)
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        
        pack.SetField("playerId", _playerId);
        // The award request sends two fields, the player id under "playerId" and the achievement
        // request id under "reqId".
        pack.SetField("reqId", _reqID);

        if (NetManager.Instance != null)
        {
            D.Log("---RequestAchivementAward..");   
            NetManager.Instance.GSend(pack, (int)CS_PT_MAIN.CS_PT_ACHIVEMENT, (int)(CS_PT_SUB_ACHIVEMENT.CS_PT_GET_ACHI_AWARD));
        }
    }

    /// <summary>
    /// 更换称号
    /// </summary>
    /// <param name="playerId">_player identofier.</param>
    /// <param name="title">Title.</param>
    public static void UpdateTitle(int playerId, int title)
    {
        NetModule.NetPacket pack = new NetModule.NetPacket();
        pack.SetField("playerId", playerId);
        // The title goes under the key "titleId". The server reply is handled by Achive_Receiver,
        // which fires onUpdateTittle.
        pack.SetField("titleId", title);
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(pack, (int)CS_PT_MAIN.CS_PT_ACHIVEMENT, (int)CS_PT_SUB_ACHIVEMENT.CS_PT_UPDATE_TITLE);
        }
    }


}
