/*
 * Loads the car quality table and indexes its rows by level, then by sub-level. The indexed rows
 * are used to look up hit points, full config rows, and the sub-levels of robot cars. Init must
 * run before any getter, or the getters return 0, null or an empty dictionary.
 */
using CarLogic;
using System.Collections.Generic;

[TableFile(Name = "carQuality.bytes")]
public class CopsRaceCarConfigInfo : DBaseInfo
{
    public int type;
    public int level;
    public int subLevel;
    public string remark;
    public int hp;
    public int err_space;
    public int space_least_1;
    public int space_max_1;
    public int upgrate_speed_1;
    public RaceItemId behavior_1;
    public int speed_compare_1;
    public int space_least_2;
    public int space_max_2;
    public int upgrate_speed_2;
    public RaceItemId behavior_2;
    public int speed_compare_2;
    public int space_least_3;
    public int space_max_3;
    public int upgrate_speed_3;
    public RaceItemId behavior_3;
    public int speed_compare_3;
    /// <summary>
    /// Read from the trace_Id column, split on ':' as the attribute sets.
    /// </summary>
    [TableColumn(Name = "trace_Id", Sp = ":")]
    public List<int> traceIds;
    [TableColumn(Name = "ai_Id", Sp = ":")]
    public List<int> aiIds;
}

/// <summary>
/// 警匪赛车配置
/// </summary>
public static class CopsRaceCarConfig
{
    static Dictionary<int, Dictionary<int, CopsRaceCarConfigInfo>> _carConfigs = new Dictionary<int, Dictionary<int, CopsRaceCarConfigInfo>>();

    public static void Init()
    {
        _carConfigs.Clear();
        List<CopsRaceCarConfigInfo> infos = TableReader.GetInfos<CopsRaceCarConfigInfo>();
        for (int index = 0; index < infos.Count; index++)
        {
            // A level gets its inner dictionary the first time one of its rows is seen. If two
            // rows share a level and sub-level, the later row replaces the earlier one.
            if (!_carConfigs.ContainsKey(infos[index].level))
                _carConfigs.Add(infos[index].level, new Dictionary<int, CopsRaceCarConfigInfo>());

            _carConfigs[infos[index].level][infos[index].subLevel] = infos[index];
        }
    }
    //------------------------------------------------------
    // 获得玩家车辆生命值
    public static int GetPlayerHP()
    {
        int nValue = 0;
        // 玩家没有等级
        int level = -1;
        // The player's rows are stored under level -1. The hp comes from the first sub-level the
        // dictionary enumerates, and the result is 0 when no such row exists.
        if (null != _carConfigs && _carConfigs.ContainsKey(level) && _carConfigs[level].Count > 0)
        {
            List<int> subKeyList = new List<int>(_carConfigs[level].Keys);
            nValue = _carConfigs[level][subKeyList[0]].hp;
        }
        return nValue;
    }
    //------------------------------------------------------
    // 获得追击车辆生命值
    public static int GetCopCarHP(int level, int subLevel)
    {
        int nValue = 0;
        // Returns 0 when the level or sub-level is not configured.
        if (null != _carConfigs && _carConfigs.ContainsKey(level) && _carConfigs[level].ContainsKey(subLevel))
            nValue = _carConfigs[level][subLevel].hp;
        return nValue;
    }
    //------------------------------------------------------
    // 获得赛车配置
    public static CopsRaceCarConfigInfo GetCarConfig(int level, int subLevel)
    {
        CopsRaceCarConfigInfo info = null;
        if (null != _carConfigs && _carConfigs.ContainsKey(level) && _carConfigs[level].ContainsKey(subLevel))
            info = _carConfigs[level][subLevel];
        return info;
    }
    //------------------------------------------------------
    //获取警方车辆等级
    public static Dictionary<int, List<int>> GetCopCarLevels()
    {
        Dictionary<int, List<int>> dict = new Dictionary<int, List<int>>();

        foreach (var info in _carConfigs)
        {
            List<int> tempList = new List<int>();
            foreach (var item in info.Value)
            {
                // Only rows whose type equals the Robot player type are counted. A level with no
                // such rows is left out of the result.
                if (item.Value.type == (int)PlayerType.Robot)
                {
                    tempList.Add(item.Value.subLevel);
                }
            }
            if (tempList.Count > 0)
            {
                dict[info.Key] = tempList;
            }
        }
        return dict;
    }


}
