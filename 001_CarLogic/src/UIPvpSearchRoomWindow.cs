/// <summary>
/// Finds a room by id (SEARCH), or asks the password of the chosen room (PASSWD) and enters it.
/// </summary>
public class UIPvpSearchRoomWindow : UIBase
{
    /// <summary>
    /// The room id and its password are static and are read when the PASSWD window confirms, so
    /// both must be set before that window is shown.
    /// </summary>
    public static int _RoomId;
    public static string _PasswdRoom;

    public UIInput InputRoomId;
    public UIInput InputPasswd;
    public SearchWindowType WindowType;
    public RoomChannel roomChannel;

    protected override void OnEnable()
    {
        base.OnEnable();
        InputRoomId.value = InputPasswd.value = string.Empty;
        InputRoomId.gameObject.SetActive(WindowType == SearchWindowType.SEARCH);
        InputPasswd.gameObject.SetActive(WindowType == SearchWindowType.PASSWD);
    }

    public void OnBtnOk()
    {
        if (WindowType == SearchWindowType.PASSWD)
        {
            // The typed password is compared here with the stored one, and only a match sends the
            // enter request.
            if (InputPasswd.value != _PasswdRoom)
            {
                Toast.MakeKeyText(HallUIName.UIText_PasswordError);
                return;
            }
            // The handler removes itself once a room is entered, so each confirm adds exactly one
            // subscription.
            PvpRoomGameModel.Instance.EnterRoomEnd += OnSearchRoomSuccess;
            RoomHallSend.EnterRoom(_RoomId, _PasswdRoom);
            return;
        }
        int roomId;
        if (!int.TryParse(InputRoomId.value, out roomId))
        {
            // An empty input and a non-numeric input get different messages.
            Toast.MakeKeyText(string.IsNullOrEmpty(InputRoomId.value) ? HallUIName.UIText_IDNull : HallUIName.UIText_IDError);
            return;
        }
        PvpRoomGameModel.Instance.EnterRoomEnd += OnSearchRoomSuccess;
        RoomHallSend.GetRoomInfo(roomId, roomChannel);
    }

    public void OnBtnClose()
    {
        Visable = false;
    }

    public static void OnSearchRoomSuccess()
    {
        PvpRoomGameModel.Instance.EnterRoomEnd -= OnSearchRoomSuccess;
        // Hides the search window through PvpUiManager, because this handler is static and has no
        // instance to hide.
        PvpUiManager.Instance.PvpSearchWindow.Visable = false;
    }
}
