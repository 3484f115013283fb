/*
 * Keeps rank screen state in static fields shared by all callers: the player's own rank figures,
 * lists of rank rows, display labels, button states and numeric codes. The map data lives in six
 * parallel lists, a working set and a copy. ClearListsAboutMap empties them and AddDatasAboutMap
 * refills them one entry at a time, so index i matches across all six. ReqRank sends a paged rank
 * request on any protocol triple, writes the player's figures from the reply into the static
 * fields, and turns the row lists into RankItemVo objects for the caller.
 */
using System;
using System.Collections.Generic;
using NetModule;

public class Rank_Data
{
	//昨日地图id
	public static int yesterdayMapId;
	//今日地图id
	public static int todayMapId;
	//地图id  冠军赛id
	public static int mapId = 0;
	//角色上升排名
	public static int playerRankChange = 0;
	//角色排名
	public static int playerRank = -1;
	//角色赛道最佳排名
	public static int playerBestScore = -1;
	//上升排名
	public static int new_up = 0;
	//角色排名分数
	public static int playerRankScore = -1;
	//排行榜列表
	public static List<RankItemVo> RankItemList = new List<RankItemVo>();
	//赛道排行榜-冠军赛道排行榜
    public static List<RankItemVo> RankRaceItemList = new List<RankItemVo>();
	//排行榜请求状态列表
	public static List<bool> RankItemStateList = new List<bool>();
	//排行榜奖励信息列表
	public static List<RankAwardInfoVo> RankAwardInfoList = new List<RankAwardInfoVo>();
	//排行榜类型
	public static List<int> RankTypes = new List<int>();
	//排行榜玩家Id
	public static List<int> RankRoleIds = new List<int>();
	//排行榜玩家名
	public static List<string> RankRoleNames = new List<string>();
	//排行榜赛车Id
	public static List<int> RankCarIds = new List<int>();
	//排行榜外形
	public static List<string[]> RankAppears = new List<string[]>();
	//排行总榜列表
	public static List<string> RankAllTypes = new List<string> { 
        "总经验值", "车辆", "魅力", "冠军次数", "成就星星数", 
        "改装", "喊话", "赛事", "消耗钻石", "赛车评分", "荣誉"
    };
	//赛道名字表
	public static List<string> MapList = new List<string>() {
        "赛车场", "闪金海岸", "阳光小镇", "金字塔", "霓虹都市",
        "冰河世纪", "太空城", "晴风森林 ", "黄泉幽境", "梦幻城堡", "HU赛车场",
        "滑雪场"
    };
	/// <summary>
	/// Mirrors MapList through AddDatasAboutMap, but starts empty while MapList starts with default
	/// names.
	/// </summary>
	public static List<string> MapListCopy = new List<string>();
	//常规排行榜列表
	public static List<string> RegularList = new List<string>() { "等级", "冠军", "成就", "赛事" };
	//通用周排行榜列表
	public static List<string> NormalWeekList = new List<string>() { "富豪榜", "赛车评分榜", "荣誉榜" };
	//通用总排行榜列表
	public static List<string> NormalTotalList = new List<string>() { "等级榜", "成就榜", "富豪榜", "赛车评分榜", "荣誉榜", "等级榜" };
	public static List<string> ButtonList = new List<string>();
	//赛道排行榜按钮状态
	public static List<bool> MapBtnState = new List<bool> {
		true  ,  false , false , false, false,
		false , false  , false , false, false,
		false , false
	};
	/// <summary>
	/// Mirrors MapBtnState through AddDatasAboutMap and starts empty.
	/// </summary>
	public static List<bool> MapBtnStateCopy = new List<bool>();
	//通用周排行榜按钮状态
	public static List<bool> NormalWeekBtnState = new List<bool>() { false, false, false, false };
	//通用总排行榜按钮状态
	public static List<bool> NormalTotalBtnState = new List<bool>() { false, false, false, false, false, false };
	//通用周排行榜code
	public static List<int> NormalWeekCode = new List<int> { 9, 10, 11 };
	//通用总排行榜code
	public static List<int> NormalTotalCode = new List<int> { 1, 5, 9, 10, 11, 1 };
	//赛道排行榜code
	public static List<int> MapCode = new List<int> 
	{ 
		101,102,103,104,105,106,107,108,109,110,111,112
	};
	//备份
	public static List<int> MapCodeCopy = new List<int>();

	/// <summary>
	/// Crown and cup name strings kept as shared statics. Because they are not readonly, any caller
	/// can reassign them.
	/// </summary>
	public static string NameGoldCrown = "new-gold-crown";
	public static string NameSilverCrown = "new-silver-crown";
	public static string NameBronzeCrown = "new-bronze-crown";
	public static string NameGreyCrown = "new-jade-crown";
	public static string NameGoldCup = "new-gold-cup";
	public static string NameSilverCup = "new-silver-cup";
	public static string NameBronzeCup = "new-bronze-cup";
	public static string NameGreyCup = "new-jade-cup";

