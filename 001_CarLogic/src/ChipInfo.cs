/*
 * Holds one chip's configuration row: its id, name, description format, type and car list. Two
 * comma-split columns fill the paired key and value lists of SpallEnergys. Per-level
 * SkillLevelInfo entries are registered afterwards through AddSkillInfo and looked up by level
 * number.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[TableFile(PK = "chipId")]
public class ChipInfo : DUniqueInfo
{
    [TableColumn(Name = "chipId")]
    public int ChipId;
    [TableColumn(Name = "chipName")]
    public string ChipName;
    [TableColumn(Name = "description")]
    public string ChipDescript;
    [TableColumn(Name = "chipType")]
    public int ChipType;
    [TableColumn(Name = "carlist", Sp = ",")]
    public List<int> CarList;
    /// <summary>
    /// Write-only: the parsed spallId list becomes SpallEnergys.KeyList, paired by position with
    /// the energyPerTurn values that SpallValues stores as ValueList.
    /// </summary>
    [TableColumn(Name = "spallId", Sp = ",")]
    private List<int> SpallKeys
    {
        set
        {
            SpallEnergys.KeyList = value;
        }
    }
    [TableColumn(Name = "energyPerTurn", Sp = ",")]
    private List<int> SpallValues
    {
        set
        {
            SpallEnergys.ValueList = value;
        }
    }
    public Texture PowerTex;

    public KeyValue<int, int> SpallEnergys = new KeyValue<int, int>();

    private readonly Dictionary<int, SkillLevelInfo> skillLevelInfos = new Dictionary<int, SkillLevelInfo>();

    /// <summary>
    /// Keyed by Level; a later info for a level already present is ignored, so the first one added
    /// for each level stays.
    /// </summary>
    public void AddSkillInfo(SkillLevelInfo levelInfo)
    {
        if (!skillLevelInfos.ContainsKey(levelInfo.Level))
            skillLevelInfos.Add(levelInfo.Level, levelInfo);
    }
    /// <summary>
    /// Returns null, after logging, for a level never added; SkillLevelInfo checks HasLevel before
    /// calling this for the next level.
    /// </summary>
    public SkillLevelInfo GetSkillLevelInfo(int chipLevel)
    {
        if (skillLevelInfos.ContainsKey(chipLevel))
            return skillLevelInfos[chipLevel];
        D.LogError("[策划检查]没有找到ChipId为{0}, 等级为{1}的芯片等级配置ChipConfig.xml", ChipId, chipLevel);
        return null;
    }

    public bool HasLevel(int level)
    {
        return skillLevelInfos.ContainsKey(level);
    }

    public SkillLevelInfo MaxLevelInfo
    {
        get { return _.Max<SkillLevelInfo>(skillLevelInfos, info => info.Level); }
    }


}
