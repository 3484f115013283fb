/// <summary>
/// Creates a PVP room in roomChannel with the name, password and mode chosen here.
/// </summary>
public class UIPvpCreateRoomWindow : UIBase
{
    public UIInput InputName;
    public UIInput InputPasswd;
    public UIToggle ToggleItem;
    public RoomChannel roomChannel;

    protected override void OnEnable()
    {
        base.OnEnable();
        InputPasswd.value = string.Empty;
        // The default name arrives through a callback and fills the input after enabling, while
        // the password is always cleared.
        RoomHallSend.GetRoomNameDefault(name => InputName.value = name);
    }

    public void OnBtnCreate()
    {
        GameRoomCreateData data = new GameRoomCreateData();
        data.name = InputName.value;
        data.password = InputPasswd.value;
        // An empty password marks the room as having none.
        data.isPassword = !string.IsNullOrEmpty(data.password);
        // Toggle on means Item mode; off means Speed mode.
        data.gameMode = ToggleItem.value ? GameMode.Item : GameMode.Speed;
        RoomHallSend.CreateRoom(data, roomChannel);
    }

    public void OnBtnClose()
    {
        Visable = false;
    }
}
