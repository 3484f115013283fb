/*
 * Holds the PVP scene's panel references and switches them all from one OrderHallUI value. The
 * lazy instance is made with new, so its panel fields start null and must be assigned before
 * ShowRoomUi is called.
 */
using UnityEngine;

/// <summary>
/// Switches the panels of the PVP scene: the hall or the room, and the windows over the hall.
/// </summary>
public class PvpUiManager
{
    private static PvpUiManager _instance = null;
    public static PvpUiManager Instance
    {
        get { return _instance ?? (_instance = new PvpUiManager()); }
    }

    public GameObject pvpGameHallPrefab;
    public GameObject pvpGameRoomPrefab;
    public UIPvpCreateRoomWindow pvpGameCreateRoomPrefab;
    public UIPvpSearchRoomWindow PvpSearchWindow;
    public UIPvpMatches PvpMatches;

    public void ShowRoomUi(OrderHallUI ui, RoomChannel roomChannel = RoomChannel.NewBee)
    {
        // Room, ChangeMode and Map show the room panel; every other value shows the hall, with
        // Create, Search or Matches opening their window over it.
        bool inRoom = ui == OrderHallUI.Room || ui == OrderHallUI.ChangeMode || ui == OrderHallUI.Map;
        pvpGameRoomPrefab.SetActive(inRoom);
        pvpGameHallPrefab.SetActive(!inRoom);
        pvpGameCreateRoomPrefab.roomChannel = roomChannel;
        pvpGameCreateRoomPrefab.Visable = ui == OrderHallUI.Create;
        PvpSearchWindow.roomChannel = roomChannel;
        PvpSearchWindow.Visable = ui == OrderHallUI.Search;
        PvpMatches.gameObject.SetActive(ui == OrderHallUI.Matches);
        // ChangeMode is a delegate that may be unset; it runs only after the panels have been
        // switched.
        if (ui == OrderHallUI.ChangeMode && PvpRoomGameModel.Instance.ChangeMode != null)
        {
            PvpRoomGameModel.Instance.ChangeMode();
        }
    }
}
