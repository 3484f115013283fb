/*
 * Filters newly obtained cars and queues a show-car message for the ones left. Every overload
 * funnels into the list form, which keeps only cars that exist in the car config and whose
 * category the player does not already own forever. ResetParams stores the lists, the skip flag
 * and the finish callback in static fields, which are exposed through read-only properties.
 */
using System;
using System.Collections.Generic;

public class SceneShowNewCar : SceneGame
{
	public static Action onFinishShowNewCar = null;

	private static bool skipAnimationAuto = false;

	public static List<int> carIds = new List<int>();

	private static List<int> carEndTimes = new List<int>();

	public static List<int> CarIds => carIds;

	public static List<int> CarEndTimes => carEndTimes;

	public static bool SkipAnimationAuto => skipAnimationAuto;

	public static void ResetParams(List<int> _carIds, List<int> _carEndTimes, Action _onFinishShowNewCar = null, bool _skipAnimationAuto = false)
	{
		carIds.Clear();
		carIds.AddRange(_carIds);
		carEndTimes.Clear();
		carEndTimes.AddRange(_carEndTimes);
		skipAnimationAuto = _skipAnimationAuto;
		if (_onFinishShowNewCar != null)
		{
			// Removing before adding keeps the same delegate from being subscribed twice across
			// repeated calls.
			onFinishShowNewCar -= _onFinishShowNewCar;
			onFinishShowNewCar += _onFinishShowNewCar;
		}
	}

	public static void ShowNewCarMessage(List<ObtainItemData> listData, Action _onFinishShowNewCar = null, bool _skipAnimationAuto = false)
	{
		List<int> templateIds = new List<int>();
		List<int> days = new List<int>();
		for (int i = 0; i < listData.Count; i++)
		{
			templateIds.Add(listData[i].nTemplateId);
			days.Add(listData[i].nDays);
		}
		ShowNewCarMessage(templateIds, days, _onFinishShowNewCar, _skipAnimationAuto);
	}

	public static void ShowNewCarMessage(int id, int time, Action _onFinishShowNewCar = null, bool _skipAnimationAuto = false)
	{
		List<int> ids = new List<int>
		{
			id
		};
		List<int> times = new List<int>
		{
			time
		};
		ShowNewCarMessage(ids, times, _onFinishShowNewCar, _skipAnimationAuto);
	}

	public static void ShowNewCarMessage(List<int> _ids, List<int> _endTimes, Action _onFinishShowNewCar = null, bool _skipAnimationAuto = false)
	{
		List<int> shownCarIds = new List<int>();
		List<int> shownEndTimes = new List<int>();
		PlayerData playerInfo = global::Singleton<global::CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
		for (int i = 0; i < _ids.Count; i++)
		{
			int carId = _ids[i];
			if (global::CarItemConfig.GetInstance().m_Defines.ContainsKey(carId))
			{
				global::CarItemInfo carConfigInfoByCarId = global::CarItemConfig.GetInstance().GetCarConfigInfoByCarId(carId);
				if (!playerInfo.HasThisCategoryForeverCar(carConfigInfoByCarId.Caregory))
				{
					shownCarIds.Add(carId);
					// End times are matched by index, so _endTimes needs at least as many entries
					// as _ids; for ids 101 and 102 where 102 is missing from the config, only 101
					// and its time are kept.
					shownEndTimes.Add(_endTimes[i]);
				}
			}
		}
		if (shownCarIds.Count > 0)
		{
			WindowPriorityMessageQueue.SendCarShowMessage(shownCarIds, shownEndTimes, _onFinishShowNewCar, _skipAnimationAuto);
		}
		else if (_onFinishShowNewCar != null)
		{
			_onFinishShowNewCar();
		}
	}

	public override void OnEnter(UnityEngine.GameObject obj)
	{
		base.OnEnter(obj);
		UIBottomWidget.Current.Visable = false;
	}
}
