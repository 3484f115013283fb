/*
 * Holds one row of the chip level table. Its helpers reach back through TechViewModel's ChipInfos
 * to the owning ChipInfo to find the next level, build description text and total the energy of
 * earlier levels. ParseDataInfo reads a TableData into a list of new instances and leaves the
 * instance it is called on unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

[TableFile]
public class SkillLevelInfo : DUniqueInfo
{
    [TableColumn(Name = "chipId")]
    public int ChipId;
    [TableColumn(Name = "chipLevel")]
    public int Level;
    [TableColumn(Name = "value1")]
    public int Probability0;
    [TableColumn(Name = "value2")]
    public int Probability1;
    [TableColumn(Name = "needDiamond")]
    public int Diamond;
    [TableColumn(Name = "playerLevel")]
    public int PlayerLevel;
    [TableColumn(Name = "needEnergy")]
    public int NeedEnergy;
    /// <summary>
    /// Has no TableColumn and is not set by ParseDataInfo, so table loading leaves it at 0; the
    /// same holds for Multiplyrates.
    /// </summary>
    public int Multiplies;
    public int Multiplyrates;
    [TableColumn(Name = "spallNumPerTurn")]
    public int SpallNumPerTurn;
    [TableColumn(Name = "needGoldForInstead")]
    public int NeedGoldForInstead;
    [TableColumn(Name = "scoreAdd")]
    public int Scorce;
    [TableColumn(Name = "description")]
    public string Descrption;

    /// <summary>
    /// 芯片配置
    /// </summary>
    public ChipInfo ChipInfo { get { return TechViewModel.Instance.ChipInfos[ChipId]; } }

    /// <summary>
    /// 是否存在下一级
    /// </summary>
    /// <returns>true存在 false不存在</returns>
    public bool HasNextLevel()
    {
        // Levels are assumed to be consecutive integers, so the next level is simply Level + 1.
        var nextLevel = Level + 1;
        return ChipInfo.HasLevel(nextLevel);
    }

    /// <summary>
    /// 已满级
    /// </summary>
    public bool IsMaxLevel { get { return NextLevelInfo == null; } }

    /// <summary>
    /// 芯片下一级信息
    /// </summary>
    public SkillLevelInfo NextLevelInfo
    {
        get
        {
            var nextLevel = Level + 1;
            // Checking HasLevel first avoids the error log that GetSkillLevelInfo writes for a
            // missing level; IsMaxLevel depends on this null.
            return ChipInfo.HasLevel(nextLevel) ? ChipInfo.GetSkillLevelInfo(nextLevel) : null;
        }
    }

    /// <summary>
    /// 当前级别描述
    /// </summary>
    public string CurrDescript
    {
        get
        {
            var curSkillLevelInfo = ChipInfo.GetSkillLevelInfo(Level);
            // Uses value1 when it is nonzero, otherwise value2. For example, value1 = 0 and value2
            // = 250 gives 250, which becomes 2.5 below.
            float val = curSkillLevelInfo.Probability0 != 0 ? curSkillLevelInfo.Probability0 : curSkillLevelInfo.Probability1;
            val /= 100;
            // The chip's description is a format string; the scaled value fills its {0} before
            // ColorPresets applies color markup.
            var format = string.Format(ChipInfo.ChipDescript, val);
            return ColorPresets.FormatColor(format);
        }
    }

    /// <summary>
    /// 下一级别描述
    /// </summary>
    public string NextDescript
    {
        get
        {
            // Shows this row's own description text unless no next level is registered.
            return IsMaxLevel ? UIText.Str("已达最高等级") : ColorPresets.FormatColor(Descrption);
        }
    }

    /// <summary>
    /// 截止当前级，总共花费灰烬值
    /// </summary>
    public int PreLevelTotalExp
    {
        get
        {
            if (Level == 1) return 0;
            var total = 0;
            // Sums NeedEnergy of levels 1 through Level - 1. For example, Level 3 adds the costs
            // of levels 1 and 2; Level 0 or below also yields 0.
            for (int i = 1; i < Level; i++)
                total += ChipInfo.GetSkillLevelInfo(i).NeedEnergy;
            return total;
        }
    }

    /// <summary>
    /// 解析表格
    /// </summary>
    /// <param name="tableData"></param>
    /// <returns></returns>
    public List<SkillLevelInfo> ParseDataInfo(TableData tableData)
    {
        // Builds one new instance per row, in row order; each column name matches the TableColumn
        // name on the field it fills.
        var infoList = new List<SkillLevelInfo>();
        for (int i = 0; i < tableData.RowCount; i++)
        {
            var info = new SkillLevelInfo();
            info.ChipId = tableData.GetValue<int>(i, "chipId");
            info.Level = tableData.GetValue<int>(i, "chipLevel");
            info.Probability0 = tableData.GetValue<int>(i, "value1");
            info.Probability1 = tableData.GetValue<int>(i, "value2");
            info.PlayerLevel = tableData.GetValue<int>(i, "playerLevel");
            info.Diamond = tableData.GetValue<int>(i, "needDiamond");
            info.NeedEnergy = tableData.GetValue<int>(i, "needEnergy");
            info.SpallNumPerTurn = tableData.GetValue<int>(i, "spallNumPerTurn");
            info.NeedGoldForInstead = tableData.GetValue<int>(i, "needGoldForInstead");
            info.Scorce = tableData.GetValue<int>(i, "scoreAdd");
            info.Descrption = tableData.GetValue(i, "description");
            infoList.Add(info);
        }
        return infoList;
    }
}
