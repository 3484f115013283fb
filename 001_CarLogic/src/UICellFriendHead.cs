/*
 * Drives one row of the friend lists. Setting FriendInfo stores a FriendVO and rebuilds the whole
 * row from it and from the list type chosen earlier with SetButtonStyle: background, name colour
 * and position, visible buttons, labels and status text. Button presses become ActionType values,
 * which are passed to ButtonClickEvent together with the VO and this cell. Chat is the exception
 * and opens private chat directly; a head click opens the player's info when viewing is enabled.
 * SetBlacked, SetInvited and SetApplied change one flag on the VO and call DoApplyState, which
 * refreshes only the affected buttons. SetButtonStyle must come before FriendInfo, because
 * UpdateUI reads listType.
 */
using UnityEngine;

public class UICellFriendHead : MonoBehaviour
{
    /// <summary>
    /// Yes stands for add, accept, invite or select depending on the list type, and No is raised
    /// only from the Apply row's reject button.
    /// </summary>
    public enum ActionType
    {        
        No,
        Yes,
        Delete,
        InBlacklist,
        OutBlacklist
    }

    /// <summary>
    /// While this is false, Awake and UpdateUI never fetch the UIDragDropControl, so every
    /// dragDropControl branch is skipped.
    /// </summary>
    private bool DRAG_BUTTON_ENABLED = false;//拖拽好友滑动开关
    

    #region COMPONENT
    
    public UIEventListener spritePlayerHead;
    public UITexture textureHead;
    public PrivilegesIcon labelPlayerName;
    public UILabel labelPlayerLv;
    public UILabel labelPlayerVip;
    public UILabel labelPlayerFriendShip;
    public UISprite spritePlayerVip;
    public UISprite spritePlayerMemLevel;
    public UISprite SpritePlayerDriversLicence;
    public UISprite SpriteLoverMark;
    public UISprite SpriteOtherServerMark;

    public UILabel labelApplyDate;
    public UILabel spritePlayerFriendShip;
    public UILabel labelOnline;
    public UILabel labelApplyState;
    public UISprite spriteMask;
    public UISprite spriteSVIP;
    #endregion


    #region BUTTON
    public UIEventListener ButtonChat;
    public UIEventListener ButtonDel;
    public UIEventListener ButtonInBlack;
    public UIEventListener ButtonOutBlack;
    public UIEventListener ButtonNo;
    public UIEventListener ButtonYes;
    #endregion
    private FriendListType listType;
    private FriendVO info;

    /// <summary>
    /// The cell is passed along so a handler can later call SetBlacked, SetInvited or SetApplied on
    /// this exact row.
    /// </summary>
    public System.Action<ActionType, FriendVO, UICellFriendHead> ButtonClickEvent;
    /// <summary>
    /// Built lazily from UIHelper.ButtonStateStyle on the first UpdateUI or DoApplyState. It is
    /// called with false once an action is used up and true while it is still available.
    /// </summary>
    System.Action<GameObject, bool> setButtonState;

    private UIDragDropControl dragDropControl;
    /// <summary>
    /// Gates OnHeadClick; it defaults to false and only SetButtonStyle changes it.
    /// </summary>
    bool viewEnabled = false;
    void Awake ()
    {
        if (DRAG_BUTTON_ENABLED)
        {
            dragDropControl = gameObject.GetComponent<UIDragDropControl>();
        }
       

        ButtonChat.onClick = OnButtonClick;
        ButtonNo.onClick = OnButtonClick;
        ButtonDel.onClick = OnButtonClick;
        ButtonInBlack.onClick = OnButtonClick;
        ButtonOutBlack.onClick = OnButtonClick;
        ButtonYes.onClick = OnButtonClick;
        spritePlayerHead.onClick = OnHeadClick;
        if (!dragDropControl)
        {
            return;
        }
        // Only Friend rows may be dragged; for every other type the control is disabled and its
        // touch handler cleared.
        if (listType == FriendListType.Friend)
        {
            
            dragDropControl.Enable();
            dragDropControl.onTouch = OnTouch;
        }
        else
        {
            dragDropControl.Disable();
            dragDropControl.onTouch = null;
        }
    }

