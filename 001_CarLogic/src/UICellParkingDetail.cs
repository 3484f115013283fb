/*
 * Turns one parking activity record into a single line of text: a formatted time followed by a
 * localized message chosen by dyStatus.
 */
using UnityEngine;

/// <summary>
/// 停车场详情
/// </summary>
public class UICellParkingDetail : MonoBehaviour 
{
	public UILabel labelDetail;

	GPDataDyInfo _dyInfo;
	public GPDataDyInfo Info
	{
		get
		{
			return _dyInfo;
		}
		set
		{
			_dyInfo = value;
			updateUI();
		}
	}

	void updateUI()
	{
		string timeStr = GrabParkingCommon.DyInfoTimeStr(_dyInfo.dyTime);
		bool isSelfFriend = _dyInfo.friendId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
		// Statuses 10, 11 and 12 get an extra prefix text when the record's friend is not the
		// local player. Statuses 20 and 21 never do.
		string selfTips = !isSelfFriend ? Singleton<UIText>.Instance.GetTextValue("GrabParking_FriendPlaceDyInfo") : string.Empty;
		switch (_dyInfo.dyStatus)
		{
			case 10:
				// Format arguments are the friend name, then the car name from CarItemConfig, then
				// the role name where the text uses it.
				timeStr += string.Format(selfTips + Singleton<UIText>.Instance.GetTextValue("GrabParking_GrabDyInfo"), _dyInfo.friendName, CarItemConfig.GetInstance().GetCarConfigInfoByCarId(_dyInfo.carId).m_name, _dyInfo.roleName);
				break;
			case 11:
				timeStr += string.Format(selfTips + Singleton<UIText>.Instance.GetTextValue("GrabParking_RemoveDyInfo"), _dyInfo.friendName, CarItemConfig.GetInstance().GetCarConfigInfoByCarId(_dyInfo.carId).m_name);
				break;
			case 12:
				timeStr += string.Format(selfTips + Singleton<UIText>.Instance.GetTextValue("GrabParking_AddAdDyInfo"), _dyInfo.friendName, CarItemConfig.GetInstance().GetCarConfigInfoByCarId(_dyInfo.carId).m_name, _dyInfo.roleName);
				break;
			case 20:
				timeStr += string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_ParkDyInfo"), _dyInfo.friendName, CarItemConfig.GetInstance().GetCarConfigInfoByCarId(_dyInfo.carId).m_name);
				break;
			case 21:
				timeStr += string.Format(Singleton<UIText>.Instance.GetTextValue("GrabParking_CleanDyInfo"), _dyInfo.friendName);
				break;
			default:
				// An unknown status blanks the whole line, time included.
				timeStr = string.Empty;
				break;
		}
		labelDetail.text = timeStr;
	}
}
