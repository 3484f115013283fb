/*
 * Shows a popup of actions for another player: view details, add friend, private chat, team
 * invite, report, block and PVP invite. SetShow stores the target player and calls UpdateUI.
 * UpdateUI hides every button, collects the ones that apply into _showButtonList, picks the corner
 * to open from based on the anchor's viewport half, sizes the background grid and positions the
 * buttons. Each button handler may invoke an optional callback with a flag and then acts on the
 * stored player and server ids. Several actions show a loader whose lambda handles the failure
 * case.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using UnityEngine;

public class UIChatPersonWindow : MonoBehaviour
{
    #region 兼容老代码
    /// <summary>
    /// Destroys the whole popup GameObject; release() forwards here.
    /// </summary>
    public void Release()
    {
        MonoBehaviour.Destroy(this.gameObject);
    }
    #endregion

    #region 在Inspector设置的参数 

    [SerializeField]
    protected Vector2 _posOffset;
    [SerializeField]
    protected Vector2 _buttonSize;
    [SerializeField]
    protected Vector2 _buttonSpace;
    [SerializeField]
    protected Vector2 _bgBorderSpace;

    [SerializeField]
    protected UISprite bgSprite;
    [SerializeField]
    protected int _maxButtonVertically = 4;

    /// <summary>
    /// 伙伴邀请
    /// </summary>
    [SerializeField]
    protected GameObject guildInviteBtn;
    /// <summary>
    /// 添加好友
    /// </summary>
    [SerializeField]
    protected GameObject addFriendBtn;
    /// <summary>
    /// 举报
    /// </summary>
    [SerializeField]
    protected GameObject reportBtn;
    /// <summary>
    /// 屏蔽
    /// </summary>
    [SerializeField]
    protected GameObject blackListBtn;

    [SerializeField]
    protected GameObject detailBtn;
    [SerializeField]
    protected GameObject sendBtn;
    [SerializeField]
    protected GameObject pvpInviteBtn;

    #endregion 在Inspector设置的参数

    #region 操作时的回调

    /// <summary>
    /// Most handlers pass false; onChat passes true, and onInfo passes true or false depending on
    /// which of its lambdas runs.
    /// </summary>
    public Action<bool> OnDetailCallback;
    public Action<bool> OnAddFriendCallback;
    public Action<bool> OnSendPrivateCallback;
    public Action<bool> OnGuildInviteCallback;
    public Action<bool> OnPvpInviteCallback;
    public Action<bool> OnReportCallback;
    public Action<bool> OnBlackListCallback;

    #endregion 操作时的回调

    #region 运行时参数

    protected int _playerId;
    protected string _playerName;
    protected int _serverId;
    protected int _guildId;
    protected bool _isPrivate;
    protected bool _isRight;
    protected bool _isUp;
    protected UIWidget.Pivot _privot;
    /// <summary>
    /// The order of this list sets each button's grid cell.
    /// </summary>
    protected List<GameObject> _showButtonList = new List<GameObject>();

    #endregion 运行时参数

    #region 响应按钮事件
    /// <summary>
    /// 目前只给加好友按钮用了，其他按钮直接使用的回调函数。
    /// </summary>
    public void onAddFriend()
    {
        if (this.OnAddFriendCallback != null)
        {
            // The callback runs before the friend request is sent.
            OnAddFriendCallback(false);
        }

        FriendUtily.Instance.AddFriend(_playerId, null, _serverId);
    }

    public void onInfo()
    {
        // The first lambda reports true to the detail callback and the second reports false.
        ScenePersonInfo.CheckAndOpenOtherRoleInfo(_playerId, _serverId,
            () =>
            {
                if (this.OnDetailCallback != null)
                {
                    OnDetailCallback(true);
                }
            },
            () =>
            {
                if (this.OnDetailCallback != null)
                {
                    OnDetailCallback(false);
                }
            }
            );
    }

    public void onChat()
    {
        if (this.OnSendPrivateCallback != null)
        {
            // The callback fires with true before the check; the private chat window opens only
            // from the CheckSendPrivate lambda.
            OnSendPrivateCallback(true);
        }

        ChatHelpfulUtil.CheckSendPrivate(_playerId, _serverId,
            () =>
            {
                ChatPrivateMain.GetInstance().showPrivateChat(_playerId, _serverId, _playerName);
            });
    }

    public void onGuildInviteClick()
    {
        if (this.OnGuildInviteCallback != null)
        {
            OnGuildInviteCallback(false);
        }

        // Team invites are sent only to players on the local player's server; anyone else gets a
        // toast instead.
        if (_serverId != GlobalData.Instance.PlayerInfo.ServerId)
        {
            Toast.MakeText(UIText.Str("只能向同服玩家发送车队邀请"), 2f, ToastMark.correct);
        }
        else
        {
            ChatHelpfulUtil.ChatGuildInvite(_playerId);
        }
    }

    /// <summary>
    /// 举报
    /// </summary>
    public void OnReportClick()
    {
        if (this.OnReportCallback != null)
        {
            OnReportCallback(false);
        }

        ReportWindow.Show(_playerName, _playerId, _serverId);
    }

    /// <summary>
    /// 点击屏蔽按钮
    /// </summary>
    public void OnBlackListClick()
    {
        // The callback at the end runs right after MsgBox.Show returns, regardless of which button
        // the user picks.
        MsgBox.Show(UIText.Str("Txt_ISSUREShielding"), MsgBoxType.OK_CANCEL, (boxEvent) =>
        {
            if (boxEvent == MsgBoxEvent.OK)
            {
                // Removing the handler before adding it keeps a single subscription when the user
                // confirms more than once.
                FriendAction.Instance.onReceiveAddBlackLisk -= OnReceiveAddBlackList;
                FriendAction.Instance.onReceiveAddBlackLisk += OnReceiveAddBlackList;
                // The loader's lambda dismisses it and shows the network-failure toast.
                Loading.ShowSimple(15, false, () =>
                {
                    Loading.DismissSimple();
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
                });

                FriendSendData.RequestAddBlackList(_playerId, true, _serverId);
                D.Log("========= blackList");
            }

        });

        if (this.OnBlackListCallback != null)
        {
            OnBlackListCallback(false);
        }
    }

    /// <summary>
    /// PVP邀请
    /// </summary>    
    public void OnPvpInvite()
    {
        // Non-positive ids are ignored without showing a loader.
        if (_playerId <= 0)
        {
            return;
        }

        // The loader's lambda shows the unstable-network toast and reports false to the PVP
        // callback.
        Loading.ShowSimple(8, true, () =>
        {
            Toast.MakeKeyText(UIText.Str("网络不稳定，请稍后再试"));

            if (this.OnPvpInviteCallback != null)
            {
                OnPvpInviteCallback(false);
            }
        });

        // Once the other player's info arrives, a FriendVO is built from the PersonInfoData fields
        // for that player.
        PersonInfo_Util.RequestPersonInfo(_playerId, () =>
        {
            Loading.DismissSimple();

            if (this.OnPvpInviteCallback != null)
            {
                OnPvpInviteCallback(false);
            }

            FriendVO vo = new FriendVO();
            vo.driversLicence = (DriverLevelType)PersonInfoData.m_otherLicenseLevel;
            vo.memLevel = (MembershipLevel)PersonInfoData.m_otherMemberShip;
            vo.status = PersonInfoData.m_otherStatus;
            vo.serverid = PersonInfoData.m_otherServerId;

            vo.nobleGrade = PersonInfoData.m_otherSvipGrade;
            vo.noblelevel = PersonInfoData.m_otherSviplevel;

            // Offline players and players already in a game are rejected with a toast, and no
            // invitation is sent.
            if (vo.status == InviteDefine.STATUS_OFF_LINE)
            {
                Toast.MakeKeyText(UIText.Str("对方已下线"));
                return;
            }

            if (vo.status == InviteDefine.STATUS_ON_GAME)
            {
                Toast.MakeKeyText(UIText.Str("对方正在游戏中，请稍后再进行邀请"));
                return;
            }

            RoomHallVo roomHallVo = GlobalData.Instance.RoomDataTmp.roomHallVo;

            string drivingLicenceWarn;
            // The current room checks the target's licence; on failure, its warning text is shown.
            if (!roomHallVo.CheckDriversLicence(vo, out drivingLicenceWarn))
            {
                Toast.MakeText(drivingLicenceWarn, 2f, ToastMark.correct);
                return;
            }

            Toast.MakeKeyText(UIText.Str("已经成功发出邀请"));
            RoomHallVo room = GlobalData.Instance.RoomDataTmp.roomHallVo;
            // The invitation carries the current room's id, password, modes, channel and driver
            // level, plus the target's server id.
            FriendSendData.RequestInvitationPlayer(_playerId, FriendListType.Online, room.roomId, room.password, (int)room.roomMode, (int)room.gameMode, (int)room.roomChannel, room.driverLevel, vo.serverid, false);
        });
    }

    /// <summary>
    /// 收到屏蔽列表回应
    /// </summary>
    /// <param name="result"></param>
    void OnReceiveAddBlackList(int result, int roleId)
    {
        Loading.DismissSimple();

        // The handler unsubscribes itself, so only one response is handled per request.
        FriendAction.Instance.onReceiveAddBlackLisk -= OnReceiveAddBlackList;
        // Result codes 0, -1 and -2 each map to their own text key; any other code only logs an
        // error.
        if (result == 0)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Add_to_mask_list"), 2f, ToastMark.correct);
        }
        else if (result == -1)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Text_Blocked_list"), 2f, ToastMark.correct);
        }
        else if (result == -2)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Mask_list_is_full"), 2f, ToastMark.correct);
        }
        else
        {
            D.LogError("========= 找服务器");
        }
    }

    #endregion 响应按钮事件

    #region 管理器调用 

    /// <summary>
    /// zoneId is stored as the server id, and position is applied in world space.
    /// </summary>
    public void SetShow(Vector3 position, int playerId, int zoneId, int guildId, string playerName, bool isPrivate = false)
    {
        this.transform.position = position;
        _isPrivate = isPrivate;
        _playerId = playerId;
        _serverId = zoneId;
        _guildId = guildId;
        _playerName = playerName;

        UpdateUI();
    }

    #endregion 管理器调用

    #region 显示更新

    private void release()
    {
        Release();
    }

    /// <summary>
    /// 显示UI
    /// </summary>
    [ContextMenu("Update UI")]
    public void UpdateUI()
    {
        // The order matters: hiding clears the list, adding fills it and sets the column height,
        // and the side step sets the flags and pivot. Both the background size and the button
        // positions depend on those results.
        hideAllButton();
        addShowButton();
        updateUISide();
        updateBgSize();
        updateButtonPos();
    }

    /// <summary>
    /// 按钮统一隐藏
    /// </summary>
    protected void hideAllButton()
    {
        if (detailBtn != null)
        {
            detailBtn.SetActive(false);
        }

        if (addFriendBtn != null)
        {
            addFriendBtn.SetActive(false);
        }

        if (sendBtn != null)
        {
            sendBtn.SetActive(false);
        }

        if (guildInviteBtn != null)
        {
            guildInviteBtn.SetActive(false);
        }

        if (reportBtn != null)
        {
            reportBtn.SetActive(false);
        }

        if (blackListBtn != null)
        {
            blackListBtn.SetActive(false);
        }

        if (pvpInviteBtn != null)
        {
            pvpInviteBtn.SetActive(false);
        }
        // Clearing the list keeps repeated UpdateUI calls from adding buttons twice.
        _showButtonList.Clear();
    }

    /// <summary>
    /// 根据目前按钮的条件，额外显示某些按钮
    /// </summary>
    protected void addShowButton()
    {
        // Details, report and block appear whenever they are assigned; add friend only for
        // non-friends, chat only outside private chat, team invite only for guild managers and PVP
        // invite only inside a PVP room.
        if (detailBtn != null)
        {
            //查看，一直显示
            _showButtonList.Add(detailBtn);
        }

        bool isFriend = FriendManager.GetInstance().checkIsFriend(_playerId);
        //添加好友
		if (!isFriend && addFriendBtn != null)//只有在好友列表不存在的情况下才添加
		{
			_showButtonList.Add(addFriendBtn);
		}

        //聊天 私聊频道时不用显示
        if (!_isPrivate && sendBtn != null)
        {
            _showButtonList.Add(sendBtn);
        }

        //伙伴邀请
        bool isManager = GuildDefine.IsGuildManager();
        if (isManager && guildInviteBtn != null)
        {
            _showButtonList.Add(guildInviteBtn);
        }

        if (reportBtn != null)
        {
            //举报
            _showButtonList.Add(reportBtn);
        }

        if (blackListBtn != null)
        {
            //屏蔽
            _showButtonList.Add(blackListBtn);
        }

        //多人pvp房间内
        bool isInPvpRoom = PvpUtil.IsInPvpRoom();

        if (pvpInviteBtn != null && isInPvpRoom)
        {
            //pvp邀请按钮
            _showButtonList.Add(pvpInviteBtn);
        }


        // Sets the buttons per column. Three or fewer buttons give 3 (one column); 4 gives 2; 5
        // gives 3; 7 or 8 give 4; 9 gives a 3 by 3 grid; 10 or more give 4.
        int buttonCount = _showButtonList.Count;
        if (buttonCount <= 3)
        {
            _maxButtonVertically = 3;
        }
        else if (buttonCount <= 8)
        {
            _maxButtonVertically = (buttonCount + 1) / 2;
        }
        else if (buttonCount == 9)
        {
            _maxButtonVertically = 3;
        }
        else
        {
            _maxButtonVertically = 4;
        }
    }

    /// <summary>
    /// 界面上可以随意走动。 
    /// 只考虑左右，不考虑180度转弯的情况
    /// </summary>
    protected void updateUISide()
    {
        UICamera cam = NGUITools.FindInParents<UICamera>(this.gameObject);
        // Without a UICamera in the parents, the popup opens down and to the right from its
        // top-left corner.
        if (cam == null)
        {
            _isRight = true;
            _isUp = false;
            _privot = UIWidget.Pivot.TopLeft;

            return;
        }

        Vector3 position = this.transform.position;
        // Depth is zeroed before projecting, so only the screen position decides the side.
        position.z = 0;
        Vector3 viewportPosition = cam.GetComponent<Camera>().WorldToViewportPoint(position);

        // An anchor in the left half opens the popup to the right, and one in the lower half opens
        // it upward. For example, viewport (0.3, 0.2) gives the BottomLeft pivot.
        _isRight = viewportPosition.x <= 0.5;
        _isUp = viewportPosition.y <= 0.5;

        if (_isRight)
        {
            if (_isUp)
            {
                _privot = UIWidget.Pivot.BottomLeft;
            }
            else
            {
                _privot = UIWidget.Pivot.TopLeft;
            }
        }
        else
        {
            if (_isUp)
            {
                _privot = UIWidget.Pivot.BottomRight;
            }
            else
            {
                _privot = UIWidget.Pivot.TopRight;
            }
        }
    }

    /// <summary>
    /// 更新背景大小
    /// </summary> 
    protected void updateBgSize()
    {
        bgSprite.pivot = _privot;

        // Rows are the button count capped at the column height, and columns are the count rounded
        // up by that height. For example, 5 buttons with a height of 3 give 3 rows and 2 columns;
        // with 0 buttons, integer division gives 1 column and 0 rows.
        int countVertically = Mathf.Min(_showButtonList.Count, _maxButtonVertically);
        int countHorizontally = (_showButtonList.Count - 1) / _maxButtonVertically + 1;

        float buttonWidth = countHorizontally * _buttonSize.x;
        float buttonHeight = countVertically * _buttonSize.y;

        float buttonSpaceHor = (countHorizontally - 1) * _buttonSpace.x;
        float buttonSpaceVer = (countVertically - 1) * _buttonSpace.y;

        float bgBorderHor = 2 * _bgBorderSpace.x;
        float bgBorderVer = 2 * _bgBorderSpace.y;

        // For example, with 100 by 40 buttons, 10 by 5 gaps and 8 by 6 borders, a 2-column, 3-row
        // grid gives 226 by 142.
        float bgWidth = buttonWidth + buttonSpaceHor + bgBorderHor;
        float bgHeight = buttonHeight + buttonSpaceVer + bgBorderVer;

        bgSprite.width = (int)bgWidth;
        bgSprite.height = (int)bgHeight;

        // The background is shifted by the same mirrored offset that updateButtonPos adds to each
        // button.
        float posOffsetX = _isRight ? _posOffset.x : -_posOffset.x;
        float posOffsetY = _isUp ? _posOffset.y : -_posOffset.y;

        bgSprite.transform.localPosition = new Vector3(posOffsetX, posOffsetY, 0);
    }

    /// <summary>
    /// 更新内容按钮位置
    /// </summary> 
    protected void updateButtonPos()
    {
        float posOffsetX = _isRight ? _posOffset.x : -_posOffset.x;
        float posOffsetY = _isUp ? _posOffset.y : -_posOffset.y;

        int buttonCount = _showButtonList.Count;
        int countHorizontally = (_showButtonList.Count - 1) / _maxButtonVertically + 1;
        int countVertically = Mathf.Min(_showButtonList.Count, _maxButtonVertically);

        for (int i = 0; i < buttonCount; i++)
        {
            GameObject btnGo = _showButtonList[i];

            // Buttons fill the grid column by column with 1-based indices; with a column height of
            // 3, index 4 goes to column 2, row 2.
            int x = i / _maxButtonVertically + 1;
            int y = i % _maxButtonVertically + 1;

            // Reversing the order on the left and upward sides cancels the sign flip below, so the
            // first button is always in the top-left cell.
            x = _isRight ? x : countHorizontally - x + 1;
            y = !_isUp ? y : countVertically - y + 1;

            // This is the cell centre measured from the grid corner; column 2 with the example
            // sizes is at 8 + 150 + 10 = 168.
            float posX = _bgBorderSpace.x + (x - 0.5f) * _buttonSize.x + (x - 1) * _buttonSpace.x;
            float posY = _bgBorderSpace.y + (y - 0.5f) * _buttonSize.y + (y - 1) * _buttonSpace.y;

            posX = _isRight ? posX : -posX;
            posY = _isUp ? posY : -posY;

            btnGo.transform.localPosition = new Vector3(posX + posOffsetX, posY + posOffsetY, 0);
            // Only listed buttons are activated; the rest stay hidden from hideAllButton.
            btnGo.SetActive(true);
        }
    }

    #endregion 显示更新
}
