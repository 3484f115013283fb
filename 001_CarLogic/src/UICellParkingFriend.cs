/*
 * Shows one friend-list cell in the parking screen. Assigning Info redraws the cell: a friend's
 * team, name, level, VIP badge, friendship value and head picture, or an add-friend placeholder
 * when Info is null. Clicking a friend asks the enclosing UIGrabParking to show that player's
 * carport, and the cell's toggle is selected only if that call returns true. Clicking the
 * placeholder opens the friend recommendation window.
 */
using UnityEngine;

public class UICellParkingFriend : MonoBehaviour
{
	public UILabel labelPlayerTeam;
	public UILabel labelPlayerName;
	public UILabel labelPlayerLv;
	public UILabel labelPlayerVip;
	public UILabel labelPlayerFriendShip;
	public UISprite spritePlayerVip;
	public UITexture textureHead;
	public GameObject conFriend;
	public GameObject conAddFriend;
	public UIToggle toggleSelect;

	private GPDataFriend _friendInfo;
	public GPDataFriend Info
	{
		get { return _friendInfo; }
		set
		{
			_friendInfo = value;
			updateUI();
		}
	}

	void updateUI()
	{
		if (_friendInfo == null)
		{
			conFriend.SetActive(false);
			conAddFriend.SetActive(true);
			return;
		}

		labelPlayerTeam.text = _friendInfo.guildName;
		labelPlayerName.text = _friendInfo.friendName;
		labelPlayerLv.text = string.Format("{0:d}", _friendInfo.roleLevel);

		// With a VIP level of zero or below, the badge is hidden and its label cleared, so a
		// reused cell keeps no earlier friend's VIP value.
		if (_friendInfo.vipLevel > 0)
		{
			spritePlayerVip.gameObject.SetActive(true);
			labelPlayerVip.text = string.Format("{0:d}", _friendInfo.vipLevel);
		}
		else
		{
			spritePlayerVip.gameObject.SetActive(false);
			labelPlayerVip.text = string.Empty;
		}

		labelPlayerFriendShip.text = _friendInfo.friendDegree+"";
		PlayerHeadMaker.GetInstance().setHeadTexture(textureHead, (SexType)_friendInfo.roleSex);

		conFriend.SetActive(true);
		conAddFriend.SetActive(false);
	}

	public void ChooseIt()
	{
		toggleSelect.value = true;
	}

	public void OnClick()
	{
		if (_friendInfo == null)
		{
			SceneFriend.createFriendRecommendWindow();
		}
		else
		{
			if (transform.GetComponentInParent<UIGrabParking>().Show(_friendInfo.friendId))
			{
				ChooseIt();
			}
		}
	}

	public void OnHead()
	{
		// The newbie-guide friend id takes the same path as a cell click instead of opening the
		// person info scene.
		if (_friendInfo.friendId == GrabParkingNewBee.FriendId)
		{
			OnClick();
			return;
		}
		UIPersonInfoWindow.PlayerID = _friendInfo.friendId;
		// The person window's close callback is set before the scene is pushed, so closing it
		// restores the 3D parking light map.
		UIPersonInfoWindow.OnClossCallBack = UI3DParking.Current.ResetLightMap;
		Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo);
	}
}
