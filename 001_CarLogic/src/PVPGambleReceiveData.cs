/*
 * Holds the static reward list that the flip screen reads. GetMyRewarItem finds the local player's
 * entry or returns null, and Clear releases each item's icon while leaving the items in the list.
 */
using System.Collections.Generic;
using CarRaceGlobal;
public static class PVPGambleReceiveData
{
    public static int rank = -1;
    public static List<PVPGambleRewardItem> Rewards = new List<PVPGambleRewardItem>();

    public static PVPGambleRewardItem GetMyRewarItem()
    {
        int playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
        return Rewards.Find(delegate(PVPGambleRewardItem lhs)
        {
            return lhs.playerId == playerId;
        });
    }

    public static void Clear()
    {
        for (int i = 0; i < Rewards.Count; i++)
        {
            if (Rewards[i] != null)
                Rewards[i].Clear();
        }
    }
}
