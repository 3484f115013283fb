/*
 * Keeps the incoming invitations, one per sender id, and shows them as CupidInviteBar rows in a
 * wrap table. New invitations are ignored while the team has more than one player. The panel hides
 * itself when the list empties, and a waiting-count label appears once the list exceeds the
 * configured number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CupidInviteController : MonoBehaviour
{
	public UIWrapTable wrapTable;
	public UILabel lblWaiting;

	List<PvpInvitationAlert> invitationList = new List<PvpInvitationAlert> ();

	void Awake ()
	{
		wrapTable.OnItemChange = OnItemChange;
	}

	public void Show (PvpInvitationAlert invitation)
	{
        if (TheLoveOfCupidControl.Instance != null && TheLoveOfCupidControl.Instance.playerNum > 1)
        {
			return;
		}
		// Senders are matched by playerId; for a known sender the stored entry is not replaced,
		// only the UI is refreshed.
		if (!invitationList.Find (delegate(PvpInvitationAlert alert) {
			return alert.playerId == invitation.playerId;
		})) {
			AddInvitation (invitation);
		}else{
			UpdateInvitationUI();
		}
		gameObject.SetActive (true);
	}
    public void AddInvitation(PvpInvitationAlert invitation)
    {
        invitationList.Add(invitation);
        UpdateInvitationUI();
    }
	public void DeleteInvitation(PvpInvitationAlert invitation)
	{
		// Every entry with the given playerId is removed.
		for(int i=0;i<invitationList.Count;i++)
		{
			if(invitationList[i].playerId == invitation.playerId)
			{
				invitationList.RemoveAt (i);
			}
		}
		UpdateInvitationUI ();
	}

	public void ClearAllInvitation ()
	{
		invitationList.Clear ();
		gameObject.SetActive (false);
	}

	public void UpdateInvitationUI ()
	{
		if (invitationList == null || invitationList.Count == 0) {
			gameObject.SetActive (false);
			return;
		}
		// Example: with the config at 2, showCount is 3; five invitations then give a waiting
		// count of 3.
		int showCount = GlobalConfig.Get<int>("CoupleRaceMatchingMessageNum")+1;
		if (invitationList.Count >= showCount)
		{
			int waitingCount = invitationList.Count - GlobalConfig.Get<int>("CoupleRaceMatchingMessageNum");
			lblWaiting.text = ColorPresets.FormatColor("还有\n[#10]{0}[-]条\n待处理", waitingCount.ToString());
			lblWaiting.gameObject.SetActive(true);
			List<PvpInvitationAlert> tempInvitationList = new List<PvpInvitationAlert>();
			// When the waiting label shows, the table is sized from the first two entries.
			for (int i = 0;i<2;i++)
			{
				tempInvitationList.Add(invitationList[i]);
			}
			wrapTable.UpdateWrapTable (tempInvitationList.Count);
		}else{
			lblWaiting.gameObject.SetActive(false);
			wrapTable.UpdateWrapTable (invitationList.Count);
		}
	}

	void OnItemChange(int index, Transform tran)
	{
		// The wrap table index reads invitationList directly.
		var data = invitationList[index];
		tran.GetComponent<CupidInviteBar>().Init(ref data);
	}
}
