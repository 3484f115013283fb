/*
 * Wires the PVP scene together. Awake gives the room prefab's handlers to PvpRoomGameModel
 * callbacks, gives PvpUiManager its panel references and registers RoomHallReceive. OnEnable opens
 * the sub-panel chosen by the current scene's subId. OnDestroy clears the model callbacks and
 * unregisters the receiver unless IsEneterCommonRace is set.
 */
using CarRaceGlobal;
using UnityEngine;

public class UIPvpScene : MonoBehaviour
{
    public UiPvpRoomGame PvpGameRoomPrefab;

    public UIPvpCreateRoomWindow PvpCreateRoomWindow;

    public UIPvpHallGame PvpGameHallPrefab;

    public UIPvpSearchRoomWindow PvpSearchWindow;

    public UIPvpMatches PvpMatches;

    public void Awake()
    {
        PvpRoomGameModel.Instance.RoomUpdateSeatResponse = PvpGameRoomPrefab.OnRoomUpdateSeatResponse;
        PvpRoomGameModel.Instance.UpdateRoomInfoResponse = PvpGameRoomPrefab.OnUpdateRoomInfoResponse;
        PvpRoomGameModel.Instance.GameStartResponse = PvpGameRoomPrefab.OnGameStartResponse;
        PvpRoomGameModel.Instance.MapChangeReponse = PvpGameRoomPrefab.OnChangeMapResponse;
        PvpRoomGameModel.Instance.QuitRoomResponse = PvpGameRoomPrefab.OnQuitRoomResponse;
        PvpRoomGameModel.Instance.ChangeMode = PvpGameRoomPrefab.OnChangeMode;
        PvpRoomGameModel.Instance.OnChangeModeClose = PvpGameRoomPrefab.OnChangeModeClose;
        PvpUiManager.Instance.pvpGameCreateRoomPrefab = PvpCreateRoomWindow;
        PvpUiManager.Instance.pvpGameHallPrefab = PvpGameHallPrefab.gameObject;
        PvpUiManager.Instance.pvpGameRoomPrefab = PvpGameRoomPrefab.gameObject;
        PvpUiManager.Instance.PvpSearchWindow = PvpSearchWindow;
        PvpUiManager.Instance.PvpMatches = PvpMatches;
        // This handler is added with += rather than assigned, so OnDestroy must remove it with -=
        // or the model keeps a handler of the destroyed prefab.
        PvpRoomGameModel.Instance.EnterRoomEnd += PvpGameRoomPrefab.OnEnterRoomEnd;
        RoomHallReceive.Register();
    }

    public void OnEnable()
    {
        // The scene's subId is read as an OrderHallUI value to pick which panel opens.
        OrderHallUI subId = (OrderHallUI)Singleton<SceneManager>.Instance.CurrentScene.subId;
        GoToSubScene(subId);
    }

    private void GoToSubScene(OrderHallUI subId)
    {
        PvpUiManager.Instance.ShowRoomUi(subId);
    }

    public void OnDestroy()
    {
        PvpRoomGameModel.Instance.EnterRoomFailedResponse = null;
        PvpRoomGameModel.Instance.RoomUpdateSeatResponse = null;
        PvpRoomGameModel.Instance.UpdateRoomInfoResponse = null;
        PvpRoomGameModel.Instance.GameStartResponse = null;
        PvpRoomGameModel.Instance.MapChangeReponse = null;
        PvpRoomGameModel.Instance.QuitRoomResponse = null;
        PvpRoomGameModel.Instance.EnterRoomEnd -= PvpGameRoomPrefab.OnEnterRoomEnd;
        PvpRoomGameModel.Instance.ChangeMode = null;
        PvpHallGameModel.Instance.QuickResponse = null;
        PvpHallGameModel.Instance.GetRoomInfoResponse = null;
        PvpRoomGameModel.Instance.GetRoomInfoFailedResponse = null;
        PvpHallGameModel.Instance.GetRoomListResponse = null;
        // The receiver stays registered when the room prefab reports IsEneterCommonRace.
        if (!PvpGameRoomPrefab.IsEneterCommonRace)
        {
            RoomHallReceive.Unregister();
        }
    }
}
