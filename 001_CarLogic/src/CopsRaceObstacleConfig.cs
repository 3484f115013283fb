using System.Collections.Generic;
using CarLogic;
using UnityEngine;

/// <summary>
/// Kinds of rows in the cops race task table.
/// </summary>
public enum CopsRaceCommonTask
{
	Mission = 1,
	WantedLevel = 2,
	ExpUpEvent = 3,
}

/// <summary>
/// Cops race messages the race server sends beside the common ones.
/// </summary>
public enum CopsRaceOtherSubtype : byte
{
	GAME_RESULT = (byte)RaceProtocolExt.ROOM_POLICE_RESULT_S,
}

/// <summary>
/// One obstacle or cop skill: the damage it does, the seconds between two hits, its cooldown
/// and its notice.
/// </summary>
[TableFile]
public class CopsRaceObstacleConfigInfo : DBaseInfo
{
	public RaceItemId itemId;
	public float hurt;
	public float space;
	public float skillCD;
	public float skillAddCD;
	public string notice;
}

/// <summary>
/// The obstacles and cop skills of the cops race.
/// </summary>
public static class CopsRaceObstacleConfig
{
	static Dictionary<RaceItemId, CopsRaceObstacleConfigInfo> _infos = new Dictionary<RaceItemId, CopsRaceObstacleConfigInfo>();
	static Dictionary<RaceItemId, float> _lastHit = new Dictionary<RaceItemId, float>();

	public static void Init()
	{
		_infos.Clear();
		_lastHit.Clear();
		foreach (var info in TableReader.GetInfos<CopsRaceObstacleConfigInfo>())
			_infos[info.itemId] = info;
	}

	static CopsRaceObstacleConfigInfo get(RaceItemId id)
	{
		CopsRaceObstacleConfigInfo info;
		_infos.TryGetValue(id, out info);
		return info;
	}

	/// <summary>
	/// Whether the item may hit now: its space (seconds) since its last hit has passed. A hit
	/// that may happen is counted.
	/// </summary>
	public static bool CheckSpaceById(RaceItemId id)
	{
		var info = get(id);
		float last;
		if (info != null && _lastHit.TryGetValue(id, out last) && Time.time - last < info.space)
			return false;
		_lastHit[id] = Time.time;
		return true;
	}

	public static float GetHurtById(RaceItemId id)
	{
		var info = get(id);
		return info == null ? 0 : info.hurt;
	}

	public static float GetSkillCD(RaceItemId id)
	{
		var info = get(id);
		return info == null ? 0 : info.skillCD;
	}

	public static float GetSkillAddCD(RaceItemId id)
	{
		var info = get(id);
		return info == null ? 0 : info.skillAddCD;
	}

	public static string GetSkillNotice(RaceItemId id)
	{
		var info = get(id);
		return info == null ? string.Empty : info.notice;
	}
}

/// <summary>
/// A warning text of the cops race.
/// </summary>
[TableFile]
public class CopsRaceWarningTipInfo : DBaseInfo
{
	public int textId;
	public string text;
}

/// <summary>
/// A taunt against another racer, by own rank: whom (their rank), what, and the seconds
/// until the next one.
/// </summary>
[TableFile]
public class CopsRaceAgainstTipInfo : DBaseInfo
{
	public int SelfRank;
	public int OtherPlayerRank;
	public string Notice;
	public float NextTime;
}

/// <summary>
/// The warning and taunt tips of the cops race.
/// </summary>
public static class CopsRaceTipConfig
{
	static Dictionary<int, string> _warnings = new Dictionary<int, string>();
	static List<CopsRaceAgainstTipInfo> _against = new List<CopsRaceAgainstTipInfo>();

	public static void InitWarningTips()
	{
		_warnings.Clear();
		foreach (var info in TableReader.GetInfos<CopsRaceWarningTipInfo>())
			_warnings[info.textId] = info.text;
	}

	public static void InitAgainstTips()
	{
		_against = new List<CopsRaceAgainstTipInfo>(TableReader.GetInfos<CopsRaceAgainstTipInfo>());
	}

	public static string GetWarningTipText(int textId)
	{
		string text;
		return _warnings.TryGetValue(textId, out text) ? text : string.Empty;
	}

	/// <summary>
	/// One of the taunts for the own rank (1 first), picked at random.
	/// </summary>
	public static CopsRaceAgainstTipInfo GetAgainstTipInfo(int selfRank)
	{
		var list = _against.FindAll(a => a.SelfRank == selfRank);
		return list.Count == 0 ? null : list[Random.Range(0, list.Count)];
	}
}
