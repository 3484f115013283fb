/*
 * Runs the PVP room hall. It shows one page of rooms for the chosen game mode and room channel,
 * lets the player page through them, and sends taps into the join, password, create, search and
 * quick-match flows. Toggle handlers change _gameMode or _roomChannel, reset beginIndex to 1 and
 * call GetRoomListByGameMode, which shows a loading overlay and asks RoomHallSend for PAGE_COUNT
 * rooms from a start index. Replies arrive through callbacks that Register installs on the shared
 * PvpHallGameModel and PvpRoomGameModel singletons and that OnDestroy clears.
 * OnGetRoomListResponse fills _roomsInfoList and the wrap table, and OnItemChange draws each row
 * from that list. A coroutine keeps highlighting a membership or SVIP room on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using UnityEngine;


public class UIPvpHallGame : UIBase
{
	/// <summary>
	/// Holds only the rows of the current page. Each list reply replaces it, and OnItemChange and
	/// ShowMemberShipTip index it by row number.
	/// </summary>
	private readonly List<RoomHallVo> _roomsInfoList = new List<RoomHallVo>();

	private GameMode _gameMode = GameMode.All;

	public UIWrapTable WrapTableRooms;

	public UIPvpSearchRoomWindow PvpSearchWindow;

	public UIPvpSearchRoomWindow SearchRoomWindow;

	public UIButton BtnPvpShop;

	public UIButton BtnCreateRoom;

	public UITable TglsGameModeGrid;

	public List<UIToggle> TglsGameMode;

	public UIGrid RootRoomLevel;

	public List<UIToggle> TglsRoomChannel;

	public PvpFastSelectGameMode PvpFastSelectGameMode;

	public GameObject GoShadeLastPage;

	public GameObject GoShadeNextPage;

	public GameObject GoRootCenter;

	public GameObject GoRootBottomRight;

	public GameObject GoRootLovers;

	/// <summary>
	/// Number of rooms requested per page. It is also the step OnNextPage and OnLastPage move by,
	/// and the count UpdatePageUI checks to decide whether a next page can exist.
	/// </summary>
	[HideInInspector]
	public const int PAGE_COUNT = 6;

	private RoomChannel _roomChannel;

	private int dataCount;

	/// <summary>
	/// One-based start index of the page on screen. Each list reply sets it, and ResetToggleFlag
	/// puts it back to 1.
	/// </summary>
	private int beginIndex = 1;

	/// <summary>
	/// The channel toggle that was last accepted. When a restricted channel is refused, the
	/// message-box callbacks switch this toggle back on so the toggles match _roomChannel again.
	/// </summary>
	private UIToggle tempToggle;

	private bool _backFromRoom;

	private Tip tipPvp;

	/// <summary>
	/// Register runs first so the reply callbacks are in place. OnInitToggle then selects the first
	/// game-mode toggle and the default channel.
	/// </summary>
	public override void OnInit()
	{
		base.OnInit();
		Register();
		_roomsInfoList.Clear();
		OnInitToggle();
		StartCoroutine(ShowMemberShipTip());
		RootRoomLevel.Reposition();
		tipPvp = Singleton<TipManager>.Instance.GetTip(FocusId.PVPFocus);
		tipPvp.Click(3);
		tipPvp.Register(BtnCreateRoom.gameObject, 4);
		tipPvp.Display(4);
	}

	/// <summary>
	/// Hides the fast-select and search windows whenever the hall is deactivated, so they are not
	/// still open when it comes back.
	/// </summary>
	private void OnDisable()
	{
		StopCoroutine("ShowMemberShipTip");
		PvpFastSelectGameMode.gameObject.SetActive(value: false);
		PvpSearchWindow.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Each assignment replaces whatever handler the shared model held, so only the latest hall
	/// instance gets these replies. OnDestroy nulls the same four.
	/// </summary>
	private void Register()
	{
		PvpRoomGameModel.Instance.EnterRoomFailedResponse = OnEnterRoomFailedResponse;
		PvpHallGameModel.Instance.GetRoomInfoResponse = OnGetRoomInfoResponse;
		PvpRoomGameModel.Instance.GetRoomInfoFailedResponse = OnGetRoomInfoFailedResponse;
		PvpHallGameModel.Instance.GetRoomListResponse = OnGetRoomListResponse;
		WrapTableRooms.OnItemChange = OnItemChange;
	}

	private void OnDestroy()
	{
		PvpRoomGameModel.Instance.EnterRoomFailedResponse = null;
		PvpHallGameModel.Instance.GetRoomInfoResponse = null;
		PvpRoomGameModel.Instance.GetRoomInfoFailedResponse = null;
		PvpHallGameModel.Instance.GetRoomListResponse = null;
	}

	/// <summary>
	/// After a failed room entry, goes back to the hall view for the current channel and reloads
	/// the current page.
	/// </summary>
	public void OnEnterRoomFailedResponse(int rtCode)
	{
		PvpUiManager.Instance.ShowRoomUi(OrderHallUI.Hall, _roomChannel);
		GetRoomListByGameMode(_gameMode, _roomChannel);
	}

	/// <summary>
	/// Handles room details fetched before joining. A room with status 1 gets a toast and the
	/// search window's success handler is unhooked. A channel for which PVPChannelData returns a
	/// message shows that message. A room with a password opens the search window in password mode.
	/// Any other room is joined directly.
	/// </summary>
	private void OnGetRoomInfoResponse(RoomHallVo roomData)
	{
		if (roomData.roomStatus == 1)
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GAMEHALL_PLAYING"), 2f, ToastMark.correct);
			PvpRoomGameModel.Instance.EnterRoomEnd -= UIPvpSearchRoomWindow.OnSearchRoomSuccess;
		}
		else
		{
			string stringPvpRoomChoose = Singleton<PVPChannelData>.Instance.GetStringPvpRoomChoose(roomData.roomChannel);
			if (!string.IsNullOrEmpty(stringPvpRoomChoose))
			{
				MsgBox.Show(Singleton<UIText>.Instance.GetTextValue(stringPvpRoomChoose), MsgBoxType.OK_ONLY);
			}
			else if (!string.IsNullOrEmpty(roomData.password))
			{
				PvpSearchWindow.WindowType = SearchWindowType.PASSWD;
				// The room id and password go into static fields on UIPvpSearchRoomWindow, which
				// the password window reads.
				UIPvpSearchRoomWindow._RoomId = roomData.roomId;
				UIPvpSearchRoomWindow._PasswdRoom = roomData.password;
				PvpSearchWindow.Visable = true;
			}
			else
			{
				// Sends the join request with roomId and isInvite false. It then shows a loading
				// overlay with a 15-second value and a callback that shows the network-failure
				// toast.
				NetPacket netPacket = new NetPacket();
				netPacket.SetField("roomId", roomData.roomId);
				netPacket.SetField("isInvite", value: false);
				NetManager.Instance.GSend(netPacket, 60, 5);
				Loading.ShowSimple(15f, false, delegate
				{
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
				});
			}
		}
	}

	/// <summary>
	/// If a request for an earlier page (startIndex below beginIndex and above 1) comes back empty,
	/// it steps back one more page. For example, with beginIndex 13, requesting 7 and getting
	/// nothing moves to 7 and then requests 1. Any other reply, even an empty one, replaces the
	/// page. A null list leaves everything as it was, but the loading overlay is still dismissed.
	/// </summary>
	private void OnGetRoomListResponse(int startIndex, List<RoomHallVo> list)
	{
		if (list != null)
		{
			if (list.Count == 0 && startIndex < beginIndex && startIndex > 1)
			{
				beginIndex = startIndex;
				OnLastPage();
			}
			else
			{
				beginIndex = startIndex;
				_roomsInfoList.Clear();
				_roomsInfoList.AddRange(list);
				// The row count follows the new page. OnItemChange indexes _roomsInfoList by row,
				// so the two must stay equal.
				WrapTableRooms.ItemCount = _roomsInfoList.Count;
				UpdatePageUI(startIndex, list.Count);
			}
		}
		Loading.DismissImmediate();
	}

	/// <summary>
	/// Dismisses the loading overlay, shows an error toast and reloads the current page.
	/// </summary>
	public void OnGetRoomInfoFailedResponse()
	{
		Loading.DismissSimple();
		Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GAMEROOM_GETROOM_ERROR"), 2f, ToastMark.correct);
		GetRoomListByGameMode(_gameMode, _roomChannel);
	}

	/// <summary>
	/// Fills one table row from _roomsInfoList[index]. Child widgets are found by name, so the row
	/// prefab must keep these child names. If the list is empty, the table is cleared instead.
	/// </summary>
	private void OnItemChange(int index, Transform target)
	{
		if (_roomsInfoList == null || _roomsInfoList.Count == 0)
		{
			WrapTableRooms.ItemCount = 0;
			return;
		}
		RoomHallVo roomHallVo = _roomsInfoList[index];
		target.GetComponent<UIGameRoomTableItem>()._RoomData = _roomsInfoList[index];
		NGUITools.SetActive(target.gameObject, state: true);
		UITexture sprIconRoomType = target.FindChild("SprIconRoomType").GetComponent<UITexture>();
		UILabelRolling roomNameLabel = target.Find<UILabelRolling>("LblRoomName");
		roomNameLabel.StartRolling(_roomsInfoList[index].Name, 2f, 0.7f, 1f);
		// When isRandom is not -5, its value is used as the map id; otherwise mapId is used. For
		// example, isRandom 12 with mapId 3 shows the icon of map 12. If the map is not found, an
		// error with mapId is logged.
		int mapId = ((roomHallVo.isRandom != -5) ? roomHallVo.isRandom : roomHallVo.mapId);
		MapInfo map = Singleton<MapConfig>.Instance.GetMap(mapId);
		if (map != null)
		{
			Singleton<ResourcesManager>.Instance.CreatBase(Utils.GetIconPath(map.mapIcon), map.mapIcon, delegate(BaseGenerate bg, object extra)
			{
				sprIconRoomType.mainTexture = bg.BaseLoadObject as Texture;
			}, roomHallVo.mapId, true, false, false, false, false);
		}
		else
		{
			D.LogError("没有找到地图ID=" + roomHallVo.mapId);
		}
		UISprite roomTypeSprite = target.FindChild("SprLblType").GetComponent<UISprite>();
		roomTypeSprite.spriteName = string.Format("PVPScene_icotuyangtxt_Button_Normal{0}", PvpUtil.GetCodeIconRoomType(roomHallVo.gameMode, roomHallVo.roomMode));
		UISprite passwordSprite = target.FindChild("SprHasPasswd").GetComponent<UISprite>();
		NGUITools.SetActive(passwordSprite.gameObject, !string.IsNullOrEmpty(roomHallVo.password));
		GameObject gamingMark = target.FindChild("SprIsGaming").gameObject;
		NGUITools.SetActive(gamingMark, roomHallVo.roomStatus == 1);
		UILabel memberCountLabel = target.FindChild("LblMemberCount").GetComponent<UILabel>();
		memberCountLabel.text = GetRoomTypeText(roomHallVo);
		UISprite memberShipSprite = target.FindChild("MemberShipSprite").GetComponent<UISprite>();
		UISprite svipSprite = target.FindChild("SVIPSprite").GetComponent<UISprite>();
		// SVIP rooms show the SVIP badge and the alternate background. Other rooms show the
		// membership badge chosen from isMembershipRoom.
		if (roomHallVo.isSvipRoom == 0)
		{
			memberShipSprite.gameObject.SetActive(value: true);
			svipSprite.gameObject.SetActive(value: false);
			memberShipSprite.spriteName = MembershipCardData.GetMemberShipIcon(MembershipCardData.ConvertTo(roomHallVo.isMembershipRoom));
		}
		else
		{
			svipSprite.gameObject.SetActive(value: true);
			svipSprite.spriteName = SvipData.svipIcon(1, 0);
			memberShipSprite.gameObject.SetActive(value: false);
		}
		UISprite backgroundSprite = target.FindChild("SpriteBackground").GetComponent<UISprite>();
		backgroundSprite.spriteName = ((roomHallVo.isSvipRoom == 0) ? "PVPScene_jijiazhaobg_Background_Normal" : "PVPScene_jijiazhaobg_Background_Normal3");
		int playerNum = roomHallVo.playerNum;
		int playerNumMax = roomHallVo.playerNumMax;
		// A full room draws its count in red (6/6) and any other in green (5/6).
		if (playerNum == playerNumMax)
		{
			memberCountLabel.color = new Color(0.94f, 0.09f, 0.09f);
		}
		else
		{
			memberCountLabel.color = new Color(0.72f, 0.91f, 0.2f);
		}
		UILabel roomIdLabel = target.FindChild("LblRoomID").GetComponent<UILabel>();
		roomIdLabel.text = $"ID:{roomHallVo.roomId}";
		UILabel mapNameLabel = target.FindChild("LblMapName").GetComponent<UILabel>();
		// GetMapName also writes isRandom into roomHallVo.mapId when isRandom is not -5, which
		// changes the entry stored in _roomsInfoList.
		mapNameLabel.text = GetMapName(roomHallVo);
	}

	/// <summary>
	/// Goes back to the first page for the given mode. The caller must request the list afterwards.
	/// </summary>
	private void ResetToggleFlag(GameMode gameMode)
	{
		_gameMode = gameMode;
		beginIndex = 1;
	}

	/// <summary>
	/// For toggles outside group 22, the collider is disabled while the toggle is on, so the
	/// selected mode cannot be tapped again. Only a toggle just switched on to a different mode
	/// goes on. Group 22 skips that check. If the current channel has a restriction message, no
	/// list is requested.
	/// </summary>
	private void onChangeGameMode(GameMode mode)
	{
		UIToggle current = UIToggle.current;
		if (current.group != 22)
		{
			current.GetComponent<BoxCollider>().enabled = !current.value;
			if (!current.value || _gameMode == mode)
			{
				return;
			}
		}
		string stringPvpRoomChoose = Singleton<PVPChannelData>.Instance.GetStringPvpRoomChoose(_roomChannel);
		if (!string.IsNullOrEmpty(stringPvpRoomChoose))
		{
			return;
		}
		ResetToggleFlag(mode);
		GetRoomListByGameMode(mode);
	}

	/// <summary>
	/// Shows or hides every mode toggle to match the current toggle. When switched on, it
	/// re-enables their colliders, forces the first mode on and runs its onChange directly so the
	/// list reloads for that mode.
	/// </summary>
	public void OnTogglePvpCheck()
	{
		TglsGameMode.ForEach(delegate(UIToggle toggle)
		{
			toggle.gameObject.SetActive(UIToggle.current.value);
			if (UIToggle.current.value)
			{
				toggle.GetComponent<BoxCollider>().enabled = true;
			}
		});
		if (UIToggle.current.value)
		{
			UIToggle obj = TglsGameMode[0];
			obj.value = true;
			EventDelegate.Execute(obj.onChange);
		}
		TglsGameModeGrid.Reposition();
	}

	public void OnToggleAllCheck()
	{
		onChangeGameMode(GameMode.All);
	}

	/// <summary>
	/// Item mode is ignored while in the Profession channel.
	/// </summary>
	public void OnTogglePropsCheck()
	{
		if (_roomChannel == RoomChannel.Profession)
		{
			return;
		}
		onChangeGameMode(GameMode.Item);
	}

	public void OnToggleRaceCheck()
	{
		onChangeGameMode(GameMode.Speed);
	}

	public void OnToggleFriendCheck()
	{
		onChangeGameMode(GameMode.Friend);
	}

	/// <summary>
	/// Profession hides every mode toggle except the first. The rest of the method acts only when
	/// the channel toggle is on and differs from tempToggle. Picking the current channel again
	/// reloads page 1. An unrestricted channel becomes the current one. A restricted channel shows
	/// its message and leaves _roomChannel unchanged, and closing the box re-selects tempToggle.
	/// With SVIP open, the box's other button opens SVIP recharge.
	/// </summary>
	private void onChageRoomChannel(RoomChannel channel)
	{
		if (channel == RoomChannel.Profession)
		{
			HideGameModeToggle();
		}
		else
		{
			ShowGameModeToggle();
		}
		// TglsRoomChannel is indexed by the RoomChannel value, so the list order must follow the
		// enum.
		UIToggle channelToggle = TglsRoomChannel[(int)channel];
		if (!channelToggle.value)
		{
			return;
		}
		if (channelToggle == tempToggle)
		{
			return;
		}
		if (_roomChannel == channel)
		{
			tempToggle = channelToggle;
			ResetToggleFlag(_gameMode);
			GetRoomListByGameMode(_gameMode, _roomChannel);
			return;
		}
		string stringPvpRoomChoose = Singleton<PVPChannelData>.Instance.GetStringPvpRoomChoose(channel);
		if (string.IsNullOrEmpty(stringPvpRoomChoose))
		{
			tempToggle = channelToggle;
			ResetToggleFlag(_gameMode);
			_roomChannel = channel;
			GetRoomListByGameMode(_gameMode, _roomChannel);
		}
		else if (Singleton<UIText>.Instance.GetTextValue("PVP_Warn_NewBee").Equals(stringPvpRoomChoose))
		{
			MsgBox.Show(Singleton<UIText>.Instance.GetTextValue(stringPvpRoomChoose), MsgBoxType.OK_ONLY, delegate
			{
				tempToggle.value = true;
			});
		}
		else if (GlobalConfig.IsOpenSvip)
		{
			MsgBoxGo.Show(Singleton<UIText>.Instance.GetTextValue(stringPvpRoomChoose), Singleton<UIText>.Instance.GetTextValue("MsgBoxGo_RootTween_ButtonCustom_LabelCustom_Become_king_jazz"), delegate(MsgBoxEvent @event)
			{
				if (@event == MsgBoxEvent.OTHER_CLICK)
				{
					SceneRecharge.CreateRechargeWindow(RechargeType.Svip);
				}
				MsgBoxGo.Dissmiss();
				tempToggle.value = true;
			});
		}
		else
		{
			MsgBox.Show(Singleton<UIText>.Instance.GetTextValue(stringPvpRoomChoose), MsgBoxType.OK_ONLY, delegate
			{
				tempToggle.value = true;
			});
		}
	}

	/// <summary>
	/// The handler only acts when the toggle turns on, so the toggle that turns off at the same
	/// time does nothing.
	/// </summary>
	public void OnToggleNewBee()
	{
		if (UIToggle.current.value)
		{
			onChageRoomChannel(RoomChannel.NewBee);
		}
	}

	public void OnToggleLow()
	{
		if (UIToggle.current.value)
		{
			onChageRoomChannel(RoomChannel.Low);
		}
	}

	public void OnToggleMiddle()
	{
		if (UIToggle.current.value)
		{
			onChageRoomChannel(RoomChannel.Middle);
		}
	}

	public void OnToggleMaster()
	{
		if (UIToggle.current.value)
		{
			onChageRoomChannel(RoomChannel.Master);
		}
	}

	public void OnTogglePro()
	{
		if (UIToggle.current.value)
		{
			onChageRoomChannel(RoomChannel.Profession);
		}
	}

	/// <summary>
	/// Index 0 is left alone; every other mode toggle is made visible again.
	/// </summary>
	private void ShowGameModeToggle()
	{
		for (int i = 0; i < TglsGameMode.Count; i++)
		{
			if (i > 0)
			{
				UIToggle modeToggle = TglsGameMode[i];
				modeToggle.gameObject.SetActive(value: true);
			}
		}
		TglsGameModeGrid.repositionNow = true;
	}

	/// <summary>
	/// The first mode is forced on; the others are switched off and hidden.
	/// </summary>
	private void HideGameModeToggle()
	{
		for (int i = 0; i < TglsGameMode.Count; i++)
		{
			UIToggle modeToggle = TglsGameMode[i];
			if (i == 0)
			{
				modeToggle.value = true;
				continue;
			}
			modeToggle.value = false;
			modeToggle.gameObject.SetActive(value: false);
		}
	}

	public void GetRoomListOnEnterFailed()
	{
	}

	/// <summary>
	/// Every 14 seconds it collects the visible rows of membership or SVIP rooms and picks one at
	/// random. It sets that row's description text, with a separate text for SVIP rooms, and
	/// replays its fade tween.
	/// </summary>
	private IEnumerator ShowMemberShipTip()
	{
		while (true)
		{
			yield return new WaitForSeconds(14f);
			List<Transform> tipItems = new List<Transform>();
			List<int> tipRoomKinds = new List<int>();
			for (int i = 0; i < WrapTableRooms.ItemCount; i++)
			{
				if (_roomsInfoList[i].isMembershipRoom > 0 || _roomsInfoList[i].isSvipRoom > 0)
				{
					Transform itemTranByIndex = WrapTableRooms.GetItemTranByIndex(i);
					if (itemTranByIndex != null)
					{
						tipItems.Add(itemTranByIndex);
						// SVIP takes precedence: kind 2 for SVIP rooms, kind 1 for membership-only
						// rooms.
						tipRoomKinds.Add((_roomsInfoList[i].isSvipRoom > 0) ? 2 : 1);
					}
				}
			}
			if (tipItems.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, tipItems.Count);
				if (tipRoomKinds[index] == 1)
				{
					tipItems[index].FindChild("SpriteDescription/LblDescription").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_PvpScenePrefab_PvpGameHallPrefab_RootCenter_RoomsTableItem_SpriteDescription_LblDescription");
				}
				else
				{
					tipItems[index].FindChild("SpriteDescription/LblDescription").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("王爵房间结算时有额外加成哦~");
				}
				tipItems[index].FindChild("SpriteDescription").GetComponent<TweenAlpha>().ResetToBeginning();
				tipItems[index].FindChild("SpriteDescription").GetComponent<TweenAlpha>().PlayForward();
			}
		}
	}

	/// <summary>
	/// With Normal room power, the channel toggle at index 4 is hidden. On first entry the channel
	/// comes from PvpChannelDefault. Coming back from a room keeps the channel that
	/// SetSelectedChannel stored. Only that channel's toggle is switched on.
	/// </summary>
	private void OnInitToggle(bool backFromRoom = false)
	{
		if (Singleton<GlobalData>.Instance.PlayerInfo.RoomPower == RoomPower.Normal)
		{
			TglsRoomChannel[4].gameObject.SetActive(value: false);
			RootRoomLevel.repositionNow = true;
		}
		for (int i = 0; i < TglsGameMode.Count; i++)
		{
			bool isFirst = i == 0;
			TglsGameMode[i].value = isFirst;
		}
		if (!backFromRoom)
		{
			_roomChannel = Singleton<PVPChannelData>.Instance.PvpChannelDefault();
		}
		for (int j = 0; j < TglsRoomChannel.Count; j++)
		{
			bool isCurrentChannel = j == (int)_roomChannel;
			TglsRoomChannel[j].value = isCurrentChannel;
		}
	}

	/// <summary>
	/// Moves forward one page; for example, beginIndex 7 requests from 13.
	/// </summary>
	public void OnNextPage()
	{
		Loading.ShowSimple();
		int startIndex = beginIndex + PAGE_COUNT;
		GetRoomListByGameMode(_gameMode, _roomChannel, startIndex);
	}

	/// <summary>
	/// Moves back one page, clamped to 1; for example, 7 requests 1 and 4 would be -2, so it
	/// requests 1.
	/// </summary>
	public void OnLastPage()
	{
		Loading.ShowSimple();
		int startIndex = beginIndex - PAGE_COUNT;
		if (startIndex < 1)
		{
			startIndex = 1;
		}
		GetRoomListByGameMode(_gameMode, _roomChannel, startIndex);
	}

	/// <summary>
	/// The shade objects cover arrows that cannot be used. Previous is shaded on the first page.
	/// Next is shaded when fewer than PAGE_COUNT rooms came back; for example, 4 rows means there
	/// is no next page.
	/// </summary>
	private void UpdatePageUI(int startIndex, int count)
	{
		GoShadeLastPage.SetActive(startIndex == 1);
		GoShadeLastPage.transform.parent.Find("Sprite").gameObject.SetActive(startIndex != 1);
		GoShadeNextPage.SetActive(count != PAGE_COUNT);
		GoShadeNextPage.transform.parent.Find("Sprite").gameObject.SetActive(count == PAGE_COUNT);
	}

	public void OnBtnFastEnter()
	{
		PvpFastSelectGameMode.Show(_roomChannel);
	}

	public void OnBtnPvpShop()
	{
		PvpUiManager.Instance.ShowRoomUi(OrderHallUI.PvpShop, _roomChannel);
	}

	/// <summary>
	/// The Profession channel needs Host power. Temporary seat and observer lists are cleared
	/// before the create panel opens. At tip step 5, a click event is also recorded.
	/// </summary>
	public void OnBtnCreateRoom()
	{
		if (_roomChannel == RoomChannel.Profession && Singleton<GlobalData>.Instance.PlayerInfo.RoomPower != RoomPower.Host)
		{
			Toast.MakeKeyText("没有创建观战房间或进入观战房间的权限");
			return;
		}
		Singleton<GlobalData>.Instance.RoomDataTmp.seatDatas.Clear();
		Singleton<GlobalData>.Instance.RoomDataTmp.observerDatas.Clear();
		PvpUiManager.Instance.ShowRoomUi(OrderHallUI.Create, _roomChannel);
		Tip tip = Singleton<TipManager>.Instance.GetTip(FocusId.PVPFocus);
		int curStep = tip.CurStep;
		if (curStep == 5)
		{
			DataAmbush.OnEvent(AmbushEvent.ClickCreateRoom);
		}
	}

	public void OnBtnSearchRoom()
	{
		PvpSearchWindow.WindowType = SearchWindowType.SEARCH;
		PvpSearchWindow.Visable = true;
		PvpSearchWindow.roomChannel = _roomChannel;
	}

	private string GetRoomTypeText(RoomHallVo roomVo)
	{
		int playerNum = roomVo.playerNum;
		int playerNumMax = roomVo.playerNumMax;
		return $"{playerNum}/{playerNumMax}";
	}

	/// <summary>
	/// Appends the difficulty in parentheses unless the map id is -3. A level outside 1 to 3 gives
	/// the name followed by empty parentheses. An unknown map gives an empty string.
	/// </summary>
	private string GetMapName(RoomHallVo roomVo)
	{
		string mapName = null;
		string levelName = null;
		if (roomVo.isRandom != -5)
		{
			roomVo.mapId = roomVo.isRandom;
		}
		int mapId = roomVo.mapId;
		MapInfo map = Singleton<MapConfig>.Instance.GetMap(mapId);
		if (map != null)
		{
			mapName = map.mapName;
			int mapLevel = map.mapLevel;
			if (map.mapId != -3)
			{
				switch (mapLevel)
				{
				case 1:
					levelName = Singleton<UIText>.Instance.GetTextValue("Map_Level_Easy");
					break;
				case 2:
					levelName = Singleton<UIText>.Instance.GetTextValue("Map_Level_Normal");
					break;
				case 3:
					levelName = Singleton<UIText>.Instance.GetTextValue("Map_Level_Hard");
					break;
				}
				mapName = mapName + '(' + levelName + ')';
			}
		}
		return $"{mapName}";
	}

	private void GetRoomListByGameMode(GameMode roomType)
	{
		GetRoomListByGameMode(roomType, _roomChannel);
	}

	/// <summary>
	/// A startIndex of -1 means the current beginIndex is reused. The loading overlay shown here is
	/// dismissed in OnGetRoomListResponse.
	/// </summary>
	private void GetRoomListByGameMode(GameMode roomType, RoomChannel roomChannel, int startIndex = -1)
	{
		if (startIndex == -1)
		{
			startIndex = beginIndex;
		}
		Loading.ShowSimple();
		RoomHallSend.GetRoomList((int)roomType, (int)roomChannel, startIndex, PAGE_COUNT);
	}

	/// <summary>
	/// Called when coming back from a room: it keeps the given channel instead of the default one
	/// and rebuilds the toggles for it.
	/// </summary>
	public void SetSelectedChannel(RoomChannel roomChannel)
	{
		_roomChannel = roomChannel;
		OnInitToggle(backFromRoom: true);
	}

	public void OnClickQuickProps()
	{
		D.Log("OnClickQuickProps");
		UIPvpMatches.Show(GameMode.Item);
	}

	public void OnClickQuickRace()
	{
		D.Log("OnClickQuickRace");
		UIPvpMatches.Show(GameMode.Speed);
	}

	/// <summary>
	/// The lovers toggle swaps the center and bottom-right roots for the lovers root.
	/// </summary>
	public void OnToggleLovers()
	{
		bool showLovers = UIToggle.current.value;
		GoRootCenter.SetActive(!showLovers);
		GoRootBottomRight.SetActive(!showLovers);
		GoRootLovers.SetActive(showLovers);
	}
}
