/*
 * Runs the recommended-player card panel and keeps the next batch of players loaded in advance. A
 * list passed to UpdatePlayerCard is shown in the wrap table when canUpdateNow is true, which also
 * schedules a delayed RequestNewRoommate. The next list passed in is held in preloadPlayerList
 * instead, and UpdatePreloadPlayer or OnButtonChange swaps it in later. A CountDownSTimer drives
 * the refresh cooldown. Its ticks go out through the shared TheLoveOfCupidControl
 * CountTimeListener, and ShowCountTime updates the label from them and re-enables the change
 * button at zero. A photo click requests the player's photo library and opens the big photo view
 * when the reply arrives.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CupidHeartMeet : MonoBehaviour
{
	/// <summary>
	/// These three dictionaries are replaced wholesale by GetPictureListReceive with the data from
	/// each reply.
	/// </summary>
	Dictionary<int, string> PhotoLibrary = new Dictionary<int, string> ();
	Dictionary<int, int> PhotoLibraryLike = new Dictionary<int, int> ();
	Dictionary<int, int> likes = new Dictionary<int, int> ();
	public GameObject RootFindFails;
	public GameObject RootFinding;
	public GameObject RootHead;
	public GameObject RootRecommand;
	public GameObject flashEffect;
	public GameObject BtnChange;
	public GameObject BtnDidChange;
	public List<GameObject> BtnInvites;
	public GameObject SpriteClick;
	public UILabel lblCountTime;
	public UILabel lblSvipTips;
	public UITexture avatarTexture;
	public UITexture avatarBoyTexture;
	public UITexture avatarGirlTexture;
	public UIBigPhotoLibrary photoLibrary;

	public UIWrapTable wrapTable;

	/// <summary>
	/// Set to true by OnCountTimeOut when the cooldown ends.
	/// </summary>
	bool canChangePlayer = false;
	/// <summary>
	/// True when the cooldown has run out and a fresh request is due. It starts true,
	/// UpdatePlayerCard clears it when it starts a countdown, and OnCountTimeOut sets it again.
	/// </summary>
	public bool shouldRequestNew = true;
	/// <summary>
	/// Alternates on every UpdatePlayerCard call: true means the next list is shown, false means it
	/// is held as the preload. StartFastInvite, showFindSuccess and showFindFailed do nothing while
	/// it is false.
	/// </summary>
	public bool canUpdateNow = true;
	/// <summary>
	/// Replaced by each startCountDown and holds the seconds and minutes of the latest tick.
	/// </summary>
	public CountTime countTime;

	CountDownSTimer timer;
	List<PlayerCard> playerList;
	/// <summary>
	/// Holds the batch fetched ahead of time until it is swapped in; null when nothing is waiting.
	/// </summary>
	List<PlayerCard> preloadPlayerList;

	/// <summary>
	/// Reused for each photo click; only its id, sex and server fields are overwritten.
	/// </summary>
	PlayerData playerData = new PlayerData ();

	void Awake ()
	{
		// Removing before adding keeps ShowCountTime subscribed at most once on the shared
		// listener.
		TheLoveOfCupidControl.Instance.CountTimeListener -= ShowCountTime;
		TheLoveOfCupidControl.Instance.CountTimeListener += ShowCountTime;
		// The wrap table calls OnItemChange once for each slot it binds during UpdateWrapTable.
		wrapTable.OnItemChange = OnItemChange;
	}

	void OnEnable ()
	{
		// inviteState lives on the shared control, so the toggle sprite is refreshed every time
		// the panel is enabled.
		UpdateInviteUI ();
	}

	/// <summary>
	/// Example: the first call, with canUpdateNow true, shows the list, flips the flag to false and
	/// schedules a preload. The second call stores its list and flips the flag back, so the third
	/// call shows again.
	/// </summary>
	public void UpdatePlayerCard (List<PlayerCard> playerList)
	{
		if (canUpdateNow) {
			this.playerList = playerList;
			wrapTable.UpdateWrapTable (this.playerList.Count);

			// The SVIP tip appears only for batches of fewer than three players.
			lblSvipTips.gameObject.SetActive (this.playerList.Count < 3);

			string svipNameColor = ColorPresets.ColorToHexString (SvipData.SvipNameColor ());
			lblSvipTips.text = string.Format (Singleton<UIText>.Instance.GetTextValue ("成为[{0}]王爵[-]，每次将多推荐一名玩家"), svipNameColor);

			// This runs before canUpdateNow is cleared, because showFindSuccess returns at once
			// when the flag is false.
			showFindSuccess ();

			canUpdateNow = false;
			RequestPreload ();
		} else {
			preloadPlayerList = playerList;
			canUpdateNow = true;
		}

		// The countdown starts once per cooldown; lists that arrive while shouldRequestNew is
		// false do not restart it.
		if (shouldRequestNew) {
			startCountDown (GlobalConfig.Get<int> ("CoupleRaceMatchingRefreshCD"));
			shouldRequestNew = false;
		}

		// These override the buttons that showFindSuccess just enabled. The cooldown button stays
		// until OnCountTimeOut.
		BtnChange.SetActive (false);
		BtnDidChange.SetActive (true);
	}

	/// <summary>
	/// Shows the stored batch and discards it. Unlike UpdatePlayerCard, it always restarts the
	/// countdown and neither changes canUpdateNow nor schedules another preload.
	/// </summary>
	public void UpdatePreloadPlayer ()
	{
		if (preloadPlayerList == null) {
			return;
		}

		playerList = preloadPlayerList;
		wrapTable.UpdateWrapTable (playerList.Count);

		lblSvipTips.gameObject.SetActive (playerList.Count < 3);
		string svipNameColor = ColorPresets.ColorToHexString (SvipData.SvipNameColor ());
		lblSvipTips.text = string.Format (Singleton<UIText>.Instance.GetTextValue ("成为[{0}]王爵[-]，每次将多推荐一名玩家"), svipNameColor);

		preloadPlayerList = null;
		showFindSuccess ();

		startCountDown (GlobalConfig.Get<int> ("CoupleRaceMatchingRefreshCD"));

		BtnChange.gameObject.SetActive (false);
		BtnDidChange.gameObject.SetActive (true);
	}

	/// <summary>
	/// Fills one card slot. With one or two players the content shifts to -220 and index maps straight
	/// through; otherwise it shifts to -460 and the first two entries swap, so playerList[0], the
	/// hot card, sits in the middle slot.
	/// </summary>
	void OnItemChange (int index, Transform tran)
	{
		if (playerList == null) {
			D.LogError ("playerList is null!Fxxk!");
			return;
		}

		bool isHot = false;
		if (playerList.Count <= 2) {
			isHot = index == 0;
			// WrapContent is looked up by child path, so renaming "Content" or "WrapContent"
			// breaks this.
			wrapTable.transform.Find ("Content").Find ("WrapContent").transform.localPosition = new Vector3 (-220, 0, 0);
			tran.GetComponent<CupidPlayerCard> ().Init (playerList [index], isHot);
			// Each slot gets its own offset of 20000 per index; for example, index 2 gives (40000,
			// 50000, 0).
			tran.GetComponent<CupidPlayerCard> ().SetShotPlacePostion (new Vector3 (20000 * index, 50000, 0));
		} else {
			wrapTable.transform.Find ("Content").Find ("WrapContent").transform.localPosition = new Vector3 (-460, 0, 0);
			// Only slots 0 to 2 are filled in this branch.
			if (index == 0) {
				tran.GetComponent<CupidPlayerCard> ().Init (playerList [1], false);
				tran.GetComponent<CupidPlayerCard> ().SetShotPlacePostion (new Vector3 (20000 * index, 50000, 0));
			} else if (index == 1) {
				tran.GetComponent<CupidPlayerCard> ().Init (playerList [0], true);
				tran.GetComponent<CupidPlayerCard> ().SetShotPlacePostion (new Vector3 (20000 * index, 50000, 0));
			} else if (index == 2) {
				tran.GetComponent<CupidPlayerCard> ().Init (playerList [2], false);
				tran.GetComponent<CupidPlayerCard> ().SetShotPlacePostion (new Vector3 (20000 * index, 50000, 0));
			}
		}

		// Each bound slot adds its invite button here so hideButtonsWhenClose can reach it.
		// ExitNewFastInvite empties the list.
		BtnInvites.Add (tran.Find ("Root").Find ("BtnInvite").gameObject);
	}

	void RequestPreload ()
	{
		// The delay comes from config, in seconds. Invoke works by method name, so this string
		// must match RequestNewRoommate.
		Invoke ("RequestNewRoommate", GlobalConfig.Get<float> ("CoupleRaceMatchingAdvanceLoad"));
	}

	public void CancelRequestPreload ()
	{
		CancelInvoke ("RequestNewRoommate");
	}

	public void OnButtonCanInviteClick ()
	{
		// The current state is captured and the flipped value is sent. It is applied only when the
		// reply code is 0; for example, state 0 sends 1 and becomes 1 on success.
		int inviteState = TheLoveOfCupidControl.Instance.inviteState;
		TheLoveOfCupidControl.Instance.callBackSetInviteState = delegate(int rtCode) {
			if (rtCode == 0) {
                TheLoveOfCupidControl.Instance.inviteState = inviteState == 0 ? 1 : 0;
			}
			else
				Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("网络错误"), 2f, ToastMark.correct);
			UpdateInviteUI ();
			// The callback unregisters itself so that a later reply cannot run it again.
			TheLoveOfCupidControl.Instance.callBackSetInviteState = null;
            Loading.DismissSimple();
		};
        TheLoveOfCupidSend.setCanInviteOnOtherMode(inviteState == 0 ? 1 : 0);

	}

	public void OnButtonFind ()
	{
		if (!SceneTheLoveOfCupid.IsCupidOpen ()) {
			SceneTheLoveOfCupid.ToastCupidOpenTime ();
			return;
		}
		// After the cooldown a fresh request is sent. Otherwise the current list goes back through
		// UpdatePlayerCard, which shows or stores it depending on canUpdateNow.
		if (shouldRequestNew) {
			RequestNewRoommate ();
		} else {
			UpdatePlayerCard (playerList);
		}
	}

	public void OnButtonChange ()
	{
		if (!SceneTheLoveOfCupid.IsCupidOpen ()) {
			TheLoveOfCupidControl.Instance.newFastInvite.hideButtonsWhenClose ();
			if(GameObjectTools.GetActive(RootFinding))
				showFindFailed ();
			SceneTheLoveOfCupid.ToastCupidOpenTime ();
			return;
		}

		// A ready preload is swapped in without a server round trip.
		if (preloadPlayerList != null && preloadPlayerList.Count > 0) {
            UpdatePreloadPlayer();
			flashEffect.SetActive (false);
			// Turning the effect off and then on restarts it.
			flashEffect.SetActive (true);
		} else {
			// Setting this to true makes the coming reply be shown rather than stored, and lets
			// StartFastInvite below run.
			canUpdateNow = true;
			CancelRequestPreload ();
			TheLoveOfCupidControl.Instance.CheckHeartMeetOpenNow (delegate(int openState) {
				// An open state of 0 means the event has ended.
				if (openState == 0) {
					MsgBox.Show (Singleton<UIText>.Instance.GetTextValue ("心动偶遇已结束，请下次再来"), MsgBoxType.OK_ONLY, delegate(MsgBoxEvent @event) {
						TheLoveOfCupidControl.Instance.newFastInvite.hideButtonsWhenClose ();
						if(GameObjectTools.GetActive(RootFinding))
							showFindFailed ();
					});
				} else {
					RequestNewRoommate ();
					StartFastInvite ();
				}
			});
		}
	}

	public void OnButtonDidChange ()
	{
		Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("刷新频率太快，请休息一下吧"), 2f, ToastMark.correct);
	}

	/// <summary>
	/// Sprite is shown only for inviteState 1.
	/// </summary>
	void UpdateInviteUI ()
	{
		SpriteClick.SetActive (TheLoveOfCupidControl.Instance.inviteState == 1);
	}

	public void StartFastInvite ()
	{
		if (!canUpdateNow) {
			return;
		}

		// The uploaded avatar is used only when the player has one and uploads are enabled in
		// config. Otherwise a generated head is chosen by sex.
		if (!Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Avatar.IsNullOrEmpty () && GlobalConfig.IsOpenUploadAvatar) {
			AvatarUtil.GetAvatarTexture (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo, avatarTexture, true, false);
			avatarBoyTexture.gameObject.SetActive (false);
			avatarGirlTexture.gameObject.SetActive (false);
			avatarTexture.gameObject.SetActive (true);
		} else {
			PlayerHeadMaker.GetInstance ().setHeadTexture (avatarTexture, (SexType)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex);
			avatarTexture.gameObject.SetActive (true);
		}
		gameObject.SetActive (true);
		RootFinding.SetActive (true);
		RootFindFails.SetActive (false);
		RootRecommand.SetActive (false);
		RootHead.SetActive (true);
	}

	public void showFindSuccess ()
	{
		if (!canUpdateNow) {
			return;
		}
		RootFinding.SetActive (false);
		RootFindFails.SetActive (false);
		RootRecommand.SetActive (true);
		RootHead.SetActive (false);
		BtnChange.gameObject.SetActive (true);
		BtnDidChange.gameObject.SetActive (false);
		gameObject.SetActive (true);
	}

	public void showFindFailed ()
	{
		if (!canUpdateNow) {
			return;
		}
		Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("FastInviteTimeOut"), 2f, ToastMark.correct);
		avatarBoyTexture.gameObject.SetActive (false);
		avatarGirlTexture.gameObject.SetActive (false);
		avatarTexture.gameObject.SetActive (false);
		RootFinding.SetActive (false);
		RootFindFails.SetActive (true);
		RootRecommand.SetActive (false);
		RootHead.SetActive (true);
	}

	public void hideButtonsWhenClose ()
	{
		for (int i = 0; i < BtnInvites.Count; i++) {
			// Buttons kept from earlier slots may have been destroyed, so null entries are
			// skipped.
			if (BtnInvites [i] != null)
				BtnInvites [i].SetActive (false);
		}

		BtnChange.SetActive (false);
		BtnDidChange.SetActive (false);
		RootFindFails.SetActive (false);
	}

	public void RequestNewRoommate ()
	{
		TheLoveOfCupidSend.findTeammateNew ();
	}

	public void CancelNewFastInvite ()
	{
		TheLoveOfCupidSend.cancelTeammateNew ();

		// Outside the open window the open-state check is skipped.
		if (!SceneTheLoveOfCupid.IsCupidOpen ()) {
			return;
		}
		TheLoveOfCupidControl.Instance.CheckHeartMeetOpenNow (null);
	}

	public void ExitNewFastInvite ()
	{
		// Resetting the flag and cancelling the scheduled preload makes the next batch after
		// reopening display immediately.
		canUpdateNow = true;
		CancelRequestPreload ();
		gameObject.SetActive (false);
		BtnInvites.Clear ();
	}

	void startCountDown (int leftTime)
	{
		int limitSeconds = leftTime;
		// The old timer is stopped so that only one countdown ticks at a time.
		if (timer != null) {
			timer.Stop ();
		}
		timer = new CountDownSTimer (limitSeconds, null, OnCounting);
		countTime = new CountTime ();
	}

	void OnCounting (int day, int hour, int min, int sec, object extra)
	{
		// Negative components are clamped to 0; the day and hour values are ignored.
		if (sec < 0) {
			sec = 0;
		}

		if (min < 0) {
			min = 0;
		}

		// The timer stops once both minutes and seconds reach zero.
		if (timer != null && sec <= 0 && min <= 0) {
			timer.Stop ();
		}
		this.countTime.sec = sec;
		this.countTime.min = min;
        if (TheLoveOfCupidControl.Instance != null && TheLoveOfCupidControl.Instance.CountTimeListener != null) {
            // Ticks go out through the shared listener, so ShowCountTime receives them only while
            // it is subscribed from Awake.
            TheLoveOfCupidControl.Instance.CountTimeListener(sec, min);
		}
	}

	void ShowCountTime (int sec, int min)
	{

		if (lblCountTime != null) {
			// Only the seconds appear, for example "(15)" after the translated text.
			lblCountTime.text = Singleton<UIText>.Instance.GetTextValue ("换一批") + string.Format ("({0})", sec.ToString ());
		}
		// Timeout handling also requires the control's inviteCtrl to exist.
		if (min <= 0 && sec <= 0 &&  TheLoveOfCupidControl.Instance != null &&  TheLoveOfCupidControl.Instance.inviteCtrl != null) {
			OnCountTimeOut ();
		}
	}

	void OnCountTimeOut ()
	{
		shouldRequestNew = true;
		canChangePlayer = true;

		BtnChange.gameObject.SetActive (true);
		BtnDidChange.gameObject.SetActive (false);
	}

	public void ClearCache ()
	{
		if (timer != null) {
			timer.Stop ();
		}
		// Both subscriptions are dropped so this panel receives no more callbacks.
		RefitAction.Instance.onReceivephotoLibraryInfos -= GetPictureListReceive;

        TheLoveOfCupidControl.Instance.CountTimeListener -= ShowCountTime;
    }

	public void OnPhotoClick (int playerId, int playerSex, int zoneId)
	{
		playerData.PlayerId = playerId;
		playerData.Sex = playerSex;
		playerData.ServerId = zoneId;
		GetPictureList ();
	}

	public void GetPictureList ()
	{
		// Removing before adding keeps a single subscription even after repeated clicks.
		RefitAction.Instance.onReceivephotoLibraryInfos -= GetPictureListReceive;
		RefitAction.Instance.onReceivephotoLibraryInfos += GetPictureListReceive;

		if (playerData != null) {
			PhotoLibrarySend.GetPictureList (playerData.PlayerId);
		}
	}

	public void GetPictureListReceive (Dictionary<int, string> PhotoLibrary, Dictionary<int, int> PhotoLibraryLike, Dictionary<int, int> likes, int popularity)
	{
		// It unsubscribes at once so that later photo-library replies do not reach this handler.
		RefitAction.Instance.onReceivephotoLibraryInfos -= GetPictureListReceive;

		this.PhotoLibrary = PhotoLibrary;
		this.PhotoLibraryLike = PhotoLibraryLike;
		this.likes = likes;
		Loading.DismissTransparent ();
		if (PhotoLibrary.Count == 0) {
			Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("该玩家暂未上传相册"), 2f, ToastMark.correct);
			return;
		}

		// The view opens only if photoLibrary has no child named "BigPhotoLibraryShow"; the view
		// starts at index 0.
		if (!GameObjectTools.ContainChild (photoLibrary.transform, "BigPhotoLibraryShow")) {
			this.photoLibrary.gameObject.SetActive (true);
			this.photoLibrary.Show (playerData, PhotoLibrary, PhotoLibraryLike, 0);
		}
	}
}
