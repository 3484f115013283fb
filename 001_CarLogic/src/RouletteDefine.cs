/*
 * Turns roulette server packets into plain objects and hands them to whichever handlers are
 * assigned to the public delegate fields. Each OnReceive method reads named fields from a
 * NetPacket, rebuilds structures from parallel lists and calls one delegate. Per-roulette lists
 * are indexed by roulette position. Per-award lists are flattened across all roulettes and
 * consumed in order, modes[i] entries for roulette i, so their lengths must equal the sum of
 * modes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RouletteDefine : Singleton<RouletteDefine>, IInit
{
    public Dictionary<int, RouletteItem> allRouletteItems = new Dictionary<int, RouletteItem>();
    /// <summary>
    /// Each delegate starts as an empty lambda, so invoking it with no handler assigned does
    /// nothing instead of throwing.
    /// </summary>
    public System.Action<int, int> _delegateOfOnReceiveRouletteVersion = delegate(int version, int time) { };
    public System.Action<List<RouletteItem>> _delegateOfOnReceiveRouletteAllData = delegate(List<RouletteItem> allData) { };
    public System.Action<RouletteAwardData> _delegateOfOnReceiveRouletteOneTime = delegate(RouletteAwardData gift) { };
    /// <summary>
    /// The handler receives a three-element list: price1 at position 0, price2 at position 1 and
    /// discounts at position 2. Each element maps roulette id to an inner map keyed by slot.
    /// </summary>
    public System.Action<List<Dictionary<int, Dictionary<int, int>>>, Dictionary<int, int>, Dictionary<int, MoneyType>> _delegateOfOnReceiveRoulettePrice = delegate(List<Dictionary<int, Dictionary<int, int>>> dic, Dictionary<int, int> refreshTime, Dictionary<int, MoneyType> price1Type)
    { };

    public void Init()
    {
    }

    public void InitXML()
    {

    }
    public void OnReceiveRouletteVersion(NetModule.NetPacket pack)
    {
        int version = pack.GetField<int>("versionId");
        int time = pack.GetField<int>("time");
        _delegateOfOnReceiveRouletteVersion(version, time);
    }

    /// <summary>
    /// awardIndex walks the flattened award lists across all roulettes. With modes [3, 2], awards
    /// 0–2 belong to the first roulette and awards 3–4 to the second.
    /// </summary>
    public void OnReceiveRouletteAllItems(NetModule.NetPacket pack)
    {
        List<int> rouletteIds = pack.GetField<List<int>>("rouletteIds");
        List<string> names = pack.GetField<List<string>>("names");
        List<string> icons = pack.GetField<List<string>>("icons");
        List<string> bgs = pack.GetField<List<string>>("bgs");
        List<int> modes = pack.GetField<List<int>>("modes");
        List<int> mainIndexs = pack.GetField<List<int>>("mainIndexs");
        List<int> ids = pack.GetField<List<int>>("ids");
        List<int> values = pack.GetField<List<int>>("values");
        List<int> valueAdds = pack.GetField<List<int>>("valueAdds");
        List<int> days = pack.GetField<List<int>>("days");
        List<int> dayAdds = pack.GetField<List<int>>("dayAdds");
        List<int> indexs = pack.GetField<List<int>>("indexs");
        List<int> isLocks = pack.GetField<List<int>>("isLocks");
        List<int> valueOrDays = pack.GetField<List<int>>("valueOrDays");
        List<int> specialBgs = pack.GetField<List<int>>("specialBgs");

        List<RouletteItem> items = new List<RouletteItem>();
        int awardIndex = 0;
        for (int index = 0; index < rouletteIds.Count; index++)
        {
            int indexOfUI = index;
            // mainIndexs is optional; when it is absent or too short, the receive position becomes
            // the display index.
            if (mainIndexs != null && mainIndexs.Count > index)
            {
                indexOfUI = mainIndexs[index];
            }
            RouletteItem item = new RouletteItem(rouletteIds[index], modes[index], indexOfUI, names[index], icons[index], bgs[index]);
            for (int awardsCountForOneItem=0;awardsCountForOneItem< modes[index];awardsCountForOneItem++)
            {
                // valueOrDays becomes the award type, and a specialBgs entry of exactly 1 turns on
                // the special background.
                RouletteAwardItem newAward = new RouletteAwardItem(ids[awardIndex], days[awardIndex], dayAdds[awardIndex], values[awardIndex], valueAdds[awardIndex], valueOrDays[awardIndex],specialBgs[awardIndex]==1);
                // Records the award's position within this roulette (0..modes-1), not the global
                // awardIndex.
                if (isLocks[awardIndex] == 1)
                {
                    item.indexOfHadGotItem.Add(awardsCountForOneItem);
                }
                item.awards.Add(newAward);
                awardIndex++;
            }
            items.Add(item);
        }
        // Orders roulettes by ascending display index before handing them to the handler.
        items.Sort(delegate(RouletteItem item1, RouletteItem item2)
        {
            return item1.index - item2.index;
        });
        _delegateOfOnReceiveRouletteAllData(items);
    }

    public void OnReceiveRouletteOneTime(NetModule.NetPacket pack)
    {
        bool isRisolve = false;
        int rouletteId = -1;
        int itemIndex = -1;
        int realCount =-1;
        List<int> giftIds;
        List<int> giftValues;
        List<int> giftTimes;
        List<int> specials;
        List<RouletteGift> gifts = new List<RouletteGift>();
        int code = pack.GetField<int>("rtCode");
        // A failed draw is only logged. The result is still built and delivered with the -1
        // defaults and no gifts, so the handler can react to rtCode.
        if (code != 0)
        {
            D.LogError("转盘抽奖失败， rtCode = " + code);
        }
        else
        {
            rouletteId = pack.GetField<int>("rouletteId");
            // The packet's index is one-based; the stored itemIndex is zero-based, so a packet
            // index of 1 gives 0.
            itemIndex = pack.GetField<int>("index") - 1;
            realCount = pack.GetField<int>("real_count");
            isRisolve = pack.GetField<int>("isResolve") == 1;
            giftIds = pack.GetField<List<int>>("ids");
            giftValues = pack.GetField<List<int>>("values");
            giftTimes = pack.GetField<List<int>>("days");
            specials = pack.GetField<List<int>>("specials");
            // ids, values, days and specials are parallel lists; the loop follows ids.Count, so
            // the other three must be at least as long.
            for (int index = 0; index < giftIds.Count; index++)
            {
                RouletteGift gift = new RouletteGift();
                gift.itemId = giftIds[index];
                gift.giftCount = giftValues[index];
                gift.giftTime = giftTimes[index];
                gift.nSpecials = specials[index]; 
                gifts.Add(gift);
            }
        }
        RouletteAwardData _d = new RouletteAwardData(code, rouletteId, itemIndex, realCount, isRisolve, gifts);
        _delegateOfOnReceiveRouletteOneTime(_d);
    }

    public void OnReceiveRoulettePrice(NetModule.NetPacket pack)
    {
        List<int> rouletteIds = pack.GetField<List<int>>("rouletteIds");
        List<int> modes = pack.GetField<List<int>>("modes");
        List<int> price1s = pack.GetField<List<int>>("price1s");
        List<int> currency1s = pack.GetField<List<int>>("currency1s");
        List<int> price2s = pack.GetField<List<int>>("price2s");
        List<int> discounts = pack.GetField<List<int>>("discounts");
        List<int> refreshTimes = pack.GetField<List<int>>("refreshTimes");

        Dictionary<int, int> refreshTime = new Dictionary<int, int>();
        List<Dictionary<int, Dictionary<int, int>>> dic = new List<Dictionary<int, Dictionary<int, int>>>();
        Dictionary<int, MoneyType> price1Type = new Dictionary<int, MoneyType>();

        Dictionary<int, Dictionary<int, int>> price1 = new Dictionary<int, Dictionary<int, int>>();
        Dictionary<int, Dictionary<int, int>> price2 = new Dictionary<int, Dictionary<int, int>>();
        Dictionary<int, Dictionary<int, int>> _discounts = new Dictionary<int, Dictionary<int, int>>();
        int price1Index = 0;
        int discountIndex = 0;
        // Every roulette consumes exactly this many discount entries, regardless of its mode. Two
        // roulettes therefore need 32 entries in discounts.
        int rouletteCount = 16;
        for (int index = 0; index < rouletteIds.Count; index++)
        {
            // Dictionary.Add throws ArgumentException if the same roulette id appears twice in
            // rouletteIds.
            refreshTime.Add(rouletteIds[index], refreshTimes[index]);
            price1Type.Add(rouletteIds[index], (MoneyType)currency1s[index]);

            Dictionary<int, int> price1One = new Dictionary<int, int>();
            Dictionary<int, int> price2One = new Dictionary<int, int>();
            // price1s and price2s share one cursor, and each roulette takes modes[index] entries
            // from both lists.
            for (int indexOfAwardCount = 0; indexOfAwardCount < modes[index]; indexOfAwardCount++)
            {
                int p1 = price1s[price1Index];
                price1One.Add(indexOfAwardCount, p1);

                int p2 = price2s[price1Index];
                price2One.Add(indexOfAwardCount, p2);
                price1Index++;
            }
            price1.Add(rouletteIds[index], price1One);
            price2.Add(rouletteIds[index], price2One);
            Dictionary<int, int> discountOne = new Dictionary<int, int>();
            for (int indexOfRoulette = 0; indexOfRoulette < rouletteCount; indexOfRoulette++)
            {
                int  d= discounts[discountIndex];
                discountOne.Add(indexOfRoulette, d);
                discountIndex++;
            }
            _discounts.Add(rouletteIds[index], discountOne);
        }
        // The order of these Add calls defines the positions the handler reads: 0 is price1, 1 is
        // price2, 2 is discounts.
        dic.Add(price1);
        dic.Add(price2);
        dic.Add(_discounts);
        _delegateOfOnReceiveRoulettePrice(dic, refreshTime,price1Type);
    }
}
