/*
 * Handles activeness packets with main protocol 86 and pushes their data into ActivenessView. Sub
 * 30 delivers the taken box ids and liveness for one period, sub 32 answers a claim attempt, and
 * sub 33 refreshes both liveness values. Type 1 selects the daily set and type 2 the weekly set,
 * matching the two callbacks. Every main-86 packet is reported as handled, even one with an
 * unknown sub; other main protocols return false.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivenessReceiver : IModuleReceive
{
	public bool Process(NetModule.NetPacket pack)
	{
		int main = pack.protocolMain;
		int sub = pack.protocolSub;
		if (main == 86)
		{
			if (sub == 30)
			{
				Dictionary<int, int> list;
				int type, liveness;
				List<int> infos;
				type = pack.GetField<int>("type");
				liveness = pack.GetField<int>("liveness");
				
				switch (type)
				{
					case 1:
						if (ActivenessView.Instance != null)
						{
							ActivenessView.Instance.Liveness = liveness;
						}
						// Each taken id becomes a key with a placeholder value 0. A repeated id in
						// the packet would make Add throw.
						list = new Dictionary<int, int>();
						infos = pack.GetField<List<int>>("hasTakeIds");

						foreach (int i in infos)
						{
							list.Add(i, 0);
						}
						ActivenessView.theTodayActivenessInfoCallback(list);
						break;
					case 2:
						if (ActivenessView.Instance != null)
						{
							ActivenessView.Instance.WeekLiveness = liveness;
						}
						list = new Dictionary<int, int>();
						infos = pack.GetField<List<int>>("hasTakeIds");

						foreach (int i in infos)
						{
							list.Add(i, 0);
						}
						ActivenessView.theWeekActivenessInfoCallback(list);
						break;
				}
			}

			if (sub == 32)
			{
				int rtCode = pack.GetField<int>("rtCode");
				switch (rtCode)
				{
					case 0:
						List<ObtainItemData> obtainItems = new List<ObtainItemData>();
						List<int> rewardCounts = pack.GetField<List<int>>("rewardCounts");
						List<int> rewardIds = pack.GetField<List<int>>("rewardIds");
						List<int> timeLefts = pack.GetField<List<int>>("timeLefts");
						// The three lists are read in parallel by index, so rewardIds and
						// timeLefts need at least as many entries as rewardCounts.
						for (int i = 0; i < rewardCounts.Count; i++)
						{
							ObtainItemData item = new ObtainItemData();
							item.nCount = rewardCounts[i];
							item.nTemplateId = rewardIds[i];
							item.nDays = timeLefts[i];
							obtainItems.Add(item);
						}

						WindowPriorityMessageQueue.SendItemObtainMessage(obtainItems);
						
						int type = pack.GetField<int>("type");
						switch (type)
						{
							case 1:
								if (ActivenessView.Instance != null)
								{
									// Records the claimed box locally, then calls back with null
									// instead of rebuilding the set. Add throws if that box id is
									// already recorded.
									ActivenessView.Instance.TodayActivenessInfo.Add(pack.GetField<int>("boxId"), 0);
								}
								ActivenessView.theTodayActivenessInfoCallback(null);
								break;
							case 2:
								if (ActivenessView.Instance != null)
								{
									ActivenessView.Instance.WeekActivenessInfo.Add(pack.GetField<int>("boxId"), 0);
								}
								ActivenessView.theWeekActivenessInfoCallback(null);
								break;
						}
						break;

					case 1:
						// Code 1 sends sub 29 for the same type so the box state is fetched again,
						// then shows a toast.
						NetModule.NetPacket sendPack = new NetModule.NetPacket();
						sendPack.SetField("type", pack.GetField<int>("type"));
						NetManager.Instance.GSend(sendPack, 86, 29);
						Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("已领取此物品"), 2f, ToastMark.correct);
						break;
					case 2:
						Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("活跃度未达到要求"), 2f, ToastMark.correct);

						break;
				}
			}

			if (sub == 33)
			{
				int dayLive = pack.GetField<int>("dayLive");
				if (ActivenessView.Instance != null)
				{
					ActivenessView.Instance.Liveness = dayLive;
					// Unlike sub 30, these callbacks run only when the view exists.
					ActivenessView.theTodayActivenessInfoCallback(null);
				}
				int weekLive = pack.GetField<int>("weekLive");
				if (ActivenessView.Instance != null)
				{
					ActivenessView.Instance.WeekLiveness = weekLive;
					ActivenessView.theWeekActivenessInfoCallback(null);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Lets ActivenessView drop its registered callbacks when this receiver is cleared.
	/// </summary>
	public void ClearAllAction()
	{
		ActivenessView.ClearActions();
	}
}
