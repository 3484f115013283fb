/*
 * Turns gamble server packets into status and prize objects and passes them to listeners through
 * public Action fields. OnReceiveGambleState builds the gold and diamond status pair. The free,
 * paid and peek handlers each read parallel per-prize lists, join them by index into
 * GamblePrizeData and invoke their delegate. The free handler writes into diamondStatus, so a
 * state packet must be handled before it. prizeDatas keeps the latest free or paid draw.
 */
using System;
using System.Collections.Generic;

public class GambleViewModel : Singleton<GambleViewModel>, IInit
{
    public GambleGoldStatusData couponStatus;
    public GambleDiamondStatusData diamondStatus;
    public List<int> NewCarIds = new List<int>();
    public List<int> NewCarTimes = new List<int>();
    public List<GamblePrizeData> prizeDatas;
    public Action actionOfReceiveGambleState = () => { };
    public Action<int, List<GamblePrizeData>, List<int>, bool> actionOfReceiveGambleFree = (result, prizeDatas, parms, isResolve) => { };
    public Action<int, List<GamblePrizeData>, int, bool> actionOfReceiveGambleUnFree = (result, prizeDatas, luckyVal, isResolve) => { };
    public Action<int, List<GamblePrizeData>> actionOfReceiveGamblePeep = (type, prizeData) => { };


    public void Init()
    {

    }

    /// <summary>
    /// Sends ten made-up prizes to the paid-draw listeners without any packet. Ids run from -10 to
    /// -1. For i = -10 the prize is (id -10, value 10, day 5), and for i = -1 it is (-1, 19, 14);
    /// the last three arguments are always 0.
    /// </summary>
    public void ServerDataTest()
    {
        int result = 0;
        int luckyVal = 0;
        bool isResolve = false;

        List<GamblePrizeData> prizeDatas = new List<GamblePrizeData>();
        for (int i = -10; i < 0; i++)
        {
            GamblePrizeData tempData = new GamblePrizeData(i, i + 20, i + 15, 0, 0, 0);
            prizeDatas.Add(tempData);
        }

        actionOfReceiveGambleUnFree(result, prizeDatas, luckyVal, isResolve);
    }



    /// <summary>
    /// Both status objects share the times and costs lists. ads must hold at least two entries:
    /// index 0 goes to the gold status and index 1 to the diamond status.
    /// </summary>
    public void OnReceiveGambleState(NetModule.NetPacket pack)
    {
        List<int> timesList = pack.GetField<List<int>>("times");
        List<int> countsList = pack.GetField<List<int>>("counts");
        List<int> costsList = pack.GetField<List<int>>("costs");
        int lucky_value = pack.GetField<int>("lucky_value");
        List<string> adsList = pack.GetField<List<string>>("ads");

        couponStatus = new GambleGoldStatusData(timesList, countsList, costsList, adsList[0]);
        diamondStatus = new GambleDiamondStatusData(timesList, costsList, lucky_value, adsList[1]);

        actionOfReceiveGambleState();
    }

