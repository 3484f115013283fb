/*
 * Defines a section-level record and a parser that turns each TableData row into a new record.
 * ParseDataInfo reads only the section, level, map, lap, model, stamina, icon and describe
 * columns. Every other field keeps its initializer value, so cardStar and cardLockState stay -1,
 * name stays empty and rewardItems stays empty.
 */
using System.Collections.Generic;
using UnityEngine;

[TableFile]
public class SectionMainTableVo : DBaseInfo
{
    public class RewardItem
    {
        public int templateID;
        public int count;
        public int validDate;   // 有效期，秒
    }
    
    public string icon = string.Empty;
    public string describe = string.Empty;
    public int section_id = -1;
    public int level_id = -1;
    public int map_id = -1;
    public int map_lap = 2;
    public int model = -1;

    public int stamina;
    public string judgeStarCondition;
    public int rewardItemCount;

    public int cardStar = -1;
    public int racedCount;//已竞速次数
    public int maxRaceCount;//总竞速次数
    public int cardLockState = -1;
    public string name = string.Empty;

    /// <summary>
    /// The 3 is only an initial capacity; the list starts empty and ParseDataInfo never adds to it.
    /// </summary>
    public List<RewardItem> rewardItems = new List<RewardItem>(3);

    public List<SectionMainTableVo> ParseDataInfo(TableData tableData)
    {
        // The instance this is called on is left unchanged; each row yields a fresh record, and a
        // table with no rows gives an empty list.
        List<SectionMainTableVo> dataList = new List<SectionMainTableVo>();
        for (int i = 0; i < tableData.RowCount; ++i)
        {
            SectionMainTableVo vo = new SectionMainTableVo();

            vo.section_id = tableData.GetValue<int>(i, "section_id");
            vo.level_id = tableData.GetValue<int>(i, "level_id");
            vo.map_id = tableData.GetValue<int>(i, "map_id");
            vo.map_lap = tableData.GetValue<int>(i, "map_lap");
            vo.model = tableData.GetValue<int>(i, "model");
            vo.stamina = tableData.GetValue<int>(i, "stamina");
            vo.icon = tableData.GetValue(i, "icon");
            vo.describe = tableData.GetValue(i, "describe");

            dataList.Add(vo);
        }

        return dataList;
    }
}
