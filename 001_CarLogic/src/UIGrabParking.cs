/*
 * Runs the grab-parking screen. OnInit registers a network receiver and shows the local player's
 * own carport first, then looks up widgets and wires buttons. It also steps the newbie guide,
 * whose current step decides whether the friend list comes from the server or from data already
 * held. Carport and friend-list requests follow one pattern: show a network loading indicator,
 * subscribe a handler on GrabParkingAction, then send through GrabParkingSender. Each handler
 * unsubscribes itself and redraws. Show is also called by friend cells, and _playerId records
 * whose carport is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;

public class UIGrabParking : UIBehaviour
{
    public GameObject cellParkingFriendTemplate;

    private UIToggle _togMenu;
    private UISprite _spriteMenuArrow;
    private GameObject _conMenu;
    private UIButton _btnParkingInfo;
    private UIButton _btnResourceShop;
    private UIButton _btnRuleIntro;
    private UILabel _labelMoney;

    private UILabel _labelTitle;

    private UIWidget _conFriendList;
    private UITable _tabFriendList;
    private UIToggle _togFriendList;
    private UISprite _spriteFriendListArrow;
    private UIButton _btnBackParking;

    private UIGrabParkingHelp _grabParkingHelp;
    private UIGrabParkingInfo _grabParkingInfo;

    private GameObject _objTouch3D;
    private UICellParkingFriend _addFriendCell;

    private UISprite _spriteInfoRedPoint;

    private GrabParkingReceiver _receiver;

    private Tip tipGrabPark;

    #region OnInit Life
    public override void OnInit()
    {
        tipGrabPark = Singleton<TipManager>.Instance.GetTip(FocusId.GrabParkFocus);
        UITopWidget.Current.MenuVisable = false;
        GrabParkingDataManager.Instance.Enable = true;
        addListener();
        // Show is called before the widget lookups below. For the local player it only sends an
        // asynchronous request, and the title, money and back button are drawn when the response
        // arrives.
        Show(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        GrabParkingSender.RequestConfig();
        // At the date-board guide step, no friend list is requested. updateFriendUI is called
        // directly further down with the friends the data manager already holds.
        if (tipGrabPark.CurStep != (int)GrabParkNewbeeStep.STEP_function_date_board)
        {
            requestFriendList();
        }
        _togMenu = FindName<UIToggle>("TogMenu");
        _spriteMenuArrow = FindName<UISprite>("SpriteMenuArrow");
        _conMenu = FindName<GameObject>("ConMenu");
        _btnParkingInfo = FindName<UIButton>("BtnParkingInfo");
        _btnResourceShop = FindName<UIButton>("BtnResourceShop");
        _btnRuleIntro = FindName<UIButton>("BtnRuleIntro");
        _labelMoney = FindName<UILabel>("LabelMoney");

        _labelTitle = FindName<UILabel>("LabelTitle");

        _conFriendList = FindName<UIWidget>("ConFriendList");
        _tabFriendList = FindName<UITable>("TabFriendList");
        _togFriendList = FindName<UIToggle>("TogFriendList");
        _spriteFriendListArrow = FindName<UISprite>("SpriteFriendListArrow");
        _btnBackParking = FindName<UIButton>("BtnBackParking");

        _grabParkingHelp = FindName<UIGrabParkingHelp>("GrabParkingHelp");
        _grabParkingInfo = FindName<UIGrabParkingInfo>("GrabParkingInfo");

        _objTouch3D = FindName<GameObject>("ObjTouch3D");
        _spriteInfoRedPoint = FindName<UISprite>("SpriteInfoRedPoint");

        AddButtonClick(_btnParkingInfo, "OnParkingInfo");
        AddButtonClick(_btnResourceShop, "OnResourceShop");
        AddButtonClick(_btnRuleIntro, "OnRuleIntro");
        AddButtonClick(_btnBackParking, "OnBackParking");
        AddToggleClick(_togMenu, "OnTogMenu");
        AddToggleClick(_togFriendList, "OnTogFriendList");

        AddUIEventListener(_objTouch3D);
        AddClick(_objTouch3D, new UIEventListener.VoidDelegate(OnTouch3D));
        UIEventListener.Get(_objTouch3D).onDrag = new UIEventListener.VectorDelegate(OnTouchDrag);

        // Removed again in OnRelease. The direct call sets the red point's initial state.
        GrabParkingDataManager.Instance.NewMsgCallback += updateRedPoint;
        updateRedPoint();

        // Guide sequence: the date-board step is marked as clicked, the friend-list toggle becomes
        // the target of the first-friend-icon step, and that step is shown.
        if (tipGrabPark.CurStep == (int)GrabParkNewbeeStep.STEP_function_date_board)
        {
            tipGrabPark.Click((int)GrabParkNewbeeStep.STEP_function_date_board);
            tipGrabPark.Register(_togFriendList.gameObject, GrabParkNewbeeStep.STEP_first_friend_icon);
            tipGrabPark.Display((int)GrabParkNewbeeStep.STEP_first_friend_icon);
            updateFriendUI();
        }
        tipGrabPark.Register(_btnResourceShop.gameObject, GrabParkNewbeeStep.STEP_flash_award_date);
        // The resource-shop tip is displayed only while the player's prasie value is above zero.
        if (0 < Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.prasie)
        {
            tipGrabPark.Display((int)GrabParkNewbeeStep.STEP_flash_award_date);
        }
        base.OnInit();
    }

    /// <summary>
    /// Unsubscribes pending carport and friend-list handlers first, so a response that arrives
    /// after release does not call into this view.
    /// </summary>
    public override void OnRelease()
    {
        receiveCarportListRemove();
        receiveFriendListRemove();
        removeListener();

        GrabParkingDataManager.Instance.NewMsgCallback -= updateRedPoint;
        GrabParkingDataManager.Instance.Enable = false;

        UITopWidget.Current.MenuVisable = true;

        base.OnRelease();
    }
    #endregion

    #region 刷新UI
    /// <summary>
    /// -1 means no carport is shown yet, so the first Show call is not treated as a repeat.
    /// </summary>
    private int _playerId = -1;
    private string _playerName = string.Empty;
    /// <summary>
    /// 显示车库
    /// </summary>
    /// <param name="playerId"></param>
    public bool Show(int playerId)
    {
        // Asking for the carport already shown sends no request and returns true, so the calling
        // friend cell still selects itself.
        if (playerId == _playerId)
        {
            return true;
        }

        // During the show-ad guide step, the guide friend's carport is built locally instead of
        // being requested: one unlocked, clean carport at position 0. It is stored in the data
        // manager and shown at once.
        bool state = tipGrabPark.CurStep == (int)GrabParkNewbeeStep.STEP_click_to_show_ad;
        state = state && (playerId == GrabParkingNewBee.FriendId);
        if (state)
        {
            List<GPDataCarport> carports = new List<GPDataCarport>();
            GPDataCarport cp = new GPDataCarport();
            cp.ownerId = playerId;
            cp.cpId = GrabParkingCommon.getCarportIdByPos(0);
            cp.unlocked = true;
            cp.isClean = true;
            carports.Add(cp);

            GrabParkingDataManager.Instance.SetCarportList(playerId, carports);
            showCarport(playerId);
            tipGrabPark.Click((int)GrabParkNewbeeStep.STEP_click_to_show_ad);

            Transform carPark = UIHelper.FindNodeByPath("NewBeeAnchor", transform);
            UIEventListener el = UIEventListener.Get(carPark.gameObject);
            // The handler clears itself on first click, so the anchor shows UI 0 only once before
            // it is hidden.
            el.onClick = (GameObject target) =>
            {
                el.onClick = null;
                UI3DParking.Current.ShowUI(0);
                carPark.gameObject.SetActive(false);
            };
            tipGrabPark.Register(carPark.gameObject, GrabParkNewbeeStep.STEP_show_car_info);
            tipGrabPark.Display((int)GrabParkNewbeeStep.STEP_show_car_info);
            carPark.gameObject.SetActive(true);
            return true;
        }

        // Other players are refused when their role level is below the unlock level for GrabPark.
        // Returning false shows a toast and keeps the calling cell unselected.
        if (playerId != Singleton<GlobalData>.Instance.PlayerInfo.PlayerId)
        {
            if (GrabParkingDataManager.Instance.GetFriendData(playerId).roleLevel < UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.GrabPark))
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GrabParking_FriendNotOpenGrabParking"), 2f, ToastMark.correct);
                return false;
            }
        }

        // The request is asynchronous. _playerId changes only in receiveCarportListOk, so a second
        // Show for the same player before the response arrives sends another request.
        requestCarportList(playerId);
        return true;
    }
    void showCarport(int playerId)
    {
        _playerId = playerId;
        _playerName = GrabParkingCommon.GetFriendName(_playerId);
        updateMainUI();
    }

    void updateRedPoint()
    {
        _spriteInfoRedPoint.gameObject.SetActive(GrabParkingDataManager.Instance.NewMsg);
    }

    void updateMoney()
    {
        _labelMoney.text = GrabParkingCommon.MoneyStr(Singleton<GlobalData>.Instance.PlayerInfo.prasie);
    }

    void updateMainUI()
    {
        updateMoney();

        _labelTitle.text = _playerName;
        // The back button appears only while someone else's carport is shown.
        _btnBackParking.gameObject.SetActive(_playerId != Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);

        UI3DParking.Current.SetCarport(_playerId);
    }

    /// <summary>
    /// Lays out the table: children 0 to n-1 hold the n friends, the next cell is the add-friend
    /// placeholder, and any later children are hidden. Example: 3 friends on an empty table gives
    /// countA 3 and countF 4. The second loop creates children 0 to 2, the third creates child 3
    /// with null Info, and the last loop runs zero times. Existing children are reused first by the
    /// opening loop.
    /// </summary>
    void updateFriendUI()
    {
        List<GPDataFriend> friends = GrabParkingDataManager.Instance.GetFriendList();
        int i = 0;
        // One slot more than the friend count, for the add-friend cell.
        int countF = friends.Count + 1;                                     // 显示列表的数量
        int countA = countF - 1;
        for (; i < Mathf.Min(_tabFriendList.transform.childCount, countA); ++i)
        {
            Transform trans = _tabFriendList.transform.GetChild(i);
            UICellParkingFriend cell = trans.GetComponent<UICellParkingFriend>();
            cell.Info = friends[i];
            // The cell whose friend matches the carport on screen gets its toggle selected.
            if (cell.Info.friendId == _playerId)
            {
                cell.ChooseIt();
            }
            trans.gameObject.SetActive(true);
        }

        for (; i < countA; ++i)
        {
            GameObject go = NGUITools.AddChild(_tabFriendList.gameObject, cellParkingFriendTemplate);
            UICellParkingFriend cell = go.GetComponent<UICellParkingFriend>();
            cell.Info = friends[i];
            if (cell.Info.friendId == _playerId)
            {
                cell.ChooseIt();
            }
            go.SetActive(true);
        }

        for (; i < countF; ++i)
        {
            GameObject go = NGUITools.AddChild(_tabFriendList.gameObject, cellParkingFriendTemplate);
            _addFriendCell = go.GetComponent<UICellParkingFriend>();
            _addFriendCell.Info = null;
            go.SetActive(true);
        }

        for (; i < _tabFriendList.transform.childCount; ++i)
        {
            _tabFriendList.transform.GetChild(i).gameObject.SetActive(false);
        }

        _tabFriendList.repositionNow = true;

		// Child 0 always exists at this point, because at least the add-friend cell was created.
		// It becomes the guide target for both the click-car and show-ad steps.
		Transform t = _tabFriendList.transform.GetChild (0);
		tipGrabPark.Register (t.gameObject, GrabParkNewbeeStep.STEP_click_car);
		tipGrabPark.Register (t.gameObject, GrabParkNewbeeStep.STEP_click_to_show_ad);
        //添加好友事件
        GrabParkingDataManager.Instance.AddNewFriend -= updateFriendUI;
        GrabParkingDataManager.Instance.AddNewFriend += updateFriendUI;
    }
    #endregion

    #region 监听
    /// <summary>
    /// A new receiver instance is registered here, and removeListener unregisters that same
    /// instance.
    /// </summary>
    private void addListener()
    {
        _receiver = new GrabParkingReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(ModuleID.GarbParking, _receiver);
        GrabParkingAction.Instance.onUpdatePrasie += updateMoney;
    }

    private void removeListener()
    {
        Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(ModuleID.GarbParking, _receiver);
        _receiver = null;
        GrabParkingAction.Instance.onUpdatePrasie -= updateMoney;
    }
    #endregion

    #region 主逻辑
    private void requestCarportList(int playerId)
    {
        // Removing before adding ensures that at most one carport handler is subscribed, even if
        // Show is called again before a response.
        Loading.ShowForNet();
        receiveCarportListRemove();
        GrabParkingAction.Instance.onReceiveCarportList += receiveCarportListOk;
        GrabParkingSender.RequestCarportList(playerId);
    }
    private void receiveCarportListRemove()
    {
        GrabParkingAction.Instance.onReceiveCarportList -= receiveCarportListOk;
    }
    /// <summary>
    /// id comes from the response, so the carport shown is the one the server answered for.
    /// </summary>
    private void receiveCarportListOk(int id)
    {
        receiveCarportListRemove();
        Loading.DismissSimple();

        showCarport(id);
    }

    private void requestFriendList()
    {
        Loading.ShowForNet();
        receiveFriendListRemove();
        GrabParkingAction.Instance.onReceiveFriendList += receiveFriendListOk;
        GrabParkingSender.RequestFriendList();
    }
    private void receiveFriendListRemove()
    {
        GrabParkingAction.Instance.onReceiveFriendList -= receiveFriendListOk;
    }
    /// <summary>
    /// Unsubscribes itself so later friend-list responses are ignored, then rebuilds the list.
    /// </summary>
    private void receiveFriendListOk()
    {
        receiveFriendListRemove();
        Loading.DismissSimple();

        updateFriendUI();
    }
    #endregion

    #region OnClick
    private void OnTouch3D(GameObject go)
    {
        UI3DParking.Current.CheckTouch();
    }
    private void OnTouchDrag(GameObject go, Vector2 vec)
    {
        UI3DParking.Current.CheckTouchDrag(vec);
    }
    private void OnParkingInfo()
    {
        D.Log("OnParkingInfo");
        _grabParkingInfo.Show();
    }
    private void OnResourceShop()
    {
        D.Log("OnResourceShop");

        GrabParkingShop.LoadEnergyShopWindow();
    }
    private void OnRuleIntro()
    {
        D.Log("OnRuleIntro");

        _grabParkingHelp.Show();
    }
    private void OnBackParking()
    {
        D.Log("OnBackParking");
        Show(Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        // Selects the placeholder cell's toggle. _addFriendCell is set only once updateFriendUI
        // has run.
        _addFriendCell.ChooseIt();
    }
    private void OnTogMenu()
    {
        _conMenu.gameObject.SetActive(UIToggle.current.value);
        _spriteMenuArrow.flip = UIToggle.current.value ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
    }
    private void OnTogFriendList()
    {
        if (UIToggle.current.value)
        {
            // Changing the pivot and then zeroing localPosition moves the list. With the Right
            // pivot its right edge sits at the parent's origin; with Left, its left edge does.
            _conFriendList.pivot = UIWidget.Pivot.Right;

			// Opening the list completes the first-friend-icon guide step. The click-car step is
			// displayed after a CallDelay of 1.
			tipGrabPark.Click((int)GrabParkNewbeeStep.STEP_first_friend_icon);
            Singleton<GlobalDelegate>.Instance.View.CallDelay(() => 
			{
				tipGrabPark.Display((int)GrabParkNewbeeStep.STEP_click_car);
			}, 1);
        }
        else
        {
            _conFriendList.pivot = UIWidget.Pivot.Left;
        }
        _conFriendList.transform.localPosition = Vector3.zero;
        _spriteFriendListArrow.flip = UIToggle.current.value ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
    }
    #endregion
}
