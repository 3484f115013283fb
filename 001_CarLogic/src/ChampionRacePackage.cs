/*
 * Holds the plain data shapes that race screens fill from server replies for championship, season,
 * relay, bounty and PK races. It also holds ChampionRaceSend, which turns each client request into
 * a NetPacket of named fields and passes it to NetManager.Instance.GSend with a pair of codes.
 * Requests of one race feature share the first code and differ in the second, so the code pair
 * decides which request the server sees. Relay requests read the player's guild from the global
 * data singleton at call time, except score submission, which takes the guild as an argument.
 * ChampionRaceMainTweenPos restarts a fixed set of position tweens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetModule;
using CarRaceGlobal;

/// <summary>
/// Every int field starts at -1, so -1 remains for any value never assigned, and the three lists
/// stay null until set.
/// </summary>
public class ShipRankInfoReceiveData
{
	public int raceMode = -1;
	public int mapId = -1;
	public int mapLap = -1;
	public int ranking = -1;
	public int score = -1;
	public int waitrewardsCount = -1;
	public List<int> itemIds;
	public List<int> amounts;
	public List<int> limits;
}

/// <summary>
/// 大赛履历数据
/// </summary>
public class RaceRecordInfo
{
	/// <summary>
	/// Ints start at -1 and hasGotReward starts true, so a record whose fields were never filled
	/// reads as already rewarded.
	/// </summary>
	public int RaceMode = -1;
	public int RewardId = -1;
	public int Score = -1;
	public string Date = string.Empty;//返回类型——string
	public int Rank = -1;
	public bool hasGotReward = true;
	public List<int> itemIds;
	public List<int> itemAmounts;
}

public class RobotVoReceiveData
{
	/// <summary>
	/// Ids start at -1 while Sex starts at 1; TheCarVo and Clothes stay null until assigned.
	/// </summary>
	public int PlayerId = -1;
	public int Sex = 1;
	public int RobotId = -1;
	public string PlayerName = string.Empty;
	public CarVO TheCarVo;
	public string[] Clothes;
}

public class RankRange
{
	public const int MaxRankRange = 9999999;                                 //最大值
	/// <summary>
	/// Both ends start at -1; MaxRankRange is a shared constant that instances do not change.
	/// </summary>
	public int StartPoint = -1;
	public int EndPoint = -1;
}
public class ChampionShipRewardData
{
	public RankRange Range;
	public int[] ItemIds;
    public int[] ItemAmounts;
    public int[] ItemLimits;
	public int RewardCounts = -1;
}


public class ChampionSeasonMainData
{
	public int rank;
	public int winCount;
	public string tips = string.Empty;
}

public class ChampionSeasonRewardItem
{
	public int qualifying;
	public int[] rewardIds; // rewardids

	public int[] counts;

	public int[] days;
}

public class ChampionSeasonRoomData
{
	public int roomId;
    public Int mapId = 0;
    public Int carId = 0;
	public RoomMember[] playerList;
}

public class ChampionSeasonRecordItem
{
	public int mapId; // mapId
	public int carId; // carId
	public int raceTime; // raceTime
	public int raceData;// 时间戳
	public int raceRank; // race_rank
	public int racePoint; // race_point
	public int wonCount; // race_winZone
}

public class ChampionSeasonRankData
{
	public int count;
	/// <summary>
	/// startIndex defaults to 1 rather than 0, and list is created empty so entries can be appended
	/// without a null check.
	/// </summary>
	public int startIndex = 1;
	public List<ChampionSeasonRankItem> list = new List<ChampionSeasonRankItem>();
	public int myRank;
	public int deltaRank;
	public int new_up; //是否是新上榜单

	public class ChampionSeasonRankItem
	{
		public int rankIndex;
		public int playerId;
		public int playerScore;
		public int playerRank; // rank_rank
		public int svipGrade; // rank_svip_rank
		public int svipLevel; // rank_svip_level
		public string playerName = string.Empty;
	}
}

// 接力赛全局数据
public static class ChampionRelayGlobalData
{
	/// <summary>
	/// Being static, one value is shared by every screen; it starts at -1 and
	/// ChampionRaceUtily.ChampionRelayRaceSubmitScore sends whatever it holds as the relay id, so
	/// it must be set before a score is submitted.
	/// </summary>
	public static int SelectRelayId = -1;
}

public class RelayItemReceiveData
{
	public int relayId = -1;                     //接力赛Id
	public string creatorName;                   //生成者名字
	public bool isJoined;                        //是否参与
	public int mapId = -1;                       //地图ID
	public int mapLap = -1;                      //接力赛圈数
	public int curLap = -1;                      //玩家已完成接力赛圈数
	public int remainSec = -1;                   //剩余时间
	public int rewardCount;
}

public class RelayListReceiveData
{
	public bool isCreate;
	public List<RelayItemReceiveData> list;
}

public class RelayRobotListReceiveData
{
	public int createrId = -1;
	public int result = -1;
}

public class RelayRankItem
{
	public int rank = -1;
	public int playerId = -1;
	public int svipGrade;
	public int svipLevel;
	public string playerName;
	public int score = -1;
}

// 地头王
public class BountyRaceReceiveData
{
	/// <summary>
	/// All fields start at -1, so -1 marks a value the reply never filled in.
	/// </summary>
	public int costDiamond = -1;
	public int costStamina = -1;
	public int carId = -1;
	public int raceTime = -1;
	public int maxRaceTime = -1;
	public int remainSec = -1;
	public int raceStautus = -1;
}

// 接力赛帮助
public class RelayHelpConfig
{
	/// <summary>
	/// The scalar limits start at -1 and the reward arrays stay null until assigned; the joiner
	/// arrays are jagged, so each inner array can have its own length.
	/// </summary>
	public int VIPLevel = -1;
    public int MaxCreateTimes = -1;
    public int NeedDiamond = -1;
    public int TotalLaps = -1;
    public int ExtraDiamond = -1;
    public int MaxPlayRace = -1;
    public int MaxRaceTime = -1;

	public int[] creator_rewards;                // 创造人奖励
	public int[] creator_rewardCounts;           // 创造人次数
	public int[][] joiner_rewards;               // 参与人奖励
	public int[][] joiner_rewardCounts;          // 参与人次数
}

//----------------------------------------------PK_RACE Begin
public class PKRACE_RspStatusVO
{
	public int is_open;
	public int[] createCounts;
	public int[] joinCounts;
}

public class PKRACE_RspCreateVO
{
	public int result;                 // 消息是否成功
	public int room_id;                // 房间id
	public int map_id;                 // 地图id
    public int total_laps;             // 圈数
}

public class PKRACE_RspRaceListVO
{
	public int result;                 // 消息是否成功
	public int[] room_ids;             // 房间id
	public int[] car_ids;              // 汽车id
	public int[] car_scores;           // 汽车分数
	public int[] costs;                // 参赛费用
	public int[] rewards;              // 奖励汽车
	public int[] look_costs;           // 查看费用
}

public class PKRACE_RspRaceRoomVO
{
	public int result;                 // 消息是否成功
	public int room_id;                // 房间id
	public string creater_name;        // 创建者名字
	public int create_record;          // 创建者成绩
	public int your_record;            // 你的成绩
	public int map_id;                 // 地图id
	public int cost;                   // 费用
}

public class PKRACE_RspPlayRaceVO
{
	public int result;                // 消息是否成功
	public int map_id;                 // 地图id
    public int total_laps;             // 圈数
	public int create_record;          // 创建者成绩
}

public class PKRACE_RspRaceCfgVO
{
	public int create_types;           // 创建类型
	public List<int> create_costs;     // 创建费用
	public List<int> create_rewards;   // 创建奖励
}

public class PKRACE_RspResetCountVO
{
	public int result;                // 消息是否成功
	public int req_type;              // 请求的类型
	public int count;                 // 已使用次数
}
//----------------------------------------------PK_RACE End

// 接力赛创建人次数
public class RANK_ResponseAllMessageVO
{
	public int[] relay_race_creates;  // 接力赛创建
	public int[] relay_race_joins;    // 接力赛参与
	public int rank_rank;             // 冠军赛RANK
	public int[] reward_races;        // 天梯挑战赛
    public int[] pk_race_creates;     // pk挑战赛创建
    public int[] pk_race_joins;       // pk挑战赛参与
    public int[] is_specials;         // 创造者的等级是否特殊
}

public class ChampionRaceMainTweenPos : MonoBehaviour
{
	/// <summary>
	/// Four slots exist by default; RePlay touches every element, so each slot must reference a
	/// tween or the loop throws on the empty one.
	/// </summary>
	public TweenPosition[] tweenPosArray = new TweenPosition[4];

	public void RePlay()
	{
		for (int i = 0; i < tweenPosArray.Length; i ++)
		{
			// Resetting first makes every tween start again from its beginning instead of resuming
			// from where it stopped.
			tweenPosArray[i].ResetToBeginning();
			tweenPosArray[i].Play(true);
		}
	}
}

// 给服务器端发送消息包
public static class ChampionRaceSend
{
	/// <summary>
	/// 请求冠军赛数据
	/// </summary>
	public static void RequestChampionGetRobotList()
	{
		// race_mode is fixed at 1 here, as in RequestRankInfo and RequestSubmitScore, while
		// RequestChampionRaceRecord lets the caller choose it.
		NetPacket info = new NetPacket();
		info.SetField("race_mode", 1);
		NetManager.Instance.GSend(info, 0x48, 0x23);
	}
	
    /// <summary>
    /// 履历查询
    /// </summary>
    public static void RequestChampionRaceRecord(int begin, int count,int race_mode)
    {
        // The caller's begin and count go out unchanged under the keys index and count, so paging
        // is decided entirely by the caller.
        NetPacket info = new NetPacket();
        info.SetField("index", begin);
        info.SetField("count", count);
        info.SetField("race_mode", race_mode);
        NetManager.Instance.GSend(info, 0x48, 0x1B);
    }
    /// <summary>
    /// 请求Rank
    /// </summary>
    public static void RequestRankInfo()
    {
        NetPacket info = new NetPacket();
        info.SetField("race_mode", 1);
        NetManager.Instance.GSend(info, 0x48, 0x17);
    }

    ///<summary>
    ///Submit
    ///</summary>
    public static void RequestSubmitScore(int score)
    {
        NetPacket info = new NetPacket();
        info.SetField("race_mode", 1);
        info.SetField("score", score);
        NetManager.Instance.GSend(info, 0x48, 0x15);
    }
 
    /// <summary>
    /// 比赛信息
    /// </summary>
	public static void RequestQueryRaceTicket()
	{
		// Requests that take no arguments still send an empty NetPacket; the code pair alone
		// identifies them.
		NetPacket info = new NetPacket();
		NetManager.Instance.GSend(info, 0x48, 0x25);
	}
 
    /// <summary>
    /// 开始比赛
    /// </summary>
    public static void RequestStartRace(int mapId)
    {
        NetPacket info = new NetPacket();
        info.SetField("map_id",mapId);
        NetManager.Instance.GSend(info, 0x48, 0x20);
    }
 
    /// <summary>
    /// 领取奖励
    /// </summary>
    public static void RequestRewardsInfo(int rewardId)
    {
        NetPacket info = new NetPacket();
        // The caller's rewardId goes out under the key rewardsId, which differs from the
        // parameter's spelling.
        info.SetField("rewardsId", rewardId);
        NetManager.Instance.GSend(info, 0x48, 0x19);
    }

    public static void RequestRankRewardsList()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x48, 0x27);
    }

	/// <summary>
	/// 请求获取创建者和参与者次数
	/// </summary>
	public static void SendRANK_RequestAllMessage()
	{
		NetPacket info = new NetPacket();
		NetManager.Instance.GSend(info, 0x48, 0x3D);
	}
    //============================================新赛季（天梯赛）===========================================//
    /// <summary>
    /// 请求赛季主界面信息
    /// </summary>
    public static void RequestSeasonMainInfo()
    {
        // The season requests below all use 0x46 as their first code, which separates them from
        // the 0x48 championship requests above.
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x46, 0x9);
    }
    /// <summary>
    /// 请求匹配赛季赛
    /// </summary>
    public static void RequestSeasonMatch()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x46, 0x1);
    }
    /// <summary>
    /// 请求取消匹配赛季赛
    /// </summary>
    public static void RequestCancelSeasonMatch()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x46, 0x3);
    }
    /// <summary>
    /// 履历查询(天梯赛)
    /// </summary>
    /// <param name="begin">开始位置</param>
    /// <param name="count">个数</param>
    public static void RequestSeasonRecord(int begin, int count)
    {
        // The season record query pages the same way as RequestChampionRaceRecord but sends no
        // race_mode.
        NetPacket info = new NetPacket();
        info.SetField("index", begin);
        info.SetField("count", count);
        NetManager.Instance.GSend(info, 0x46, 0x7);
    }
    /// <summary>
    /// 请求Rank(天梯赛)
    /// </summary>
    public static void RequestSeasonRank(int begin, int count)
    {
        NetPacket info = new NetPacket();
        // Unlike the record queries, the starting position goes out under start_rank, not index.
        info.SetField("start_rank", begin);
        info.SetField("count", count);
        NetManager.Instance.GSend(info, 0x46, 0x5);
    }
    /// <summary>
    /// 请求锁定竞赛
    /// </summary>
    public static void RequestSeasonLock()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x46, 0xB);
    }
    /// <summary>
    /// 刷新赛车
    /// </summary>
    public static void RequestSeasonRefresh()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x46, 0xD);
    }
    /// <summary>
    /// 领取排行榜奖励
    /// </summary>
    public static void RequestSeasonReward()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x46, 0xF);
    }
    /// <summary>
    /// 领取任务奖励
    /// </summary>
    public static void RequestSeasonTaskReward()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x46, 0x15);
    }
    /// <summary>
    /// 赛季显示赛季排名
    /// </summary>
    public static void RequestShowLastSeasonRank()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x46, 0x13);
    }

	//==================================接力赛================================================//
	/// <summary>
	/// 生成接力赛房间
	/// </summary>
	public static void RequestCreateRelayRace()
	{
		NetPacket info = new NetPacket();
		// GuildID is read from the global player info each time the packet is built, so the value
		// current at call time is sent.
		info.SetField("guildId", Singleton<GlobalData>.Instance.PlayerInfo.GuildID);
		NetManager.Instance.GSend(info, 0x4A, 0x1);
	}

	/// <summary>
	/// 查看接力赛房间列表
	/// </summary>
	public static void RequestRelayRaceList()
	{
		NetPacket info = new NetPacket();
		info.SetField("guildId", Singleton<GlobalData>.Instance.PlayerInfo.GuildID);
		NetManager.Instance.GSend(info, 0x4A, 0x3);
	}

	/// <summary>
    /// 参加接力赛
	/// </summary>
    /// <param name="createrId">创建者id</param>
    public static void RequestJoinRelayRace(int createrId)
    {
        NetPacket info = new NetPacket();
        // The same creater_id key also carries relayId in RequestRelayRaceSubmitScore and
        // RequestRelayRankList.
        info.SetField("creater_id", createrId);
		info.SetField("guildId", Singleton<GlobalData>.Instance.PlayerInfo.GuildID);
        NetManager.Instance.GSend(info, 0x4A, 0x5);
    }

    /// <summary>
    /// 提交房间分数
    /// </summary>
    public static void RequestRelayRaceSubmitScore(int relayId, int guildId, int score)
    {
        // Unlike the other relay requests, the guild comes from the guildId argument instead of
        // PlayerInfo.GuildID; ChampionRaceUtily passes MathData.relayGuildId here.
        NetPacket info = new NetPacket();
        info.SetField("creater_id", relayId);
        info.SetField("score", score);
		info.SetField("guildId", guildId);
        NetManager.Instance.GSend(info, 0x4A, 0x7);
    }

    /// <summary>
    /// 请求房间排行榜
    /// </summary>
    public static void RequestRelayRankList(int relayId)
    {
        NetPacket info = new NetPacket();
        info.SetField("creater_id", relayId);
        NetManager.Instance.GSend(info, 0x4A, 0x9);
    }

    /// <summary>
    /// 请求接力赛帮助配置
    /// </summary>
    public static void RequestRelayHelpConfig()
    {
        NetPacket info = new NetPacket();
        NetManager.Instance.GSend(info, 0x4A, 0xB);
    }

	/// <summary>
	/// 地头王报名
	/// </summary>
	public static void RequestJoinBountyRace(int raceMode)
	{
		NetPacket info = new NetPacket();
		// raceMode is sent as given, while the bounty query below sends no fields at all.
		info.SetField("race_mode", raceMode);
		NetManager.Instance.GSend(info, 0x4C, 0x1);
	}

	/// <summary>
	/// 地头王查询
	/// </summary>
	public static void RequestBountyRaceInfo()
	{
		NetPacket info = new NetPacket();
		NetManager.Instance.GSend(info, 0x4C, 0x3);
	}
}
