/*
 * Shows one carport slot in the 3D parking scene: the parked car model, four randomly placed grass
 * patches, and one-shot effects for ads, parking and cleaning. Assigning Info is the single entry
 * point. It compares the old and new carport data with the last deal in GrabParkingDataManager to
 * choose effects, refreshes effects and grass, and reloads the car model when the car id changed.
 * The car loads asynchronously, and the callback drops models that no longer match the slot.
 * ShowUI routes a tap to the right dialog or toast.
 */
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening;
using System.Collections.Generic;

public class UI3DParkingNode : UIBehaviour
{
	const int GRASS_SUM = 4;	// 草地数量

	BaseGenerate _currentCar = null;	// 赛车

	List<Transform> _currentGrass;	// 当前草地
	List<GameObject> _listEffectGrass;	// 清理特效

	GameObject _effectAd;	// 广告特效
	GameObject _effectCar;	// 停车特效

	bool _isShowEffectAd = false;	// 显示广告特效
	bool _isShowEffectCar = false;	// 显示停车特效
	bool _isShowEffectGrass = false;	// 显示清理特效
	bool _isShowGrass = false;	// 停车场有草地

	// 当前车位信息
	GPDataCarport _cpInfo;
	public GPDataCarport Info
	{
		get
		{
			return _cpInfo;
		}

		set
		{
			bool isReloadCar;

			// A null on either side counts as a full reset: the car is reloaded and no effect
			// plays. Effects only fire on a change between two known states.
			if (_cpInfo == null || value == null)
			{
				isReloadCar = true;

				_isShowEffectAd = false;
				_isShowEffectCar = false;
				_isShowEffectGrass = false;
			}
			else
			{
				// The model is reloaded only when carId differs, so a new parker with the same car
				// keeps the existing model. Every effect requires the same owner before and after.
				// The ad effect needs an AddAd deal that takes the slot from no card to the local
				// player's card. The car effect needs a Park or Grab deal that leaves a car parked
				// by the local player, where the car or its parker changed. The clean effect needs
				// a Clean deal that turns isClean from false to true.
				isReloadCar = _cpInfo.carId != value.carId;

				// 显示广告特效
				_isShowEffectAd = GrabParkingDataManager.Instance.LastDeal == GrabParkingDeal.AddAd 
					&& _cpInfo.ownerId == value.ownerId 
						&& _cpInfo.cardId <= 0
							&& value.cardId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;

				// 显示停车、抢车特效
				_isShowEffectCar = (GrabParkingDataManager.Instance.LastDeal == GrabParkingDeal.Park 
				                    || GrabParkingDataManager.Instance.LastDeal == GrabParkingDeal.Grab)
						&& _cpInfo.ownerId == value.ownerId
							&& value.carId > 0
								&& value.roleId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId
									&& (_cpInfo.carId != value.carId || (_cpInfo.carId == value.carId && value.roleId != _cpInfo.roleId));

				// 显示清理特效
				_isShowEffectGrass = GrabParkingDataManager.Instance.LastDeal == GrabParkingDeal.Clean 
					&& _cpInfo.ownerId == value.ownerId
						&& _cpInfo.isClean == false
							&& value.isClean;
			}
			
			// Stored before the refreshes, which all read _cpInfo.
			_cpInfo = value;

			// updateEffect runs before loadCar, so the car effect starts hidden. It is switched on
			// only in the load callback, once the model is in place.
			updateEffect();
			updateGrass();

			if (isReloadCar)
				loadCar();
		}
	}

	int _pos;
	public int Pos
	{
		set
		{
			_pos = value;
		}
	}

	public override void OnInit()
	{
		base.OnInit();

		_effectAd = FindName<GameObject>("zhaopaichuxian");
		_effectCar = FindName<GameObject>("saicheshengcheng");
		_currentGrass = new List<Transform>(GRASS_SUM);
		_listEffectGrass = new List<GameObject>(GRASS_SUM);

		_currentGrass.Add(FindName<Transform>("chewei_cao2"));
		// Three copies of the scene's grass patch are added as children, giving four patches in
		// total.
		for (int i = 1; i < GRASS_SUM; i++)
		{
			_currentGrass.Add(NGUITools.AddChild(this.gameObject, _currentGrass[0].gameObject).transform);
		}

		// The patches are placed one per side around the slot. Index 0 gets -1.1 in the second
		// component, 1 gets -1.1 in the first, 2 gets +1.1 in the second, and 3 gets +1.1 in the
		// first.
		for (int i = 0; i < GRASS_SUM; i++)
		{
			float x = 0f, z = 0f;
			if (i % 2 == 1)
			{
				x = 1.1f * (i / 2 == 1 ? 1 : -1);
			}
			else
			{
				z = 1.1f * (i / 2 == 1 ? 1 : -1);
			}

			_currentGrass[i].localPosition = new Vector3(x, z, -0.4f);
		}

		for (int i = 0; i < GRASS_SUM; i++)
		{
			// Each patch owns a cleaning effect child, and the two lists share indexes.
			_listEffectGrass.Add(_currentGrass[i].Find("qingjielaji").gameObject);
		}
	}

	public override void OnRelease()
	{
		removeCar();

		base.OnRelease();
	}

	// 更新特效
	void updateEffect()
	{
		// Hides the car effect and resets all grass effects. refreshGrass and loadCarCallBack
		// switch them on later when needed.
		_effectAd.SetActive(_isShowEffectAd);
		_effectCar.SetActive(false);

		for (int i = 0; i < GRASS_SUM; i++)
			_listEffectGrass[i].SetActive(false);
	}

