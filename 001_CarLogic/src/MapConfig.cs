/*
 * Loads map rows into a static id-to-MapInfo table, then InitMapConfig builds static indexes from
 * it: by display name, and by MapLevel bucket, with each bucket sorted by CompareMap.
 * InitMapConfig must run before the lookups. Until then config is null and the buckets are absent,
 * so GetMap(int) and the bucket readers throw. The buckets feed UI lists, random map picks and the
 * "new map" flags, which are stored in PlayerPrefs per server and player. CanPlayMap combines
 * membership rules with driver-license levels, and MapInfo is the table row type.
 */
using System.Collections.Generic ;
using System.Linq;

using UnityEngine;
using System;

/// <summary>
/// RandomLevel and AllLevel name derived lists in dicMapId, while PriLevel to HighLevel match
/// MapInfo.mapLevel values 1 to 3.
/// </summary>
public enum MapLevel
{
    // 获取随机不需要pathName, mapId = 0 的MapInfo
    RandomLevel = -1,
    
    //配置表里的所有地图
    AllLevel    = 0,

        /// <summary>
    /// begin from 1
    /// </summary>
    PriLevel    = 1,

    /// <summary>
    /// begin from 1
    /// </summary>
    MiddleLevel = 2,

    /// <summary>
    /// begin from 1
    /// </summary>
	HighLevel   = 3
}

/// <summary>
/// 地图相关信息.
/// 该部分数据主要来自MapConfig.xml
/// </summary>
public class MapConfig : Singleton<MapConfig>, IInit
{
    public const int DefaultMapId = -99999;

    /// <summary>
    /// Keyed by mapId, and replaced wholesale on each InitMapConfig call. It also holds locked
    /// maps, which the derived indexes skip.
    /// </summary>
    static Dictionary<int, MapInfo> config;
    
    private static Dictionary<int, MapInfo> personalConfig;

    /// <summary>
    /// 记录所有地图等级相应的要显示到界面的地图信息.
    /// </summary>
    private static Dictionary<MapLevel, List<MapInfo>> dicMapId = new Dictionary<MapLevel, List<MapInfo>>();

    /// <summary>
    /// 记录所有地图名字（界面显示的名字）与地图信息的对应关系.
    /// </summary>
    private static Dictionary<string, MapInfo> dictMapName = new Dictionary<string, MapInfo>();

    /// <summary>
    /// 记录所有可以显示的地图信息.
    /// 目前在此表中的地图在RoomMapUI.cs中显示出来
    /// </summary>
    private static List<MapInfo> visualMaps = new List<MapInfo>(); 

    public MapConfig() { }

    [System.Obsolete("wangwu不要用啦, 使用GetMap()替代")]
    public static Dictionary<int, MapInfo> Config { 
        get { return config; } 
    }
    
    /// <summary>
    /// Does nothing; the tables are built only by an explicit InitMapConfig call.
    /// </summary>
    public void Init()
    {

    }

    [System.Obsolete("wangwu不要用啦")]
	public static string GetMapPathName(int mapId)
	{
		// Stays null, with a debug message, when config is not loaded or the id is unknown.
		string pathName = null;
	 	if(config != null && config.ContainsKey(mapId))
		{
			pathName = config[mapId].pathName;
		}
		else
		{
			MsgBox.ShowDebug(string.Format("找不到ID={0}的地图信息", mapId));
		}
		return pathName;
    }

