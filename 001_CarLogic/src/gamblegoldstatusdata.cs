/*
 * Gold gamble status in which -1 marks a value as unset. The list constructor reads times[0],
 * counts[0] and counts[1], and costs[0] and costs[1].
 */
using System.Collections.Generic;

public class GambleGoldStatusData
{
    public int TimeLeftFreeGold = -1;
    public int CountLeftFreeGold = -1;
    public int CountCfgFreeGold = -1;
    public int CostOneGold = -1;
    public int CostTenGold = -1;
    public string TxtrNameGold;

    public GambleGoldStatusData(List<int> times, List<int> counts, List<int> costs, string txtrName)
    {
        TimeLeftFreeGold = times[0];
        CountLeftFreeGold = counts[0];
        CountCfgFreeGold = counts[1];
        CostOneGold = costs[0];
        CostTenGold = costs[1];
        TxtrNameGold = txtrName;
    }

    public GambleGoldStatusData()
    {
        TimeLeftFreeGold = -1;
        CountLeftFreeGold = -1;
        CountCfgFreeGold = -1;
        CostOneGold = -1;
        CostTenGold = -1;
        TxtrNameGold = null;
    }

    public void CopyValFrom(GambleGoldStatusData data)
    {
        // Unlike the diamond version, every field is overwritten, -1 values included.
        TimeLeftFreeGold = data.TimeLeftFreeGold;
        CountLeftFreeGold = data.CountLeftFreeGold;
        CountCfgFreeGold = data.CountCfgFreeGold;
        CostOneGold = data.CostOneGold;
        CostTenGold = data.CostTenGold;
        TxtrNameGold = data.TxtrNameGold;
    }

    public override string ToString()
    {
        return TimeLeftFreeGold + ":" + CountLeftFreeGold + ":" + CountCfgFreeGold + ":" + CostOneGold + ":" + CostTenGold + ":" + TxtrNameGold;
    }
}
