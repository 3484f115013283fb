/*
 * Show-mode house UI: a main-menu toggle, a sliding friend panel filled from HouseViewModel's
 * friend list, and an action bar that pops up over a tapped decoration. OnEnable subscribes to the
 * friend-list response and requests the list for the local player, and OnDisable unsubscribes. The
 * wrap table gets one row more than there are friends, the last row being an add-friend slot.
 * NavCtrl callbacks drive the panel and the action bar, and OnEdit hands over to edit mode through
 * delegateIsShowEditView.
 */
using UnityEngine;

public class HouseShowViewCtrl : MonoBehaviour {

    // 按层级
    public GameObject gObjMainMenu;
    public GameObject gObjRootRight;
    public UISprite spriteFriendSwitch;
    public GameObject gObjActionBar;
    public UIWrapTable wrapTableFriend;
    public NavigationCtrl NavCtrl;
    public System.Action<bool> delegateIsShowEditView;

    private bool isShowMainMenu = true;
    private bool isShowRootRight = true;
    private float widthOfActionBar = 100f;
    private float heightOfActionBar = 100f;

    // Use this for initialization
    void Start() {
        Init();
    }

    void OnEnable() {
        // Subscribing before the request means the handler is in place for the reply.
        InitReceive();
        UITopWidget.Current.GoBackVisable = true;
        HouseViewModel.Instance.RequestFriends(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);

        isShowMainMenu = true;
        isShowRootRight = true;
        NavCtrl.camCtrl.UpdateWallActive();
        UpdateUI();
    }
    void OnDisable() {
        HouseViewModel.Instance.delegateOfGetFriendListOK -= ResponseGetFriendList;
    }

    void Init() {
        NavCtrl.delegateIsShowFriendView = ShowRootRight;
        NavCtrl.delegateIsShowActionBar = OnShowActionBar;

        wrapTableFriend.OnItemChange = OnItemChange;
        UIGrid grid = gObjActionBar.transform.GetComponent<UIGrid>();
        widthOfActionBar = grid.cellWidth * grid.GetChildList().Count;
        heightOfActionBar = grid.cellHeight;
    }

    private void InitReceive() {
        // Remove-then-add keeps a single subscription across repeated enables.
        HouseViewModel.Instance.delegateOfGetFriendListOK -= ResponseGetFriendList;
        HouseViewModel.Instance.delegateOfGetFriendListOK += ResponseGetFriendList;
    }

    private void UpdateUI() {
        // root top
        UpdateRootTopUI();
        
        ShowMainMenu(isShowMainMenu);
        ShowRootRight(isShowRootRight);
    }

    private void UpdateRootTopUI() {
    }

    public void OnShowMainMenu() {
        ShowMainMenu(!isShowMainMenu);
    }
    private void ShowMainMenu(bool isShow) {
        isShowMainMenu = isShow;
        gObjMainMenu.SetActive(isShow);
    }

    /// <summary>
    /// The argument is ignored; each call toggles the panel.
    /// </summary>
    public void OnShowRootRight(bool isShow) {
        ShowRootRight(!isShowRootRight);
    }
    private void ShowRootRight(bool isShow) {
        isShowRootRight = isShow;
        Vector3 pos = gObjRootRight.transform.localPosition;

        // Shown at local x 640 and hidden at 955.
        if (isShow) {
            pos.x = 640f;
            spriteFriendSwitch.flip = UIBasicSprite.Flip.Vertically;
        } else {
            pos.x = 955f;
            spriteFriendSwitch.flip = UIBasicSprite.Flip.Nothing;
        }
        gObjRootRight.transform.localPosition = pos;
    }

    public void OnAddFriend() {
        
    }

    public void OnRandomVisit() {
    }

    public void OnInviteFriend() {
        SceneFriend.createSimpleFriendWindow((FriendVO friend) =>{
            // Runs with the friend picked in the window and sends an invite from the local
            // player's id to that friend's id.
            HouseViewModel.Instance.RequestInvitePlayer(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId, friend.id);
        }, true);
    }

    public void OnShowVisitor() {
    }

    public void OnShowBookView() {

    }

    public void OnRule() {

    }

    public void OnEdit() {
        delegateIsShowEditView(true);
    }

    public void OnShowActionBar(bool isShow, Vector2 pos, HomeDecorationViewCtrl hdViewCtrl = null) {
        // Hiding always works; a show request without a decoration changes nothing, so the bar
        // keeps its current state.
        if (!isShow) {
            gObjActionBar.SetActive(false);
        } else if (hdViewCtrl != null) {
            // The Sit button appears only for decorations whose canSit is set.
            gObjActionBar.transform.Find("BtnSit").gameObject.SetActive(hdViewCtrl.canSit);
            // factorHeight 0.2 raises the bar by 0.2 × Screen.height above the touch before
            // clamping.
            Vector3 barPos = HouseSysManager.Instance.GetPosByScreenPos(pos, widthOfActionBar, heightOfActionBar, 0.2f);
            barPos.z = gObjActionBar.transform.localPosition.z;
            gObjActionBar.transform.localPosition = barPos;
            gObjActionBar.SetActive(true);
        }
    }

    public void OnSit() {
        gObjActionBar.SetActive(false);
        NavCtrl.OnSit();
    }

    public void OnCheck() {
        
    }

    private void OnItemChange(int index, Transform tran) {

        // Rows 0 to Count-1 show friends and row Count shows add-friend; with 3 friends, rows 0–2
        // are friends and row 3 is add-friend.
        if (index < HouseViewModel.Instance.friendList.Count) {
            tran.Find("AddFriend").gameObject.SetActive(false);
            Transform tranFriendInfo = tran.Find("FriendInfo");
            tranFriendInfo.gameObject.SetActive(true);
            var friend = HouseViewModel.Instance.friendList[index];
            tranFriendInfo.Find("LabelName").GetComponent<UILabel>().text = friend.name;
            tranFriendInfo.Find("LabelGuild").GetComponent<UILabel>().text = friend.guild_name;
            tranFriendInfo.Find("LabelFriend").GetComponent<UILabel>().text = friend.friendShip.ToString();
            tranFriendInfo.Find("LV/Label").GetComponent<UILabel>().text = friend.level.ToString();
            // The VIP badge shows only for vip above zero.
            if(friend.vip > 0){
                tranFriendInfo.Find("VIP").gameObject.SetActive(true);
                tranFriendInfo.Find("VIP/Label").GetComponent<UILabel>().text = friend.vip.ToString();
            }else{
                tranFriendInfo.Find("VIP").gameObject.SetActive(false);
            }
        } else if (index == HouseViewModel.Instance.friendList.Count) {
            tran.Find("FriendInfo").gameObject.SetActive(false);
            Transform tranAddFriend = tran.Find("AddFriend");
            tranAddFriend.gameObject.SetActive(true);
        }
    }

    private void ResponseGetFriendList() {
        // The +1 is the add-friend row, so an empty list still shows one row.
        wrapTableFriend.ItemCount = HouseViewModel.Instance.friendList.Count + 1;
    }
}
