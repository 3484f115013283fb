/*
 * Lazily created singleton that handles network packets with main protocol 91. For each known
 * sub-protocol it reads that packet's fields and passes them to the matching delegate if one is
 * assigned. Process returns true for sub-protocols 54, 23, 24, 2, 4 and 13, and false for every
 * other packet. Sub-protocol 13 builds a HouseInfo from the packet's player list.
 */
using NetModule;
using System.Collections.Generic;

public class HouseReceive : IModuleReceive
{

    private static HouseReceive instance = null;
    public static HouseReceive Instance
    {
        get
        {
            if (instance == null)
                instance = new HouseReceive();
            return instance;
        }
    }

    ~HouseReceive() { }

    /// <summary>
    /// Each delegate holds the current handler; unassigned ones are skipped, so their responses are
    /// dropped.
    /// </summary>
    public System.Action<int, int> delegateOfResponseRandomVisitOK;
    public System.Action<int> delegateOfResponseSendInviteOK;
    public System.Action<int, int, string> delegateOfResponseGetInvitedOK;
    public System.Action<int, int> delegateOfResponseEnterOK;
    public System.Action<int> delegateOfResponseQuitOK;
    public System.Action<int, HouseInfo> delegateOfResponseHouseInfoOK;

    #region IModuleReceive 成员
    public bool Process(NetPacket pack)
    {
        int protocolMain = pack.protocolMain;
        int protocolSub = pack.protocolSub;

        if (protocolMain == 91)
        {
            if (protocolSub == 54)
            {
                // 随机拜访
                int re = (int)pack.GetField("rtCode");
                int houseId = (int)pack.GetField("houseId");
                if (delegateOfResponseRandomVisitOK != null)
                {
                    delegateOfResponseRandomVisitOK(re, houseId);
                }
            }
            else if (protocolSub == 23)
            {
                // 发送邀请消息
                int re = (int)pack.GetField("rtCode");
                if (delegateOfResponseSendInviteOK != null)
                {
                    delegateOfResponseSendInviteOK(re);
                }
            }
            else if (protocolSub == 24)
            {
                // 被邀请到别人家
                int re = (int)pack.GetField("rtCode");
                int houseId = (int)pack.GetField("houseId");
                string owerName = (string)pack.GetField("owerName");
                // The invite is registered with TipUIFrameManager whatever rtCode is. The delegate
                // fires only when rtCode is 0, and it receives -1, not rtCode, as its first
                // argument.
                Singleton<TipUIFrameManager>.Instance.RegisterHouseInvite();
                if (re == 0 && delegateOfResponseGetInvitedOK != null)
                {
                    delegateOfResponseGetInvitedOK(-1, houseId, owerName);
                }
            }
            else if (protocolSub == 2)
            {
                // 进入房间反馈
                int re = (int)pack.GetField("rtCode");
                int houseId = (int)pack.GetField("houseId");

                if (delegateOfResponseEnterOK != null)
                {
                    delegateOfResponseEnterOK(re, houseId);
                }
            }
            else if (protocolSub == 4)
            {
                // 退出房间反馈
                int re = (int)pack.GetField("rtCode");

                if (delegateOfResponseQuitOK != null)
                {
                    delegateOfResponseQuitOK(re);
                }
            }
            else if (protocolSub == 13)
            {
                // 进入房间反馈玩家、家具、人气、魅力信息
                int re = (int)pack.GetField("rtCode");
                // The house info is parsed and passed on even when rtCode is nonzero, so handlers
                // must check the code.
                HouseInfo houseInfo = GetHouseInfoFromPkg(pack);

                if (delegateOfResponseHouseInfoOK != null)
                {
                    delegateOfResponseHouseInfoOK(re, houseInfo);
                }
            }
            else
            {
                // Unknown sub-protocol under main protocol 91.
                return false;
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    private HouseInfo GetHouseInfoFromPkg(NetPacket pkg)
    {
        HouseInfo houseInfo = new HouseInfo();
        houseInfo.glamour = (int)pkg.GetField("sceneGlamour");
        houseInfo.popularity = (int)pkg.GetField("popularity");

        // A missing list is logged below rather than thrown.
        List<NetPacket> playerListObj = pkg.GetField<List<NetPacket>>("playerList");
        List<NetPacket> furnitureListObj = pkg.GetField<List<NetPacket>>("furnitureList");

        List<PlayerInfo> playersInfo = new List<PlayerInfo>();
        if (playerListObj == null)
        {
            D.LogError("playerListObj is null");
        }
        else
        {
            // Each entry becomes a new PlayerInfo with id, sex, level, name and position; appear
            // stays null.
            for (int i = 0; i < playerListObj.Count; i++) {
                PlayerInfo playerInfo = new PlayerInfo();
                playerInfo.id = playerListObj[i].GetField<int>("playerId");
                playerInfo.sex = playerListObj[i].GetField<int>("playerSex");
                playerInfo.level = playerListObj[i].GetField<int>("playerLevel");
                playerInfo.name = playerListObj[i].GetField<string>("playerName");
                playerInfo.posX = playerListObj[i].GetField<int>("posX");
                playerInfo.posY = playerListObj[i].GetField<int>("posY");
                playersInfo.Add(playerInfo);
            }
        }

        if (furnitureListObj == null)
        {
            D.LogError("furnitureListObj is null");
        }
        // The returned HouseInfo carries glamour, popularity and playersInfo; its other fields
        // keep their defaults.
        houseInfo.playersInfo = playersInfo;
        return houseInfo;
    }

    public void ClearAllAction()
    {

    }
    #endregion
}
