/*
 * Displays one incoming invitation with its sender's SVIP badge, VIP level, rank line and avatar.
 * Init also starts a countdown. Update recomputes the remaining seconds each frame from Time.time,
 * writes them to the label and to invitation.leftTime, and deletes the invitation through the
 * control's invite controller when time runs out. Accepting enters the room and clears every
 * invitation; refusing deletes only this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class CupidInviteBar : MonoBehaviour
{
	public UIGrid topGrid;
	public UISprite spriteSvip;
	public UILabel lblPlayerName;
	public UILabel lblPlayerVip;
	public UILabel lblRankInfo;
	public UILabel timeout;
	public UITexture texture;

	public GameObject objVIP;

	/// <summary>
	/// Holds the Time.time value when Init ran; 0 means no countdown is active.
	/// </summary>
	float openTime = 0;
	/// <summary>
	/// Number of seconds the invitation stays open.
	/// </summary>
	int refuseTime = 0;

	bool goCount = false;
	public PvpInvitationAlert invitation;

	void Update ()
	{
		if (openTime > 0 && goCount) {
			var current = Time.time - openTime;
			// Example: with refuseTime 10 and openTime 100, at time 103.2 countDown is 6.8, which
			// is shown as 7.
			var countDown = refuseTime - current;

			invitation.leftTime = (int)Mathf.Ceil (countDown);

			timeout.text = ColorPresets.FormatColorKey("({0}s)", (int)Mathf.Ceil (countDown));

			if (countDown <= 0) {
				// openTime is cleared first so that the deletion happens only once.
				openTime = 0;
                TheLoveOfCupidControl.Instance.inviteCtrl.DeleteInvitation(invitation);
			}
		}

	}

	public void Init(ref PvpInvitationAlert invitation)
	{
		this.invitation = invitation;

		SetSvip (invitation.nobelGrade, invitation.nobelLevel);
		SetPlayerVip (invitation.vipLevel);
		SetRankInfo (invitation.vipRank, invitation.glamourRank, invitation.hotRank);

        AvatarUtil.GetAvatarTexture (invitation.playerId, invitation.avatar, (SexType)invitation.playerSex, texture);
		lblPlayerName.text = invitation.playerName;
		// A leftTime of -1 means no remaining time was given, so the configured refuse time is
		// used.
		if (invitation.leftTime == -1)
			refuseTime = GlobalConfig.Get<int> ("CoupleRaceMatchingRefuseTime");
		else
			refuseTime = invitation.leftTime;
		goCount = true;
		openTime = Time.time;
	}

	public void OnBtnOK ()
	{
		// Only invitations in Cupid room mode act on accept.
		if (invitation.roomMode == RoomMode.Cupid) {
            TheLoveOfCupidSend.EnterTeamRoom(invitation.roomId);
			TheLoveOfCupidControl.Instance.inviteCtrl.ClearAllInvitation ();
		}
	}

	public void OnBtnRefuse ()
	{
		TheLoveOfCupidControl.Instance.inviteCtrl.DeleteInvitation(invitation);
	}

	public void SetSvip (int SvipGrade, int Sviplevel)
	{
		spriteSvip.gameObject.SetActive (SvipData.isSvip (SvipGrade, Sviplevel));
        spriteSvip.spriteName = SvipData.svipIcon(SvipGrade, Sviplevel);
		// Names of SVIP senders use the SVIP color; all other names are white.
		if (SvipData.isSvip (SvipGrade, Sviplevel)) {
			lblPlayerName.color = SvipData.SvipNameColor ();
		} else {
			lblPlayerName.color = Color.white;
		}
        topGrid.repositionNow = true;
	}

	public void SetPlayerVip (int vipLevel)
	{
		if (vipLevel > 0) {
			lblPlayerVip.text = vipLevel.ToString ();
			objVIP.SetActive(true);
			// The grid moves right when the VIP block is visible and left when it is hidden.
			topGrid.transform.localPosition = new Vector3 (-67.3f,18.2f,0);
            topGrid.repositionNow = true;
		}
        else
        {
            objVIP.SetActive(false);
            topGrid.transform.localPosition = new Vector3 (-123.9f, 18.2f, 0);
            topGrid.repositionNow = true;
        }
	}

	/// <summary>
	/// Candidates are gathered in a fixed order, noble, then glamour, then popularity, and only the
	/// first is shown. Example: vipRank 0, glamourRank 15 and hotRank 3 show glamour "TOP20".
	/// </summary>
	public void SetRankInfo(int vipRank,int glamourRank,int hotRank)
	{
		lblRankInfo.gameObject.SetActive(false);
		List<string> param = new List<string> ();
		if (vipRank > 0 && vipRank <= 500)
		{
			param.Add (GetRankDescribe (Singleton<UIText>.Instance.GetTextValue ("贵族榜"), vipRank));
		} 
		if (glamourRank > 0)
		{
			param.Add (GetRankDescribe (Singleton<UIText>.Instance.GetTextValue ("星尚榜"), glamourRank ));
		}
		if (hotRank > 0 )
		{
			param.Add (GetRankDescribe (Singleton<UIText>.Instance.GetTextValue ("人气榜"), hotRank ));
		}
		// An empty first entry, for example a rank above 500, leaves the label hidden.
		if(param.Count >= 1 && !param[0].IsNullOrEmpty())
		{
			lblRankInfo.GetComponent<UILabel> ().text = param[0];
			lblRankInfo.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Ranks 1–10 show the exact place, and 11–500 fall into TOP20, 50, 100 or 500 bands. Ranks
	/// outside 1–500 give an empty string.
	/// </summary>
	string GetRankDescribe(string rankName, int rank)
	{
		string text = string.Empty;
		if (rank >= 1 && rank <= 10)
		{
			text = ColorPresets.FormatColor (Singleton<UIText>.Instance.GetTextValue("[#10]本周{0}\n第{1}名[-]"), rankName, rank);
		}
		else if (rank >= 11 && rank <= 20)
		{
			text = ColorPresets.FormatColor (Singleton<UIText>.Instance.GetTextValue("[#7]本周{0}\nTOP20[-]"), rankName);
		}
		else if (rank >= 21 && rank <= 50)
		{
			text = ColorPresets.FormatColor (Singleton<UIText>.Instance.GetTextValue("[#7]本周{0}\nTOP50[-]"), rankName);
		}
		else if (rank >= 51 && rank <= 100)
		{
			text = ColorPresets.FormatColor (Singleton<UIText>.Instance.GetTextValue("[#7]本周{0}\nTOP100[-]"), rankName);
		}
		else if (rank >= 101 && rank <= 500)
		{
			text = ColorPresets.FormatColor (Singleton<UIText>.Instance.GetTextValue("[#7]本周{0}\nTOP500[-]"), rankName);
		}
		return text;
	}
}