	// 删除赛车
	void removeCar()
	{
		if (_currentCar != null)
		{
			_currentCar.OnDestory(0f);
			_currentCar = null;
		}
	}

	// 加载赛车
	void loadCar()
	{
		// Any existing model is destroyed first, so an empty or cleared slot ends with no car.
		removeCar();

		// 没有车
		if (_cpInfo == null || _cpInfo.carId <= 0)
			return;

		string path = CarGenerate.GetCarPath(_cpInfo.carId, true);
		CarGenerate.getInstance().LoadCar(_cpInfo.carId, true, loadCarCallBack, false, -1, _cpInfo.carId);
	}

	// 加载回调
	private void loadCarCallBack(BaseGenerate bg, object o)
	{
		// A car that no longer matches this carport is dropped
		if (_cpInfo == null || !object.Equals(o, _cpInfo.carId))
		{
			bg.OnDestory(0f);
			return;
		}

		removeCar();
		_currentCar = bg;

		// The model is parented to the slot and placed at the same -0.4 offset as the grass, with
		// a fixed rotation and unit scale.
		bg.BaseObjectInstance.transform.parent = this.transform;
		bg.BaseObjectInstance.transform.localPosition = new Vector3(0f, 0f, -0.4f);
		bg.BaseObjectInstance.transform.localRotation = Quaternion.Euler(new Vector3(45f, -90f, -90f));
		bg.BaseObjectInstance.transform.localScale = Vector3.one;
		CarView cv = _currentCar.BaseObjectInstance.GetComponent<CarView>();
		if (cv != null)
		{
			Utils.LoadCarLight(cv);
		}

		// The park effect plays only now that the model is visible, using the flag chosen when
		// Info was set.
		_effectCar.SetActive(_isShowEffectCar);
	}

	// 更新草地
	void refreshGrass(bool isShow)
	{
		// Does nothing when visibility is unchanged, so repeated Info updates keep the same random
		// layout.
		if (isShow == _isShowGrass)
			return;

		for (int i = 0; i < GRASS_SUM; i++)
		{
			if (isShow)
				_currentGrass[i].localRotation = Quaternion.Euler(0f, 0f, Random.Range(1, 360));

			if (isShow == false && _isShowEffectGrass)
			{
				// When hiding after a clean, each visible patch plays its effect and disappears
				// 0.8 seconds later. This is skipped if the scene has closed or grass was shown
				// again in the meantime. ii keeps a per-iteration copy for the closure.
				if (_currentGrass[i].gameObject.activeSelf)
				{
					_listEffectGrass[i].SetActive(true);
					int ii = i;
					Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
					{
						if (UI3DParking.Current != null && !_isShowGrass)
						{
							_currentGrass[ii].gameObject.SetActive(false);
						}
					}, 
					0.8f);
				}
			}
			else
			{
				// The roll is 1 to 99, so "above 40" shows a patch for 59 of the 99 values. When
				// hiding without the clean effect, every patch is simply turned off.
				_currentGrass[i].gameObject.SetActive(isShow && Random.Range(1, 100) > 40);
			}
		}

		if (isShow)
			_currentGrass[Random.Range(1, 100) % GRASS_SUM].gameObject.SetActive(isShow);

		_isShowGrass = isShow;
	}

	// 更新草地显隐
	void updateGrass()
	{
		// 没有车位、车位锁定、车位清洁
		if (_cpInfo == null || (!_cpInfo.unlocked) || _cpInfo.isClean)
		{
			refreshGrass(false);
		}
		else
		{
			refreshGrass(true);
		}
	}

	// 外部调用，点击手机屏幕车位
	public void ShowUI()
	{
		// Checks run in this order. Another player's locked or empty slot gives a toast. The local
		// player's empty slot asks the server for tips by carport id. An own locked slot gives the
		// unlock hint. An empty unlocked slot opens car choice for the owner or when the slot is
		// clean, and otherwise the choose tip. An occupied slot opens car info.
		// UI3DParking.Current must be set when _cpInfo is null.
		if ((_cpInfo == null && UI3DParking.Current.PlayerId != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
		    || (_cpInfo != null 
		    && _cpInfo.ownerId != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId
		    && (!_cpInfo.unlocked)))
		{
			// 好友车位锁住
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GrabParking_FriendCarportIsLocked"), 2f,
					ToastMark.correct);
			return;
		}
		else if (_cpInfo == null)
		{
			// 车位无数据（未解锁）
			GrabParkingSender.RequestCarportTips(GrabParkingCommon.getCarportIdByPos(_pos));
			return;
		}
		else if ((!_cpInfo.unlocked))
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GrabParking_GetMoreForeverCarToUnlock"), 2f,
					ToastMark.correct);
			return;
		}
		else if (_cpInfo.carId <= 0)
		{
			if (_cpInfo.ownerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId || _cpInfo.isClean)
			{
				UIGrabParkingChooseCar.CreateGrabParkingChooseCar(GrabParkingChooseCarType.Park, null, _cpInfo);
			}
			else
			{
				UIGrabParkingChooseTip.CreateGrabParkingChooseTip(_cpInfo);
			}
		}
		else
		{
			UIGrabParkingCarInfo.CreateGrabParkingCarInfo(_cpInfo);
		}
	}
}
