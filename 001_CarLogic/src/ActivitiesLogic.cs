/*
 * Keeps the client's table of live activities, keyed by quest id, in step with pushed messages.
 * CreateActivitiesReward attaches four handlers to QuestAction and asks for the list. The handlers
 * merge list data, apply status updates, drop claimed activities and mark background completions,
 * and each also prunes entries whose end time has passed. They then fire
 * RechargeAction.TipRewardRecharge and, apart from the list merge,
 * QuestAction.ActivitieUpdateState and UpdateActivitiesData. OnRelease undoes that setup and
 * empties the table.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;

public class ActivitiesLogic : Singleton<ActivitiesLogic>, IInit
{
	ActivitiesReceive receive;

	Dictionary<int, Quest> questList = new Dictionary<int, Quest>();
	public Dictionary<int, Quest> QuestList
	{
		get { return questList; }
	}

	/// <summary>
	/// Starts as an empty lambda so Invoke works with no subscribers; OnRelease sets it back to
	/// one.
	/// </summary>
	public System.Action UpdateActivitiesData = () => { };

	public void Init()
	{
	}

	public void OnRelease()
	{
		List<QuestData> dataList = new List<QuestData>();
		foreach (var item in Singleton<GlobalData>.Instance.ActivitiesData.Values)
		{ dataList.Add(item); }
		Singleton<GlobalData>.Instance.QuestDataTmp.Clear();
		for (int i = 0; i < dataList.Count; ++i)
			dataList[i] = null;
		dataList.Clear();
		Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver((int)NodeType.NT_ACTIVITY, receive);
		receive = null;
		Singleton<QuestAction>.Instance.RemoveActivitiesListListener(AddActivitiesList);
		Singleton<QuestAction>.Instance.RemoveUpdateActivitiesListener(UpdateActivitiesStatues);
		Singleton<QuestAction>.Instance.RemoveUpdateAwardActivityListener(SetActivitiesAward);
		Singleton<QuestAction>.Instance.RemoveBackgroundActivitiesListener(BackgroundActivities);
		List<Quest> objList = new List<Quest>();
		foreach (var item in questList.Values)
		{ objList.Add(item); }
		questList.Clear();
		for (int i = 0; i < objList.Count; ++i)
			objList[i] = null;
		UpdateActivitiesData = () => { };
		// Runs QuestAction.Init, which puts empty lambdas back on nine of its delegates, so
		// listeners other code put on those are dropped as well.
		Singleton<QuestAction>.Instance.ClearActions();
	}

	public void CreateActivitiesReward()
	{
		// The receiver is created once and kept across repeated calls; each Add*Listener removes
		// the handler before adding it, so calling this again attaches no duplicates.
		if (receive == null)
			receive = new ActivitiesReceive();
		Singleton<QuestAction>.Instance.AddActivitiesListListener(AddActivitiesList);
		Singleton<QuestAction>.Instance.AddUpdateActivitiesListener(UpdateActivitiesStatues);
		Singleton<QuestAction>.Instance.AddUpdateAwardActivityListener(SetActivitiesAward);
		Singleton<QuestAction>.Instance.AddBackgroundActivitiesListener(BackgroundActivities);
		ActivitiesSend.RequestActivitiesList();

		D.LogWarning("RequestActivitiesList");
	}

	//接收活动信息到Task活动列表
	void AddActivitiesList(List<QuestData> list)
	{
		// Expired entries are dropped before merging, so an incoming item whose id was just pruned
		// counts as unseen.
		CheckActivityTime();

		foreach (var item in list)
		{
			Quest obj = null;
			int Key = item.id;

			if (!questList.ContainsKey(Key))
			{
				if (obj != null)
				{
					obj.ActivityContent();
					// For an unseen id, the entry is stored under that key when a quest exists. Fields are only copied
					// onto existing entries; progs is not copied here and keeps its old value.
					questList.Add(Key, obj);
				}
			}
			else
			{
				// Fields not copied here, such as rewardCategory and icon, keep their stored
				// values.
				questList[Key].Data.iconPath = item.iconPath;
				questList[Key].Data.beginTime = item.beginTime;
				questList[Key].Data.endTime = item.endTime;
				questList[Key].Data.status = item.status;
				questList[Key].Data.name = item.name;
				questList[Key].Data.jump = item.jump;
				questList[Key].Data.desc = item.desc;
				questList[Key].Data.progLens = item.progLens;
				questList[Key].Data.rewardCount = item.rewardCount;
				questList[Key].Data.rewardIds = item.rewardIds;
				questList[Key].Data.rewardValues = item.rewardValues;
				questList[Key].Data.serverTime = item.serverTime;
			}
		}

		if (Singleton<RechargeAction>.Instance.TipRewardRecharge != null)
			Singleton<RechargeAction>.Instance.TipRewardRecharge.Invoke(IsRewardActivities(RewardCategory.RechargeActivity));

		D.LogWarning("Logic questList add count " + questList.Count);
	}

	/// <summary>
	/// Returns true on the first entry of the given category with status 3, the code
	/// BackgroundActivities pairs with QuestState.Complete; an empty table gives false.
	/// </summary>
	public bool IsRewardActivities(RewardCategory type)
	{
		bool IsTrue = false;
		foreach (var item in questList.Values)
		{
			if (item.Data.rewardCategory == type)
			{
				if (item.Data.status == 3)
				{
					IsTrue = true;
					break;
				}
			}
		}
		return IsTrue;
	}

	/// <summary>
	/// Whole seconds since the Unix epoch: ticks are 100 ns, so one day past the epoch is
	/// 864,000,000,000 ticks and gives 86400.
	/// </summary>
	public static int GetTimeTick()
	{
		System.DateTime timeStart = new System.DateTime(1970, 1, 1);
		return (int)((System.DateTime.UtcNow.Ticks - timeStart.Ticks) / 10000000);
	}

	//更新活动信息状态
	void UpdateActivitiesStatues(List<UpdateActivityData> list)
	{
		int curTimeTick = GetTimeTick();
		CheckActivityTime();

		foreach (var item in list)
		{
			int Key = item.id;
			if (questList.ContainsKey(Key))
			{
				// States 3 and 4 are stored as sent; any other state is replaced from the clock, 7
				// while now is before beginTime and 5 otherwise. With beginTime 1000, now 900
				// gives 7 and now 1000 gives 5.
				if (item.states == 4 || item.states == 3)
				{
					questList[Key].Data.status = item.states;
                    //任务活动统计
                    string name = questList[Key].Data.name;
                    int level = (int)Singleton<GlobalData>.Instance.PlayerInfo.Level;
                    int score = Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_score;
                    int vip = (int)Singleton<GlobalData>.Instance.PlayerInfo.VipLevel;
                    int carCount = Singleton<GlobalData>.Instance.PlayerInfo.carList.Count;
				}
				else
				{
					if (curTimeTick < questList[Key].Data.beginTime)
						questList[Key].Data.status = 7;
					else
						questList[Key].Data.status = 5;
				}
				questList[Key].Queststate = (QuestState)questList[Key].Data.status;
				// An update carries one progress value, so only index 0 is written, and a missing
				// array is first created with length 1.
				if (questList[Key].Data.progs == null)
				{
					questList[Key].Data.progs = new int[1];
				}
				questList[Key].Data.progs[0] = item.progs;
				questList[Key].Data.jump = item.jump;
                questList[Key].Data.subId = item.subId;
			}
		}

		if (Singleton<RechargeAction>.Instance.TipRewardRecharge != null)
			Singleton<RechargeAction>.Instance.TipRewardRecharge.Invoke(IsRewardActivities(RewardCategory.RechargeActivity));
		if (Singleton<QuestAction>.Instance.ActivitieUpdateState != null)
			Singleton<QuestAction>.Instance.ActivitieUpdateState.Invoke();
		if (UpdateActivitiesData != null)
			UpdateActivitiesData.Invoke();
	}

	//设置活动状态（领取奖励）
	void SetActivitiesAward(int id)
	{
		// A claimed activity gets status 4 and QuestState.Receive, and its progs now refers to the
		// same array as progLens; it then leaves the table.
		if (questList.ContainsKey(id))
		{
			questList[id].Data.status = 4;
			questList[id].Data.progs = questList[id].Data.progLens;
			questList[id].Queststate = QuestState.Receive;
			questList.Remove(id);
		}

		if (Singleton<QuestAction>.Instance.ActivitieUpdateState != null)
			Singleton<QuestAction>.Instance.ActivitieUpdateState.Invoke();
		CheckActivityTime();

		if (Singleton<RechargeAction>.Instance.TipRewardRecharge != null)
			Singleton<RechargeAction>.Instance.TipRewardRecharge.Invoke(IsRewardActivities(RewardCategory.RechargeActivity));

		if (UpdateActivitiesData != null)
			UpdateActivitiesData.Invoke();
	}

	//活动后台数据推送
	void BackgroundActivities(List<int> receiveList, List<QuestData> dataList)
	{
		// Ids not in the table are skipped; the rest become status 3 and QuestState.Complete
		// before dataList is merged.
		CheckActivityTime();
		foreach (var item in receiveList)
		{
			if (questList.ContainsKey(item))
			{
				questList[item].Data.status = 3;
				questList[item].Queststate = QuestState.Complete;
			}
		}
		AddActivitiesList(dataList);

		if (Singleton<RechargeAction>.Instance.TipRewardRecharge != null)
			Singleton<RechargeAction>.Instance.TipRewardRecharge.Invoke(IsRewardActivities(RewardCategory.RechargeActivity));

		if (Singleton<QuestAction>.Instance.ActivitieUpdateState != null)
			Singleton<QuestAction>.Instance.ActivitieUpdateState.Invoke();

		if (UpdateActivitiesData != null)
			UpdateActivitiesData.Invoke();
	}

    //清除列表时间已过的
    public void CheckActivityTime()
    {
        if (questList == null)
            return;
        int curTime = GetTimeTick();
        List<int> clearTime = new List<int>();
        // Keys are gathered first and removed in a second pass because removing from a Dictionary
        // while enumerating it throws InvalidOperationException. An entry whose endTime equals the
        // current second is kept.
        foreach (var item in questList)
        {
            if (curTime > item.Value.Data.endTime)
                clearTime.Add(item.Key);
        }
        foreach (var item in clearTime)
        {
            if (questList.ContainsKey(item))
            {
                questList.Remove(item);
            }
        }
        clearTime.Clear();
    }

	public void GetActivitiesStates(QuestState state, System.Action<bool, int> callback = null)
	{
		// Sends a status request and adds a handler that counts Activity-category entries whose
		// status equals state: two matches give callback(true, 2), none give (false, 0). The
		// handler runs each time ActivitieUpdateState fires, as the update, award and background
		// handlers above do, until ClearActions resets that delegate.
		ActivitiesSend.RequestActivityStatusInfo();

		Singleton<QuestAction>.Instance.AddActivitieUpdateState(() =>
		{
			int count = 0;
			bool IsExist = false;
			foreach (var item in questList.Values)
			{
				if (item.Data.status == (int)state && item.Data.rewardCategory == RewardCategory.Activity)
				{
					count += 1;
				}
			}
			if (count != 0) IsExist = true;
			if (callback != null)
				callback(IsExist, count);
		});
	}
}
