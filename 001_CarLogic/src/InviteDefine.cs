/*
 * Integer codes for online state and invite results, plus a per-player invite cooldown keyed by
 * player id and measured with Unity's Time.time.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class InviteDefine
{
	public static readonly int STATUS_OFF_LINE = 0;

	public static readonly int STATUS_ON_LINE = 1;

	public static readonly int STATUS_ON_GAME = 2;

	public static readonly int STATUS_SUCCESS_INVITION = 1;

	public static readonly int STATUS_OFF_LINE_INVITION = -1;

	public static readonly int STATUS_ON_GAME_INVITION = -2;

	private static Dictionary<int, float> lastIviteTime = new Dictionary<int, float>();

	/// <summary>
	/// Returns -1 on a player's first call; otherwise returns the remaining seconds, truncated
	/// toward zero.
	/// </summary>
	public static int GetTimeDelay(int playerId, float timeDelay)
	{
		if (!lastIviteTime.ContainsKey(playerId))
		{
			lastIviteTime.Add(playerId, Time.time);
			return -1;
		}
		float lastTime = lastIviteTime[playerId];
		// The timestamp resets only after timeDelay + 1 seconds. The result still uses the old
		// lastTime, so it goes negative: with timeDelay 10, last 0 and now 12, the result is -2.
		if (Time.time - lastTime >= timeDelay + 1f)
		{
			lastIviteTime[playerId] = Time.time;
		}
		return (int)(timeDelay - Time.time + lastTime);
	}

	public static void ClearTimeRecode()
	{
		lastIviteTime.Clear();
	}
}
