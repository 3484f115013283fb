/*
 * Holds one roulette draw result as built from the server packet. On a failed draw, rtCode is
 * nonzero, the id, index and count fields are -1 and giftItems is empty.
 */
using System.Collections.Generic;

public class RouletteAwardData
{
    public int rtCode;
    public int rouletteId;
    public int itemIndex;
    public int realGiftCount;
    public bool isResolve;
    public List<RouletteGift> giftItems;
    public RouletteAwardData(int code, int id, int index, int realCount, bool resolve, List<RouletteGift> gifts)
    {
        rtCode = code;
        rouletteId = id;
        itemIndex = index;
        giftItems = gifts;
        realGiftCount = realCount;
        isResolve = resolve;
    }
}