    /// <summary>
    /// 只从MapConfig.xml里面读取地图信息
    /// 适合第一次使用时调用
    /// </summary>
    public void InitMapConfig()
    {
        //初始化地图信息
        if (config != null)
            config.Clear();
        // The loaded dictionary replaces the old one, so readers of Config see only the new rows.
        config = XmlOperation.Instance.LoadXMLMapInfo();
        personalConfig = new Dictionary<int, MapInfo>();

        // Clearing first lets InitMapConfig run again, because Dictionary.Add throws on a key that
        // already exists.
        dicMapId.Clear();
        dictMapName.Clear();

        dicMapId.Add(MapLevel.RandomLevel, new List<MapInfo>());
        dicMapId.Add(MapLevel.AllLevel, new List<MapInfo>());
        dicMapId.Add(MapLevel.PriLevel, new List<MapInfo>());
        dicMapId.Add(MapLevel.MiddleLevel, new List<MapInfo>());
        dicMapId.Add(MapLevel.HighLevel, new List<MapInfo>());
        
        //筛选出接下来要使用的几个表
        //1. 地图名 => 地图信息
        foreach (int id in Config.Keys)
        {
            var info = Config[id];
            // Locked maps stay out of every derived index but remain in config, so GetMap(int)
            // still finds them.
            if (info.mapGameLock)
            {
                continue;
            }
            
            // Add throws if two unlocked maps share a display name.
            dictMapName.Add(info.mapName, info);

            //没有路径且id <= 0的那些, 供游戏"推荐地图使用"
            if (string.IsNullOrEmpty(info.pathName) && info.mapId <= 0)
            {
                dicMapId[ MapLevel.RandomLevel ].Add(info);
            }
            
            if (!string.IsNullOrEmpty(info.pathName) && info.mapId > 0)
            {
                dicMapId[ MapLevel.AllLevel ].Add(info);

                //有真正信息的地图, 都是要在那个地图列表上显示出来的
                switch (info.mapLevel)
                {
                    //等级1的地图, 显示在第一个按钮里
                    case 1:
                        dicMapId[ MapLevel.PriLevel ].Add(info);
                        break;
                        
                        //等级2的地图, 显示在第二个按钮里
                    case 2:
                        dicMapId[ MapLevel.MiddleLevel ].Add(info);
                        break;
                        
                        //等级3的地图, 显示在第三个按钮里
                    case 3:
                        dicMapId[ MapLevel.HighLevel ].Add(info);
                        break;
                }
            }
        }

        // Sorting every bucket once here lets each reader rely on level, then star, then id order.
        dicMapId[MapLevel.RandomLevel].Sort(CompareMap);
        dicMapId[MapLevel.AllLevel].Sort(CompareMap);
        dicMapId[MapLevel.PriLevel].Sort(CompareMap);
        dicMapId[MapLevel.MiddleLevel].Sort(CompareMap);
        dicMapId[MapLevel.HighLevel].Sort(CompareMap);
    }

    /// <summary>
    /// 在dicMapId[AllLevel]中随机抽出count个地图id.
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public int[] GetRandomMapIds(int count)
    {
        List<MapInfo> allMapInfos = dicMapId[MapLevel.AllLevel];
        
        int[] mapIds = null;
        // When count is at least the number of maps, every id is returned in sorted order, so the
        // result can be shorter than count.
        if (allMapInfos.Count <= count)
        {
            mapIds = new int[allMapInfos.Count];
            for (int i = 0; i < allMapInfos.Count; i++)
            {
                mapIds[i] = allMapInfos[i].mapId;
            }
            return mapIds;
        }

        // Seeded with the current second, so calls within the same second pick the same window.
        // Next's upper bound is exclusive: with 10 maps and count 3, beginPos is 0 to 6.
        System.Random ran = new System.Random(System.DateTime.Now.Second); 		
		int beginPos = ran.Next(0, allMapInfos.Count - count);
        
        mapIds = new int[count];
        for (int i = 0; i < count; i++)
        {
            // The picked ids are consecutive entries of the sorted AllLevel list, not independent
            // draws.
            mapIds[i] = allMapInfos[ beginPos + i ].mapId; 
        }
        return mapIds;
    }

    /// <summary>
    /// Gets the map.
    /// 供界面显示地图信息使用
    /// </summary>
    /// <returns>The map.</returns>
    /// <param name="mapLevel">Map level.</param>
    /// <param name="includeMemShipMap"></param>
    public static List<MapInfo> GetMap(MapLevel mapLevel, bool includeMemShipMap = true)
    {
        // An unknown level logs an error and returns null rather than an empty list.
        if (!dicMapId.ContainsKey(mapLevel))
        {
            D.LogError("不存在 " + mapLevel);
            return null;
        }
        
        // A copy, so callers can change the result without altering the cached bucket.
        var result = new List<MapInfo>(dicMapId[mapLevel]);
        if (includeMemShipMap)
        {
            return result;
        }
        
        // Membership maps are dropped by matching mapId against the ids that GetAllMapOFF returns.
        var allMemShipMaps = MembershipCardData.Instance.GetAllMapOFF();
        var newList        = new List<MapInfo>();
        for (var i = 0 ; i < result.Count ; i++)
        {
            var info = result[i];
            if (allMemShipMaps.Contains(info.mapId))
            {
                continue;
            }
            newList.Add(info);
        }
        return newList;
    }

