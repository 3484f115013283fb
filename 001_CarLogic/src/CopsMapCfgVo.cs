/*
 * A table row keyed by mapName whose lines, blocks and missions columns each hold ';'-separated
 * records. Each column is turned into a collection on first access and cached. Lines groups line
 * records by ID and then GroupID, DicBlocks groups block records by LineID, and Missions keeps
 * mission records in order. Each data type's StrToData parses its own records. Because results are
 * cached, edits to the raw strings after the first read aren't seen. CopsMapDefines supplies the
 * separators and string builders for writing such config text.
 */
using System;
using System.Collections.Generic;

[TableFile(PK = "mapName")]
public class CopsMapCfgVo : DUniqueInfo
{
    /// <summary>
    /// 地图名称 
    /// </summary>
    [TableColumn(Name = "mapName")]
    public string mapName = String.Empty;

    [TableColumn(Name = "lines")]
    public string lines = String.Empty;

    [TableColumn(Name = "blocks")]
    public string blocks = String.Empty;

    [TableColumn(Name = "missions")]
    public string missions = String.Empty;

    /// <summary>
    /// Parse caches; null means not yet parsed.
    /// </summary>
    Dictionary<int, Dictionary<int, List<CopsLineData>>> _lines;
    Dictionary<int, List<CopsBlockData>> _dicBlocks = null;
    List<CopsMissionData> _missions = null;

    public Dictionary<int, Dictionary<int, List<CopsLineData>>> Lines
    {
        get
        {
            if (_lines != null)
                return _lines;
            _lines = new Dictionary<int, Dictionary<int, List<CopsLineData>>>();
            // Line breaks are stripped so a multi-line cell splits only on ';'. The raw field is
            // overwritten with the stripped text.
            lines = lines.Replace("\r", String.Empty);
            lines = lines.Replace("\n", String.Empty);
            string[] linesStr =  lines.Split(';');
            int length = linesStr.Length;
            for (int i = 0; i < length; i++)
            {
                // Empty segments, such as the one after a trailing ';', are skipped, so a;b; gives
                // two records.
                if (string.IsNullOrEmpty(linesStr[i]))
                    continue;
                CopsLineData data = CopsLineData.StrToData(linesStr[i]);
                // Records keep their text order within each ID and GroupID bucket.
                if (!_lines.ContainsKey(data.ID))
                {
                    _lines.Add(data.ID, new Dictionary<int, List<CopsLineData>>());
                }
                if (!_lines[data.ID].ContainsKey(data.GroupID))
                {
                    _lines[data.ID].Add(data.GroupID, new List<CopsLineData>());
                }
                _lines[data.ID][data.GroupID].Add(data); 
            }
            return _lines;
        }
    }
    
    public Dictionary<int, List<CopsBlockData>> DicBlocks
    {
        get
        {
            if (_dicBlocks != null)
                return _dicBlocks;
            _dicBlocks = new Dictionary<int, List<CopsBlockData>>();
            blocks = blocks.Replace("\r", String.Empty);
            blocks = blocks.Replace("\n", String.Empty);
            string[] linesStr = blocks.Split(';');
            int length = linesStr.Length;
            for (int i = 0; i < length; i++)
            {
                if (string.IsNullOrEmpty(linesStr[i]))
                    continue;
                CopsBlockData data = CopsBlockData.StrToData(linesStr[i]);
                // Blocks sharing a LineID go into one list in the order they appear.
                if (!_dicBlocks.ContainsKey(data.LineID))
                {
                    _dicBlocks.Add(data.LineID, new List<CopsBlockData>());
                }
                _dicBlocks[data.LineID].Add(data);
            }
            return _dicBlocks;
        }
    }

    public List<CopsMissionData> Missions
    {
        get
        {
            if (_missions != null)
                return _missions;
            _missions = new List<CopsMissionData>();
            missions = missions.Replace("\r", String.Empty);
            missions = missions.Replace("\n", String.Empty);
            string[] linesStr = missions.Split(';');
            int length = linesStr.Length;
            for (int i = 0; i < length; i++)
            {
                if (string.IsNullOrEmpty(linesStr[i]))
                    continue;
                // Missions are not grouped; list order follows the text.
                _missions.Add( CopsMissionData.StrToData(linesStr[i])); 
            }
            return _missions;
        }
    }
}

public class CopsMapDefines
{
    /// <summary>
    /// '|' joins records, '#' separates position, rotation and scale, and ',' separates array
    /// items.
    /// </summary>
    public static readonly char CfgDataSplitChar = '|';
    public static readonly char CfgPRSSplitChar = '#';
    public static readonly char CfgArraySplitChar = ',';

    /// <summary>
    /// Appends addStr after a '|', except when inStr is empty. AddCfgStr("", "a") gives a, and
    /// AddCfgStr("a", "b") then gives a|b.
    /// </summary>
    public static string AddCfgStr(string inStr, string addStr)
    {
        if (inStr.Length <= 0)
            return addStr;
        System.Text.StringBuilder builder = new System.Text.StringBuilder(inStr, inStr.Length + addStr.Length + 2);
        builder.Append(CopsMapDefines.CfgDataSplitChar);
        builder.Append(addStr);
        return builder.ToString();
    }
    /// <summary>
    /// 生成Transform信息字符串
    /// </summary>
    public static string GetPRSStr(UnityEngine.Vector3 pos, UnityEngine.Vector3 rot, UnityEngine.Vector3 sca)
    {
        // Each vector is written by Vector3.ToString, and the three are joined as pos#rot#sca.
        return pos.ToString() + CopsMapDefines.CfgPRSSplitChar + rot.ToString() + CopsMapDefines.CfgPRSSplitChar + sca;
    }

    /// <summary>
    /// 生成数组字符串
    /// </summary>
    public static string GetArrayStr<T>(List<T> array)
    {
        // Joins items with ',' using each item's ToString. A list of 1, 2, 3 gives 1,2,3, and an
        // empty list gives the empty string.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (array.Count > 0)
        {
            builder.Append(array[0].ToString());
        }

        for (int i = 1; i < array.Count; ++i)
        {
            builder.Append(CfgArraySplitChar);
            builder.Append(array[i].ToString());
        }
        return builder.ToString();
    }
}
