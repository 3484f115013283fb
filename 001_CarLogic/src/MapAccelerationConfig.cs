/*
 * Loads per-map acceleration bands from two tables, one for ordinary races and one for couple
 * races. Each table fills a dictionary keyed by MapId with rows kept in table order. A lookup
 * returns the DeltaValue of the first band whose range holds the distance, or 0. Init must run
 * before lookups; until then they return 0.
 */
using System.Collections.Generic;

[TableFile]
public class AccelerationCondition : DBaseInfo
{
    public int MapId;
    public float DeltaValue;

    public float MinDistance;
    public float MaxDistance;

    /// <summary>
    /// Each range is half-open, (MinDistance, MaxDistance]; for example, with 100 and 200, a
    /// distance of 100 fails, 150 passes and 200 passes.
    /// </summary>
    public bool WithinLimits(float distance)
    {
        return distance > MinDistance && distance <= MaxDistance;
    }

    /// <summary>
    /// Builds one new instance per table row from the named columns MapId, MinDistance, MaxDistance
    /// and DeltaValue.
    /// </summary>
    public virtual List<AccelerationCondition> ParseDataInfo(TableData tableData)
    {
        List<AccelerationCondition> cs = new List<AccelerationCondition>();
        for (int i = 0; i < tableData.RowCount; ++i)
        {
            AccelerationCondition ac = new AccelerationCondition();
            ac.MapId = tableData.GetValue<int>(i, "MapId");
            ac.MinDistance = tableData.GetValue<float>(i, "MinDistance");
            ac.MaxDistance = tableData.GetValue<float>(i, "MaxDistance");
            ac.DeltaValue = tableData.GetValue<float>(i, "DeltaValue");
            
            cs.Add(ac);
        }
        return cs;
    }
}

[TableFile]
public class CoupleRaceAccelerationCondition : AccelerationCondition
{
    /// <summary>
    /// Has the same parameters but a different return type, so it hides the base ParseDataInfo
    /// rather than overriding it.
    /// </summary>
    public List<CoupleRaceAccelerationCondition> ParseDataInfo(TableData tableData)
    {
        List<CoupleRaceAccelerationCondition> cs = new List<CoupleRaceAccelerationCondition>();
        for (int i = 0; i < tableData.RowCount; ++i)
        {
            CoupleRaceAccelerationCondition ac = new CoupleRaceAccelerationCondition();
            ac.MapId = tableData.GetValue<int>(i, "MapId");
            ac.MinDistance = tableData.GetValue<float>(i, "MinDistance");
            ac.MaxDistance = tableData.GetValue<float>(i, "MaxDistance");
            ac.DeltaValue = tableData.GetValue<float>(i, "DeltaValue");

            cs.Add(ac);
        }
        return cs;
    }
}

public class MapAccelerationConfig
{
    private static Dictionary<int, List<CoupleRaceAccelerationCondition>> _coupleRaceConfigs;

    /// <summary>
    /// Stays null until Init runs; both lookups test for null before using their dictionary.
    /// </summary>
    private static Dictionary<int, List<AccelerationCondition>> _configs = null;

    public static void Init()
    {
        // Creates new dictionaries each time, so calling Init again reloads the tables rather than
        // adding rows twice.
        _configs = new Dictionary<int, List<AccelerationCondition>>();
        MapAccelerationConfig._coupleRaceConfigs = new Dictionary<int, List<CoupleRaceAccelerationCondition>>();

        List<AccelerationCondition> l = TableReader.GetInfos<AccelerationCondition>();
        for (int i=0;i<l.Count;++i)
        {
            // Groups rows by MapId in table order, and that order decides which of two overlapping
            // bands wins.
            if (!_configs.ContainsKey(l[i].MapId))
                _configs.Add(l[i].MapId, new List<AccelerationCondition>());
            _configs[l[i].MapId].Add(l[i]);
        }

        // Couple-race rows come from their own table and are grouped the same way, but separately.
        List<CoupleRaceAccelerationCondition> l2 = TableReader.GetInfos<CoupleRaceAccelerationCondition>();
        for (int i = 0; i < l2.Count; ++i)
        {
            if (!_coupleRaceConfigs.ContainsKey(l2[i].MapId))
                _coupleRaceConfigs.Add(l2[i].MapId, new List<CoupleRaceAccelerationCondition>());
            _coupleRaceConfigs[l2[i].MapId].Add(l2[i]);
        }
    }

    public static float GetDeltaAcceleration(int mapId, float distance)
    {
        if (_configs != null && _configs.ContainsKey(mapId))
        {
            List<AccelerationCondition> l = _configs[mapId];
            for (int i=0;i<l.Count;++i)
            {
                // Returns on the first match; for example, bands (0,100] and (50,150] both hold
                // 80, and the one listed first in the table gives the result.
                if (l[i].WithinLimits(distance))
                    return l[i].DeltaValue;
            }
        }
        // Returns 0 for an unknown map, before Init, or for a distance in no band, including a
        // distance equal to the lowest MinDistance.
        return 0;
    }

    public static float GetCoupleRaceDeltaAcceleration(int mapId, float distance)
    {
        if (_coupleRaceConfigs != null && _coupleRaceConfigs.ContainsKey(mapId))
        {
            List<CoupleRaceAccelerationCondition> l = _coupleRaceConfigs[mapId];
            for (int i = 0; i < l.Count; ++i)
            {
                if (l[i].WithinLimits(distance))
                    return l[i].DeltaValue;
            }
        }
        // Same fallbacks as the ordinary lookup: 0 for no map, no Init or no matching band.
        return 0;
    }
}
