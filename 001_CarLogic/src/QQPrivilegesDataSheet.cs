/*
 * Row types for three data tables, plus a lazily created cache that indexes them. On first use the
 * cache builds three dictionaries: privilege rows keyed by "vipType_level", and skill and
 * description rows keyed by their id as text. Its list queries keep only rows for the platform
 * returned by QQPrivilegesTools.GetPf.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[TableFile(PK="id")]
public class QQPrivilegesInfo : DUniqueInfo
{
    public int id;
    public int vipType;
    public int level;
    [TableColumn(Name = "levelGife", Sp = ";")]
    public List<string> levelGife;
    public int weekGife;
    public int newGife;
    public int shopDiscount;
    public int buyDiscount;
    public string icon;
}

[TableFile(PK = "id")]
public class QQPrivilegesSkillInfo : DUniqueInfo
{
    public int id;
    public int groupId;
    public string name;
    public string icon;
    public int Level;
    [TableColumn(Name = "value", Sp = ";")]
    public List<string> value;
    public string des;
    public int VipType;

    /// <summary>
    /// Each entry must contain ':' with an integer second part, or the Split indexing or int.Parse
    /// throws. Entries tagged 0 are kept for every player, and other entries only when the tag
    /// equals the player's Sex. With Sex 1, "a:0" and "b:1" stay while "c:2" is dropped.
    /// </summary>
    public List<string> GetValueBySex()
    {
        List<string> retList = new List<string>();
        for (int i = 0; i < value.Count; i++)
        {
            string[] parts = value[i].Split(':');
            if (int.Parse(parts[1]) == 0 || int.Parse(parts[1]) == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex)
            {
                retList.Add(value[i]);
            }
        }
        return retList;
    }
}

[TableFile(PK = "id")]
public class QQPrivilegesDes : DUniqueInfo
{
    public int id;
    public int type;
    public string title;
    public string des;
    public string icon;
}

public class QQPrivilegesDataSheet
{
    static QQPrivilegesDataSheet _instance = null;

    Dictionary<string, QQPrivilegesInfo> _privilegesInfo = new Dictionary<string, QQPrivilegesInfo>();
    Dictionary<string, QQPrivilegesSkillInfo> _privilegesSkillInfo = new Dictionary<string, QQPrivilegesSkillInfo>();
    Dictionary<string, QQPrivilegesDes> _privilegesDes = new Dictionary<string, QQPrivilegesDes>();   

    QQPrivilegesDataSheet()
    {
        _privilegesInfo.Clear();
        var privilegesInfos = TableReader.GetInfos<QQPrivilegesInfo>();
        foreach (var item in privilegesInfos)
        {
            // Dictionary.Add throws on a repeated key, so two rows with the same vipType and level
            // stop construction.
            _privilegesInfo.Add(item.vipType + "_" + item.level, item);
        }

        _privilegesSkillInfo.Clear();
        var skillInfos = TableReader.GetInfos<QQPrivilegesSkillInfo>();
        foreach (var item in skillInfos)
        {
            _privilegesSkillInfo.Add(item.id.ToString(), item);
        }

        _privilegesDes.Clear();
        var desInfos = TableReader.GetInfos<QQPrivilegesDes>();
        foreach (var item in desInfos)
        {
            _privilegesDes.Add(item.id.ToString(), item);
        }
    }

    /// <summary>
    /// The first call reads all three tables, and later calls reuse that instance.
    /// </summary>
    public static QQPrivilegesDataSheet GetInstance()
    {
        return _instance ?? (_instance = new QQPrivilegesDataSheet());
    }

    public T GetInfo<T>(QqPrivilegesType vipType, int level, string privilegesType)
    {
        return GetInfo<T>((int)vipType, level, privilegesType);
    }
    public T GetInfo<T>(int vipType, int level, string privilegesType)
    {
        string key = vipType + "_" + level;

        return GetInfo<T>(key, privilegesType);
    }
    /// <summary>
    /// Reads a public field of the row by name through reflection and converts it to T. For
    /// example, vipType 1, level 3 and "shopDiscount" look up key "1_3". A missing key throws
    /// KeyNotFoundException. An unknown field name makes GetField return null, so the call throws.
    /// </summary>
    public T GetInfo<T>(string key, string privilegesType)
    {
        var p = _privilegesInfo[key];
        object value = p.GetType().GetField(privilegesType).GetValue(p);
        return (T)Convert.ChangeType(value, typeof(T));
    }
    /// <summary>
    /// Any key type works, because the key is matched by its ToString text. Returns null when no
    /// skill has that key.
    /// </summary>
    public QQPrivilegesSkillInfo GetSkill(object key)
    {
        if (_privilegesSkillInfo.ContainsKey(key.ToString()))
        {
            return _privilegesSkillInfo[key.ToString()];
        }

        return null;
    }
    /// <summary>
    /// Keeps the order of the keys, with null in place of any key that has no skill.
    /// </summary>
    public List<QQPrivilegesSkillInfo> GetSkills<T>(List<T> keys)
    {
        return keys.Select(t => GetSkill(t)).ToList();
    }
    public List<String> GetAllLevel()
    {
        int pf = (int)QQPrivilegesTools.GetPf();
        List<string> retList = new List<string>();
        foreach(var p1 in _privilegesInfo)
        {
            if (p1.Value.vipType == pf)
            {
                retList.Add(p1.Key);
            }
        }
        return retList;
    }
    public List<String> GetAllLevelWithOutYear()
    {
        // Drops rows whose level is 0 or lower.
        return GetAllLevel().Where(a => _privilegesInfo[a].level > 0).ToList();
    }

    public List<QQPrivilegesDes> GetAllSkillsDes()
    {
        int index = 1;
        List<QQPrivilegesDes> retList = new List<QQPrivilegesDes>();
        // Scans ids 1, 2, 3 and so on, and stops at the first id that has no row, so a gap hides
        // every later row. With ids 1, 2 and 4, only 1 and 2 are checked.
        while (_privilegesDes.ContainsKey(index.ToString()))
        {
            if (_privilegesDes[index.ToString()].type == (int)QQPrivilegesTools.GetPf())
            {
                retList.Add(_privilegesDes[index.ToString()]);
            }
            index++;
        }

        return retList;
    }
}
