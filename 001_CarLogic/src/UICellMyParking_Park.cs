/*
 * Shows one of the player's own carports in a list row: who is parked, for how long, which car,
 * and the carport's income, with detail and income buttons. Setting Info redraws the row. OnIncome
 * requests the reward through GrabParkingSender and listens on GrabParkingAction for the reply,
 * which zeroes the shown income.
 */
using UnityEngine;

/// <summary>
/// 我的停车场详情
/// </summary>
public class UICellMyParking_Park : MonoBehaviour
{
	public UILabel labelPlayerName;
	public UILabel labelTime;
	public UILabel labelIncome;
	public UILabel labelCarName;
	public UISprite spriteLimitCar;
	public UISprite spriteRLevel;
	public UILabel labelPark;
	public UILabel labelNotPark;
	public GameObject conParkInfo;

	public TextureTemplateViewCtrl textureCarIcon;
	public UISprite spriteNotPark;
	public UISprite spriteDetailPoint;
	public GameObject conCarLevel;

	GPDataCarport _cpInfo;
	public GPDataCarport Info
	{
		get
		{
			return _cpInfo;
		}
		set
		{
			_cpInfo = value;
			updateUI();
		}
	}

	void updateUI()
	{
		// Info must not be null. A slot without a car (carId <= 0) hides the park details and
		// shows the not-parked label and sprite. The income line and message dot are updated
		// either way.
		conParkInfo.SetActive(_cpInfo.carId > 0);
		labelPark.gameObject.SetActive(_cpInfo.carId > 0);
		labelNotPark.gameObject.SetActive(_cpInfo.carId <= 0);
		spriteNotPark.gameObject.SetActive(_cpInfo.carId <= 0);

		if (_cpInfo.carId > 0)
		{
			labelPlayerName.text = _cpInfo.roleName;

			labelTime.text = Singleton<UIText>.Instance.GetTextValue("GrabParking_HavePark") + ":" + GrabParkingCommon.CarportTimeStr(_cpInfo.parkTime);
			GrabParkingCarHelper carHelper = new GrabParkingCarHelper(_cpInfo.carId);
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
			spriteLimitCar.gameObject.SetActive(_cpInfo.endTime > 0);
			textureCarIcon.SetTextureById(_cpInfo.carId, true);
		}

		labelIncome.text = Singleton<UIText>.Instance.GetTextValue("GrabParking_CarportIncome") + _cpInfo.cpReward;

		spriteDetailPoint.gameObject.SetActive(_cpInfo.newMsg);
	}

	public void OnIncome()
	{
		requestGetCarportReward();
	}

	public void OnDetail()
	{
		// Opening details marks the carport's messages as read, both locally and in
		// GrabParkingDataManager, and then hides the dot.
		UIGrabParkingDetail.CreateGrabParkingInfo(GrabParkingDetailType.Carport, _cpInfo.cpId);

		_cpInfo.newMsg = false;
		GrabParkingDataManager.Instance.SetReadCarportMsg(_cpInfo.cpId);
		spriteDetailPoint.gameObject.SetActive(_cpInfo.newMsg);
	}

	void requestGetCarportReward()
	{
		Loading.ShowForNet();
		// Removing the handler before adding it keeps one subscription per row.
		receiveGetCarportRewardRemove();
		GrabParkingAction.Instance.onReceiveGetCarportReward += receiveGetCarportRewardOk;
		GrabParkingSender.RequestGetCarportReward(_cpInfo.cpId);
	}

	void receiveGetCarportRewardRemove()
	{
		GrabParkingAction.Instance.onReceiveGetCarportReward -= receiveGetCarportRewardOk;
	}

	void receiveGetCarportRewardOk(int income)
	{
		receiveGetCarportRewardRemove();
		Loading.DismissSimple();
		// The income argument is not used, and the shown reward is reset to 0.
		_cpInfo.cpReward = 0;
		labelIncome.text = Singleton<UIText>.Instance.GetTextValue("GrabParking_CarportIncome") + _cpInfo.cpReward;
	}

}