    /// <summary>
    /// 服务器数据处理需要使用地图信息时, 使用本函数
    /// </summary>
    public MapInfo GetMap(int mapId)
    {
        // Reads config directly, so locked and unbucketed maps are found too. An unknown id gives
        // null.
        if (!config.ContainsKey(mapId))
        {
            return null;
        }
        return config[mapId];
    }

    public MapInfo GetMap(string mapName)
    {
        // Only unlocked maps are indexed by name, so a locked map's name returns null.
        if (!dictMapName.ContainsKey(mapName))
        {
            return null;
        }
        return dictMapName[mapName];
    }

    /// <summary>
    /// 获取地图的默认bgm(随机读取一个)
    /// mapId: 地图
    /// </summary>
    /// <returns>地图的bgm.</returns>
    public string GetMapRandomBGM(int mapId)
    {
        // Returns an empty string when the map is unknown or has no BGM entries.
        if (!config.ContainsKey(mapId) || config[mapId].mapBGM == null || config[mapId].mapBGM.Count <= 0)
        {
            return string.Empty;
        }

        var list = config[mapId].mapBGM;
        // The integer Range excludes its maximum, so the index is already in range before the
        // modulo.
        var randomIndex = UnityEngine.Random.Range( 0, list.Count );
        return list[ randomIndex % list.Count ];
    }

    /// <summary>
    /// 获取所有地图信息.
    /// </summary>
    /// <returns></returns>
    public List<MapInfo> GetAllMapList()
    {
        // Returns the cached list itself, so a caller that edits it changes later GetMap and
        // GetRandomMapIds results.
        return dicMapId[MapLevel.AllLevel];
    }

    #region Changed

    public static bool CanPlayMap(int mapId)
    {
        var info = Instance.GetMap(mapId);
        if (info == null)
        {
            return false;
        }
        return CanPlayMap(info);
    }

