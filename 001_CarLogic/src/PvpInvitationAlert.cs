/*
 * Shows one invitation to join another player's PVP room and closes it after ten seconds. PopUp is
 * the entry point: CanPopUp rejects it when alerts are paused or the scene forbids it, the room
 * string is parsed, CreateOrGet reuses or instantiates the named object, and SetData, ResetTimeout
 * and UpdateUI fill it in. Update drives the countdown from openTime, and Close destroys whichever
 * object carries the name. Pause and Resume flip a static flag that blocks both showing and
 * accepting.
 */
using UnityEngine;

public class PvpInvitationAlert : MonoBehaviour {

    /// <summary>
    /// CreateOrGet and Close find the instance by this name, so a new invitation overwrites the one
    /// on screen instead of stacking.
    /// </summary>
    private const string GO_NAME = "[PvpInvitation]";
    private const string PREFAB_PATH = "Custom/PublicAtlas/PvpInvitationPrefab";

    private Transform mask;
    private Transform center;
    private UIEventListener okBtn;
    private UIEventListener cancelBtn;
	private UILabel okBtnLabel;
	private UILabel cancelBtnLabel;

	public int leftTime = -1;

    private UILabel nameLabel;
    private UILabel inviteLabel;
    private UILabel timeout;

    public int playerId;
    public string playerName;
    private string password;
    public int roomId;
    private string roomModeText;
    private string gameModeText;

    public int nobelLevel;
    public int nobelGrade;

	/// <summary>
	/// Holds the Time.time at which the countdown started; 0 means no countdown, and Update then
	/// does nothing.
	/// </summary>
	private float openTime = 0;
    public FriendListType source;
    private RoomChannel _roomRoomChannel;
    public RoomMode roomMode;

	public int vipLevel;
	public int memShip ;
	public string avatar;
	public int vipRank;
	public int glamourRank;
	public int hotRank;
	public int playerSex;

    /// <summary>
    /// CreateOrGet instantiates from this template, so InitObject's load must have finished before
    /// the first PopUp.
    /// </summary>
    public static GameObject cacheObject;

