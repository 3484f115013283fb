/*
 * Runs a two-seat room screen: it shows the members, their ready states and a shared progress bar,
 * and loads character, pet and car models for one or two players. Room data enters through
 * LoadScene or UpdateRoomInfo. UpdateRoomInfo sorts the members, finds the local seat and the
 * other seat, then calls UpdateRoomUi, which refreshes buttons and heads and then calls
 * UpdateSenceType and UpDateBox. Button handlers send requests through TheLoveOfCupidSend. Public
 * methods such as ChangeMode, GifeFlowerSuccess and NotifyChangeMode update the screen when called
 * from outside. Mode checks work through callBackCheckNewCupidMode: a handler is stored before
 * checkNewCupidMode is sent, and it clears itself after it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EventSpace;
using UnityEngine;

public class TheLoveOfCupidControl : MonoBehaviour
{
    #region 初始化，和外部调用

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Between those two points Instance returns this
    /// component; outside them it logs and returns null.
    /// </summary>
    private static TheLoveOfCupidControl m_instance = null;
    /// <summary>
    /// Seat count taken from room info. It stays at -1 until the first UpdateRoomInfo. Values above
    /// 1 select the two-person layout and 1 or less select the single layout. UpdateSenceType also
    /// compares it with (int)curSceneType to detect a change of layout.
    /// </summary>
    public int playerNum = -1;

    // SimpleCameraShadow
    private Transform _simpleShadowTsf;

    public static TheLoveOfCupidControl Instance
    {
        get
        {
            if (m_instance == null)
            {
                D.Log("TheLoveOfCupidControl is null");
            }
            return m_instance;
        }
    }

    CarChangeCtrl _carChangeWnd;

    /// <summary>
    /// Creates the window on first use. OnDestroy reads the backing field directly, so Release only
    /// runs if the window was ever created.
    /// </summary>
    private CarChangeCtrl CarChangeWnd
    {
        get { return _carChangeWnd ?? (_carChangeWnd = new CarChangeCtrl()); }
    }

    /// <summary>
    /// Each -= placed before a += keeps this handler registered once, even if Awake runs again on a
    /// reused object.
    /// </summary>
    void Awake()
    {
        ChatCurrent_MsgReceiver.GetInstance().ReceiveNewCurrentMsg -= this.OnCupidRoomMsgReceive;
        ChatCurrent_MsgReceiver.GetInstance().ReceiveNewCurrentMsg += this.OnCupidRoomMsgReceive;
        buttonLikesSprite.gameObject.SetActive(true);
        // PlayAnimation reads standby[0] as the idle animation for the paired layout, so this
        // entry must exist before any models play.
        standby.Add(Singleton<LoversActConfig>.Instance.GetItemById(201).resource);//默认站立动作
        m_instance = GetComponent<TheLoveOfCupidControl>();
        // One-shot handler for the first mode check. It applies the three returned values, hides
        // the loading indicator and clears the slot so a later reply does not run it again.
        callBackCheckNewCupidMode = delegate (int modeType, int entryState, int inviteState)
        {
            ChangeMode(modeType, entryState, inviteState);
            Loading.DismissSimple();
            callBackCheckNewCupidMode = null;
        };
        // The handler above is stored before the request goes out, so it is already in place when
        // the reply arrives.
        TheLoveOfCupidSend.checkNewCupidMode();
    }

    void Start()
    {
        // The wrap table calls OnItemChangeLoverAct to fill each action cell; OnShowActionView
        // sets ItemCount later.
        wrapTableAct.OnItemChange = OnItemChangeLoverAct;
        LikesRedPoint.SetActive(false);
        // Matched by the DismissSimple inside the shadow creation callback below.
        Loading.ShowSimple();
        SimpleCameraShadow.Create((SimpleCameraShadow shadow) =>
        {
            // The shadow draws only objects on these two layers. AttachModel copies the anchor
            // layer onto models, so which anchors are used decides what casts a shadow.
            shadow.SetLayerMask(new string[] {"CarModel", "PlayerModel"});
            shadow.transform.Identity();
            shadow.transform.position = anchorPlayerCenter.position;
            _simpleShadowTsf = shadow.transform;
            Loading.DismissSimple();
        });
    }

    void Update()
    {
        // Keeps the shadow under the center anchor every frame, and writes the position only when
        // it differs.
        if (_simpleShadowTsf != null && _simpleShadowTsf.transform.position != anchorPlayerCenter.position)
        {
            _simpleShadowTsf.transform.position = anchorPlayerCenter.position;
        }
    }

    public void SecondExit()
    {
        // Asks for confirmation only when a partner is present; a lone player leaves at once.
        if (playerNum>1)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("ReadlyExitTheLoveOfCupid"), MsgBoxType.OK_CANCEL, (MsgBoxEvent callback) => {
                if (callback == MsgBoxEvent.OK_CLICK)
                {
                    TheLoveOfCupidSend.QuitTeamRoom(roomId);
                }
            });
        }
        else
        {
            TheLoveOfCupidSend.QuitTeamRoom(roomId);
        }
    }

    public void ExitOnFail()
    {
        // Invoke finds Exit by its string name after 2 seconds, so renaming Exit stops this call
        // with no compiler error.
        Invoke("Exit", 2f);
    }

    /// <summary>
    /// Local models and caches are released before leaving, then the server and chat channel are
    /// told, and the scene is popped last.
    /// </summary>
    public void Exit()
    {
        SceneTheLoveOfCupid.CleanCache();
        removeCache();
        DestroyModels();
        TheLoveOfCupidSend.QuitTeamRoom(roomId);
        ChatSystem.GetInstance().QuitChannel_LoverRoom();
        Singleton<SceneManager>.Instance.PopScene();

    }

    /// <summary>
    /// Does the same local cleanup as Exit without sending QuitTeamRoom. It pops scenes only when
    /// the current scene's parent is this scene: it pops children until this scene is current, then
    /// pops this scene too. Otherwise the scene stack is left as it is.
    /// </summary>
    public void ExitScene()
    {
        SceneTheLoveOfCupid.CleanCache();
        removeCache();
        DestroyModels();
        ChatSystem.GetInstance().QuitChannel_LoverRoom();
        SceneGame temp = Singleton<SceneManager>.Instance.CurrentScene;
        if (temp.ParentSceneId == SceneId.TheLoveOfCupid)
        {
            while (temp.Id != SceneId.TheLoveOfCupid)
            {
                Singleton<SceneManager>.Instance.PopScene();
                temp = Singleton<SceneManager>.Instance.CurrentScene;
            }
            Singleton<SceneManager>.Instance.PopScene();
        }
    }

    #region 相关好友申请
    
    /// <summary>
    /// Friend events are re-subscribed each time the object is enabled, with -= first so enabling
    /// twice does not add a handler twice.
    /// </summary>
    public void OnEnable()
    {
        FriendAction.Instance.onReceiveApplyPushFriend -= this.receiveFriendApply;
        FriendAction.Instance.onReceiveApplyPushFriend += this.receiveFriendApply;

        FriendAction.Instance.onReceiveApplyPushFriendOk -= this.receiveFriendApplyOk;
        FriendAction.Instance.onReceiveApplyPushFriendOk += this.receiveFriendApplyOk;
        // Pauses invitation pop-ups under this key. OnDisable resumes them under the same key, so
        // the two strings must match.
        PvpInvitationAlert.Pause("TheLoveOfCupidControl");
    }

    public void OnDisable()
    {
        FriendAction.Instance.onReceiveApplyPushFriend -= this.receiveFriendApply;
        FriendAction.Instance.onReceiveApplyPushFriendOk -= this.receiveFriendApplyOk;

        // Drops any countdown listener and clears the heart-meet panel cache each time the screen
        // is disabled.
        CountTimeListener = null;
        newFastInvite.ClearCache();
        PvpInvitationAlert.Resume("TheLoveOfCupidControl");
    }

    /// <summary>
    /// Acts only when the new friend is the member in the other seat; that member's add-friend
    /// button is then hidden.
    /// </summary>
    public void receiveFriendApplyOk(FriendVO friend)
    {
        if (friend.id == OtherPlayerID)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Congratulations_on_being_friends"), 2f, ToastMark.correct);
            buttonAddFriend.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Requests from anyone other than the other seat's member are ignored here. The window's
    /// callback hides the add-friend button.
    /// </summary>
    public void receiveFriendApply(FriendApplyInfo info)
    {
        if (info.id == OtherPlayerID)
        {
            FriendApplyTipUiMsgBox.ShowWindow(info, delegate
            {
                buttonAddFriend.gameObject.SetActive(false);
            });
        }
    } 

    #endregion

    /// <summary>
    /// Releases everything Awake and Start created: the shadow object, the car window, cached and
    /// owned models, the chat handler and the chat channel. It clears the singleton last.
    /// </summary>
    void OnDestroy()
    {
        if (_simpleShadowTsf != null)
        {
            DestroyImmediate(_simpleShadowTsf.gameObject);
        }
        _simpleShadowTsf = null;

        if (_carChangeWnd != null)
        {
            _carChangeWnd.Release();
        }
        removeCache();
        DestroyModels();
        ChatCurrent_MsgReceiver.GetInstance().ReceiveNewCurrentMsg -= this.OnCupidRoomMsgReceive;
        ChatSystem.GetInstance().QuitChannel_LoverRoom();
        m_instance = null;
    }
    #endregion

    #region 聊天
    /// <summary>
    /// Animation names for the paired layout. Awake adds one entry, which PlayAnimation uses as
    /// idle.
    /// </summary>
    private List<string> standby = new List<string>();//默认站立动作

    /// <summary>
    /// Finds the sender among the seats and picks a bubble by sex: a male sender uses
    /// chatContentRight and any other sex uses chatContent. If that bubble does not exist yet, it
    /// is created asynchronously. The creation callback stores it in the left slot for a female
    /// sender or the right slot otherwise, places it under ChatPointA or ChatPointB, and then shows
    /// the message.
    /// </summary>
    private void OnCupidRoomMsgReceive(int playerId, string msg, ChannelMsgDefine define)
    {
        if (seatList != null)
        {
            for (int i = 0; i < seatList.Count; i++)
            {
                RoomMember RoomMem = seatList[i];
                if (RoomMem != null && RoomMem.Player.PlayerId == playerId)
                {
                    UIChatCurrentContent content = GetChatContent(RoomMem.Player.Sex == (int)SexType.MALE);
                    Action<UIChatCurrentContent> temp = null;
                    if (content == null)
                    {
                        temp = delegate (UIChatCurrentContent target)
                        {
                            // Drops the closure's reference to itself once the callback has run.
                            temp = null;
                            content = target;
                            if (RoomMem.Player.Sex == (int)SexType.FEMALE)
                            {
                                chatContent = content;
                                chatContent.IsLeft = true;
                                content.transform.parent = ChatPointA.transform;
                                content.transform.localScale = Vector3.one;
                                content.transform.localPosition = Vector3.zero;
                            }
                            else
                            {
                                chatContentRight = content;
                                chatContentRight.IsLeft = false;
                                content.transform.parent = ChatPointB.transform;
                                content.transform.localScale = Vector3.one;
                                content.transform.localPosition = Vector3.zero;
                            }
                            UpdatChatMsg(content, msg, define, RoomMem);
                        };
                        UIChatCurrentContent.CreateChatCurrentContent(RoomMem.Player.Sex == (int)SexType.MALE, temp);
                    }
                    else
                    {
                        UpdatChatMsg(content, msg, define, RoomMem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the bubble for 4 seconds and sets its message definition and the sender's sex on it.
    /// </summary>
    private void UpdatChatMsg(UIChatCurrentContent content, string msg, ChannelMsgDefine define, RoomMember RoomMem)
    {
        content.PlayerSexType = (SexType)RoomMem.Player.Sex;
        content.SetVisibleTime(4f);
        content.SetVisible(true);
        content.MsgDefine = define;
    }

    /// <summary>
    /// true (male sender) selects the right-hand bubble and false selects the left-hand one.
    /// </summary>
    private UIChatCurrentContent GetChatContent(bool right)
    {
        if (right)
        {
            return chatContentRight;
        }
        return chatContent;
    }
    #endregion
    #region 显示内容

    private UIChatCurrentContent chatContent;
    private UIChatCurrentContent chatContentRight;

    public GameObject TranAwardDetail;
    /// <summary>
    /// Room id used when leaving, readying, inviting and rebuilding from the cache.
    /// </summary>
    public int roomId;
    /// <summary>
    /// Owner's player id. UpdateRoomUi compares it with the local id to set isMaster.
    /// </summary>
    private int wnersId;
    /// <summary>
    /// Local player's index in the sorted seatList, set by UpdateRoomInfo and used as the index for
    /// most per-player reads.
    /// </summary>
    public int curPlayerIndex;
    /// <summary>
    /// Holds the same list object passed to UpdateRoomInfo, sorted in place.
    /// </summary>
    public List<RoomMember> seatList;

    /// <summary>
    /// Id and index of the non-local member. They are assigned only when such a member is present;
    /// otherwise they keep their earlier values.
    /// </summary>
    private int OtherPlayerID;
    private int OtherPlayerIndex;

    /// <summary>
    /// Local race mode copied when room info arrives. ReqChangeMode uses it to word its prompt.
    /// </summary>
    private int curPlayerRaceMode;
    /// <summary>
    /// Index of the box chosen by UpDateBox, which OnButtonGifeBox reads.
    /// </summary>
    private int curPlayerBoxIndex;

    /// <summary>
    /// True when the local player owns the room. OnButtonGameBegin then starts pairing instead of
    /// toggling ready.
    /// </summary>
    private bool isMaster;
    public void LoadScene(int roomid)
    {
        // Room id 0 with no cached room creates a new room. Any other case uses up the cache flag.
        if (roomid == 0 && !SceneTheLoveOfCupid.isCache)
        {
            CleanRoomCache();
            TheLoveOfCupidSend.CreateTeamRoom();
        }
        else
        {
            SceneTheLoveOfCupid.isCache = false;
            if (SceneTheLoveOfCupid.CacheroomId <= 0)
            {
                CleanRoomCache();
                TheLoveOfCupidSend.CreateTeamRoom();
            }
            else
            {
                // The cached list is passed in before CleanRoomCache nulls CacheSeatesData. In the
                // reverse order UpdateRoomInfo would receive null and fail when it sorts.
                UpdateRoomInfo(SceneTheLoveOfCupid.CacheroomId, SceneTheLoveOfCupid.CacheplayerNum, SceneTheLoveOfCupid.CachewnersId, SceneTheLoveOfCupid.CacheSeatesData);
                CleanRoomCache();
            }
        }
    }

    /// <summary>
    /// Resets the cache to empty. The room id -1 makes the next LoadScene create a room instead of
    /// restoring one.
    /// </summary>
    private void CleanRoomCache()
    {
        SceneTheLoveOfCupid.isCache = false;
        SceneTheLoveOfCupid.CacheroomId = -1;
        SceneTheLoveOfCupid.CacheplayerNum = 0;
        SceneTheLoveOfCupid.CachewnersId = 0;
        SceneTheLoveOfCupid.CacheSeatesData = null;
    }

    public CupidFastInvite fastInvite;
    public CupidMakePair makePair;

    public UITexture headA;
    public UITexture headB;
    public GameObject prepareA;
    public GameObject prepareB;
    public GameObject ChatPointB;
    public GameObject ChatPointA;
    public UISprite StartButtonBg;
    public UILabel headNameA;
    public UILabel headNameB;
    public UILabel labelGifeBox;
    public UISprite buttonLikesSprite;
    public UISprite buttonInviteSprite;
    public UISprite buttonCarSprite;
    public UISprite buttonAddFriend;
    public UIButton StartButton;
    public GameObject[] OnePersonOpen;
    public GameObject[] OnePersonClose;
    public GameObject[] TwoPersonOpen;
    public GameObject[] TwoPersonClose;
    public GameObject gObjActionView;
    public GameObject LikesRedPoint;
    public GameObject HelpView;
    public GameObject boxTip_TEXIAO;
    public UIWrapTable wrapTableAct;
    public UISlider LoveBox;

    public void UpdateRoomInfo(int _roomId, int _playerNum, int _wnersId, List<RoomMember> roomMemberList)
    {
        // Members of different sex are ordered by descending Sex value; members of the same sex
        // are ordered by ascending PlayerId. For two members of the same sex with ids 200 and 150,
        // id 150 lands in seat 0. Seat 0 uses the left anchors, head A and carMaster.
        roomMemberList.Sort((a, b) =>
        {
            if (a.Player.Sex != b.Player.Sex)
            {
                return -a.Player.Sex.CompareTo(b.Player.Sex);
            }
            return a.Player.PlayerId.CompareTo(b.Player.PlayerId);
        });

        seatList = roomMemberList;

        // Locates the local seat and the other seat after sorting, because the indices depend on
        // the new order.
        for (int i = 0; i < seatList.Count; i++)
        {
            if (seatList[i].Player.PlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
            {
                curPlayerIndex = i;
                curPlayerRaceMode = seatList[i].raceMode;
            }
            else
            {
                OtherPlayerID = seatList[i].Player.PlayerId;
                OtherPlayerIndex = i;
            }
        }

        roomId = _roomId;
        playerNum = _playerNum;
        wnersId = _wnersId;
        // Runs only after roomId, playerNum and wnersId are stored, because the UI reads all
        // three.
        UpdateRoomUi();
    }

    /// <summary>
    /// Expects seatList to hold the local player at curPlayerIndex. The two-person branches also
    /// read seats 0 and 1.
    /// </summary>
    public void UpdateRoomUi()
    {
        #region 标题
        if (playerNum > 1)
        {
            // The heart-meet entry is only offered while alone; ChangeMode turns it back on in the
            // single branch.
            BtnHeartMeet.SetActive(false);
            foreach (GameObject obj in TwoPersonOpen)
            {
                obj.SetActive(true);
            }
            foreach (GameObject obj in TwoPersonClose)
            {
                obj.SetActive(false);
            }
            buttonInviteSprite.spriteName = "CupidoLove_yaoqing_Button_Hover";
            // Asks about friendship with the other member each time the two-person layout
            // refreshes.
            TheLoveOfCupidSend.checkFriend(OtherPlayerID);
        }
        else
        {
            // Reapplies the mode values last stored by OnCheckNewCupidModeBack, which restores the
            // heart-meet button and backgrounds after a partner leaves.
            ChangeMode(modeType, entryState, openState);
            foreach (GameObject obj in OnePersonOpen)
            {
                obj.SetActive(true);
            }
            foreach (GameObject obj in OnePersonClose)
            {
                obj.SetActive(false);
            }
            buttonInviteSprite.spriteName = "CupidoLove_yaoqing_Button_Normal";
            // Interaction actions need a partner, so the action list is closed in the single
            // layout.
            OnCloseActionView();
        }
        buttonCarSprite.spriteName = seatList[curPlayerIndex].isReady ? "CupidoLove_huanche_Button_Hover" : "CupidoLove_huanche_Button_Normal";

        if (playerNum > 1)
        {
            // The cast makes this a float division. With privityNum 3 and privityNumMax 10 the bar
            // shows 0.3; integer division would give 0.
            LoveBox.value = (float)seatList[curPlayerIndex].privityNum / seatList[curPlayerIndex].privityNumMax;
        }
        else
        {
            LoveBox.value = 0f;
        }

        // Only race modes 0 and 1 have a sprite; any other value leaves the previous sprite in
        // place.
        switch (seatList[curPlayerIndex].raceMode)
        {
            case 0:
                ChangeModeSprite.spriteName = "CupidoLove_jingsu_Button_Normal"; 
                break;
            case 1:
                ChangeModeSprite.spriteName = "CupidoLove_zudui_Button_Normal"; 
                break;
        }

        #endregion

        #region 头像
        if (playerNum > 1)
        {
            // Seat 0 fills head A and seat 1 fills head B, following the order set by the sort in
            // UpdateRoomInfo.
            PlayerHeadMaker.GetInstance().setHeadTexture(headA, (SexType)seatList[0].Player.Sex);
            headNameA.text = seatList[0].Player.PlayerName;
            if(seatList[0].Player.isSvip())
            {
                headNameA.color = SvipData.SvipNameColor();
            }
            else
            {
                headNameA.color = Color.white;
            }

            PlayerHeadMaker.GetInstance().setHeadTexture(headB, (SexType)seatList[1].Player.Sex);
            headNameB.text = seatList[1].Player.PlayerName;
            if (seatList[1].Player.isSvip())
            {
                headNameB.color = SvipData.SvipNameColor();
            }
            else
            {
                headNameB.color = Color.white;
            }

            headNameA.gameObject.SetActive(true);
            headA.gameObject.SetActive(true);
            headNameB.gameObject.SetActive(true);
            headB.gameObject.SetActive(true);
            #region 按钮状态
            if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId == wnersId)
            {
                // Skips the local seat by index and checks that every other seat is ready. The
                // owner's start button is highlighted and its effect shown only then.
                bool isOtherReady = seatList.Where((t, i) => i != curPlayerIndex).All(t => t.isReady);
                texiaoBeginButton.SetActive(isOtherReady);
                StartButtonBg.spriteName = isOtherReady ? "CupidoLove_kaishi_Button_Normal" : "CupidoLove_kaishi_Button_Hover";
                isMaster = true;
            }

            else
            {
                // A non-owner's button toggles between ready and cancel, showing the effect only
                // while not yet ready.
                if (seatList[curPlayerIndex].isReady)
                {
                    texiaoBeginButton.SetActive(false);
                    StartButtonBg.spriteName = "CupidoLove_quxiao_Button_Normal";
                }
                else
                {
                    texiaoBeginButton.SetActive(true);
                    StartButtonBg.spriteName = "CupidoLove_zhunbei_Button_Normal";
                }
                isMaster = false;
            }
            #endregion
            prepareA.SetActive(seatList[0].isReady);
            prepareB.SetActive(seatList[1].isReady);
            // The like button is visible only while likeStatus is false.
            buttonLikesSprite.gameObject.SetActive(!seatList[curPlayerIndex].likeStatus);
        }
        else
        {
            prepareA.SetActive(false);
            prepareB.SetActive(false);

            // With one member, seatList[0] is the local player. A female player fills head A on
            // the left, any other fills head B on the right, and the unused head is cleared. This
            // matches the side UpdateSenceType chooses for the car.
            if (seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE)
            {
                PlayerHeadMaker.GetInstance().setHeadTexture(headA, (SexType)seatList[0].Player.Sex);
                headNameA.text = seatList[0].Player.PlayerName;
                if (seatList[0].Player.isSvip())
                {
                    headNameA.color = SvipData.SvipNameColor();
                }
                else
                {
                    headNameA.color = Color.white;
                }
                headNameB.gameObject.SetActive(false);
                headB.mainTexture = null;
                headB.material = null;
            }
            else
            {
                PlayerHeadMaker.GetInstance().setHeadTexture(headB, (SexType)seatList[0].Player.Sex);
                headNameB.text = seatList[0].Player.PlayerName;
                if (seatList[0].Player.isSvip())
                {
                    headNameB.color = SvipData.SvipNameColor();
                }
                else
                {
                    headNameB.color = Color.white;
                }
                headNameA.gameObject.SetActive(false);
                headA.mainTexture = null;
                headA.material = null;
            }
        }
        #endregion
        
        // Models are refreshed after the UI, then the box icon.
        UpdateSenceType();

        UpDateBox();
    }

    #endregion

    #region 加载模型
    /// <summary>
    /// True while the car change window is open. IsReadyMySelf reports not ready during that time.
    /// </summary>
    private bool _isOpenWindowOther = false;

    /// <summary>
    /// Scene ids passed to LoversActConfig.GetItemByScene in OnShowActionView, chosen by the local
    /// player's sex.
    /// </summary>
    private const int AnimationScenefemaleID = 4;
    private const int AnimationScenemaleID = 3;

    /// <summary>
    /// Filled by OnShowActionView and indexed by the wrap table's item index in both
    /// OnItemChangeLoverAct and OnActionItemClick.
    /// </summary>
    private List<LoversActInfo> LoversActInfoList;//互动动作

    /// <summary>
    /// Cast to and from playerNum, so its numeric value is the seat count of the loaded layout. The
    /// default 0 never equals a playerNum of 1 or more, so the first UpdateSenceType always loads
    /// models.
    /// </summary>
    private CupidSceneType curSceneType;

    /// <summary>
    /// Local character borrowed from PersonalShowCache in the single layout. removeCache detaches
    /// and hides it instead of destroying it.
    /// </summary>
    private BaseGenerate actorBaseGeneFromCache;
    private BaseGenerate carBaseGeneFromCache;

    public Transform anchorPlayerLeft;
    public Transform anchorPlayerRight;
    public Transform anchorPlayerCenter;
    public Transform anchorCarLeft;
    public Transform anchorCarRight;

    /// <summary>
    /// Seat 0's character on the left and seat 1's on the right, owned here and destroyed by
    /// DestroyModels.
    /// </summary>
    private CharacterGenerate playerLeft;
    private CharacterGenerate playerRight;

    /// <summary>
    /// Left car (seat 0, or a female local player alone) and right car. LoadCarModel destroys any
    /// previous car in the slot before storing a new one.
    /// </summary>
    private BaseGenerate carMaster;
    private BaseGenerate carLover;

    private PetView petMaster = null;
    private PetView petLover = null;

    /// <summary>
    /// Car ids read from the loaded CarView. UpdateSenceType compares them with the seats' current
    /// cars to decide which side to reload.
    /// </summary>
    private int carMasterID;
    private int carLoverID;

    AnimationPlayer aniPlayerLeft;
    AnimationPlayer aniPlayerRight;

    public TextureTemplateViewCtrl GifeboxIcon;
    public UITexture GifeboxIconTexture;
    public UISprite ChangeModeSprite;

    /// <summary>
    /// Set when a paired interaction starts and cleared by its end callback. OnActionItemClick
    /// refuses new actions while it is set.
    /// </summary>
    public bool isAnimationPlaying = false;
    private void UpdateSenceType()
    {
        // A change in seat count rebuilds every model. With an unchanged count only cars whose ids
        // differ are reloaded.
        if ((int)curSceneType != playerNum)
        {
            if (curSceneType == CupidSceneType.Two && playerNum == 1)
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("你的队友离开了，同心水晶已清空"), 2f, ToastMark.correct);
            }
            // Stored before loading starts, because LoadSuitCallBack and LoadModels check it again
            // when loading finishes and discard results for a layout that is no longer current.
            curSceneType = (CupidSceneType)playerNum;
            if (playerNum <= 1)
            {
                // Each of the three ShowSimple calls below is matched by one DismissSimple: one in
                // LoadSuitCallBack and one in each load callback, which run on every path.
                DestroyModels();
                Loading.ShowSimple();
                PersonalShowCache.Instance.GetCurPlayerModel(delegate (CharacterGenerate player)
                {
                    LoadSuitCallBack(player, null);
                });
                Loading.ShowSimple();
                // A female local player alone uses the left car and pet anchors; any other uses
                // the right ones.
                Transform _tran = (seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE) ? anchorCarLeft : anchorCarRight;
                LoadCarModel(_tran, seatList[0].Player.currentCar.car_id, seatList[0].Player.currentCar.equipSuitPartIds, Loading.DismissSimple, seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE ? "left" : "right");
                Loading.ShowSimple();
                Transform tran = (seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE) ? anchorPlayerLeft : anchorPlayerRight;
                LoadPetModel(tran, seatList[curPlayerIndex].Player.petId, Loading.DismissSimple, seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE ? "left" : "right");
            }
            else if (playerNum > 1)
            {
                // Releases the borrowed single-layout character and the local car before
                // LoadModels builds the pair.
                removeCache();
                LoadModels();
            }
        }
        else
        {
            // Alone, only the local car is swapped. The destroyed car is the one on the local
            // player's side.
            if (playerNum <= 1 && seatList[curPlayerIndex].Player.currentCar.car_id != carMasterID)
            {
                Loading.ShowSimple();
                DestroyModel(seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE ? carMaster : carLover);
                Transform _tran = (seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE) ? anchorCarLeft : anchorCarRight;
                LoadCarModel(_tran, seatList[0].Player.currentCar.car_id, seatList[0].Player.currentCar.equipSuitPartIds, Loading.DismissSimple, seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE ? "left" : "right");
            }
            else if (playerNum > 1)
            {
                if (seatList[0].Player.currentCar.car_id != carMasterID)
                {
                    DestroyModel(carMaster);
                    Loading.ShowSimple();
                    LoadCarModel(anchorCarLeft, seatList[0].Player.currentCar.car_id, seatList[0].Player.currentCar.equipSuitPartIds, Loading.DismissSimple, "left");
                }
                if (seatList[1].Player.currentCar.car_id != carLoverID)
                {
                    DestroyModel(carLover);
                    Loading.ShowSimple();
                    LoadCarModel(anchorCarRight, seatList[1].Player.currentCar.car_id, seatList[1].Player.currentCar.equipSuitPartIds, Loading.DismissSimple, "right");
                }
            }
        }

    }

    /// <summary>
    /// Discards the cached character when the layout is no longer One, this scene is no longer the
    /// parent of the current scene, or the anchor is gone. The character is detached and hidden
    /// rather than destroyed because the cache owns it. Both paths dismiss the loading shown in
    /// UpdateSenceType.
    /// </summary>
    private void LoadSuitCallBack(CharacterGenerate cg, object o)
    {
        if (curSceneType != CupidSceneType.One || Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.TheLoveOfCupid || anchorPlayerCenter == null)
        {
            cg.BaseObjectInstance.transform.parent = null;
            cg.BaseObjectInstance.SetActive(false);
            Loading.DismissSimple();
            return;
        }
        // Adds an animation player only when the character lacks one, so repeated use of the
        // cached character does not stack components.
        if (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() == null)
        {
            cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
        actorBaseGeneFromCache = cg;
        AttachModel(anchorPlayerCenter, actorBaseGeneFromCache.BaseObjectInstance.transform);
        if (actorBaseGeneFromCache != null && actorBaseGeneFromCache.BaseObjectInstance != null)
        {
            AnimationPlayer animationPlayer = actorBaseGeneFromCache.BaseObjectInstance.GetComponent<AnimationPlayer>();
            if (animationPlayer != null)
            {
                animationPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene);
                animationPlayer.PlayAnimationOnce(null);
            }
        }
        Loading.DismissSimple();
    }

    /// <summary>
    /// Looks up the local member by player id. It returns false when seatList is null or empty, and
    /// also while the car window is open.
    /// </summary>
    private bool IsReadyMySelf()
    {
        List<RoomMember> listMember = this.seatList;
        int pid = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        RoomMember myMember = null;
        for (int i = 0; listMember != null && i < listMember.Count; i++)
        {
            myMember = listMember[i];
            if (pid == myMember.Player.PlayerId)
            {
                break;
            }
        }

        if (myMember != null)
        {
            return myMember.isReady && !this._isOpenWindowOther;
        }

        return false;
    }

    /// <summary>
    /// Re-parents the model under the anchor and copies the anchor's layer onto the whole
    /// hierarchy, then zeroes the local transform so the model sits exactly on the anchor. A null
    /// anchor leaves the parent unchanged but still resets the transform. Passing false keeps the
    /// model hidden.
    /// </summary>
    private void AttachModel(Transform tranAnchor, Transform tranModel, bool isActive = true)
    {
        if (tranAnchor != null)
        {
            tranModel.parent = tranAnchor;
            NGUITools.SetLayer(tranModel.gameObject, tranAnchor.gameObject.layer);
        }
        tranModel.localPosition = Vector3.zero;
        tranModel.localScale = Vector3.one;
        tranModel.localEulerAngles = Vector3.zero;
        NGUITools.SetActive(tranModel.gameObject, isActive);
    }

    /// <summary>
    /// Destroys the models this class owns and nulls their fields. The borrowed cached character is
    /// left to removeCache.
    /// </summary>
    private void DestroyModels()
    {
        DestroyModel(playerLeft);
        playerLeft = null;
        DestroyModel(playerRight);
        playerRight = null;
        DestroyModel(carMaster);
        carMaster = null;
        DestroyModel(carLover);
        carLover = null;
        if (petMaster != null)
        {
            petMaster.OnDestroy();
            petMaster = null;
        }
        if (petLover != null)
        {
            petLover.OnDestroy();
            petLover = null;
        }
    }

    /// <summary>
    /// Ignores null models and models whose instance is already gone. It does not null the caller's
    /// field.
    /// </summary>
    private void DestroyModel(BaseGenerate bg)
    {
        if (bg != null && bg.BaseObjectInstance != null)
        {
            bg.OnDestory();
        }
    }

    /// <summary>
    /// Hides and detaches the borrowed character and destroys the local side's car and the left
    /// pet. It reads seatList[curPlayerIndex], so it needs a non-empty list whenever seatList is
    /// set.
    /// </summary>
    private void removeCache()
    {
        if (actorBaseGeneFromCache != null)
        {
            actorBaseGeneFromCache.BaseObjectInstance.transform.parent = null;
            actorBaseGeneFromCache.BaseObjectInstance.SetActive(false);
            actorBaseGeneFromCache = null;
        }

        if (seatList != null)
        {
            DestroyModel(seatList[curPlayerIndex].Player.Sex == (int)SexType.FEMALE ? carMaster : carLover);
        }
        if (petMaster != null)
        {
            petMaster.OnDestroy();
            petMaster = null;
        }
    }
    #endregion

    #region 按钮事件
    /// <summary>
    /// 游戏开始
    /// </summary>
    public void OnButtonGameBegin()
    {
        // Checked before anything is sent, so outside opening time only the time toast appears.
        if (!SceneTheLoveOfCupid.IsCupidOpen())
        {
            SceneTheLoveOfCupid.ToastCupidOpenTime();
            return;
        }
        if (isMaster == true)
        {
            // Re-checks readiness at click time rather than trusting the sprite set in
            // UpdateRoomUi.
            bool isOtherReady = seatList.Where((t, i) => i != curPlayerIndex).All(t => t.isReady);
            if (isOtherReady)
            {
                TheLoveOfCupidSend.MakePair();
            }
            else
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("你的队友还在做准备"), 2f, ToastMark.correct);
            }
        }
        else
        {
            // Sends the opposite of the current ready state. While the car window is open
            // IsReadyMySelf is false, so the request always asks for ready.
            TheLoveOfCupidSend.GameReady(roomId, !IsReadyMySelf());
        }
    }

    public void OnButtonCancelGameBegin()
    {
        TheLoveOfCupidSend.CancelMakePair();
    }

    /// <summary>
    /// 更换赛车
    /// </summary>
    public void OnButtonChangeCar()
    {
        // The car can only be changed while not ready. The flag and close callback are set each
        // time the window opens.
        if (!seatList[curPlayerIndex].isReady)
        {
            CarChangeWnd.IsButExperience = false;
            CarChangeWnd.Visable = true;
            _isOpenWindowOther = true;
            CarChangeWnd.OnCarChangeClose = OnCarChangeClose;
        }
    }

    private void OnCarChangeClose(CarVO vo)
    {
        _isOpenWindowOther = false;
        // The chosen car becomes the local current car before the equip-state packet is sent.
        Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.currentCar = vo;
        NetManager.Instance.GSend(new NetModule.NetPacket(), Protocol.MAIN_COUPLERACE, Protocol.COUPLERACE_SetEquipState); //刷新为同新的座驾
    }

    /// <summary>
    /// 好友邀请
    /// </summary>
    public void OnButtonInvite()
    {
        if (!SceneTheLoveOfCupid.IsCupidOpen())
        {
            SceneTheLoveOfCupid.ToastCupidOpenTime();
            return;
        }
        // Invitations are only possible while alone. The chosen friend is invited into this room
        // id.
        if (playerNum <= 1)
        {
            UISimpleFriendWindow.CreateCupid(UIText.Str("对战邀请"), true, false, delegate (FriendListType source, FriendVO person)
            {
                FriendSendData.RequestInvitationPlayer(person.id, source, roomId, string.Empty, 4, 0, 0, 0, person.serverid, true);
            });
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("已有队友，不能再次邀请"), 2f, ToastMark.correct);
        }
    }

    /// <summary>
    /// 心动偶遇
    /// </summary>
    public CupidHeartMeet newFastInvite;
    public UISprite spriteFastInvite;
    public GameObject BtnHeartMeet;
    public GameObject oldBg;
    public GameObject newBg;

    public void OnButtonHeartMeetClick()
    {
        if (SceneTheLoveOfCupid.IsCupidOpen())
        {
            // The handler compares the reply with the mode last stored by OnCheckNewCupidModeBack.
            // A changed mode only refreshes the UI. An unchanged mode with openState 1 starts the
            // heart-meet search, and any other openState shows the stored opening time.
            callBackCheckNewCupidMode = delegate (int modeType, int entryState, int openState)
            {
                if (modeType != this.modeType)
                {
                    ChangeMode(modeType, entryState, openState);                   
                }
                else
                {
                    if (openState == 1)
                    {
                        newFastInvite.OnButtonFind();
                    }
                    else
                    {
                        Toast.MakeText("开启时间为：" + openTime, 2f, ToastMark.correct);
                    }
                }
                Loading.DismissSimple();
                callBackCheckNewCupidMode = null;
            };
            TheLoveOfCupidSend.checkNewCupidMode();
        }
        else
        {
            SceneTheLoveOfCupid.ToastCupidOpenTime();
        }
    }

    /// <summary>
    /// The check is sent whether or not the room is open. When closed, no new handler is stored, so
    /// any handler already in callBackCheckNewCupidMode (or none) deals with the reply.
    /// </summary>
    public void CheckHeartMeetOpenNow()
    {
        if (SceneTheLoveOfCupid.IsCupidOpen())
        {
            callBackCheckNewCupidMode = delegate (int modeType, int entryState, int openState)
            {
                if ((modeType == (int)CupidFastInviteType.GLIMPSE || modeType == (int)CupidFastInviteType.HEART_MEET))
                {
                    // Only a switch to open (1) that differs from the stored state shows the
                    // announcement first, and ChangeMode waits for the dialog to close. Every
                    // other reply applies the mode at once.
                    if (this.openState != openState && openState == 1)
                    {
                        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue(Singleton<UIText>.Instance.GetTextValue("心动偶遇限时开启，快去体验一下吧")), MsgBoxType.OK_ONLY,
                            delegate (MsgBoxEvent e)
                            {
                                ChangeMode(modeType, entryState, openState);
                            });
                    }
                    else
                    {
                        ChangeMode(modeType, entryState, openState);
                    }
                }
                else
                {
                    ChangeMode(modeType, entryState, openState);
                }

                Loading.DismissSimple();
                callBackCheckNewCupidMode = null;
            };
        }
        TheLoveOfCupidSend.checkNewCupidMode();
    }

    /// <summary>
    /// Same check, but ac receives the returned openState before the mode is applied.
    /// </summary>
    public void CheckHeartMeetOpenNow(Action<int> ac)
    {
        if (SceneTheLoveOfCupid.IsCupidOpen())
        {
            callBackCheckNewCupidMode = delegate (int modeType, int entryState, int openState)
               {
                   if (ac != null)
                   {
                       ac(openState);
                   }
                   ChangeMode(modeType, entryState, openState);
                   Loading.DismissSimple();
                   callBackCheckNewCupidMode = null;
               };
        }
        TheLoveOfCupidSend.checkNewCupidMode();
    }

    /// <summary>
    /// 快速邀请
    /// </summary>
    public void OnButtonFastInvite()
    {
        if (SceneTheLoveOfCupid.IsCupidOpen())
        {
            // A changed mode only refreshes the UI. In DEFAULT or HEART_MEET mode a quick search
            // is sent. In GLIMPSE mode a changed open state gets an ended or opened message and
            // then ChangeMode; an unchanged state starts the heart-meet search when open (1) and a
            // quick search otherwise.
            callBackCheckNewCupidMode = delegate (int modeType, int entryState, int openState)
            {
                if (this.modeType != modeType)
                {
                    ChangeMode(modeType, entryState, openState);
                }
                else if (modeType == (int)CupidFastInviteType.DEFAULT || modeType == (int)CupidFastInviteType.HEART_MEET)
                {
                    TheLoveOfCupidSend.QuickFindTeammate();
                }
                else if (modeType == (int)CupidFastInviteType.GLIMPSE)
                {
                    if (this.openState != openState)
                    {
                        string msg = string.Empty;
                        if (openState == 0)
                        {
                            msg = Singleton<UIText>.Instance.GetTextValue("心动偶遇已结束，请下次再来");
                        }
                        else 
                        {
                            msg = Singleton<UIText>.Instance.GetTextValue("心动偶遇限时开启，快去体验一下吧");
                        }

                        MsgBox.Show(msg, MsgBoxType.OK_ONLY,
                            delegate (MsgBoxEvent e)
                            {
                                ChangeMode(modeType, entryState, openState);
                            });
                    }
                    else
                    {
                        // Reads the stored openState, which in this branch equals the returned
                        // one.
                        if (this.openState == 1)
                        {
                            newFastInvite.OnButtonFind();
                        }
                        else
                        {
                            TheLoveOfCupidSend.QuickFindTeammate();
                        }
                    }
                }
                Loading.DismissSimple();
                callBackCheckNewCupidMode = null;
            };
            TheLoveOfCupidSend.checkNewCupidMode();
        }
        else
        {
            SceneTheLoveOfCupid.ToastCupidOpenTime();
        }
    }

    public void OnButtonCancelFastInvite()
    {
        TheLoveOfCupidSend.QuickFindTeammate();
    }

    public void StartFastInvite(int expectTime)
    {
        // Pop-ups are closed before the search panel opens so they do not cover it.
        CloseAllPopWindow();
        fastInvite.OnButtonStart(expectTime);
    }

    public void StartNewFastInvite()
    {
        CloseAllPopWindow();
        newFastInvite.StartFastInvite();
    }

    public void ExitFastInvite()
    {
        fastInvite.gameObject.SetActive(false);
    }

    public void NewFastInviteFailed()
    {
        newFastInvite.showFindFailed();
    }

    public void CancelNewFastInvite()
    {
        newFastInvite.ExitNewFastInvite();
    }

    public void SuccessFastInvite(RoomMember roomMember)
    {
        fastInvite.OnSuccess(roomMember);
    }

    public void SuccessMakePair(Action allOk)
    {
        makePair.OnSuccess(allOk);
    }

    /// <summary>
    /// Unlike ExitScene, pops only child scenes and keeps this scene current, so the pairing panel
    /// is visible.
    /// </summary>
    public void StartMakePair(int expectTime)
    {
        CloseAllPopWindow();
        SceneGame temp = Singleton<SceneManager>.Instance.CurrentScene;
        if (temp.ParentSceneId == SceneId.TheLoveOfCupid)
        {
            while (temp.Id != SceneId.TheLoveOfCupid)
            {
                Singleton<SceneManager>.Instance.PopScene();
                temp = Singleton<SceneManager>.Instance.CurrentScene;
            }
        }
        makePair.OnButtonStart(expectTime);
    }

    public void ExitMakePair()
    {
        makePair.gameObject.SetActive(false);
    }
    #endregion

    #region 时空宝箱
    /// <summary>
    /// 时空宝箱
    /// </summary>
    public void OnButtonGifeBox()
    {
        // Relies on curPlayerBoxIndex from the last UpDateBox. Status 1 sends an open request with
        // a loading indicator; any other status shows the box's reward details.
        List<int> dailyBoxStatus = this.seatList[curPlayerIndex].dailyBoxStatus;
        List<int> dailyBoxIds = this.seatList[curPlayerIndex].dailyBoxIds;
        if (dailyBoxStatus[curPlayerBoxIndex] == 1)
        {
            Loading.ShowSimple();
            OpenDailyBox(dailyBoxIds[this.curPlayerBoxIndex]);
        }
        else
        {
            OnShowAwardDetailView(dailyBoxIds[curPlayerBoxIndex]);
        }
    }

    private void OnShowAwardDetailView(int id)
    {
        TranAwardDetail.GetComponent<ItemViewCtrl>().UpdateAllUI(id, 0, 0, true, true, false);
        TranAwardDetail.gameObject.SetActive(true);
    }

    public void OnHideAwardDetailView()
    {
        TranAwardDetail.gameObject.SetActive(false);
    }
    #endregion

    #region 鲜花
    public void OnButtonGifeFlower()
    {
        // Config entry 1011 supplies the flower item id and the count sent per gift. The owned
        // count is wrapped in NGUI color markup, with one color for zero and another otherwise.
        XmlCupidConfigInfo flowerConfig = CupidConfig.Instance.GetCupidConfigInfo(1011);
        string desc;
        int count = BackPackModel.Instance.GetItemCountById(flowerConfig.itemId);
        if (count == 0)
        {
            desc = "[F01717]" + count + "[-]";
        }
        else
        {
            desc = "[60D92A]" + count + "[-]";
        }
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(101000);
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("鲜花赠送"), string.Format(Singleton<UIText>.Instance.GetTextValue("CUPID_GIFE_FLOWER"), info.m_itemName, info.m_itemName, desc), Singleton<UIText>.Instance.GetTextValue("确定,取消"), delegate (MsgBoxEvent callback)
        {
            if (callback == MsgBoxEvent.OK_CLICK)
            {
                // Counts are read again on confirm, since the stock may change while the dialog is
                // open. Too few flowers opens the purchase window instead of sending.
                if (BackPackModel.Instance.GetItemCountById(flowerConfig.itemId) >= flowerConfig.number)
                {
                    TheLoveOfCupidSend.GifeFlower(flowerConfig.number, OtherPlayerID);
                }
                else
                {
                    MsgBoxPurchase.CreateGlobalPurchasePropWindow(flowerConfig.itemId);
                }
            }
        });
    }
    #endregion

    #region 点赞
    public void OnButtonLikes()
    {
        // A like is sent only when likeStatus is true; otherwise a toast asks the player to race
        // first.
        if (seatList[curPlayerIndex].likeStatus)
        {
            TheLoveOfCupidSend.Likes(OtherPlayerID);
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("不要急，比赛一局再点赞吧"), 2f, ToastMark.correct);
        }
    }
    #endregion

    #region 回调
    /// <summary>
    /// 送鲜花回调
    /// </summary>
    /// <param name="sendPlayerId"></param>
    /// <param name="receivePlayerId"></param>
    /// <param name="count"></param>
    /// <param name="heartPoint"></param>
    public void GifeFlowerSuccess(int sendPlayerId, int receivePlayerId, int count, int heartPoint)
    {
        // Turning the effect off and on restarts it even if it is still playing from an earlier
        // gift.
        texiao_SONG_HUA.SetActive(false);
        texiao_SONG_HUA.SetActive(true);
        // The text key depends on whether the receiver is the other seat's member, and both
        // messages are formatted with that member's name.
        if (receivePlayerId == OtherPlayerID)
        {
            Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("Cupid_GifeFlowerSuccessReceive"), seatList[OtherPlayerIndex].Player.PlayerName), 2f, ToastMark.correct);
        }
        else
        {
            Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("Cupid_GifeFlowerSuccessSend"), seatList[OtherPlayerIndex].Player.PlayerName), 2f, ToastMark.correct);
        }
    }

    /// <summary>
    /// 点赞回调
    /// </summary>
    /// <param name="sendPlayerId"></param>
    /// <param name="receivePlayerId"></param>
    /// <param name="heartPoint"></param>
    public void LikesSuccess(int sendPlayerId, int receivePlayerId, int heartPoint)
    {
        texiao_DIAN_ZHAN.SetActive(false);
        texiao_DIAN_ZHAN.SetActive(true);
        if (receivePlayerId == OtherPlayerID)
        {
            Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("Cupid_LikesSuccessReceive"), seatList[OtherPlayerIndex].Player.PlayerName), 2f, ToastMark.correct);
        }
        else
        {
            // When this branch runs, a positive heartPoint adds the rising-index line; zero or
            // less adds the daily-limit line.
            if (heartPoint > 0)
            {
                Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("Cupid_LikesSuccessSend"), seatList[OtherPlayerIndex].Player.PlayerName) + Singleton<UIText>.Instance.GetTextValue("你的心动指数上升了"), 2f, ToastMark.correct);
            }
            else
            {
                Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("Cupid_LikesSuccessSend"), seatList[OtherPlayerIndex].Player.PlayerName) + Singleton<UIText>.Instance.GetTextValue("Cupid_Cardiac_Day_Max"), 2f, ToastMark.correct);
            }
        }
    }

    /// <summary>
    /// 服务器返回当前模式
    /// </summary>
    /// <param name="modeType"></param>
    /// <param name="entryState"></param>
    /// <param name="openState"></param>
    public void ChangeMode(int modeType, int entryState, int openState)
    {
        // The heart-meet button appears only in the single layout and in HEART_MEET mode.
        if (playerNum <= 1 && modeType == (int)CupidFastInviteType.HEART_MEET)
        {
            BtnHeartMeet.SetActive(true);
        }
        else
        {
            BtnHeartMeet.SetActive(false);
        }
        // GLIMPSE picks its sprite by open state and HEART_MEET always uses the quick-match
        // sprite. Any other mode leaves the sprite unchanged.
        if (modeType == (int)CupidFastInviteType.GLIMPSE)
        {
            if (openState == 1)
            {
                spriteFastInvite.spriteName = "CupidoLove_xindongouyu_Button_Normal2";
            }
            else
            {
                spriteFastInvite.spriteName = "CupidoLove_kuaisupipei_Button_Normal";
            }
        }
        else if (modeType == (int)CupidFastInviteType.HEART_MEET)
        {
            spriteFastInvite.spriteName = "CupidoLove_kuaisupipei_Button_Normal";

        }
        // entryState 0 shows the old background and any other value shows the new one.
        oldBg.SetActive(entryState == 0 ? true : false);
        newBg.SetActive(entryState == 0 ? false : true);
        Loading.DismissSimple();
    }

    /// <summary>
    /// 服务器返回开启状态
    /// </summary>
    /// <param name="modeType"></param>
    /// <param name="entryState"></param>
    /// <param name="inviteState"></param>
    /// <param name="openState"></param>
    /// <param name="openTime"></param>
    public void OnCheckNewCupidModeBack(int modeType, int entryState, int inviteState, int openState, string openTime)
    {
        // Stores the values that the button handlers later compare against. It does not call
        // callBackCheckNewCupidMode itself.
        this.modeType = modeType;
        this.entryState = entryState;
        this.inviteState = inviteState;
        this.openState = openState;
        this.openTime = openTime;
    }

    /// <summary>
    /// 打开时空宝箱
    /// </summary>
    /// <param name="boxId"></param>
    public void OpenDailyBox(int boxId)
    {
        TheLoveOfCupidSend.OpenDailyBox(boxId);
    }
    #endregion

    #region 显示个人信息

    public void OnShowPersonInfoA()
    {
        // Tapping an empty head while alone opens the invite flow. Tapping the local player's own
        // head does nothing.
        if (playerNum <= 1)
        {
            this.OnButtonInvite();
            return;
        }

        if (curPlayerIndex == 0)
        {
            return;
        }
        ScenePersonInfo.CheckAndOpenOtherRoleInfo(seatList[0].Player.PlayerId, seatList[0].Player.ServerId);
    }

    public void OnShowPersonInfoB()
    {
        if (playerNum <= 1)
        {
            this.OnButtonInvite();
            return;
        }

        if (curPlayerIndex == 1)
        {
            return;
        }
        ScenePersonInfo.CheckAndOpenOtherRoleInfo(seatList[1].Player.PlayerId, seatList[1].Player.ServerId);
    }
    #endregion

    #region 交换座驾
    /// <summary>
    /// 请求交换座驾
    /// </summary>
    private bool isReqChangeMode;
    /// <summary>
    /// Mode state last stored by OnCheckNewCupidModeBack. The button handlers compare server
    /// replies with these values to notice changes.
    /// </summary>
    private int modeType;
    private int entryState;
    public int inviteState;
    private int openState;
    private string openTime;

    public void ReqChangeMode()
    {
        // Marks this client as the requester, so NotifyConfirmChangeMode shows the fail message
        // instead of the declined message.
        isReqChangeMode = true;
        string msg = curPlayerRaceMode == 0 ? Singleton<UIText>.Instance.GetTextValue("CUPID_ReqChangeMode_Item") : Singleton<UIText>.Instance.GetTextValue("CUPID_ReqChangeMode_Speed");

        MsgBox.Show(msg, MsgBoxType.OK_CANCEL, (MsgBoxEvent callback) =>
        {
            if (callback == MsgBoxEvent.OK_CLICK)
            {
                TheLoveOfCupidSend.ReqChangeMode();
            }
        });
    }

    /// <summary>
    /// 确认交换座驾结果
    /// </summary>
    /// <param name="confirm"></param>
    public void ConfirmChangeMode(bool confirm)
    {
        TheLoveOfCupidSend.ConfirmChangeMode(confirm);
    }

    /// <summary>
    /// 通知交换座驾
    /// </summary>
    public void NotifyChangeMode()
    {
        // The prompt text depends on the local seat's current race mode.
        string msg = seatList[curPlayerIndex].raceMode == 0 ? Singleton<UIText>.Instance.GetTextValue("CUPID_NotifyChangeMode_Item") : Singleton<UIText>.Instance.GetTextValue("CUPID_NotifyChangeMode_Speed");
        MsgBox.Show(msg, MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent callback)
        {
            // Any button other than OK counts as a refusal.
            ConfirmChangeMode(callback == MsgBoxEvent.OK_CLICK);
        });
    }

    /// <summary>
    /// 服务器通知交换座驾结果
    /// </summary>
    /// <param name="confirm"></param>
    public void NotifyConfirmChangeMode(bool confirm)
    {
        if (confirm)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CUPID_MODE_CHANGE_SUCCESS"), 2f, ToastMark.correct);
        }
        else
        {
            // A refusal is worded by role: the requester sees a failure and the one who was asked
            // sees that they declined. The flag is then reset either way.
            if (isReqChangeMode)
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CUPID_MODE_CHANGE_FAIL"), 2f, ToastMark.correct);
            }
            else
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("您拒绝了交换比赛模式请求"), 2f, ToastMark.correct);
            }
        }

        isReqChangeMode = false;
    }
    #endregion

    #region 执行动作
    public void OnShowActionView()
    {
        gObjActionView.SetActive(true);
        // The action list depends on the local player's sex. Setting ItemCount makes the wrap
        // table call OnItemChangeLoverAct for its cells.
        LoversActInfoList = Singleton<LoversActConfig>.Instance.GetItemByScene(((Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex == (int)SexType.FEMALE) ? AnimationScenefemaleID : AnimationScenemaleID), 2);
        wrapTableAct.ItemCount = LoversActInfoList.Count;
    }

    public void OnCloseActionView()
    {
        gObjActionView.SetActive(false);
    }

    private void OnItemChangeLoverAct(int index, Transform tran)
    {
        LoversActInfo item = LoversActInfoList[index];
        // The click is bound to OnActionItemClick by its string name with the cell index as a
        // parameter, so renaming that method breaks the binding with no compiler error. Each cell
        // must have a UIEventNotify and a child named Sprite.
        EventDelegate eventDelegate = new EventDelegate(this, "OnActionItemClick");
        eventDelegate.parameters[0] = new EventDelegate.Parameter(index);
        tran.GetComponent<UIEventNotify>().onClick = eventDelegate;
        tran.Find("Sprite").GetComponent<UISprite>().spriteName = item.spriteName;
    } 

    /// <summary>
    /// 帮助
    /// </summary>
    public void OnButtonHelp()
    {
        HelpView.SetActive(true);
    }

    public void OnButtonCloseHelp()
    {
        HelpView.SetActive(false);
    }

    public void OnButtonRequestFriend()
    {
        FriendUtily.Instance.AddFriend(OtherPlayerID, null, seatList[OtherPlayerIndex].Player.ServerId);
    }

    public void OnActionItemClick(int index)
    {
        LoversActInfo item = LoversActInfoList[index];


        // An action plays only if the local member owns its id. It plays locally and is sent to
        // the partner, and it is refused while an earlier interaction is still playing.
        if (seatList[curPlayerIndex].actionIds.Contains(item.actionId))
        {
            if (isAnimationPlaying == false)
            {
                PlayAnimation(item.resource);
                TheLoveOfCupidSend.ReqAction(item.actionId, OtherPlayerID);
            }
            else
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CUPID_ANIMACTION_PLAY_TOO_MANY"), 2f, ToastMark.correct);
            }
        }
        else
        {
            // Of the locked actions, only permission 3 shows a message; other values do nothing.
            int errCode = item.permission;
            switch (errCode)
            {
                case 3:
                    Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("CupidActionLock1"), item.content), 2f, ToastMark.correct);
                    break;
            }
        }
    }
    #endregion

    #region 动作相关

    private void LoadModels()
    {
        Loading.ShowSimple();
        int tmpNum = 0;
        // Counts the six loads (two characters, two pets, two cars). Every loader calls the
        // callback once on each of its paths, so the sixth call means all are done. Results are
        // discarded if the layout or scene changed meanwhile; otherwise the hidden characters are
        // shown and idle starts.
        Action LoadModelCallback = delegate ()
        {
            tmpNum++;
            if (tmpNum == 6)
            {
                tmpNum = 0;
                if (curSceneType != CupidSceneType.Two || Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.TheLoveOfCupid)
                {
                    DestroyModels();
                }
                else
                {
                    NGUITools.SetActive(playerLeft.BaseObjectInstance, true);
                    NGUITools.SetActive(playerRight.BaseObjectInstance, true);
                    PlayAnimation(null);
                }
                Loading.DismissSimple();
            }
        };
        DestroyModels();
        // Players of the same sex stand at separate anchors. Players of different sex share the
        // center anchor, where PlayAnimation pairs them.
        Transform tranAnchorPlayerLeft = IsSameSex() ? anchorPlayerLeft : anchorPlayerCenter;
        Transform tranAnchorPlayerRight = IsSameSex() ? anchorPlayerRight : anchorPlayerCenter;
        LoadPlayerModel(tranAnchorPlayerLeft, seatList[0].Player.PlayerClothes, LoadModelCallback, "left");
        LoadPlayerModel(tranAnchorPlayerRight, seatList[1].Player.PlayerClothes, LoadModelCallback, "right");
        LoadPetModel(tranAnchorPlayerLeft, seatList[0].Player.petId, LoadModelCallback, "left");
        LoadPetModel(tranAnchorPlayerRight, seatList[1].Player.petId, LoadModelCallback, "right");
        LoadCarModel(anchorCarLeft, seatList[0].Player.currentCar.car_id, seatList[0].Player.currentCar.equipSuitPartIds, LoadModelCallback, "left");
        LoadCarModel(anchorCarRight, seatList[1].Player.currentCar.car_id, seatList[1].Player.currentCar.equipSuitPartIds, LoadModelCallback, "right");
    }

    /// <summary>
    /// 同性
    /// </summary>
    public bool IsSameSex()
    {
        // Reads seats 0 and 1, so it needs two members.
        return seatList[0].Player.Sex == seatList[1].Player.Sex;
    }

    private void LoadPlayerModel(Transform anchor, string[] clothes, Action callback, string msgEx = "")
    {
        // Passed by ref, so the clothes array may be replaced with a normalized one before
        // loading.
        ChangeClothesLogic.IdentityClothes(ref clothes);
        Singleton<ResourcesManager>.Instance.Character(clothes, delegate (CharacterGenerate cg, object o)
        {
            // The slot is filled before the scene check, so the discard path below can destroy the
            // model through the field.
            if (msgEx.Contains("left"))
            {
                playerLeft = cg;
            }
            else if (msgEx.Contains("right"))
            {
                playerRight = cg;
            }
            if (anchor == null || Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.TheLoveOfCupid)
            {
                if (msgEx.Contains("left"))
                {
                    playerLeft.OnDestory();
                    playerLeft = null;
                }
                else if (msgEx.Contains("right"))
                {
                    playerRight.OnDestory();
                    playerRight = null;
                }
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            D.Log("=============== load character " + msgEx + " finish");
            // Attached hidden. LoadModels shows both characters together once all six loads
            // finish.
            AttachModel(anchor, cg.BaseObjectInstance.transform, false);
            if (callback != null)
            {
                callback();
            }
        }, null);
    }

    private void LoadPetModel(Transform anchor, int petId, Action callback, string msgEx = "")
    {
        // An unknown pet id skips loading but still calls the callback, so the LoadModels count
        // still reaches six.
        if (PetData.GetCfgPet(petId) != null)
        {
            PetPerformer.PerformPlace showPlace = PetPerformer.PerformPlace.None;
            if(msgEx.Contains("left"))
                showPlace = PetPerformer.PerformPlace.LoversZoneLeft;
            else if(msgEx.Contains("right"))
                showPlace = PetPerformer.PerformPlace.LoversZoneRight;
            
            
            Singleton<ResourcesManager>.Instance.Pet(petId, showPlace, delegate (PetView view, object obj)
            {
                // A null view only calls the callback; no pet is stored.
                if (view != null)
                {
                    if (msgEx.Contains("left"))
                    {
                        petMaster = view;
                    }
                    else if (msgEx.Contains("right"))
                    {
                        petLover = view;
                    }

                    if (anchor == null || Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.TheLoveOfCupid)
                    {
                        if (msgEx.Contains("left"))
                        {
                            petMaster.OnDestroy();
                            petMaster = null;
                        }
                        else if (msgEx.Contains("right"))
                        {
                            petLover.OnDestroy();
                            petLover = null;
                        }

                        if (callback != null)
                        {
                            callback();
                        }
                        return;
                    }
                    D.Log("=============== load pet " + msgEx + " finish");
                    AttachModel(anchor, view.transform);
                }
                if (callback != null)
                {
                    callback();
                }
            }, null, false);
        }
        else
        {
            D.Log("=============== petId is illegal = " + petId);
            if (callback != null)
            {
                callback();
            }
        }
    }

    private void LoadCarModel(Transform anchor, int carId, List<int> carList,
        Action callback = null,
        string msgEx = "")
    {
        CarGenerate.getInstance().LoadModifyCar(carId, carList, true, delegate (BaseGenerate bg, object obj)
        {
            if (msgEx.Contains("left"))
            {
                // The previous car in the slot is destroyed before the new one is stored, so
                // repeated reloads do not leave extra cars in the scene.
                if (carMaster != null)
                {
                    carMaster.OnDestory();
                    carMaster = null;
                }
                carMaster = bg;
            }
            else if (msgEx.Contains("right"))
            {
                if (carLover != null)
                {
                    carLover.OnDestory();
                    carLover = null;
                }
                carLover = bg;
            }

            if (anchor == null || Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.TheLoveOfCupid)
            {
                if (msgEx.Contains("left"))
                {
                    carMaster.OnDestory();
                    carMaster = null;
                }
                else if (msgEx.Contains("right"))
                {
                    carLover.OnDestory();
                    carLover = null;
                }
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            D.Log("=============== load car " + msgEx + " finish");
            AttachModel(anchor, bg.BaseObjectInstance.transform);
            CarView carView = bg.BaseObjectInstance.transform.GetComponent<CarView>();
            if (msgEx.Contains("left"))
            {
                // The loaded car's id is recorded per side for the comparison in UpdateSenceType.
                carMasterID = carView.CarId;
            }
            else if (msgEx.Contains("right"))
            {
                carLoverID = carView.CarId;
            }

            CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);
            if ((null != carView))
            {
                Utils.LoadCarLight(carView);
                Utils.LoadCarRearLamp(carView);
                Utils.ChangeCarWithPRS(carView, 1f);//1f 比例改变 偶遇车辆更换成默认比例
            }

            if (callback != null)
            {
                callback();
            }
        }, false, -1, carId);
    }

    /// <summary>
    /// 播放动作
    /// </summary>
    public void PlayAnimation(int actionId)
    {
        // Looks up the config entry by id and plays its animation resource.
        PlayAnimation(Singleton<LoversActConfig>.Instance.GetItemById(actionId).resource);
    }

    private void PlayAnimation(string actionName = null)
    {
        // Needs both characters loaded, so it does nothing in the single layout or while loading.
        if (playerLeft == null || playerLeft.BaseObjectInstance == null || playerRight == null || playerRight.BaseObjectInstance == null)
        {
            return;
        }
        SetAnimationPlayer(ref aniPlayerLeft, playerLeft);
        // Same-sex pairs each play their own idle. Otherwise the left player drives a paired
        // lover-room animation with the right player set as partner.
        if (IsSameSex())
        {
            SetAnimationPlayer(ref aniPlayerRight, playerRight);

            aniPlayerLeft.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene);
            aniPlayerRight.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MainScene);
            aniPlayerLeft.PlayAnimationOnce(null);
            aniPlayerRight.PlayAnimationOnce(null);
        }
        else
        {
            aniPlayerLeft.SetLover(playerRight.BaseObjectInstance);
            aniPlayerLeft.SetCurAnimGroup(AnimationPlayer.AnimationGroup.LoversRoom);
            aniPlayerLeft.SetLoversRoomAnimations(standby);

            // A missing name plays the idle from standby[0] without setting the busy flag. A named
            // action plays only when none is running, and the flag is cleared through Instance in
            // the end callback because this object may be destroyed by then.
            if (string.IsNullOrEmpty(actionName))
            {
                actionName = standby[0];
                aniPlayerLeft.PlayAnimationByName(actionName, null, false);
            }
            else
            {
                if (isAnimationPlaying == false)
                {
                    isAnimationPlaying = true;
                    aniPlayerLeft.PlayAnimationByName(actionName, (string callBackActionName) => 
                    {
                        if(TheLoveOfCupidControl.Instance)
                        {                            
                            TheLoveOfCupidControl.Instance.isAnimationPlaying = false;
                        }
                    }, false);
                }
            }
        }
    }

    private void SetAnimationPlayer(ref AnimationPlayer player, CharacterGenerate cg)
    {
        // Fills the cached player only once, reusing an existing component before adding a new
        // one.
        if (player == null && cg != null && cg.BaseObjectInstance != null)
        {
            player =  cg.BaseObjectInstance.GetComponent<AnimationPlayer>() ?? cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
    }

    #endregion

    public void UpDateBox()
    {
        List<int> dailyBoxStatus = this.seatList[curPlayerIndex].dailyBoxStatus;
        List<int> dailyBoxIds = this.seatList[curPlayerIndex].dailyBoxIds;
        // An empty status list returns early and leaves the box index and icon as they were.
        if (dailyBoxStatus.Count <= 0)
        {
            return;
        }
        int temp = -1;
        // Picks the first box whose status is not 2, or the last box when all are 2. Statuses
        // [2,1,0] pick index 1 and show its icon with the glow; [2,2,2] pick index 2 and show the
        // fixed finished icon.
        for (int i = 0; i < dailyBoxStatus.Count; i++)
        {
            if (dailyBoxStatus[i] != 2)
            {
                temp = i;
                break;
            }
        }
        if (temp == -1)
        {
            temp = dailyBoxStatus.Count - 1;
        }
        curPlayerBoxIndex = temp;
        labelGifeBox.text = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.active_cupid_box + "/" + dailyBoxStatus.Count;
        // Status 2 shows the fixed icon with no glow. Status 1 shows the box icon with the glow,
        // and OnButtonGifeBox then opens it. Status 0 shows the box icon without the glow.
        switch (dailyBoxStatus[curPlayerBoxIndex])
        {
            case 2:
                GifeboxIcon.SetTextureByPath(BaseLoad.IconLocalURL + "tongxinbaoxiang6", false);
                boxTip_TEXIAO.SetActive(false);
                break;
            case 1:
                GifeboxIcon.SetTextureById(dailyBoxIds[curPlayerBoxIndex]);
                boxTip_TEXIAO.SetActive(true);
                break;
            case 0:
                GifeboxIcon.SetTextureById(dailyBoxIds[curPlayerBoxIndex]);
                boxTip_TEXIAO.SetActive(false);
                break;
        }
    }

    #region 添加好友
    public void ShowAddFriend()
    {
        // The add-friend button is shown only when a partner is present.
        if(playerNum > 1)
        {
            buttonAddFriend.gameObject.SetActive(true);
        }
        else
        {
            buttonAddFriend.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 磨奇
    public GameObject texiaoBeginButton;
    public GameObject texiao_DIAN_ZHAN;
    public GameObject texiao_SONG_HUA;
    public GameObject texiao_moqi;

    public void OnMoqiChange()
    {
        // Replays the effect by turning it off and on, and only when the bar is above zero.
        if (LoveBox.value > 0)
        {
            texiao_moqi.SetActive(false);
            texiao_moqi.SetActive(true);
        }
    }
    #endregion

    #region 界面关闭相关
    private void CloseAllPopWindow()
    {
        // Runs before any search or pairing panel opens, so that panel is not covered.
        OnCloseActionView();
        //关闭道具获得界面+礼物界面
        Singleton<EventDispatcher>.Instance.SendEvent<SceneGame>(EventConstant.CUPID_REMOVE_ALL_MSGBOX, Singleton<SceneManager>.Instance.CurrentScene.ParentScene);
        //关闭好友申请确认界面
        FriendApplyTipUiMsgBox.HideWindow();
    }
    #endregion

    /// <summary>
    /// Single slot for the pending mode-check reply. Each handler that sets it replaces the
    /// previous one and clears it after running, so only the most recently stored handler runs.
    /// </summary>
    public System.Action<int, int, int> callBackCheckNewCupidMode;
    public System.Action<int> callBackSetInviteState;
    public System.Action<int> callBackInviteResult;
    /// <summary>
    /// Cleared in OnDisable so no countdown callback stays attached after the screen is hidden.
    /// </summary>
    public System.Action<int, int> CountTimeListener;

    public CupidInviteController inviteCtrl;
}