    /// <summary>
    /// Sets every entry to false while keeping the list's length unchanged.
    /// </summary>
    public static void ResetNormalWeekBtnState()
    {
        for (int i = 0, len = NormalWeekBtnState.Count; i < len; i++)
        {
            NormalWeekBtnState[i] = false;
        }
    }

    public static void ResetNormalTotalBtnState()
    {
        for (int i = 0, len = NormalTotalBtnState.Count; i < len; i++)
        {
            NormalTotalBtnState[i] = false;
        }
    }


    /// <summary>
    /// Empties every map list, including the defaults filled at startup, so AddDatasAboutMap
    /// rebuilds them from zero.
    /// </summary>
    public static void ClearListsAboutMap()
    {
        MapList.Clear();
        MapCode.Clear();
        MapBtnState.Clear();
        MapListCopy.Clear();
        MapCodeCopy.Clear();
        MapBtnStateCopy.Clear();
    }

    public static void AddDatasAboutMap(string mapName, int mapId, bool mapState = false)
    {
        MapList.Add(mapName);
        MapListCopy.Add(mapName);

        // The code is the map id offset by 100; for example, map id 3 gives 103, matching the
        // pattern of the default MapCode entries.
        int mapcode = 100 + mapId;

        MapCode.Add(mapcode);
        MapCodeCopy.Add(mapcode);

        MapBtnState.Add(mapState);
        MapBtnStateCopy.Add(mapState);
    }
    /// <summary>
    /// 排行榜请求方法
    /// </summary>
    public static void ReqRank(int mainProtocl, int sendProtocl, int recProtocl, int begin, int count, Action<NetPacket> reqCb, Action<List<RankItemVo>, int> cb)
    {
        // Sends a paged rank request on the given protocols and hands the parsed rows and the
        // reply's start rank to cb.
        NetPacket sendPkg = new NetPacket();

        sendPkg.SetField("start_rank", begin);
        sendPkg.SetField("count", count);

        // reqCb runs before the send, so the caller can add fields such as a rank type to the
        // packet.
        if (null != reqCb) reqCb(sendPkg);
        NetManager.GateWay.Request(sendPkg, mainProtocl, sendProtocl, recProtocl, delegate(NetPacket recPkg)
        {
            List<RankItemVo> list = new List<RankItemVo>();
            int recBegin = recPkg.GetField<int>("start_rank");
            int recCount = recPkg.GetField<int>("count");
            // The player's own figures are overwritten on every reply, even one that carries no
            // rows.
            playerBestScore = recPkg.GetField<int>("best");
            playerRank = recPkg.GetField<int>("role_rank");
            playerRankChange = recPkg.GetField<int>("rank_up");
            new_up = recPkg.GetField<int>("new_up");
            // A count of zero or less returns an empty list right away, without reading the row
            // fields.
            if (recCount <= 0)
            {
                if (null != cb) cb(list, recBegin);
                return true;
            }
            List<int> recRoleIds = recPkg.GetField<List<int>>("ids");
            List<string> recRoleNames = recPkg.GetField<List<string>>("names");
            List<int> recRoleScores = recPkg.GetField<List<int>>("scores");
            List<int> recSexTypes = recPkg.GetField<List<int>>("sexs");
			List<string> recAvatars = recPkg.GetField<List<string>>("avatars");
            List<int> recNobleGrades = null;
            List<int> recNobleLevels = null;
            List<NetPacket> recQqVipSummery = null;
            if (recPkg.HasField("nobleGrades")) recNobleGrades = recPkg.GetField<List<int>>("nobleGrades");
            if (recPkg.HasField("nobleLevels")) recNobleLevels = recPkg.GetField<List<int>>("nobleLevels");
            if (recPkg.HasField("qqVipInfos")) recQqVipSummery = recPkg.GetField<List<NetPacket>>("qqVipInfos");

			// The loop follows the length of ids, not count. names, scores, sexs and avatars are
			// indexed in parallel and must be at least as long.
			for (int i = 0, len = recRoleIds.Count; i < len; i++)
            {
                RankItemVo data = new RankItemVo();
                // Row ranks come from the reply's start_rank; a start of 20 gives 20, 21, 22 and
                // so on.
                data.rankIndex = recBegin + i;
                data.rankPlayerId = recRoleIds[i];
				data.rankPlayerName = recRoleNames[i];
                data.rankScore = recRoleScores[i];
                data.sex = (SexType)recSexTypes[i];
				data.avatar = recAvatars[i];

                if (null != recNobleGrades) data.svipGrade = recNobleGrades[i];
                if (null != recNobleLevels) data.svipLevel = recNobleLevels[i];
                // Each optional list is applied only when the reply contains it; otherwise the row
                // keeps its default.
                if (null != recQqVipSummery) data.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(recQqVipSummery[i]);
                list.Add(data);
            }
            if (null != cb) cb(list, recBegin);
            return true;
        });
    }
}
