/*
 * Takes every campaign packet and, for each sub, writes the decoded data into the static
 * ThroughDefines state before raising the ThroughAction callback, so a listener already sees the
 * updated state. The int field "sender" is read once as a result flag, and 1 means success in the
 * score and gift-taking replies. Level records are merged by ReadLevel, which overwrites only the
 * fields present. Reward lists go through ReadRewards and are copied into each target's own item
 * type.
 */
using System.Collections.Generic;
using NetModule;

/// <summary>
/// Replies of the campaign (PVE, main 29): fills ThroughDefines and raises the ThroughAction
/// callbacks. A level record carries section_id, level_id, map_id, map_lap, race_mode, star, lock,
/// stamina, name, condition, raced_count, max_race_count, reward_count and rewards (templateId,
/// count, validDate); a missing field keeps the record's value.
/// </summary>
public class ThroughReceive : IModuleReceive
{
    public bool Process(NetPacket pack)
    {
        if (pack.protocolMain != Protocol.MAIN_PVE)
            return false;
        ThroughAction action = ThroughAction.Instance;
        // Read for every sub, though only the score, time-trial and gift-taking replies use it.
        int result = pack.GetField<int>("sender");
        switch (pack.protocolSub)
        {
            case Protocol.PVE_ResponseSection:
                ReadSections(pack);
                if (action.onReceiveThroughInfo != null)
                    action.onReceiveThroughInfo(pack);
                break;
            case Protocol.PVE_ResponseScore:
                // If no card is found the star is not updated, but the reward callback still
                // fires.
                ThroughCardInfo card = ThroughDefines.GeLevelInfo(pack.GetField<int>("section_id"), pack.GetField<int>("level_id"));
                if (card != null && result == 1)
                {
                    // Keeps the best result: a stored 3 with a new 2 stays 3, and a stored 1 with
                    // a new 3 becomes 3.
                    card.cardStar = System.Math.Max(card.cardStar, pack.GetField<int>("star"));
                    // Unlocking happens only on success (sender 1) and uses the card's own section
                    // and level ids.
                    ThroughDefines.UnLockNextSectionLevel(card.cardStyleID, card.cardID);
                }
                if (action.onReceiveThroughReward != null)
                    action.onReceiveThroughReward(result, pack.GetField<int>("star"), ReadRewards(pack));
                break;
            case Protocol.PVE_ResponseAI:
                List<ThroughAIInfo> ais = new List<ThroughAIInfo>();
                // A missing AI list gives an empty list, so the callback still fires with no
                // entries.
                foreach (NetPacket p in pack.GetField<List<NetPacket>>("AI") ?? new List<NetPacket>())
                {
                    ThroughAIInfo ai = new ThroughAIInfo();
                    ai.playerId = p.GetField<int>("playerId");
                    ai.playerName = p.GetField<string>("playerName");
                    ai.robotId = p.GetField<int>("robotId");
                    ai.playerSex = p.GetField<int>("playerSex");
                    ai.appearString = p.GetField<string>("appearString");
                    ai.carId = p.GetField<int>("carId");
                    ais.Add(ai);
                }
                if (action.onReceiveThroughAIInfo != null)
                    action.onReceiveThroughAIInfo(ais);
                break;
            case Protocol.PVE_ResponseTimeTrials:
                if (action.onReceiveTimeTrials != null)
                    action.onReceiveTimeTrials(result, pack.GetField<int>("race_time"), pack.GetField<int>("rank"));
                break;
            case Protocol.PVE_ResponseLevelInfo:
                ThroughCardInfo level = ThroughDefines.GeLevelInfo(pack.GetField<int>("section_id"), pack.GetField<int>("level_id"));
                // An unknown level is not created, and the callback receives null in that case.
                if (level != null)
                    ReadLevel(pack, level);
                if (action.onReceiveCheckpointInfo != null)
                    action.onReceiveCheckpointInfo(level);
                break;
            case Protocol.PVE_ResponseSweep:
                // sweptReward is one shared object refilled in place. Its items are cleared first
                // so that sweeps don't add up. No callback is raised, so listeners read
                // ThroughDefines themselves.
                ThroughSweptReward swept = ThroughDefines.sweptReward;
                swept.goldCount = pack.GetField<int>("gold");
                swept.exp = pack.GetField<int>("exp");
                swept.actualSweptCount = pack.GetField<int>("count");
                swept.items.Clear();
                foreach (ThroughCardInfo.RewardItem item in ReadRewards(pack))
                    swept.items.Add(new ThroughSweptReward.SweptRewardItem { templateID = item.templateID, count = item.count, validDate = item.validDate });
                break;
            case Protocol.PVE_ResponseGiftBag:
                ThroughSectionGift gift = ThroughDefines.sectionGift;
                // sectionGift is refilled in place; its items change only when the reply carries
                // rewards.
                gift.giftType = pack.GetField<int>("gift_type");
                gift.giftStatus = pack.GetField<int>("gift_status");
                gift.primaryStar = pack.GetField<int>("primary_star");
                gift.seniorStar = pack.GetField<int>("senior_star");
                ReadGiftItems(pack);
                if (action.onReceiveGift != null)
                    action.onReceiveGift(gift.giftStatus);
                break;
            case Protocol.PVE_ResponseGetGiftBag:
                // Gift items are replaced only when the reply carries rewards; the callback gets
                // true only for sender 1.
                ReadGiftItems(pack);
                if (action.onReceiveGetGift != null)
                    action.onReceiveGetGift(result == 1);
                break;
            case Protocol.PVE_ResponseChallengeTimes:
                // Stored with no callback; readers take the values from ThroughDefines.
                ThroughDefines.remainTimes = pack.GetField<int>("remain");
                ThroughDefines.totalTimes = pack.GetField<int>("total");
                break;
        }
        return true;
    }

