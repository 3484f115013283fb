/*
 * Reads the CoupleRaceTacitInfo rows into a lookup keyed by racer and then by item, so GetTacit
 * can return the tacit value an item adds for a racer. GetTacit returns 0 for unknown pairs or
 * before Init has run.
 */
using System.Collections.Generic;
using CarLogic;

[TableFile]
public class CoupleRaceTacitInfo : DBaseInfo
{
    public int Racer;//车手编号
    public int ItemId;//道具编号
    public int AddValue;//增加默契值
}

public static class CoupleRaceTacitConfig
{
    /// <summary>
    /// Outer key is Racer, inner key is ItemId, value is AddValue.
    /// </summary>
    private static Dictionary<int, Dictionary<int, int>> _racerTacitConfig = new Dictionary<int, Dictionary<int, int>>();//新数据表

    public static void Init()
    {
        List<CoupleRaceTacitInfo> tacitInfos = TableReader.GetInfos<CoupleRaceTacitInfo>();
        for (int i = 0; i < tacitInfos.Count; i++)
        {
            if (!_racerTacitConfig.ContainsKey(tacitInfos[i].Racer))
            {
                _racerTacitConfig.Add(tacitInfos[i].Racer,new Dictionary<int, int>());
            }
            // A later row with the same Racer and ItemId overwrites the earlier AddValue, and
            // calling Init again adds to the map without clearing it.
            _racerTacitConfig[tacitInfos[i].Racer][tacitInfos[i].ItemId] = tacitInfos[i].AddValue;
        }
    }

    public static int GetTacit(int racer, int itemId)
    {
        int tacit = 0;
        if (_racerTacitConfig.ContainsKey(racer) && _racerTacitConfig[racer].ContainsKey(itemId))
            tacit = _racerTacitConfig[racer][itemId];

        return tacit;
    }
}
