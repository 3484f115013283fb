/*
 * Diamond gamble status in which -1 marks a value as unset. The list constructor reads times[1],
 * costs[2] and costs[3], so the lists need at least two and four entries. CopyValFrom merges only
 * values other than -1, but always copies the texture name.
 */
using System.Collections.Generic;

public class GambleDiamondStatusData
{
    public int TimeLeftFreeDiamond = -1;
    public int CostOneDiamond = -1;
    public int CostTenDiamond = -1;
    public int LuckyVal = -1;
    public string TxtrNameDiamond;

    public GambleDiamondStatusData(List<int> times, List<int> costs, int luckyVal, string txtrName)
    {
        TimeLeftFreeDiamond = times[1];
        // The first two cost entries belong to gold, as read by GambleGoldStatusData.
        CostOneDiamond = costs[2];
        CostTenDiamond = costs[3];
        LuckyVal = luckyVal;
        TxtrNameDiamond = txtrName;
    }

    public GambleDiamondStatusData()
    {
        TimeLeftFreeDiamond = -1;
        CostOneDiamond = -1;
        CostTenDiamond = -1;
        LuckyVal = -1;
        TxtrNameDiamond = null;
    }

    public void CopyValFrom(GambleDiamondStatusData data)
    {
        if (data.TimeLeftFreeDiamond != -1) TimeLeftFreeDiamond = data.TimeLeftFreeDiamond;
        if (data.CostOneDiamond != -1) CostOneDiamond = data.CostOneDiamond;
        if (data.CostTenDiamond != -1) CostTenDiamond = data.CostTenDiamond;
        if (data.LuckyVal != -1) LuckyVal = data.LuckyVal;
        TxtrNameDiamond = data.TxtrNameDiamond;
    }

    public override string ToString()
    {
        return TimeLeftFreeDiamond + ":" + CostOneDiamond + ":" + CostTenDiamond + ":" + LuckyVal + ":" + TxtrNameDiamond;
    }
}