    public void ClearAllAction()
    {
        // Clears the ThroughAction callbacks, unlike receivers that hold none.
        ThroughAction.Instance.ClearActions();
    }

    void ReadSections(NetPacket pack)
    {
        List<NetPacket> sections = pack.GetField<List<NetPacket>>("sections");
        // With no sections field, the earlier StyleInfo stays as it was, though Process still
        // raises onReceiveThroughInfo.
        if (sections == null)
            return;
        List<ThroughStyleInfo> styles = new List<ThroughStyleInfo>();
        foreach (NetPacket s in sections)
        {
            ThroughStyleInfo style = new ThroughStyleInfo();
            style.MainTitle = s.GetField<string>("title") ?? string.Empty;
            style.playerLevelToUnlock = s.GetField<int>("unlock_level");
            style.currentStar = s.GetField<int>("star");
            style.totalStar = s.GetField<int>("total_star");
            // Both gift lists default to empty, so views can index by Count without a null check.
            style.giftStatus = s.GetField<List<int>>("gift_status") ?? new List<int>();
            style.giftStar = s.GetField<List<int>>("gift_star") ?? new List<int>();
            foreach (NetPacket l in s.GetField<List<NetPacket>>("levels") ?? new List<NetPacket>())
            {
                ThroughCardInfo card = new ThroughCardInfo();
                // A new card starts from ThroughCardInfo's defaults, so any field the record lacks
                // keeps its default.
                ReadLevel(l, card);
                style.CardInfo.Add(card);
            }
            style.ThroughCardNum_OneStyle = style.CardInfo.Count;
            styles.Add(style);
        }
        // The whole style list is replaced, so cards fetched earlier are no longer the ones
        // ThroughDefines holds.
        ThroughDefines.StyleInfo = styles;
        ThroughDefines.ThroughStyleNum = styles.Count;
        // The packet-level position is optional; without it the current SectionId and LevelId stay
        // as they were.
        if (pack.HasField("section_id"))
        {
            ThroughDefines.SectionId = pack.GetField<int>("section_id");
            ThroughDefines.LevelId = pack.GetField<int>("level_id");
        }
        // Called last, once StyleInfo, the style count and any new position are in place.
        ThroughDefines.CalCurrentSection();
    }

    static void ReadLevel(NetPacket p, ThroughCardInfo card)
    {
        // Each field keeps its old value when the record lacks it: a record with only star 2
        // changes cardStar and nothing else.
        card.cardStyleID = Read(p, "section_id", card.cardStyleID);
        card.cardID = Read(p, "level_id", card.cardID);
        card.cardMapID = Read(p, "map_id", card.cardMapID);
        card.cardMapLap = Read(p, "map_lap", card.cardMapLap);
        card.cardRaceMode = Read(p, "race_mode", card.cardRaceMode);
        card.cardStar = Read(p, "star", card.cardStar);
        card.cardLockState = Read(p, "lock", card.cardLockState);
        card.stamina = Read(p, "stamina", card.stamina);
        card.racedCount = Read(p, "raced_count", card.racedCount);
        card.maxRaceCount = Read(p, "max_race_count", card.maxRaceCount);
        card.rewardItemCount = Read(p, "reward_count", card.rewardItemCount);
        // A null name or condition keeps the old text.
        card.name = p.GetField<string>("name") ?? card.name;
        card.judgeStarCondition = p.GetField<string>("condition") ?? card.judgeStarCondition;
        // Rewards are replaced only when the field exists; an empty list then clears them.
        if (p.HasField("rewards"))
            card.rewardItems = ReadRewards(p);
    }

    static int Read(NetPacket p, string name, int value)
    {
        // With the field absent, Read(p, "star", 2) returns 2.
        return p.HasField(name) ? p.GetField<int>(name) : value;
    }

    static List<ThroughCardInfo.RewardItem> ReadRewards(NetPacket pack)
    {
        List<ThroughCardInfo.RewardItem> items = new List<ThroughCardInfo.RewardItem>();
        // A missing rewards field gives an empty list; each entry's three ints map to templateID,
        // count and validDate.
        foreach (NetPacket p in pack.GetField<List<NetPacket>>("rewards") ?? new List<NetPacket>())
            items.Add(new ThroughCardInfo.RewardItem { templateID = p.GetField<int>("templateId"), count = p.GetField<int>("count"), validDate = p.GetField<int>("validDate") });
        return items;
    }

    static void ReadGiftItems(NetPacket pack)
    {
        // Without rewards, the stored gift items are left as they were, not cleared.
        if (!pack.HasField("rewards"))
            return;
        ThroughDefines.sectionGift.items.Clear();
        foreach (ThroughCardInfo.RewardItem item in ReadRewards(pack))
            ThroughDefines.sectionGift.items.Add(new ThroughSectionGift.Item { templateID = item.templateID, count = item.count, validDate = item.validDate });
    }
}