    public void OnReceiveGambleFree(NetModule.NetPacket pack)
    {
        // Read through the untyped GetField and cast. 0 means success; any other value skips the
        // prize parsing, so prizeDatas stays null.
        int result = (int)pack.GetField("result");
        bool isResolve = false;
        List<int> parms = null;
        List<GamblePrizeData> prizeDatas = null;

        if (result == 0)
        {
            List<int> ids = pack.GetField<List<int>>("ids");
            List<int> values = pack.GetField<List<int>>("values");
            List<int> days = pack.GetField<List<int>>("days");
            List<int> specials = pack.GetField<List<int>>("specials");
            List<int> resolves = pack.GetField<List<int>>("resolves");
            List<int> orginIds = pack.GetField<List<int>>("orginIds");
            // The packet flag is only a starting value: any prize whose resolves entry is exactly
            // 1 forces it to true.
            isResolve = pack.GetField<bool>("is_resolve");

            for (int i = 0; i < resolves.Count; i++)
            {
                if (resolves[i] == 1)
                {
                    isResolve = true;
                    break;
                }
            }

            prizeDatas = new List<GamblePrizeData>();
            // Every list is indexed up to ids.Count, so each one must be at least as long as ids.
            for (int i = 0; i < ids.Count; i++)
            {
                GamblePrizeData tempPrize = new GamblePrizeData(ids[i], values[i], days[i], specials[i], resolves[i], orginIds[i]);
                prizeDatas.Add(tempPrize);
            }
        }
        Loading.DismissSimple();

        // These are read whatever the result was. Listeners depend on the parms order: 0 time, 1
        // count, 2 cfg_count, 3 lucky_value, 4 mType. UIDiamondGamble reads indexes 0, 3 and 4.
        int mType = pack.GetField<int>("mType");
        int time = pack.GetField<int>("time");
        int count = pack.GetField<int>("count");
        int cfg_count = pack.GetField<int>("cfg_count");
        int lucky_value = pack.GetField<int>("lucky_value");
        parms = new List<int>() { time, count, cfg_count, lucky_value, mType };

        // diamondStatus must already exist from OnReceiveGambleState.
        diamondStatus.TimeLeftFreeDiamond = time;
        this.prizeDatas = prizeDatas;
        actionOfReceiveGambleFree(result, prizeDatas, parms, isResolve);
    }

    public void OnReceiveGambleUnFree(NetModule.NetPacket pack)
    {
        int result = pack.GetField<int>("result");
        // Unlike the free handler, a failed paid draw gives an empty list, not null, and luckyVal
        // stays 0.
        List<GamblePrizeData> prizeDatas = new List<GamblePrizeData>();
        int luckyVal = 0;
        bool isResolve = false;

        if (result == 0)
        {
            List<int> ids = pack.GetField<List<int>>("ids");
            List<int> values = pack.GetField<List<int>>("values");
            List<int> days = pack.GetField<List<int>>("days");
            List<int> specials = pack.GetField<List<int>>("specials");
            luckyVal = pack.GetField<int>("lucky_value");
            isResolve = pack.GetField<bool>("is_resolve");
            List<int> resolves = pack.GetField<List<int>>("resolves");
            List<int> orginIds = pack.GetField<List<int>>("orginIds");
            // Here any positive resolves entry, not only 1, sets isResolve.
            for (int i = 0; i < resolves.Count; i++)
            {
                if (resolves[i] > 0)
                {
                    isResolve = true;
                    break;
                }
            }

            for (int i = 0; i < ids.Count; i++)
            {
                GamblePrizeData tempPrize = new GamblePrizeData(ids[i], values[i], days[i], specials[i], resolves[i], orginIds[i]);
                prizeDatas.Add(tempPrize);
            }
        }

        this.prizeDatas = prizeDatas;
        Loading.DismissSimple();
        actionOfReceiveGambleUnFree(result, prizeDatas, luckyVal, isResolve);
    }

    /// <summary>
    /// Peek prizes pass -1 in the value, day, resolve and origin positions of the six-argument
    /// form, and add quality and day as two extra arguments. Nothing is stored here; the list goes
    /// only to the peek listeners, together with mType.
    /// </summary>
    public void OnReceiveGamblePeep(NetModule.NetPacket pack)
    {
        List<GamblePrizeData> prizeDatas = new List<GamblePrizeData>();
        int mType=pack.GetField<int>("mType");
        List<int> ids = pack.GetField<List<int>>("ids");
        List<int> specials = pack.GetField<List<int>>("specials");
        List<int> qualitys = pack.GetField<List<int>>("qualitys");
        List<int> days = pack.GetField<List<int>>("days");

        for (int i = 0; i < ids.Count; i++)
        {
            GamblePrizeData tempPrize = new GamblePrizeData(ids[i], -1, -1, specials[i], -1, -1, qualitys[i], days[i]);
            prizeDatas.Add(tempPrize);
        }

        actionOfReceiveGamblePeep(mType, prizeDatas);
    }
}
