/*
 * Holds one player's reward. The constructor resolves the item name from the item template config
 * and the player name from the room seat list; the flip screen later stores the loaded icon in
 * rewardBg, which Clear destroys.
 */
using System.Collections.Generic;
using CarRaceGlobal;

public class PVPGambleRewardItem
{
    public BaseGenerate rewardBg;

    public int playerId = -1;
    public string playerName = string.Empty;
    public int rewardId = -99999999;
    public string rewardName = string.Empty;
    public int rewardCount = -1;

    public PVPGambleRewardItem(int playerId, int rewardId, int rewardCount)
    {
        this.playerId = playerId;
        this.rewardId = rewardId;
        this.rewardCount = rewardCount;

        this.rewardName = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(this.rewardId).m_itemName;
        this.playerName = GetPlayerName(playerId);
    }

    public string GetPlayerName(int playerId) 
    {
        List<RoomMember> list = Singleton<GlobalData>.Instance.RoomDataTmp.seatDatas;
        RoomMember rm = list.Find(delegate(RoomMember lhs)
        {
            return lhs.Player.PlayerId == playerId;
        });
        // A player not found among the seats gets the text "me" as name.
        if (rm == null)
            return "me";
        return rm.Player.PlayerName;
    }

    public void Clear()
    {
        if (rewardBg != null)
            rewardBg.OnDestory(0f);
        rewardBg = null;
    }

    public void Pri()
    {
        D.LogError("PlayerId:\t" + playerName + "RewardId:\t" + rewardId + "Count:\t" + rewardCount);
    }
}