    /// <summary>
    /// A membership map the player may use wins outright. Otherwise the map is playable if, for any
    /// passed license among D, C or B, the map's required level compares at or below it as an int.
    /// </summary>
    public static bool CanPlayMap( MapInfo info )
    {
        if (info == null)
        {
            return false;
        }
        
        //会员地图且可以玩会员地图时
        if (MembershipCardData.IsMemebershipMap(info) && MembershipCardData.CanPlayMembershipMap(info))
        {
            return true;
        }
        
        //按驾照等级判断
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseD() &&      //等级牌D
            (int) info.mapDriverLevel <= (int) DriverLevelType.D)
        {
            return true;
        }
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseC() &&      //等级牌C
            (int) info.mapDriverLevel <= (int) DriverLevelType.C)
        {
            return true;
        }
        return Singleton<CarRaceGlobal.GlobalData>.Instance.IsPassedLicenseB() &&   //等级牌B
            (int) info.mapDriverLevel <= (int) DriverLevelType.B;
    }

    /// <summary>
    /// 地图排序
    /// 按照mapLevel排序, 如果相同的话按照mapStar排序
    /// 如果还相同, 按照mapId
    /// </summary>
    public static int CompareMap(MapInfo lhs, MapInfo rhs)
    {
        // Subtraction gives the sign. Example: equal levels with stars 2 and 3 give -1, so lhs
        // sorts first.
        if (lhs.mapLevel == rhs.mapLevel)
        {
            if (lhs.mapStar == rhs.mapStar)
            {
                return lhs.mapId - rhs.mapId;
            }
            else
            {
                return lhs.mapStar - rhs.mapStar;
            }
        }
        else
        {
            return lhs.mapLevel - rhs.mapLevel;
        }
    }

    public static bool IsNewMap( MapInfo info )
    {
        // Only the value 1 marks a map as new.
        return info.ifnew == 1;
    }

    public static bool IsRecommendMap( MapInfo info )
    {
        // Each recommend entry is compared one above its value: an entry of 0 matches opened level
        // 1, and 2 matches level 3.
        return info.recommend.Any( t => ( int ) Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.OpenedDriverLevel == ( t + 1 ) );
    }

    #region menuMap

    /// <summary>
    /// True when any new map in the bucket has no PlayerPrefs key yet. SetNewMapPlay writes those
    /// keys, so this returns false afterwards.
    /// </summary>
    public static bool CheakNewMapPlay( MapLevel mapLevel )
    {
        List<MapInfo> map = dicMapId[ mapLevel ];
        foreach (var info in map)
        {
            if (MapConfig.IsNewMap(info))
            {
                // The key combines server name, player id, a tag and the map id, so each account
                // on each server keeps its own flags.
                string newPointKey = NetManager.GateWay.ServerName + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId + "MapNewPoint" + info.mapId;
                if (!PlayerPrefs.HasKey(newPointKey))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static void SetNewMapPlay( MapLevel mapLevel )
    {
        List<MapInfo> map = dicMapId[ mapLevel ];
        foreach (var info in map)
        {
            if (MapConfig.IsNewMap(info))
            {
                string newPointKey = NetManager.GateWay.ServerName + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId + "MapNewPoint" + info.mapId;
                if (!PlayerPrefs.HasKey(newPointKey))
                {
                    // Only the key's existence matters; the stored 0 is never read here.
                    PlayerPrefs.SetInt(newPointKey, 0);
                }
            }
        }
    }

    /// <summary>
    /// Uses the "MapNewPointAll" tag, so this all-maps flag is tracked apart from the per-level
    /// flags.
    /// </summary>
    public static bool CheakNewMapPlay()
    {
        List<MapInfo> list = dicMapId[ MapLevel.AllLevel ];
        foreach (MapInfo info in list)
        {
            if (MapConfig.IsNewMap(info))
            {
                string newPointKey = NetManager.GateWay.ServerName + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId + "MapNewPointAll" + info.mapId;
                if (!PlayerPrefs.HasKey(newPointKey))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static void SetNewMapPlay()
    {
        List<MapInfo> list = dicMapId[ MapLevel.AllLevel ];
        foreach (MapInfo info in list)
        {
            if (MapConfig.IsNewMap(info))
            {
                string newPointKey = NetManager.GateWay.ServerName + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId + "MapNewPointAll" + info.mapId;
                if (!PlayerPrefs.HasKey(newPointKey))
                {
                    PlayerPrefs.SetInt(newPointKey, 0);
                }
            }
        }
    }

    #endregion

    #endregion
}

/// <summary>
/// Rows bind by column name with map_id as the key. Fields without TableColumn, such as ifnew,
/// mapBGM and the best-time fields, are not filled by this binding.
/// </summary>
[TableFile( PK = "map_id" )]
public class MapInfo : DUniqueInfo
{
    [TableColumn( Name = "map_id" )]
    public int      mapId = 1;

    [TableColumn( Name = "map_path" )]
    public string   pathName;

    [TableColumn( Name = "map_name" )]
    public string   mapName;

    [TableColumn( Name = "map_level" )]
    public int      mapLevel;

    [TableColumn( Name = "map_star" )]
    public int      mapStar;

    [TableColumn( Name = "map_lap" )]
    public int      mapLap;

    [TableColumn( Name = "sicon" )]
    public string   mapIcon;

    [TableColumn( Name = "desc" )]
    public string   mapDescription;

    [TableColumn( Name = "lock" )]
    public bool     mapGameLock;

    [TableColumn( Name = "camera_far_clipping" )]
    public float    cameraFarClipping;

    /// <summary>
    /// Write-only hook: the "open" column text is parsed into mapDriverLevel, and Enum.Parse throws
    /// when the text names no DriverLevelType member.
    /// </summary>
    [TableColumn( Name = "open" )]
    private string _mapDriverLevel
    {
        set
        {
            mapDriverLevel = (DriverLevelType) Enum.Parse (typeof(DriverLevelType), value);
        }
    }

    public int ifnew;

    /// <summary>
    /// IsRecommendMap reads these values as zero-based driver levels.
    /// </summary>
    [TableColumn( Name = "recommend",Sp=";")]
    public int[]  recommend;

    public DriverLevelType mapDriverLevel;
	public bool			mapLevelLock;			//目前地图是否被锁上（对应的Driver等级）
    public bool         activate = true;

    public string bestPlayerName;
    public string bestTime;
    public int gameMode;
    public int bestTimeInt;
    public int bestPlayerId;
    public int itemIndex;//本地图在地图接口的第几个item

    public List<string> mapBGM;
}
