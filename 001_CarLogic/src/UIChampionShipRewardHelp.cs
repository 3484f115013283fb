using System;
using System.Collections.Generic;

/// <summary>
/// Reward preview of a championship race: every reward item of its rank reward rows.
/// </summary>
public static class UIChampionShipRewardHelp
{
    public static void Request(int raceId, Action<RewardPreview> onShow)
    {
        List<RewardPreviewItem> items = new List<RewardPreviewItem>();
        foreach (RuleRewardInfoVo vo in RuleRewardInfoVo.getByRaceType(raceId))
        {
            foreach (string reward in vo.reward)
            {
                items.Add(new RewardPreviewItem(reward.ToInt32(), 1, 0, 0));
            }
        }
        RewardPreview.Show(items, "奖励", ((RuleType)raceId).ToString(), null, onShow);
    }
}
