/*
 * Builds and sends rank-related network requests as static methods, each filling a NetPacket with
 * named fields and handing it to NetManager. Methods that call Instance.GSend attach no reply
 * handler, so their results arrive through code outside this class. Methods that call
 * GateWay.Request pass a handler that reads the reply packet. Several handlers write into shared
 * singleton state (GlobalData's MapRankData and RaceScoreData) before invoking the caller's
 * callback, so callers should read that state inside or after the callback.
 * Rank_Action.onShadowActiveOk is the one event raised from here.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using UnityEngine;

public class RankSend
{
	/// <summary>
	/// Requests one page of a ranking: startIndex and reqLen are sent as start_rank and count. The
	/// reply is not handled here.
	/// </summary>
	public static void RequestRankListByType(int _type, int startIndex, int reqLen)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("rank_type", _type);
		netPacket.SetField("start_rank", startIndex);
		netPacket.SetField("count", reqLen);
		NetManager.Instance.GSend(netPacket, 72, 1);
	}

	/// <summary>
	/// Sends only rank_type, without start_rank or count, under the same protocol pair as the paged
	/// overload.
	/// </summary>
	public static void RequestRankListByType(int _type, bool _asc = false)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("rank_type", _type);
		NetManager.Instance.GSend(netPacket, 72, 1);
	}

	public static void RequestRankRaceMap(int _raceMode)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("race_mode", _raceMode);
		NetManager.Instance.GSend(netPacket, 72, 29);
	}

	public static void RequestRankChallenge(int _raceMode, int _mapId)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("race_mode", _raceMode);
		netPacket.SetField("map_id", _mapId);
		NetManager.Instance.GSend(netPacket, 72, 51);
	}

	/// <summary>
	/// Downloads a shadow for a given rank type, role and map. The caller's callback runs only on
	/// success.
	/// </summary>
	public static void RequestDownloadShadow(int rankType, int roleId, int mapId, Action callback)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("type", rankType);
		netPacket.SetField("roleid", roleId);
		netPacket.SetField("mapid", mapId);
		NetManager.GateWay.Request(netPacket, 30, 3, 4, delegate(NetPacket pak)
		{
			// Reply code 0 runs callback, so callback must be non-null. Codes 1 and 2 each show a
			// two-second toast. Any other code does nothing, and the handler still returns true.
			switch (pak.GetField<int>("rtCode"))
			{
			case 0:
				callback.Invoke();
				break;
			case 1:
				Toast.MakeText("金币不足", 2f, ToastMark.correct);
				break;
			case 2:
				Toast.MakeText("资源不存在", 2f, ToastMark.correct);
				break;
			}
			return true;
		});
	}

	public static void RequestRankChallengeResult(int _mapId, int _score)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("map_id", _mapId);
		netPacket.SetField("score", _score);
		NetManager.Instance.GSend(netPacket, 72, 53);
	}

	public static void RequestTopOnePlayerList(int zbzb, int cgdt)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("ZBZB", zbzb);
		netPacket.SetField("CGDT", cgdt);
		NetManager.Instance.GSend(netPacket, 72, 41);
	}

	/// <summary>
	/// Carries the same fields as the paged RequestRankListByType but goes out on sub-protocol 43
	/// instead of 1.
	/// </summary>
	public static void RequestRankWeekListByPage(int _type, int startIndex, int reqLen)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("rank_type", _type);
		netPacket.SetField("start_rank", startIndex);
		netPacket.SetField("count", reqLen);
		NetManager.Instance.GSend(netPacket, 72, 43);
	}

	/// <summary>
	/// Uses the same sub-protocol 43 as the paged form, but sends only rank_type.
	/// </summary>
	public static void RequestRankWeekList(int _type)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("rank_type", _type);
		NetManager.Instance.GSend(netPacket, 72, 43);
	}

	public static void RequestMapRankAwardInfo()
	{
		NetPacket netPacket = new NetPacket();
		NetManager.Instance.GSend(netPacket, 72, 83);
	}

	public static void RequestRankAwardInfoOk(int _type)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("rank_type", _type);
		NetManager.Instance.GSend(netPacket, 72, 45);
	}

	/// <summary>
	/// Fetches the player's best map score and stores it in MapRankData.
	/// </summary>
	public static void RequestBestMapScore(GameObject obj, Action callback)
	{
		NetPacket netPacket = new NetPacket();
		NetManager.GateWay.Request(netPacket, 72, 55, 56, delegate(NetPacket rec)
		{
			// Unity's == treats a destroyed GameObject as null. If obj is gone, the handler
			// returns false without touching MapRankData or calling callback.
			if (obj == null)
			{
				return false;
			}
			MapRankData mapRankData = Singleton<GlobalData>.Instance.MapRankData;
			mapRankData.RankMapId = rec.GetField<int>("map_id");
			mapRankData.RankMapScore = rec.GetField<int>("score");
			mapRankData.RankMapRank = rec.GetField<int>("ranking");
			if (callback != null)
			{
				callback();
			}
			return true;
		});
	}

	/// <summary>
	/// Asks for an upload id for a shadow of the given type and map. On a reply, or on request
	/// failure, callback receives a code and an id string.
	/// </summary>
	public static void RequestUploadId(ShadowRankingType type, int mapId, Action<int, string> callback)
	{
		D.LogError("mainProtocol: " + 30 + "  subProtocol: " + 1 + "    mapid: " + mapId);
		NetPacket netPacket = new NetPacket();
		netPacket["type"] = (int)type;
		netPacket["mapid"] = mapId;
		NetManager.GateWay.Request(netPacket, 30, 1, 2, delegate(NetPacket data)
		{
			int rtCode = data.GetField<int>("rtCode");
			string upId = data.GetField<string>("upid");
			// Codes 1 and 2 are only logged. The callback still runs with whatever upid the reply
			// carried.
			if (rtCode == 1)
			{
				D.LogError("未达上传条件");
			}
			if (rtCode == 2)
			{
				D.LogError("未知错误");
			}
			callback(rtCode, upId);
			return true;
		}, delegate
		{
			callback(2, string.Empty);
		});
	}

	public static void RequestShadowActive(int mapId, bool active, Action callback = null)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("mapId", mapId);
		// The bool is sent as 1 or 0 because the field carries an int.
		netPacket.SetField("active", active ? 1 : 0);
		NetManager.GateWay.Request(netPacket, 30, 15, 16, delegate(NetPacket pkg)
		{
			int rtCode = pkg.GetField<int>("rtCode");
			// Both hooks fire: the global event gets the reply code, and the per-call callback
			// gets nothing.
			if (Rank_Action.Instance.onShadowActiveOk != null)
			{
				Rank_Action.Instance.onShadowActiveOk(rtCode);
			}
			if (callback != null)
			{
				callback();
			}
			return true;
		});
	}

	/// <summary>
	/// Reports a finished race score and copies the server's before-and-after ranking figures into
	/// RaceScoreData.
	/// </summary>
	public static void RequestCheckRankChange(int mapId, int score, Action callback = null)
	{
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("map_id", mapId);
		netPacket.SetField("score", score);
		NetManager.GateWay.Request(netPacket, 72, 57, 58, delegate(NetPacket pgk)
		{
			int raceMode = pgk.GetField<int>("race_mode");
			int oldRanking = pgk.GetField<int>("old_ranking");
			int newRanking = pgk.GetField<int>("new_ranking");
			int oldMapId = pgk.GetField<int>("old_map_id");
			int newMapId = pgk.GetField<int>("new_map_id");
			int oldScore = pgk.GetField<int>("old_score");
			int newScore = pgk.GetField<int>("new_score");
			int isEnd = pgk.GetField<int>("is_end");
			int bestScore = pgk.GetField<int>("best_score");
			int myBestScore = pgk.GetField<int>("my_best_score");
			string beatName = string.Empty;
			// beat_name and beat_score may be absent from the reply. They then default to an empty
			// string and 0, so values left from an earlier race are overwritten.
			if (pgk.HasField("beat_name"))
			{
				beatName = pgk.GetField<string>("beat_name");
			}
			int beatScore = 0;
			if (pgk.HasField("beat_score"))
			{
				beatScore = pgk.GetField<int>("beat_score");
			}
			// Every field is written before callback runs, so the callback sees only this reply's
			// values.
			RaceScoreData raceScoreData = Singleton<GlobalData>.Instance.RaceScoreData;
			raceScoreData.RaceMode = raceMode;
			raceScoreData.new_ranking = newRanking;
			raceScoreData.old_ranking = oldRanking;
			raceScoreData.old_map_id = oldMapId;
			raceScoreData.new_map_id = newMapId;
			raceScoreData.old_score = oldScore;
			raceScoreData.new_score = newScore;
			raceScoreData.server_best_Score = bestScore;
			raceScoreData.my_best_score = myBestScore;
			raceScoreData.is_end = isEnd;
			raceScoreData.BeatPlayer = beatName;
			raceScoreData.BeatScore = beatScore;
			if (callback != null)
			{
				callback();
			}
			return true;
		});
	}

	public static void RequestChallengeInfo(Action callback)
	{
		NetPacket netPacket = new NetPacket();
		NetManager.GateWay.Request(netPacket, 72, 59, 60, delegate(NetPacket pkg)
		{
			MapRankData mapRankData = Singleton<GlobalData>.Instance.MapRankData;
			mapRankData.begin_time = pkg.GetField<int>("begin_time");
			mapRankData.end_time = pkg.GetField<int>("end_time");
			mapRankData.left_count = pkg.GetField<int>("left_count");
			// The reply's total_count is stored as max_count.
			mapRankData.max_count = pkg.GetField<int>("total_count");
			if (callback != null)
			{
				callback();
			}
			return true;
		});
	}

	/// <summary>
	/// Fetches one page of a map's ranking and appends it as RankItemVo rows to the shared
	/// MapRankData.
	/// </summary>
	public static void RequestMapRankList(int map_Id, int startIndex, int count, Action<int, int, int> callback)
	{
		// mapData is fetched once before sending, and the handler writes into that same object.
		MapRankData mapData = Singleton<GlobalData>.Instance.MapRankData;
		NetPacket netPacket = new NetPacket();
		netPacket.SetField("map_id", map_Id);
		netPacket.SetField("start_rank", startIndex);
		netPacket.SetField("count", count);
		NetManager.GateWay.Request(netPacket, 72, 81, 82, delegate(NetPacket receive)
		{
			int start_Rank = (int)receive.GetField("start_rank");
			int reqCount = (int)receive.GetField("count");
			mapData.mapId = receive.GetField<int>("map_id");
			mapData.playerBestScore = receive.GetField<int>("best");
			mapData.playerRank = receive.GetField<int>("role_rank");
			mapData.playerRankScore = receive.GetField<int>("role_score");
			mapData.playerRankChange = receive.GetField<int>("rank_up");
			var ids = (List<int>)receive.GetField("ids");
			var names = (List<string>)receive.GetField("names");
			var scores = (List<int>)receive.GetField("scores");
			var sexs = receive.GetField<List<int>>("sexs");
			var avatars = receive.GetField<List<string>>("avatars");
			List<int> nobleGrades = null;
			List<int> nobleLevels = null;
			// nobleGrades, nobleLevels and qualifyRanks are optional lists. When one is absent,
			// the matching RankItemVo field keeps its default.
			if (receive.HasField("nobleGrades", "DEFAULT"))
			{
				nobleGrades = receive.GetField<List<int>>("nobleGrades");
			}
			if (receive.HasField("nobleLevels", "DEFAULT"))
			{
				nobleLevels = receive.GetField<List<int>>("nobleLevels");
			}
			List<int> qualifyRanks = null;
			if (receive.HasField("qualifyRanks", "DEFAULT"))
			{
				qualifyRanks = receive.GetField<List<int>>("qualifyRanks");
			}
			// The loop length is the reply's count, and every list is indexed in parallel. Each
			// required list must therefore hold at least that many entries.
			for (int i = 0; i < reqCount; i++)
			{
				RankItemVo rankItemVo = new RankItemVo();
				rankItemVo.rankPlayerId = ids[i];
				rankItemVo.rankScore = scores[i];
				rankItemVo.rankPlayerName = names[i];
				rankItemVo.avatar = avatars[i];
				if (nobleGrades != null)
				{
					rankItemVo.svipGrade = nobleGrades[i];
				}
				if (nobleLevels != null)
				{
					rankItemVo.svipLevel = nobleLevels[i];
				}
				// Rank index comes from the request's startIndex, not the reply's start_rank. For
				// example, startIndex 10 with three rows gives 10, 11 and 12.
				rankItemVo.rankIndex = startIndex + i;
				rankItemVo.sex = (SexType)sexs[i];
				if (qualifyRanks != null)
				{
					rankItemVo.qualifyRank = qualifyRanks[i];
				}
				// Rows are appended to the existing mapRankList, so pages accumulate.
				// RemoveDuplicate then runs over the whole list.
				mapData.mapRankList.Add(rankItemVo);
			}
			mapData.RemoveDuplicate();
			if (callback != null)
			{
				// The callback receives the reply's map id, start_rank and count, not the values
				// that were requested.
				callback(mapData.mapId, start_Rank, reqCount);
			}
			return true;
		});
	}
}
