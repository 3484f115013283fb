/*
 * Shows one of the player's cars in the parking feature and handles its buttons. Setting Info
 * redraws the row: expiry of time-limited cars, parked state, score, income, name, level icon and
 * new-message dot. OnChooseCar passes the car id to SelectCarCallback, asking for confirmation
 * first when the car is already parked. OnIncome sends a reward request and listens on
 * GrabParkingAction for the reply, which zeroes the shown income and advances the GrabPark tip.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 我的赛车详情
/// </summary>
public class UICellMyCar_Park : MonoBehaviour 
{
	public UILabel labelCarName;
	public UILabel labelScore;
	public UILabel labelIncome;
	public UISprite spriteLimitCar;
	public UISprite spriteRLevel;
	public UILabel labelRestTime;
	public UIToggle toggleSelect;
	public GameObject conExpired;

	public TextureTemplateViewCtrl textureCarIcon;
	public UILabel labelPark;
	public UILabel labelNotPark;
	public UILabel labelCarExpired;
	public GameObject conCarLevel;
	public UISprite spriteDetailPoint;
	public UIButton buttonIncome;
	public UIButton buttonDetail;

	/// <summary>
	/// Receives the chosen car id. Without it, OnChooseCar does nothing.
	/// </summary>
	System.Action<int> _selectCarCallback;
	public System.Action<int> SelectCarCallback
	{
		set
		{
			_selectCarCallback = value;
		}
	}

	GPDataCar _carInfo;
	public GPDataCar Info
	{
		get
		{
			return _carInfo;
		}
		set
		{
			_carInfo = value;
			updateUI();
		}
	}

	Tip tipGrabPark = null;
	/// <summary>
	/// Fetched once here because receiveGetCarRewardOk calls into it.
	/// </summary>
	void Awake()
	{
		tipGrabPark = Singleton<TipManager>.Instance.GetTip(FocusId.GrabParkFocus);
	}
	void OnDestroy()
	{
		// Drops the reply handler, so a reply arriving after the row is destroyed no longer
		// reaches it.
		receiveGetCarRewardRemove();
	}

	void updateUI()
	{
		// endTime > 0 marks a time-limited car, which counts as expired once IsOutOfLocalTime
		// reports that time as passed. Cars without an end time never expire.
		bool isLimitCar = _carInfo.endTime > 0;
		
		bool isExp = isLimitCar && GrabParkingCommon.IsOutOfLocalTime(_carInfo.endTime);

		// Exactly one of the expired, parked and not-parked labels is shown, and expiry takes
		// priority over parked state.
		if (isExp)
		{
			labelCarExpired.gameObject.SetActive(true);
			labelPark.gameObject.SetActive(false);
			labelNotPark.gameObject.SetActive(false);
		}
		else
		{
			if (_carInfo.cpId > 0)
			{
				labelCarExpired.gameObject.SetActive(false);
				labelPark.gameObject.SetActive(true);
				labelNotPark.gameObject.SetActive(false);
			}
			else
			{
				labelCarExpired.gameObject.SetActive(false);
				labelPark.gameObject.SetActive(false);
				labelNotPark.gameObject.SetActive(true);
			}
		}

		labelScore.text = Singleton<UIText>.Instance.GetTextValue("GrabParking_Score") + _carInfo.carScore;
		labelIncome.text = Singleton<UIText>.Instance.GetTextValue("GrabParking_CarIncome") + _carInfo.carReward;

		// A car id missing from the item templates logs an error and stops here. The name, icon,
		// tags and buttons keep their previous state.
		if (!ItemTemplateConfig.GetInstance().m_Defines.ContainsKey(_carInfo.carId))
		{
			D.LogError("don't find TemplateId = " + _carInfo.carId);
			return;
		}

		GrabParkingCarHelper carHelper = new GrabParkingCarHelper(_carInfo.carId);

		if (carHelper.isNeedShowCarLevelIcon())
		{
			conCarLevel.SetActive(true);
			spriteRLevel.spriteName = carHelper.getCarLevelIconName();
		}
		else
		{
			conCarLevel.SetActive(false);
		}

		labelCarName.text = carHelper.getCarName();

		spriteLimitCar.gameObject.SetActive(isLimitCar);
		labelRestTime.gameObject.SetActive(isLimitCar);

		textureCarIcon.SetGray = isExp;
		textureCarIcon.SetTextureById(_carInfo.carId, true);
		if (isLimitCar)
		{
			labelRestTime.text = GrabParkingCommon.CarTimeStr(_carInfo.endTime);
		}

		conExpired.SetActive(isExp);

		spriteDetailPoint.gameObject.SetActive(_carInfo.newMsg);

		// An expired car keeps the income button only while it still has an unclaimed reward. The
		// detail button turns off once the car expires.
		setButtonActive(buttonIncome, (!isExp || _carInfo.carReward > 0));

		setButtonActive(buttonDetail, (!isExp));
	}

	/// <summary>
	/// Enables or disables the button together with every UIButtonColor on it, and switches the
	/// Label child's outline colour between two presets. The button must have a child named Label
	/// that carries a UILabel.
	/// </summary>
	void setButtonActive(UIButton button, bool isActive)
	{
		if (isActive)
		{
			button.isEnabled = true;
			List<UIButtonColor> list = new List<UIButtonColor>(button.GetComponents<UIButtonColor>());
			for (int i = 0; i < list.Count; i++)
			{
				list[i].isEnabled = true;
				list[i].SetState(UIButtonColor.State.Normal, false);
			}

			UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.effectColor = ColorPresets.FromNum(24);
		}
		else
		{
			button.isEnabled = false;

			List<UIButtonColor> list = new List<UIButtonColor>(button.GetComponents<UIButtonColor>());
			for (int i = 0; i < list.Count; i++)
			{
				list[i].isEnabled = false;
				list[i].SetState(UIButtonColor.State.Disabled, false);
			}

			UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.effectColor = ColorPresets.FromNum(25);
		}
	}

	void selectConfirm()
	{
		// The toggle is set before the callback runs, so the row already shows as selected.
		toggleSelect.value = true;
		_selectCarCallback(_carInfo.carId);
	}

	public void OnIncome()
	{
		requestGetCarReward();
	}

	public void OnDetail()
	{
		UIGrabParkingDetail.CreateGrabParkingInfo(GrabParkingDetailType.Car, _carInfo.carId);

		_carInfo.newMsg = false;
		GrabParkingDataManager.Instance.SetReadCarMsg(_carInfo.carId);
		spriteDetailPoint.gameObject.SetActive(_carInfo.newMsg);
	}

	public void OnChooseCar()
	{
		bool isLimitCar = _carInfo.endTime > 0;

		bool isExp = isLimitCar && GrabParkingCommon.IsOutOfLocalTime(_carInfo.endTime);

		// Expired cars, and rows without a callback, cannot be chosen.
		if (_selectCarCallback == null || isExp)
			return;

		if (_carInfo.cpId > 0)
		{
			// 选取的汽车已经停在车位上

			string friendName = GrabParkingCommon.GetFriendName(_carInfo.roleId);
			// When roleId is GrabParkingNewBee.FriendId and cpId equals the local player's id,
			// GrabParkingNewBee.FriendName replaces the looked-up name.
			if (_carInfo.roleId == GrabParkingNewBee.FriendId && _carInfo.cpId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
			{
				friendName = GrabParkingNewBee.FriendName;
			}

			// Only OK confirms. Cancel leaves the selection unchanged.
			MsgBox.Show(string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_ParkThisCarportFromOtherCarport"), friendName), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e)
			{
				 if (e == MsgBoxEvent.OK)
				 {
					selectConfirm();
				 }
			});
		}
		else
		{
			selectConfirm();
		}
	}

	void requestGetCarReward()
	{
		Loading.ShowForNet();
		// Removing before adding keeps a single subscription even if the button is pressed again
		// before the reply.
		receiveGetCarRewardRemove();
		GrabParkingAction.Instance.onReceiveGetCarReward += receiveGetCarRewardOk;
		GrabParkingSender.RequestGetCarReward(_carInfo.carId);
	}

	void receiveGetCarRewardRemove()
	{
		GrabParkingAction.Instance.onReceiveGetCarReward -= receiveGetCarRewardOk;
	}

	void receiveGetCarRewardOk(int income)
	{
		receiveGetCarRewardRemove();
		Loading.DismissSimple();
		// The income argument is not used. The label shows the income prefix followed by 0.
		_carInfo.carReward = 0;
		labelIncome.text = Singleton<UIText>.Instance.GetTextValue("GrabParking_CarIncome") + _carInfo.carReward;

		tipGrabPark.Click(12, false, 1);
		tipGrabPark.Register(null, 13);
		tipGrabPark.Display(13);
	}
}
