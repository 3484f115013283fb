/*
 * Selects which stories to trigger for an event. GetTrigger filters trigger rows by event name, by
 * a caller-supplied test of their args, and by the player's state. It then orders the result so
 * that each new story is followed by the AfterStory triggers naming it, deduplicating by StoryId.
 * GetUnFinished separately gathers the dialogue lines of stories whose state is 0.
 */
using System;
using System.Collections.Generic;

[TableFile]
public class StoryTriggerInfo : DBaseInfo
{
	public string TriggerEvent;

	public string TriggerArgs;

	public int Lv;

	public int Honor;

	public int FriendCount;

	public Dictionary<string, string> LevelRecord;

	public Dictionary<string, string> ItemCount;

	public string UnlockSystem;

	public int StoryId;

	public List<StoryInfo> StoryInfos
	{
		get
		{
			// Queries the table on every access for all lines sharing this StoryId.
			return TableReader.GetInfos<StoryInfo>((StoryInfo info) => info.StoryId == StoryId);
		}
	}

	public static List<StoryTriggerInfo> GetTrigger(StoryTriggerEvent storyTrigger, Func<string, bool> argsHandler)
	{
		List<StoryTriggerInfo> infos = TableReader.GetInfos<StoryTriggerInfo>(delegate(StoryTriggerInfo info)
		{
			if (!info.TriggerEvent.Equals(storyTrigger.ToString()))
			{
				return false;
			}
			if (!argsHandler(info.TriggerArgs))
			{
				return false;
			}
			if (!CheckPlayerState(info))
			{
				return false;
			}
			return true;
		});
		List<StoryTriggerInfo> list = new List<StoryTriggerInfo>();
		{
			foreach (StoryTriggerInfo item in infos)
			{
				// Followers are added only for rows that matched directly, one level deep. A
				// follower's own followers join only if they matched the event themselves.
				if (!item.IsContainedIn(list))
				{
					list.Add(item);
					List<StoryTriggerInfo> afterTriggerInfos = GetAfterTriggerInfos(item.StoryId);
					foreach (StoryTriggerInfo afterInfo in afterTriggerInfos)
					{
						if (!afterInfo.IsContainedIn(list))
						{
							list.Add(afterInfo);
						}
					}
				}
			}
			return list;
		}
	}

	public static Dictionary<int, List<StoryInfo>> GetUnFinished()
	{
		Dictionary<int, List<StoryInfo>> dictionary = new Dictionary<int, List<StoryInfo>>();
		foreach (KeyValuePair<int, int> storyState in Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.StoryStates)
		{
			// Only stories with state 0 are collected, and stories without dialogue rows are left
			// out.
			if (storyState.Value != 0)
			{
				continue;
			}
			KeyValuePair<int, int> state = storyState;
			List<StoryInfo> infos = TableReader.GetInfos<StoryInfo>((StoryInfo info) => info.StoryId == state.Key);
			if (infos.Count > 0)
			{
				dictionary.Add(storyState.Key, infos);
			}
		}
		return dictionary;
	}

	private bool IsContainedIn(List<StoryTriggerInfo> infos)
	{
		foreach (StoryTriggerInfo info in infos)
		{
			if (info.StoryId == StoryId)
			{
				return true;
			}
		}
		return false;
	}

	private static bool CheckPlayerState(StoryTriggerInfo info)
	{
		PlayerData playerInfo = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
		// Story state 1 blocks the trigger. Lv and Honor apply only when positive and require the
		// player to reach them.
		if (playerInfo.StoryStates.ContainsKey(info.StoryId) && playerInfo.StoryStates[info.StoryId] == 1)
		{
			return false;
		}
		if (0 < info.Lv && (int)playerInfo.Level < info.Lv)
		{
			return false;
		}
		if (0 < info.Honor && (int)playerInfo.Honor < info.Honor)
		{
			return false;
		}
		return true;
	}

	private static List<StoryTriggerInfo> GetAfterTriggerInfos(int preStoryId)
	{
		return TableReader.GetInfos<StoryTriggerInfo>(delegate(StoryTriggerInfo info)
		{
			// A follower names its preceding story by putting that StoryId, as text, in
			// TriggerArgs, and must also pass the player-state check.
			if (info.TriggerEvent.Equals(StoryTriggerEvent.AfterStory.ToString()) && preStoryId.ToString().Equals(info.TriggerArgs))
			{
				return CheckPlayerState(info);
			}
			return false;
		});
	}
}