    /// <summary>
    /// Resets the drag state of every sibling cell except this one, so touching one row clears any
    /// drag left on the others.
    /// </summary>
    void OnTouch()
    {
        var cc = transform.parent.childCount;
        for (int i = 0; i < cc; i++)
        {
            var other = transform.parent.GetChild(i).GetComponent<UIDragDropControl>();
            if (other && other != dragDropControl)
            {
                other.ResetDragState();
            }
        }

    }


   
    /// <summary>
    /// Every button, chat included, does nothing while no ButtonClickEvent handler is set. Chat is
    /// refused when the row is the local player.
    /// </summary>
    void OnButtonClick(GameObject go)
    {
        if (null == ButtonClickEvent)
        {
            return;
        }
        if (go == ButtonChat.gameObject)
        {
            if (info.id == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
            {
                Toast.MakeKeyText("不能自言自语哦");
                return;
            }
            ChatMain.GetInstance().showPrivateChat(info.id, info.serverid, info.name);
        }
        else if (go == ButtonInBlack.gameObject)
        {
            ButtonClickEvent(ActionType.InBlacklist, info, this);
        }
        else if (go == ButtonOutBlack.gameObject)
        {
            ButtonClickEvent(ActionType.OutBlacklist, info, this);
        }
        else if (go == ButtonNo.gameObject)
        {
            ButtonClickEvent(ActionType.No, info, this);
        }
        else if (go == ButtonDel.gameObject)
        {
            ButtonClickEvent(ActionType.Delete, info, this);
        }
        else if (go == ButtonYes.gameObject)
        {
            // Invite rows fire only if not already invited, and Search/Online/Recent/Recommend
            // rows send a friend request. The remaining types with a visible Yes button, Apply and
            // Select, fire directly.
            if (IsInviteType)
            {
                if (!info.isInvite)
                    ButtonClickEvent(ActionType.Yes, info, this);
            }
            else if (IsApplyType)
            {
                // The existing-friend check and the self check both return before the event, so
                // neither case reaches ButtonClickEvent.
                if (info.IsMyFriend())
                {
                    D.Log("已是好友关系");
                    return;
                }
                if (info.id == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
                {
                    Toast.MakeKeyText("不能添加自己为好友");
                    return;
                }
                if (!info.isApply)
                {
                    // The row is marked as applied only when the friend count differs from
                    // SocialityData.Data.FriendMax, but the Yes event is raised either way. With
                    // FriendMax 100, a list of 100 friends leaves the button available, while 99
                    // switches it to the applied state.
                    UIFriendList uifrinendlist=GetComponentInParent<UICamera>().GetComponentsInChildren<UIFriendList>(true).First();
                    if (uifrinendlist.getListFriends().Count != SocialityData.Data.FriendMax)
                    {
	 					 SetApplied(true);
                    }
					 ButtonClickEvent(ActionType.Yes, info, this);
                }
            }
            else
            {
                ButtonClickEvent(ActionType.Yes, info, this);
            }
        }
    }

    /// <summary>
    /// Setting this runs the full UpdateUI, so the VO must be non-null and listType already chosen.
    /// </summary>
    public FriendVO FriendInfo
    {
        get { return info; }
        set
        {
            info = value;
            UpdateUI();
        }
    }

    /// <summary>
    /// Only stores the values; nothing is redrawn until FriendInfo is set.
    /// </summary>
    public void SetButtonStyle(FriendListType style,bool viewEnabled = true)
    {
        listType = style;
        this.viewEnabled = viewEnabled;
    }

    /// <summary>
    /// Works in stages: background and name styling, the button set for the list type, then level,
    /// VIP and friendship labels, online text, the date line, the grid layout, the avatar and the
    /// server mark.
    /// </summary>
    void UpdateUI()
    {
        if (DRAG_BUTTON_ENABLED)
        {
            dragDropControl = gameObject.GetComponent<UIDragDropControl>();
        }
        if (setButtonState == null)
            setButtonState = UIHelper.ButtonStateStyle(LabelColorStyle.WhiteGray);

        // Backgrounds are chosen in priority order: the id matching SocialityData.Data.fereId,
        // then SVIP players, then everyone else. Within each case the name moves to a fixed x that
        // depends on the list type and on whether the SVIP icon is shown.
        if (info.id.Equals(SocialityData.Data.fereId))//背景框色
        {
            gameObject.GetComponent<UISprite>().spriteName= "SocialityScene_qinglvlan_Background_Normal";
            SpriteLoverMark.gameObject.SetActive(true);

            if(SvipData.isSvip(info.nobleGrade,info.noblelevel))
            {
                labelPlayerName.Set(info.name, info.qqPrivilegesPlayerInfo, SvipData.SvipNameColor());
                spriteSVIP.gameObject.SetActive(true);
                spriteSVIP.spriteName = SvipData.svipIcon(info.nobleGrade,info.noblelevel);
                if (listType == FriendListType.Invite || listType == FriendListType.Select)
                {
                    labelPlayerName.transform.localPosition = new Vector3(-213, 26, 0);
                }
                else if (listType == FriendListType.BlackList)
                {
                    labelPlayerName.transform.localPosition = new Vector3(-216, 26, 0);
                }
                else
                {
                    labelPlayerName.transform.localPosition = new Vector3(-330, 26, 0);
                }
            }
            else
            {
                   labelPlayerName.Set(info.name, info.qqPrivilegesPlayerInfo, Color.white);
                   spriteSVIP.gameObject.SetActive(false);
                   if (listType == FriendListType.Invite || listType == FriendListType.Select)
                    {
                        labelPlayerName.transform.localPosition = new Vector3(-251, 26, 0);
                    }
                    else if (listType == FriendListType.BlackList)
                    {
                        labelPlayerName.transform.localPosition = new Vector3(-250.5f, 26, 0);
                        }
                        else
                        {
                            labelPlayerName.transform.localPosition = new Vector3(-359.1f, 26, 0);
                        }
            }
        }
        else if (SvipData.isSvip(info.nobleGrade,info.noblelevel))
        {
            gameObject.GetComponent<UISprite>().spriteName = "SocialityScene_wanjiaxingmingdang_Background_Normal3";
            spriteSVIP.spriteName = SvipData.svipIcon(info.nobleGrade,info.noblelevel);
            spriteSVIP.gameObject.SetActive(true);
            labelPlayerName.Set(info.name, info.qqPrivilegesPlayerInfo, SvipData.SvipNameColor());
            if (listType == FriendListType.Invite || listType == FriendListType.Select)
            {
                labelPlayerName.transform.localPosition = new Vector3(-213, 26, 0);
            }
            else if (listType == FriendListType.BlackList)
            {
                labelPlayerName.transform.localPosition = new Vector3(-216, 26, 0);
            }
            else
            {
                labelPlayerName.transform.localPosition = new Vector3(-330, 26, 0);
            }
            SpriteLoverMark.gameObject.SetActive(false);
        }
        else
        {
 
            gameObject.GetComponent<UISprite>().spriteName= "SocialityScene_wanjiaxingmingdang_Background_Normal";
            spriteSVIP.gameObject.SetActive(false);
            labelPlayerName.Set(info.name, info.qqPrivilegesPlayerInfo, Color.white);
            if (listType == FriendListType.Invite || listType == FriendListType.Select)
            {
                labelPlayerName.transform.localPosition = new Vector3(-251, 26, 0);
            }
            else if (listType == FriendListType.BlackList)
            {
                labelPlayerName.transform.localPosition = new Vector3(-250.5f, 26, 0);
            }
            else
            {
                labelPlayerName.transform.localPosition = new Vector3(-359.1f, 26, 0);
            }
            SpriteLoverMark.gameObject.SetActive(false);
        }


        // Both blacklist buttons start hidden because only the BlackList and Friend cases turn
        // them back on.
        ButtonInBlack.gameObject.SetActive(false);
        ButtonOutBlack.gameObject.SetActive(false);
        switch (listType)
        {
            case FriendListType.BlackList:
                labelOnline.gameObject.SetActive(true);
                ButtonChat.gameObject.SetActive(false);
                ButtonNo.gameObject.SetActive(false);
                ButtonDel.gameObject.SetActive(false);
                ButtonYes.gameObject.SetActive(false);
                // Blacklist rows offer only the remove button, and only while info.black is 1.
                ButtonOutBlack.gameObject.SetActive(info.black == 1);
                break;
            case FriendListType.Friend:
                labelApplyState.text = string.Empty;
                labelOnline.gameObject.SetActive(true);
                ButtonChat.gameObject.SetActive(true);
                ButtonNo.gameObject.SetActive(false);
                ButtonDel.gameObject.SetActive(true);
                ButtonYes.gameObject.SetActive(false);
                // black == 0 shows the add-to-blacklist button and 1 shows the remove button; any
                // other value hides both.
                ButtonInBlack.gameObject.SetActive(info.black == 0);
                ButtonOutBlack.gameObject.SetActive(info.black == 1);
                spritePlayerFriendShip.text = UIText.Str("Txt_FriendDegree");
                setButtonState(ButtonNo.gameObject, true);
                if (dragDropControl)
                {
                    dragDropControl.Enable();
                }
                break;
            case FriendListType.Search:
            case FriendListType.Online:
            case FriendListType.Recent:
            case FriendListType.Recommend:
                labelApplyState.text = string.Empty;
                labelOnline.gameObject.SetActive(true);
                ButtonChat.gameObject.SetActive(true);
                ButtonNo.gameObject.SetActive(false);
                ButtonDel.gameObject.SetActive(false);
                ButtonYes.gameObject.SetActive(true);
                // Label and state follow the current relation in priority order: already a friend,
                // then already applied, otherwise available.
                if(null!=info &&info.IsMyFriend())
                {
                    ButtonYes.FindPath<UILabel>("Label").text=UIText.Str("已加好友");
                    setButtonState(ButtonYes.gameObject, false);
                }
                else if (null != info && info.isApply)
                {
                    ButtonYes.FindPath<UILabel>("Label").text = UIText.Str("已申请");
                    setButtonState(ButtonYes.gameObject, false);
                }
                else
                {
                    ButtonYes.FindPath<UILabel>("Label").text = UIText.Str("加好友");
                    setButtonState(ButtonYes.gameObject, true);
                }

                if (dragDropControl)
                {
                    dragDropControl.Disable();
                }
                break;

            case FriendListType.Apply:
                labelApplyState.text = UIText.Str("Friend_SendYouFriendApply");//申请信息
                labelOnline.gameObject.SetActive(false);
                ButtonChat.gameObject.SetActive(true);
                ButtonNo.gameObject.SetActive(true);
                ButtonDel.gameObject.SetActive(false);
                ButtonNo.FindPath<UILabel>("Label").text = UIText.Str("Friend_Reject");
                ButtonYes.gameObject.SetActive(true);
                ButtonYes.FindPath<UILabel>("Label").text = UIText.Str("Friend_Accept");
                setButtonState(ButtonYes.gameObject, true);

                if (dragDropControl)
                {
                    dragDropControl.Disable();
                }
                break;
            case FriendListType.Invite:
                labelApplyState.text = string.Empty;
                labelOnline.gameObject.SetActive(true);
                ButtonChat.gameObject.SetActive(false);
                ButtonNo.gameObject.SetActive(false);
                ButtonDel.gameObject.SetActive(false);
                // Inviting is offered only to players whose status equals
                // InviteDefine.STATUS_ON_LINE.
                ButtonYes.gameObject.SetActive(info.status == InviteDefine.STATUS_ON_LINE);
                ButtonYes.FindPath<UILabel>("Label").text = UIText.Str("邀请");
                setButtonState(ButtonYes.gameObject, true);

                if (dragDropControl)
                {
                    dragDropControl.Disable();
                }
				if(SpritePlayerDriversLicence != null)
	                {
	                    SpritePlayerDriversLicence.spriteName = UIHelper.GetDriverLisenceTopSpriteName2(info.driversLicence);
	                    SpritePlayerDriversLicence.gameObject.SetActive(true);
	                }
                break;
            case FriendListType.Select:
                labelApplyState.text = string.Empty;
                labelOnline.gameObject.SetActive(false);
                ButtonChat.gameObject.SetActive(false);
                ButtonNo.gameObject.SetActive(false);
                ButtonDel.gameObject.SetActive(false);
                ButtonYes.gameObject.SetActive(true);
                ButtonYes.FindPath<UILabel>("Label").text = UIText.Str("选择");
                setButtonState(ButtonYes.gameObject, true);

                if (dragDropControl)
                {
                    dragDropControl.Disable();
                }
                break;

        }
        labelPlayerName.SetName(info.name, info.qqPrivilegesPlayerInfo);
        labelPlayerLv.text = string.Format("{0:d}", info.level);

        // The VIP icon appears only for levels above 0; otherwise the VIP label is cleared.
        if (info.vip > 0)
        {
            spritePlayerVip.gameObject.SetActive(true);
            Vip_Util.SetVipICon(spritePlayerVip.gameObject, labelPlayerVip, info.vip);
        }
        else
        {
            spritePlayerVip.gameObject.SetActive(false);
            labelPlayerVip.text = string.Empty;
        }
        spritePlayerMemLevel.spriteName = UIHelper.GetMemberShipIcon(info.memLevel);
        
        // The friendship value comes from FriendManager's own VO for this id, not from info, and
        // is shown only for current friends.
        if(FriendManager.GetInstance().checkIsFriend(info.id))
        {
            spritePlayerFriendShip.gameObject.SetActive(true);
            labelPlayerFriendShip.text = FriendManager.GetInstance().getFriendVO(info.id).friendShip + string.Empty;
        }
        else
        {
            spritePlayerFriendShip.gameObject.SetActive(false);
            labelPlayerFriendShip.text = string.Empty;
        }
        // The child label "SpritePlayerFriendShip" shows the caption and the value together, so
        // the separate value label is hidden right after it is filled.
        transform.Find("SpritePlayerFriendShip").gameObject.GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("Txt_FriendDegree") + ": " + labelPlayerFriendShip.text;
        labelPlayerFriendShip.gameObject.SetActive(false);

        string textStatus;

        // Invite rows show an online player's PVP status in place of the plain online text.
        if (listType == FriendListType.Invite)
        {
            textStatus = info.online ? info.GetPvpStatus() : UIText.Str("离线");

        }
        else
        {
            textStatus = info.online ? UIText.Str("在线") : UIText.Str("离线");
        }
        // The chosen colour tag is compared again to set the label colour: green when online,
        // black when offline.
        var colorStatus = info.online ? "[#6]{0}[-]" : "[#25]{0}[-]";
        labelOnline.text = colorStatus.FormatColor(textStatus);
        if(colorStatus == "[#6]{0}[-]")
            labelOnline.color=Color.green;
        else
            labelOnline.color=Color.black;
				
        if (listType == FriendListType.Friend)
        {
            textStatus = info.online ? UIText.Str("在线") : UIText.Str("离线");
            colorStatus = info.online ? "[#6]{0}[-]" : "[#25]{0}[-]";
            labelOnline.text = colorStatus.FormatColor(textStatus);
            if(colorStatus == "[#6]{0}[-]")
                labelOnline.color=Color.green;
            else
                labelOnline.color=Color.black;
        }
        // The mask dims offline rows in Invite lists only; the null check allows prefabs built
        // without a mask.
        if (spriteMask != null)
        {
            spriteMask.gameObject.SetActive(listType == FriendListType.Invite && !info.online);
        }

        // The date line shows the apply time for Apply rows and the block time for BlackList rows.
        // For offline friends the status text is replaced by how long ago they logged out. A
        // timestamp of 0 or less hides the line.
        if (listType == FriendListType.Apply && info.applydate > 0)
        {
            labelApplyDate.text = Singleton<UIText>.Instance.GetTextValue("Friend_ApplyTime") + ":  " + FriendCommon.getApplyTimeFormat(info.applydate);
            labelApplyDate.gameObject.SetActive(true);
        }
        else if (listType == FriendListType.BlackList && info.blackdate > 0)
        {
            labelApplyDate.text = UIText.Str("Txt_ShieldingTime") + " : " + info.blackdateString;
            labelApplyDate.gameObject.SetActive(true);
        }
        else if (listType == FriendListType.Friend && info.logoutTimes > 0 && !info.online)
        {
            System.DateTime logoutTime = info.logoutDateTime;
            System.DateTime nowTime = System.DateTime.Now;
            System.TimeSpan subNow = new System.TimeSpan(logoutTime.Ticks);
            System.TimeSpan ss = System.TimeSpan.FromSeconds((double)UtilsEx.CulServerUtcTimeSecond());
            // Elapsed offline time is the server's UTC seconds minus info.logoutTimes.
            long second=UtilsEx.CulServerUtcTimeSecond() - info.logoutTimes;
            System.TimeSpan offlineSpan = System.TimeSpan.FromSeconds((double)(second));
            string logoutTimeS =string.Empty;
            // Days are capped at 3, hours show only under one day, and minutes only under one
            // hour. Worked cases: 26 hours gives 1 day, 5 hours gives 5 hours, 40 minutes gives 40
            // minutes, 10 days gives 3 days, and 30 seconds gives 0 minutes.
            if(!(offlineSpan.Days.ToString()).IsNullOrEmpty() && offlineSpan.Days != 0)
            {
                if (offlineSpan.Days < 3)
                {
                    logoutTimeS = offlineSpan.Days.ToString() + Singleton<UIText>.Instance.GetTextValue("GrabParking_Day");
                }
                else
                {
                    logoutTimeS = 3  + Singleton<UIText>.Instance.GetTextValue("GrabParking_Day") ;
                }
            }
            if (!(offlineSpan.Hours.ToString()).IsNullOrEmpty() && offlineSpan.Hours != 0 && offlineSpan.Days == 0)
            {
                logoutTimeS = offlineSpan.Hours.ToString() + Singleton<UIText>.Instance.GetTextValue("GrabParking_Hour");
            }
            if (!(offlineSpan.Minutes.ToString()).IsNullOrEmpty() && offlineSpan.Hours == 0 && offlineSpan.Days == 0)
            {
                logoutTimeS = offlineSpan.Minutes.ToString() + Singleton<UIText>.Instance.GetTextValue("GrabParking_Minute1");
            }
            labelOnline.text = "[000000]" + logoutTimeS + " " + Singleton<UIText>.Instance.GetTextValue("GUILD_AGO") + "[-]";
            labelApplyDate.gameObject.SetActive(false);
        }
        else
        {
            labelApplyDate.gameObject.SetActive(false);
        }

        // The grids are laid out again because the cases above switched buttons on and off.
        RepositionButtons();

        AvatarUtil.GetAvatarTexture(info.id, info.avatar, (SexType)info.sex, textureHead);

        // For players on another server, Search rows get the server name appended to the name, and
        // Friend/Apply/BlackList/Recent rows show the other-server mark. Online and Recommend rows
        // hide the mark, while Invite and Select rows leave it as it was.
        if (info.serverid != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId)
        {
            if (listType == FriendListType.Search)
            {
                string serverName = ServerCfgVo.getServerNameById(info.serverid);
                string serverInfo = string.Format(" [FBAB23][{0}][-]", serverName);
                labelPlayerName.PlayerName += serverInfo;
                labelPlayerName.SetName(labelPlayerName.PlayerName);
            }
            else if (listType == FriendListType.Friend || listType == FriendListType.Apply || listType == FriendListType.BlackList || listType == FriendListType.Recent)
            {
                SpriteOtherServerMark.gameObject.SetActive(true);
            }
            else if (listType == FriendListType.Online || listType == FriendListType.Recommend)
            {
                SpriteOtherServerMark.gameObject.SetActive(false);
            }
        }
        else
        {
            SpriteOtherServerMark.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Lays out the button grids again whenever the row becomes active.
    /// </summary>
    void OnEnable()
    {
        RepositionButtons();
    }

    /// <summary>
    /// Both grids are found as the parents of ButtonChat and ButtonYes.
    /// </summary>
    void RepositionButtons()
    {
        ButtonChat.transform.parent.GetComponent<UIGrid>().Reposition();
        ButtonYes.transform.parent.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Lighter than UpdateUI: it only switches the Yes button to its used state for invited or
    /// applied rows, and updates the blacklist pair on Friend rows. It never re-enables Yes, so
    /// passing false to SetInvited or SetApplied leaves the button as it was until FriendInfo is
    /// set again.
    /// </summary>
    void DoApplyState()
    {
        if (setButtonState == null)
            setButtonState = UIHelper.ButtonStateStyle(LabelColorStyle.WhiteGray);
        if (IsInviteType)
        {
            if (info.isInvite)
            {
                ButtonYes.FindPath<UILabel>("Label").text = UIText.Str("已邀请");
                setButtonState(ButtonYes.gameObject, false);
            }
        }
        else if (IsApplyType && info.isApply)
        {
            ButtonYes.FindPath<UILabel>("Label").text = UIText.Str("已申请");
            setButtonState(ButtonYes.gameObject, false);
        }
        if (listType == FriendListType.Friend)
        {
            ButtonInBlack.gameObject.SetActive(info.black == 0);
            ButtonOutBlack.gameObject.SetActive(info.black == 1);
        }
        RepositionButtons();
    }

    private bool IsInviteType
    {
        get
        {
            return listType == FriendListType.Invite;
        }
    }

    private bool IsApplyType
    {
        get
        {
            // These four list types share the friend-request flow on the Yes button.
            return listType == FriendListType.Search || listType == FriendListType.Online || listType == FriendListType.Recent || listType == FriendListType.Recommend;
        }
    }

    #region handler

    void OnHeadClick(GameObject go)
    {
        if(!viewEnabled){
			return;
		}
        ScenePersonInfo.CheckAndOpenOtherRoleInfo(info.id, info.serverid);
    }
    #endregion

    /// <summary>
    /// Works for any list type, but only Friend rows show the new blacklist buttons immediately.
    /// </summary>
    public void SetBlacked(bool b)
    {
        info.black = b ? 1 : 0;
        DoApplyState();
    }

    /// <summary>
    /// Ignored outside Invite rows.
    /// </summary>
    public void SetInvited(bool b)
    {
        if (!IsInviteType)
        {
            return;
        }
        info.isInvite = b;
        DoApplyState();
    }

    /// <summary>
    /// Ignored unless IsApplyType, so it has no effect on Apply rows.
    /// </summary>
    public void SetApplied(bool b)
    {
        if (!IsApplyType)
        {
            return;
        }
        info.isApply = b;
        DoApplyState();
    }
}
