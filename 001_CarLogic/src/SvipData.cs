/*
 * Serves the membership tier privilege tables to the rest of the game as a lazily built singleton:
 * on first access it loads the privilege-function rows and the per-level rows through TableReader
 * into two id-keyed dictionaries, and each table query after that reads from them. A per-level row
 * holds, in each privilege column, the id of a function row, and that function row's value string
 * carries the real setting (a percentage, a semicolon list, type:ratio pairs or gift tuples). Most
 * lookups therefore go level, then row, then function id, then GetValue, then parse. The
 * privilege-list methods join the two tables through the function row's group id, which picks the
 * matching column, to find the level where a privilege first appears and whether the player's
 * level has it, has passed it, or has not reached it. Static helpers cover grade checks, sprite
 * names, name colours and grade labels without touching the tables, and Clear drops the instance
 * so the next Instance access rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 王爵数据类
/// </summary>
public class SvipData
{
    public int isUp;
    
    private static Action<bool> dsn;
    
    //王爵特权详情列表
    private Dictionary<int, SvipInfoItem> listSvipInfoItem = new Dictionary<int, SvipInfoItem>();
    
    //王爵VIP玩家专属特权列表
    private Dictionary<int, SvipInfoItemFunction> listSSvipInfoItemFunction = new Dictionary<int, SvipInfoItemFunction>();
    /// <summary>
    /// Starts as a do-nothing lambda, so callers can invoke it without a null check even when
    /// nothing has been assigned.
    /// </summary>
    public Action<bool> RequestCallBack = b => { };

    //单例
    private static SvipData _instance = null;

    //私有构造
    private SvipData()
    {
        //清空玩家王爵特权列表
        listSSvipInfoItemFunction.Clear();
        listSvipInfoItem.Clear();
        
        //玩家表格数据
        List<SvipInfoItemFunction> lis = TableReader.GetInfos<SvipInfoItemFunction>();
        foreach (var info in lis)
        {
            // Dictionary.Add throws ArgumentException if two function rows share an id, so the
            // table must have unique ids or building the instance fails.
            listSSvipInfoItemFunction.Add(info.id, info);
        }
        
        //玩家表格数据
        List<SvipInfoItem> svipInfos = TableReader.GetInfos<SvipInfoItem>();
        foreach (var info in svipInfos)
        {
            // The per-level rows are keyed by their own id, and the rest of the class looks them
            // up by level, so this id is treated as the level number.
            listSvipInfoItem.Add(info.id, info);
        }
    }

    /// <summary>
    /// 获取单例, 如果为NULL则重生
    /// </summary>
    public static SvipData Instance
    {
        get
        {
            // The first access builds the instance and loads both tables; later accesses reuse it
            // until Clear sets the field back to null.
            if (_instance == null)
            {
                _instance = new SvipData();
            }
            return _instance;
        }
    }
    
    /// <summary>
    /// 获得金币限制数量
    /// </summary>
    /// <param name="SvipGrade">会员类型</param>
    /// <param name="level">会员等级</param>
    public int GetGoldLimitNumber(int SvipGrade,int level)
    {
        // The function value is read as a percentage added on top of the base weekly maximum and
        // truncated to int; with GoldWeekMax 1000 and a value of "20" the result is 1000 +
        // (int)(1000 * 0.2) = 1200. GetSvipInfoItem throws for a level that is not in the table.
        return GlobalConfig.GoldWeekMax + (int)(GlobalConfig.GoldWeekMax * (float.Parse(GetValue(GetSvipInfoItem(level).weekGoldLimit))/100f));
    }


    /// <summary>
    /// 获得王爵icon
    /// </summary>
    /// <param name="SvipGrade">会员类型</param>
    /// <param name="level">会员等级</param>
    public static string svipIcon(int SvipGrade, int level)
    {
        //等级大于0的时候查阅对应的icon
        if (level > 0)
        {
            // With a positive level the sprite name is the grade-specific prefix plus the level,
            // so grade 2 at level 3 gives "Svip_ertubiao_Background_Normal3".
            switch (SvipGrade)
            {
                case 1:
                    return "Svip_yitubiao_Background_Normal" + level;
                case 2:
                    return "Svip_ertubiao_Background_Normal" + level;
                case 3:
                    return "Svip_santubiao_Background_Normal" + level;
            }
        }
        else
        {
            // With level 0 or below, the grade alone picks one of three fixed badge sprites.
            switch (SvipGrade)
            {
                case 1:
                    return "Svip_svipicon_Background_Normal1";
                case 2:
                    return "Svip_svipicon_Background_Normal2";
                case 3:
                    return "Svip_svipicon_Background_Normal3";
            }
        }
        // Any grade other than 1, 2 or 3 falls through here and returns null, whatever the level
        // is.
        return null;
    }
    
    /// <summary>
    /// 玩家房间进入提示
    /// </summary>
    public bool isOpenEnterRoomPrompt(int SvipGrade, int Sviplevel)
    {
        //等级大于0的时候查阅
        return isSvip(SvipGrade, Sviplevel) && (GetSvipInfoItem(Sviplevel).enterRoomPrompt != 0);
    }
    
    /// <summary>
    /// 玩家快速房
    /// </summary>
    public bool isOpenSinglePlay(int SvipGrade, int Sviplevel)
    {
        //等级大于0的时候查阅
        return isSvip(SvipGrade, Sviplevel) && (GetSvipInfoItem(Sviplevel).singlePlay != 0);
    }

    /// <summary>
    /// 聊天气泡背景的icon
    /// </summary>
    public string paopaoBGName(int SvipGrade,int Sviplevel)
    {
        // Non-members get an empty name before the level row is read, so a non-positive level
        // never reaches the dictionary lookup.
        if (!isSvip(SvipGrade, Sviplevel))
        {
            return string.Empty;
        }
        //id等于0 返回默认白色background
        int id=GetSvipInfoItem(Sviplevel).paopaoBG;
        // A zero function id in the level row means this level has no bubble privilege; otherwise
        // the function row's value string is used directly as the sprite name.
        if (id == 0)
        {
            return string.Empty;
        }
        //不等于0 返回对应等级的背景
        else
        {
            return GetValue(id);
        }
    }

    /// <summary>
    /// 个人资料界面 黄色横向长条的背景
    /// </summary>
    public string personInfoBGName(int SvipGrade, int Sviplevel,string Def)
    {
        // Non-members and levels whose column is zero get the caller's default name back instead
        // of an empty string.
        if (!isSvip(SvipGrade, Sviplevel))
        {
            return Def;
        }
        //id等于0 返回默认白色background
        int id = GetSvipInfoItem(Sviplevel).personInfoBG;
        if (id == 0)
        {
            return Def;
        }
        //不等于0 返回对应等级的背景
        else
        {
            // The value holds one name per level separated by semicolons and is indexed by level
            // minus one; for "a;b;c" at level 2 the result is "b", so the list needs at least as
            // many entries as the highest level that reaches this line.
            return GetValue(id).Split(';')[Sviplevel-1];
        }
    }
    
    /// <summary>
    /// 判断是否是王爵
    /// </summary>
    /// <param name="SvipGrade">会员类型</param>
    /// <param name="Sviplevel">会员等级</param>
    public static bool isSvip(int SvipGrade, int Sviplevel)
    {
        // Both grade and level must be positive; grade 1 with level 0 is not a member for any
        // method that relies on this check.
        if (SvipGrade > 0 && Sviplevel > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 玩家昵称的新颜色
    /// </summary>
    public static Color SvipNameColor(SceneId id = SceneId.None)
    {
        // The default branch covers every scene but Chat, including None.
        switch (id)
        {
            default:
                // Channel values are divided by 255 because Unity's Color takes components in the
                // 0 to 1 range.
                return new Color(240f / 255f, 154f / 255f, 255f / 255f);
            case SceneId.Chat:
                return new Color(197f / 255f, 27f / 255f, 239f / 255f);
        }
    }

    /// <summary>
    /// Returns a format string for string.Format with the name at {0}, wrapped in a colour tag; the
    /// hex codes are the same RGB values SvipNameColor uses for the same scene.
    /// </summary>
    public static string FNameColor(SceneId id = SceneId.None)
    {
        switch (id)
        {
            default:
                return "[#F09AFF]{0}[-]";
            case SceneId.Chat:
                return "[#C51BEF]{0}[-]";
        }
    }
    
    
    /// <summary>
    /// 判断是否是免费房间
    /// </summary>
    public bool isfreeEnter(int level, RoomChannel ChannelId)
    {
        // The function value is a semicolon list of channel numbers, and each entry must parse as
        // an int or int.Parse throws during the search.
        var liststr = new List<string>(GetValue(GetSvipInfoItem(level).freeEnter).Split(';'));

        // Compares the channel's enum value with each entry; a value "1;3" makes channels 1 and 3
        // free and any other channel not free.
        int Index = liststr.FindIndex((str) =>
        {
            if ((int) ChannelId == int.Parse(str))
            {
                return true;
            }
            return false;
        });
        return Index >= 0;
    }

    
    /// <summary>
    /// 获得王爵等级
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetOpenLevel(int id)
    {
        // The function row's group id picks which column of the level rows to search; an id
        // missing from the function table throws KeyNotFoundException here.
        int groupId = listSSvipInfoItemFunction[id].groupId;       
        // Walks levels 1 up to the number of level rows, so the result is the lowest level whose
        // column holds this id; a level key above that count is never visited.
        for (int i = 0; i < listSvipInfoItem.Count; i++)
        {
            int level = i + 1;
            if (listSvipInfoItem.ContainsKey(level))
            {
                // Each case compares only the column that matches the group, so a function id is
                // found only in the column of its own group.
                switch ((SVIP_PRIVILEGE_TYPE) groupId)
                {
                    case SVIP_PRIVILEGE_TYPE.goldAdd:
                        if (listSvipInfoItem[level].goldAdd == id)
                        {
                            // The returned value is the row's id, which is the same number as the
                            // level used to look it up.
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.expAdd:
                        if (listSvipInfoItem[level].expAdd == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.petEnergyValue:
                        if (listSvipInfoItem[level].petEnergyValue == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.freeSigned:
                        if (listSvipInfoItem[level].freeSigned == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.freeEnter:
                        if (listSvipInfoItem[level].freeEnter == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.weekGoldLimit:
                        if (listSvipInfoItem[level].weekGoldLimit == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.levelGife:
                        if (listSvipInfoItem[level].levelGife == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.weekGife:
                        if (listSvipInfoItem[level].weekGife == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.protectedKicked:
                        if (listSvipInfoItem[level].protectedKicked == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.otherPlus:
                        if (listSvipInfoItem[level].otherPlus == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.MallofKings:
                        if (listSvipInfoItem[level].MallofKings == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.exclusiveFreeOfCharge:
                        if (listSvipInfoItem[level].exclusiveFreeOfCharge == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.preOrder:
                        if (listSvipInfoItem[level].preOrder == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.shopDiscount:
                        if (listSvipInfoItem[level].shopDiscount == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.specialNameColor:
                        if (listSvipInfoItem[level].specialNameColor == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.KingMedal:
                        if (listSvipInfoItem[level].KingMedal == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.InfoStripBackground:
                        if (listSvipInfoItem[level].InfoStripBackground == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.specialBackground:
                        if (listSvipInfoItem[level].specialBackground == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.singlePlay:
                        if (listSvipInfoItem[level].singlePlay == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.enterRoomPrompt:
                        if (listSvipInfoItem[level].enterRoomPrompt == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.paopaoBG:
                        if (listSvipInfoItem[level].paopaoBG == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.personInfoBG:
                        if (listSvipInfoItem[level].personInfoBG == id)
                        {
                            return listSvipInfoItem[level].id; 
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.exclusiveBox:
                        if (listSvipInfoItem[level].exclusiveBox == id)
                        {
                            return listSvipInfoItem[level].id;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.persinPhoto:
                        if (listSvipInfoItem[level].persinPhoto == id)
                        {
                            return listSvipInfoItem[level].id;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.MatchingAdd:
                        if (listSvipInfoItem[level].MatchingAdd == id)
                        {
                            return listSvipInfoItem[level].id;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.horn:
                        if (listSvipInfoItem[level].horn == id)
                        {
                            return listSvipInfoItem[level].id;
                        }
                        break;
                }
            }
        }

        // Zero means no level uses this function id, or its group has no case above; sorting
        // callers then put such ids ahead of those opened at level 1 or higher.
        return 0;
    }
    
    /// <summary>
    /// 获取特权功能描述文字
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetDes(int id)
    {
        // Throws KeyNotFoundException for an id that is not in the function table, as GetValue and
        // GetIcon do.
        return listSSvipInfoItemFunction[id].des;
    } 
    
    /// <summary>
    /// 获取其他加成加成比例
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type">加成类型</param>
    /// <returns></returns>
    public float GetOtherPlus(int id,int type)
    {
        // The value is a semicolon list of "type:ratio" pairs read from the level row whose id is
        // passed in; for "1:0.5;2:0.3" and type 2 the loop returns 0.3.
        string[] otherPlus = GetValue(SvipData.Instance.GetSvipInfoItem(id).otherPlus).Split(';');
        for (int i = 0; i < otherPlus.Length; i++)
        {
            // Each pair must contain a colon and a numeric type, otherwise the index or the parse
            // throws.
            var cur = otherPlus[i].Split(':');
            if (int.Parse(cur[0]) == type)
            {
                return float.Parse(cur[1]);
            }
        }
        // A type that is not in the list gives no bonus rather than an error.
        return 0;
    }
    
    /// <summary>
    /// 获取每次提升的骊马精力值
    /// </summary>
    public float GetPetEnergyValue(PlayerData playerInfo)
    {
        if (playerInfo == null)
        {
            // A missing player is reported as -1, which the level overload never returns, so
            // callers can tell the two apart.
            return -1;
        }
        // Only the player's level is passed on; the grade plays no part in this value.
        return GetPetEnergyValue(playerInfo.Sviplevel);
    }
    
    /// <summary>
    /// 获取每次提升的骊马精力值
    /// </summary>
    public float GetPetEnergyValue(int  Sviplevel)
    {
        // Levels of zero or below return 0 before the level row is read, so they never hit a
        // missing key.
        if (Sviplevel <= 0)
        {
            return 0;
        }
        // The function value must be a plain number such as "5" for float.Parse to succeed.
        string value = GetValue(GetSvipInfoItem(Sviplevel).petEnergyValue);
        return float.Parse(value);
    }

    /// <summary>
    /// 进入房间入场信主播播报
    /// </summary>
    public string GetEnterRoomPrompt(int SvipGrade,int Sviplevel)
    {
        // Only the level is checked here; the grade is not consulted.
        if (Sviplevel <= 0)
        {
            return string.Empty;
        }
        else
        {
            // Returns the function row's value string itself, not a flag, so callers get the
            // prompt content.
            return GetValue(GetSvipInfoItem(Sviplevel).enterRoomPrompt);
        }
    }
    
    /// <summary>
    /// 获取特权value
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetValue(int id)
    {
        // The raw value string is shared by many privileges and each caller parses it in its own
        // format.
        return listSSvipInfoItemFunction[id].value;
    }
    
    /// <summary>
    /// 获取特权icon
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetIcon(int id)
    {
        // The icon field is appended to a fixed sprite prefix, so an icon of "7" gives
        // "Svip_tequanicon_Background_Normal7".
        return "Svip_tequanicon_Background_Normal" + listSSvipInfoItemFunction[id].icon;
    }
    
    /// <summary>
    /// 获得某个会员到下一级成长值
    /// </summary>
    /// <param name="grade">会员类型</param>
    /// <param name="Level">等级</param>
    public int GetGrowthValue(int grade, int Level)
    {
        // Reads the level row's growth list, whose entries each have the form "grade:amount".
        var growthValues = GetSvipInfoItem(Level).growthValue;
        for (int i = 0; i < growthValues.Count; i++)
        {
            // With entries "1:100" and "2:80", grade 2 matches the second entry and 80 is
            // returned.
            var value = growthValues[i].Split(':');
            if (int.Parse(value[0]) == grade)
            {
                return int.Parse(value[1]);
            }
        }
        // A grade with no entry returns -1, which cannot be confused with a parsed amount that is
        // zero or positive.
        return -1;
    }
    
    /// <summary>
    /// 获得王爵开放的特权数量
    /// </summary>
    public int GetAllOpenMarquisPowerCount(int grade,int Level)
    {
        // Either a non-positive level or grade means no privileges, checked before the level row
        // is read.
        if (Level <= 0 ||grade<=0)
        {
            return 0;
        }
        List<int> TempList = new List<int>();
        // Collects the function id from each of the 26 privilege columns of the level row, in
        // column order.
        TempList.Add(listSvipInfoItem[Level].goldAdd);
        TempList.Add(listSvipInfoItem[Level].expAdd);
        TempList.Add(listSvipInfoItem[Level].petEnergyValue);
        TempList.Add(listSvipInfoItem[Level].freeSigned);
        TempList.Add(listSvipInfoItem[Level].freeEnter);
        TempList.Add(listSvipInfoItem[Level].weekGoldLimit);
        TempList.Add(listSvipInfoItem[Level].levelGife);
        TempList.Add(listSvipInfoItem[Level].weekGife);
        TempList.Add(listSvipInfoItem[Level].protectedKicked);
        TempList.Add(listSvipInfoItem[Level].otherPlus);
        TempList.Add(listSvipInfoItem[Level].MallofKings);
        TempList.Add(listSvipInfoItem[Level].exclusiveFreeOfCharge);
        TempList.Add(listSvipInfoItem[Level].preOrder);
        TempList.Add(listSvipInfoItem[Level].shopDiscount);
        TempList.Add(listSvipInfoItem[Level].specialNameColor);
        TempList.Add(listSvipInfoItem[Level].KingMedal);
        TempList.Add(listSvipInfoItem[Level].InfoStripBackground);
        TempList.Add(listSvipInfoItem[Level].specialBackground);
        TempList.Add(listSvipInfoItem[Level].singlePlay);
        TempList.Add(listSvipInfoItem[Level].enterRoomPrompt);
        TempList.Add(listSvipInfoItem[Level].paopaoBG);
        TempList.Add(listSvipInfoItem[Level].personInfoBG);
        TempList.Add(listSvipInfoItem[Level].exclusiveBox);
        TempList.Add(listSvipInfoItem[Level].persinPhoto);
        TempList.Add(listSvipInfoItem[Level].MatchingAdd);
        TempList.Add(listSvipInfoItem[Level].horn);

        //剔除重复id
        TempList = TempList.Where((x, index) => TempList.FindIndex(z => z == x) == index).ToList<int>();

        //将结果中的0过滤掉
        for (int i = TempList.Count-1; i >=0; i--)
        {
            //过滤掉
            if (TempList[i] == 0)
            {
                // Walks backwards so RemoveAt does not shift entries that are still to be checked;
                // zero ids stand for columns that this level does not open.
                TempList.RemoveAt(i);   
            }
        }
        // Duplicates are dropped first, keeping the first occurrence, then zeros; columns holding
        // 5, 5, 0 and 7 leave 5 and 7, so the count is 2.
        return TempList.Count;
    }

    /// <summary>
    /// 获得当前会员开放的王爵特权列表
    /// </summary>
    public List<int> GetOpenMarquisPower(int Level)
    {
        if (Level <= 0)
        {
            // Non-positive levels get null, not an empty list, so callers must check for null.
            return null;
        }
        // Builds the same 26-column list as the count method, in the same column order.
        List<int> TempList = new List<int>();
        TempList.Add(listSvipInfoItem[Level].goldAdd);
        TempList.Add(listSvipInfoItem[Level].expAdd);
        TempList.Add(listSvipInfoItem[Level].petEnergyValue);
        TempList.Add(listSvipInfoItem[Level].freeSigned);
        TempList.Add(listSvipInfoItem[Level].freeEnter);
        TempList.Add(listSvipInfoItem[Level].weekGoldLimit);
        TempList.Add(listSvipInfoItem[Level].levelGife);
        TempList.Add(listSvipInfoItem[Level].weekGife);
        TempList.Add(listSvipInfoItem[Level].protectedKicked);
        TempList.Add(listSvipInfoItem[Level].otherPlus);
        TempList.Add(listSvipInfoItem[Level].MallofKings);
        TempList.Add(listSvipInfoItem[Level].exclusiveFreeOfCharge);
        TempList.Add(listSvipInfoItem[Level].preOrder);
        TempList.Add(listSvipInfoItem[Level].shopDiscount);
        TempList.Add(listSvipInfoItem[Level].specialNameColor);
        TempList.Add(listSvipInfoItem[Level].KingMedal);
        TempList.Add(listSvipInfoItem[Level].InfoStripBackground);
        TempList.Add(listSvipInfoItem[Level].specialBackground);
        TempList.Add(listSvipInfoItem[Level].singlePlay);
        TempList.Add(listSvipInfoItem[Level].enterRoomPrompt);
        TempList.Add(listSvipInfoItem[Level].paopaoBG);
        TempList.Add(listSvipInfoItem[Level].personInfoBG);
        TempList.Add(listSvipInfoItem[Level].exclusiveBox);
        TempList.Add(listSvipInfoItem[Level].persinPhoto);
        TempList.Add(listSvipInfoItem[Level].MatchingAdd);
        TempList.Add(listSvipInfoItem[Level].horn);
        //将结果中的0过滤掉
        for (int i = TempList.Count-1; i >=0; i--)
        {
            //过滤掉
            if (TempList[i] == 0)
            {
                // Unlike the count method, duplicates are not removed here, so a function id used
                // in two columns appears twice.
                TempList.RemoveAt(i);
            }
        }
        // The returned list's length can therefore be larger than GetAllOpenMarquisPowerCount for
        // the same level.
        return TempList;
    }
    
    /// <summary>
    /// 获得当前会员开放的王爵特权列表
    /// </summary>
    public List<MarquisPower> GetMarquisPower(int Level)
    {
        List<MarquisPower> TempList = new List<MarquisPower>();
        
        // Starts from every function id, already ordered by the level where it first opens.
        var lis = GetMarquisPower();
        for (int i = 0; i < lis.Count; i++)
        {
            MarquisPower item = new MarquisPower();
            item.id = lis[i];
            // The group id decides which column of the player's level row this id is compared
            // with.
            int groupId = listSSvipInfoItemFunction[lis[i]].groupId;
            // -1 is kept when the level is zero or below, when the group has no case, or when the
            // player's column holds a smaller id.
            item.IsOpen = -1;
            //获取某个特权需要开通什么王爵
            if (Level > 0)
            {
                // Within one group the ids are compared by size, so a larger id in the player's
                // column counts as a higher tier of the same privilege.
                switch ((SVIP_PRIVILEGE_TYPE) groupId)
                {
                    
                    case SVIP_PRIVILEGE_TYPE.goldAdd:
                        if (listSvipInfoItem[Level].goldAdd == lis[i])
                        {
                            // 0 marks the exact tier the player's level holds.
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].goldAdd > lis[i])
                        {
                            // 1 marks a lower tier already replaced by the one the player holds;
                            // with column 103 in a group of ids 101 to 104, ids 101 and 102 become
                            // 1, 103 becomes 0 and 104 stays -1.
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.expAdd:
                        if (listSvipInfoItem[Level].expAdd == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].expAdd > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.petEnergyValue:
                        if (listSvipInfoItem[Level].petEnergyValue == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].petEnergyValue > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.freeSigned:
                        if (listSvipInfoItem[Level].freeSigned == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].freeSigned > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.freeEnter:
                        if (listSvipInfoItem[Level].freeEnter == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].freeEnter > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.weekGoldLimit:
                        if (listSvipInfoItem[Level].weekGoldLimit == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].weekGoldLimit > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.levelGife:
                        if (listSvipInfoItem[Level].levelGife == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].levelGife > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.weekGife:
                        if (listSvipInfoItem[Level].weekGife == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].weekGife > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.protectedKicked:
                        if (listSvipInfoItem[Level].protectedKicked == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].protectedKicked > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.otherPlus:
                        if (listSvipInfoItem[Level].otherPlus == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].otherPlus > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.MallofKings:
                        if (listSvipInfoItem[Level].MallofKings == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].MallofKings > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.exclusiveFreeOfCharge:
                        if (listSvipInfoItem[Level].exclusiveFreeOfCharge == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].exclusiveFreeOfCharge > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.preOrder:
                        if (listSvipInfoItem[Level].preOrder == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].preOrder > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.shopDiscount:
                        if (listSvipInfoItem[Level].shopDiscount == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].shopDiscount > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.specialNameColor:
                        if (listSvipInfoItem[Level].specialNameColor == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].specialNameColor > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.KingMedal:
                        if (listSvipInfoItem[Level].KingMedal == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].KingMedal > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.InfoStripBackground:
                        if (listSvipInfoItem[Level].InfoStripBackground == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].InfoStripBackground > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.specialBackground:
                        if (listSvipInfoItem[Level].specialBackground == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].specialBackground > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.singlePlay:
                        if (listSvipInfoItem[Level].singlePlay == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].singlePlay > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.enterRoomPrompt:
                        if (listSvipInfoItem[Level].enterRoomPrompt == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].enterRoomPrompt > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.paopaoBG:
                        if (listSvipInfoItem[Level].paopaoBG == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].paopaoBG > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.personInfoBG:
                        if (listSvipInfoItem[Level].personInfoBG == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].personInfoBG > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.exclusiveBox:
                        if (listSvipInfoItem[Level].exclusiveBox == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].exclusiveBox > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.persinPhoto:
                        if (listSvipInfoItem[Level].persinPhoto == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].persinPhoto > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.MatchingAdd:
                        if (listSvipInfoItem[Level].MatchingAdd == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].MatchingAdd > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                    case SVIP_PRIVILEGE_TYPE.horn:
                        if (listSvipInfoItem[Level].horn == lis[i])
                        {
                            item.IsOpen = 0; 
                        }

                        if (listSvipInfoItem[Level].horn > lis[i])
                        {
                            item.IsOpen = 1;
                        }
                        break;
                }
            }
            //已被更高档位取代的特权不加入列表
            if (item.IsOpen != 1)
            {
                // Only 0 and -1 entries are kept, so each group contributes at most its held tier
                // plus any tiers not yet reached.
                TempList.Add(item);
            }
           
        }

        //先排序已经开通的特权 在排列显示普通特权
        TempList.Sort((a, b) =>
        {
            // Inside one state the entries are ordered by open level, lowest first, and then by
            // id.
            if (a.IsOpen == b.IsOpen)
            {
                // BIsOpenLevel holds the level for a and AIsOpenLevel the level for b, so
                // comparing them gives ascending order by a's level.
                int BIsOpenLevel = GetOpenLevel(a.id);
                int AIsOpenLevel = GetOpenLevel(b.id);
                if (BIsOpenLevel != AIsOpenLevel)
                {
                    return BIsOpenLevel.CompareTo(AIsOpenLevel);
                }
                else
                {
                    return a.id.CompareTo(b.id);
                }
            }
            else
            {
                // Compares b with a so the larger state comes first, which puts held privileges
                // (0) before locked ones (-1).
                return b.IsOpen.CompareTo(a.IsOpen);
            }
        });

        // Each comparison calls GetOpenLevel twice, and each call scans the level rows, so the
        // sort cost grows with both tables.
        return TempList;
    }
    
    /// <summary>
    /// 获得全部王爵特权列表, 按开放等级排序
    /// </summary>
    public List<int> GetMarquisPower()
    {
        // Copies the function table's keys, so sorting this list does not change the dictionary.
        List<int> TempList = new List<int>(listSSvipInfoItemFunction.Keys);
        
        TempList.Sort((a, b) =>
        {
            // Sorts ascending by open level; ids no level uses get 0 and come first.
            int BIsOpenLevel = GetOpenLevel(a);
            int AIsOpenLevel = GetOpenLevel(b);
            return BIsOpenLevel.CompareTo(AIsOpenLevel);
        });

        // List.Sort is not stable, so ids with the same open level have no fixed order among
        // themselves.
        return TempList;
    }
    
    /// <summary>
    /// 获得当前会员开放的王爵周礼包
    /// </summary>
    public List<SvipGiftInfo> GetSvipWeekGife(int Level)
    {
        List<SvipGiftInfo> TempList = new List<SvipGiftInfo>();
        // The function value is a semicolon list of gifts in the form "id:sex:count:time", and
        // every entry needs all four numeric fields.
        var liststr = new List<string>(GetValue(GetSvipInfoItem(Level).weekGife).Split(';'));
        for (int i = 0; i < liststr.Count; i++)
        {
            // For "2001:0:1:7;2002:1:1:7" and a player whose Sex is 2, only 2001 is kept, since
            // its sex field of 0 means any player.
            var curr = liststr[i].Split(':');
            SvipGiftInfo item = new SvipGiftInfo();
            item.id = int.Parse(curr[0]);
            item.Sextype = int.Parse(curr[1]);
            item.count = int.Parse(curr[2]);
            item.time = int.Parse(curr[3]);
            // Reads the player's sex from the global data singleton, so that data must be set
            // before this runs.
            if (item.Sextype == 0 || item.Sextype == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex)
            {
                TempList.Add(item);
            }
        }

        // The result can be empty when every gift targets the other sex.
        return TempList;
    }

    /// <summary>
    /// 获得当前会员开放的王爵月礼包
    /// </summary>
    public List<SvipGiftInfo> GetSvipLevelGife(int Level)
    {
        List<SvipGiftInfo> TempList = new List<SvipGiftInfo>();
        // Same parsing and sex filter as the weekly list, but it reads the level-gift column of
        // the level row.
        var liststr = new List<string>(GetValue(GetSvipInfoItem(Level).levelGife).Split(';'));
        for (int i = 0; i < liststr.Count; i++)
        {
            var curr = liststr[i].Split(':');
            SvipGiftInfo item = new SvipGiftInfo();
            item.id = int.Parse(curr[0]);
            item.Sextype = int.Parse(curr[1]);
            item.count = int.Parse(curr[2]);
            item.time = int.Parse(curr[3]);
            // A sex field of 0 keeps the gift for everyone; any other value must equal the
            // player's Sex.
            if (item.Sextype == 0 || item.Sextype == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex)
            {
                TempList.Add(item);
            }
        }

        // Entries keep the order they have in the value string.
        return TempList;
    }

    /// <summary>
    /// 获得王爵详情信息
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public SvipInfoItem GetSvipInfoItem(int level)
    {
        // Throws KeyNotFoundException for a level that is not in the table, which is why several
        // callers check the level before calling.
        return listSvipInfoItem[level];
    }

    /// <summary>
    /// 获得王爵文字
    /// </summary>
    /// <param name="svipGrade"></param>
    /// <returns></returns>
    public static string GetSvipGradeString(int svipGrade)
    {
        // Grades 0 to 3 map to localisation keys that UIText resolves to display text.
        switch (svipGrade)
        {
            case 0:
                return Singleton<UIText>.Instance.GetTextValue("无王爵");
            case 1:
                return Singleton<UIText>.Instance.GetTextValue("月费王爵");
            case 2:
                return Singleton<UIText>.Instance.GetTextValue("季费王爵");
            case 3:
                return Singleton<UIText>.Instance.GetTextValue("年费王爵");
        }
        // Any grade outside 0 to 3 returns null rather than a label.
        return null;
    }
    
    /// <summary>
    /// 清除
    /// </summary>
    public void Clear()
    {
        // Only the static reference is dropped; the next Instance access reloads both tables,
        // while objects already holding the old instance keep using it.
        _instance = null;
    }
}