    public static void InitObject()
    {
        if (cacheObject == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PREFAB_PATH, (bg, o) =>
            {
                cacheObject = bg;
            });
        }
    }
    void Awake()
    {
        InitBind();
        InitEvent();
    }
    void Update()
    {
        if (openTime > 0)
        {
			// Example: opened at Time.time 100, at 103.2 the label shows 7 (6.8 rounded up), and
			// at 110 or later the alert closes. This local leftTime shadows the field of the same
			// name.
			float passTime = Time.time - openTime;
			float leftTime = 10 - passTime;
            timeout.text = ColorPresets.FormatColorKey("[#2]窗口将在[-][#12] {0}[-][#2]秒后自动关闭[-]", (int)Mathf.Ceil(leftTime));

			if (leftTime <= 0)
            {
                // Cleared before Close so the countdown cannot trigger a second close.
                openTime = 0;
                Close();
            }
        }
    }

    private void InitBind()
    {
        mask = this.Find<Transform>("Mask");
        center = this.Find<Transform>("Center");
        okBtn = UIEventListener.Get(this.Find<GameObject>("Center/OkBtn"));
        cancelBtn = UIEventListener.Get(this.Find<GameObject>("Center/CancelBtn"));
		okBtnLabel = this.Find<UILabel>("Center/OkBtn/Label");
		okBtnLabel.text = UIText.Instance.GetTextValue("同意");
		cancelBtnLabel = this.Find<UILabel>("Center/CancelBtn/Label");
		cancelBtnLabel.text = UIText.Instance.GetTextValue("拒绝");
        nameLabel = this.Find<UILabel>("Center/Content/NameLabel");
        inviteLabel = this.Find<UILabel>("Center/Content/InviteLabel");
        timeout = this.Find<UILabel>("Center/Timeout");
    }

    private void InitEvent()
    {
        okBtn.onClick = OnOkClick;
        cancelBtn.onClick = OnCancelClick;
    }

    private void OnOkClick(GameObject go)
    {

        // A paused alert ignores the OK click and, unlike the other branches, stays open.
        if (pauseAlert)
        {
            Toast.Debug("[提醒] 收到pvp邀请, 但当前Pvp邀请弹窗被暂停~");
            return;
        }

        
        SceneGame parentScene = SceneManager.Instance.CurrentScene.ParentScene;
        // Stays null for Cupid rooms, so they skip the channel check. For other rooms, a non-empty
        // message from PVPChannelData blocks the join and is shown as a toast instead.
        string messageToAlert = null;
        // 邀请自己进入某个房间时（仅组队前）, 房间模式不会变化
        if(roomMode != RoomMode.Cupid)
            messageToAlert = PVPChannelData.Instance.GetStringPvpRoomChoose(_roomRoomChannel);
        // The checks run in order and the first match wins: the focus-tutorial gate, then the
        // blocking scenes, then a running season match, then the channel message. The room is
        // joined only when all of them pass.
        if (GlobalConfig.IsOpenNewFeature && !TipManager.CanPVPFocus())
        {
            Toast.MakeKeyText("FocusProgress_Pvp");

        }
        else
        {
            if (parentScene.Id == SceneId.SeasonRoom || //在季节赛准备大厅
                (parentScene.Id == SceneId.Pvp && parentScene.subId == 6)||//在个人房间
                parentScene.Id == SceneId.TheLoveOfCupid)
            {

                Toast.MakeKeyText("Friend_InviteButInRoom");

            }
            else if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching == true)
            {
                Toast.MakeKeyText("MatchRaceData_Season_Matching");
            }
            else if (!string.IsNullOrEmpty(messageToAlert))
            {
                Toast.MakeText(messageToAlert, 2f, ToastMark.correct);
            }
            else
            {
            // 跳转
            // 征服之恋
                if(roomMode == RoomMode.Cupid)
                    TheLoveOfCupidSend.EnterTeamRoom(roomId);
                else
                    RoomHallSend.InviteEnterRoom(roomId, password);
            
            }
        }
        // Every path past the pause check closes the alert, whether or not the room was joined.
        Close();
    }

    private void OnCancelClick(GameObject go)
    {
        Close();
    }

    private static PvpInvitationAlert CreateOrGet()
    {
        // Reuses an existing alert if there is one, then puts it under the UI root with unit scale
        // at the origin.
        GameObject alert = GameObject.Find(GO_NAME);
        if (alert == null)
        {
            alert = Object.Instantiate(cacheObject) as GameObject;
        }
        alert.name = GO_NAME;
        alert.transform.parent = Utils.GetCamera("UI", "UIRoot").transform;
        alert.transform.localScale = Vector3.one;
        alert.transform.localPosition = Vector3.zero;
        return alert.GetComponent<PvpInvitationAlert>();
    }

    /// <summary>
    /// Single and Cupid get their own room text and every other mode gets the team text. gameMode
    /// sets text only for Speed and Item; otherwise gameModeText keeps whatever value the reused
    /// object held.
    /// </summary>
    private void SetData(int playerId, string playerName, string password, int roomId, RoomMode roomMode, GameMode gameMode, RoomChannel _roomRoomChannel, FriendListType source, int nobleLevel, int nobleGrade)
    {
        this.playerId = playerId;
        this.playerName = playerName;
        this.password = password;
        this.roomId = roomId;
        this.source = source;
        nobelLevel = nobleLevel;
        nobelGrade = nobleGrade;
        this.roomMode = roomMode;

        switch (roomMode)
        {
            case RoomMode.Single:
                roomModeText = UIText.Instance.GetTextValue("CAR_ROOMMODE_SINGLE");
                break;
            case RoomMode.Cupid:
                roomModeText = UIText.Instance.GetTextValue("CAR_ROOMMODE_CUPID");
                break;
            default:
                roomModeText = UIText.Instance.GetTextValue("CAR_ROOMMODE_TEAM");
                break;
        }

        switch (gameMode)
        {
            case GameMode.Speed:
                gameModeText = UIText.Instance.GetTextValue("CAR_GAMEHALL_SPEEDRACE");
                break;
            case GameMode.Item:
                gameModeText = UIText.Instance.GetTextValue("CAR_GAMEHALL_ITEMSRACE");
                break;
        }

        this._roomRoomChannel = _roomRoomChannel;
    }

    /// <summary>
    /// Sources other than Friend, Guild, Recent and Online leave the title empty. SVIP players get
    /// their name in SvipData's colour, everyone else in preset colour 10.
    /// </summary>
    private void UpdateUI()
    {
        string title = string.Empty;
		UIHelper.PingPongShow (transform, center, mask);
        switch (source)
        {
            case FriendListType.Friend:
                title = UIText.Str("好友");
                break;
            case FriendListType.Guild:
                title = UIText.Str("车队成员");
                break;
            case FriendListType.Recent:
            case FriendListType.Online:
                title = UIText.Str("玩家");
                break;
        }
        if (SvipData.isSvip(nobelGrade,nobelLevel))
        {
            string color = ColorPresets.ColorToHexString(SvipData.SvipNameColor(SceneId.None));
            nameLabel.text = $"{title} [{color}]{playerName}[-]";
        }
        else
        {
            nameLabel.text = ColorPresets.FormatColor("{0} [#10]{1}[-]", title, playerName);
        }
        inviteLabel.text = ColorPresets.FormatColorKey("邀请您一起参与 [#6]{0}{1}[-] 比赛", roomModeText, gameModeText);
    }

    /// <summary>
    /// Only stores the fields; unlike SetData it builds no mode texts, leaves the channel as it was
    /// and touches no labels.
    /// </summary>
    public void SetDataForNewCupid(int playerId, string playerName, string password, int roomId, RoomMode roomMode, GameMode gameMode, RoomChannel _roomRoomChannel, FriendListType source, int nobleLevel, int nobleGrade,
		int vipLevel,string avatar,int vipRank,int glamourRank,int hotRank,int playerSex)
    {
        this.playerId = playerId;
        this.playerName = playerName;
        this.password = password;
        this.roomId = roomId;
        this.source = source;
        nobelLevel = nobleLevel;
        nobelGrade = nobleGrade;
        this.roomMode = roomMode;
		this.vipLevel = vipLevel;
		this.avatar = avatar;
		this.vipRank = vipRank;
		this.glamourRank = glamourRank;
		this.hotRank = hotRank;
		this.playerSex = playerSex;
    }

    /// <summary>
    /// roomInfo holds four underscore-separated integers: room id, room mode, game mode and
    /// channel. For example, "1024_1_0_2" gives room 1024 and casts 1, 0 and 2 to the three enums.
    /// Fewer than four parts drops the invite silently, extra parts are ignored, and a non-numeric
    /// part makes int.Parse throw.
    /// </summary>
    public static void PopUp(int playerId, string playerName, string password, string roomInfo, FriendListType source, int nobleLevel, int nobleGrade)
    {
        if (!CanPopUp()) return;

        string[] infos = roomInfo.Split('_');
        if (infos.Length < 4) return;

        int roomId = int.Parse(infos[0]);
        RoomMode roomMode = (RoomMode)int.Parse(infos[1]);
        GameMode gameMode = (GameMode)int.Parse(infos[2]);
        RoomChannel _roomRoomChannel = (RoomChannel)int.Parse(infos[3]);

        var alert = CreateOrGet();
        alert.SetData(playerId, playerName, password, roomId, roomMode, gameMode, _roomRoomChannel, source, nobleLevel, nobleGrade);
        alert.ResetTimeout();
        alert.UpdateUI();
    }

    /// <summary>
    /// Most checks use the parent scene's id, but the quick-match check reads the current scene
    /// itself. A missing parent scene or an open phone keyboard also blocks the alert.
    /// </summary>
    private static bool CanPopUp()
    {

        if (pauseAlert)
        {
            Toast.Debug("[提醒] 收到pvp邀请, 但当前Pvp邀请弹窗被暂停~");
            return false;
        }

        SceneGame scene = SceneManager.Instance.CurrentScene.ParentScene;
        if (scene == null) return false;

        SceneId id = scene.Id;
        int subId = scene.subId;

        //进入教学时或比赛场景中重设了时间
        if (TipManager.IsRuningFocus() ||
            id == SceneId.CommonRace ||
            (id == SceneId.Pvp && subId == 6))
        {
            return false;
        }

        if(SceneManager.Instance.CurrentScene.Id == SceneId.PVPQuickMatch)
        {
            return false;
        }

        //在充值界面弹窗会导致界面重置
        if(id == SceneId.Recharge)
        {
            return false;
        }
        //在赛季大厅界面，弹窗会导致渲染出现问题
        if (id == SceneId.SeasonRoom)
        {
            return false;

        }
        if (PhoneKeyBoardEvent.Instance.KeyBoardShow)
        { return false; }
        if (id == SceneId.TheLoveOfCupid)
        {
            return false;
        }
        if (id == SceneId.Cops)
        {
            return false;
        }
        return true;
    }

    
    private void ResetTimeout()
    {
		openTime = Time.time;
    }

    static bool pauseAlert = false;
    /// <summary>
    /// pauseAlert is set at once but cleared only inside the callback handed to Lock; Resume just
    /// passes the same pairing name and its scene name to Unlock.
    /// </summary>
    public static void Pause(string fromSceneName)
    {
        pauseAlert = true;
        OpenClosePairing.Create("pvp邀请")
                .Lock(fromSceneName, () =>
                {
                    pauseAlert = false;
                });
    }
    public static void Resume(string fromSceneName)
    {
        OpenClosePairing.Create("pvp邀请")
                .Unlock(fromSceneName);
    }

    /// <summary>
    /// Static, so it acts on whichever object carries GO_NAME. Destroy takes effect only at the end
    /// of the frame, which is why the object is renamed and deactivated first: otherwise a PopUp in
    /// the same frame would find and reuse the dying object. The priority queue is cleared whenever
    /// an alert was found.
    /// </summary>
    public static void Close()
    {
        GameObject alert = GameObject.Find(GO_NAME);
        if (!alert) return;

        alert.name = GO_NAME + "_Destroy";
        alert.gameObject.SetActive(false);
        Destroy(alert);
        Singleton<WindowPriorityMessageQueue>.Instance.Clear();
    }

    /// <summary>
    /// Closes the alert when the application is paused, so no stale invitation is left on return.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Close();
        }
    }
}
