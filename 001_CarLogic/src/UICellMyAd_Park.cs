/*
 * Fills one row of the player's ad list from a GPDataAd: friend name, friendship degree and card
 * reward.
 */
using UnityEngine;

/// <summary>
/// 我的广告详情
/// </summary>
public class UICellMyAd_Park : MonoBehaviour 
{
	public UILabel labelFriendName;
	public UILabel labelFriendShip;
	public UILabel labelIncome;
	public UILabel labelNotAdd;
	public GameObject conAdd;

	GPDataAd _adInfo;
	public GPDataAd Info
	{
		get
		{
			return _adInfo;
		}
		set
		{
			_adInfo = value;
			updateUI();
		}
	}

	void updateUI()
	{
		// A null ad shows the empty-slot label and hides the detail container.
		if (_adInfo == null)
		{
			labelNotAdd.gameObject.SetActive(true);
			conAdd.SetActive(false);
			return;
		}

		labelNotAdd.gameObject.SetActive(false);
		conAdd.SetActive(true);

		labelFriendName.text = _adInfo.friendName;
		labelFriendShip.text = _adInfo.friendDegree.ToString();
		labelIncome.text = _adInfo.cardReward.ToString();
	}
}
