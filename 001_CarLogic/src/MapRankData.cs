/*
 * Holds client state for map ranking challenges: display constants and texts, the current ranking
 * list, the player's rank figures, and the server shadow cache it forwards queries to. It starts
 * two kinds of single-seat race. StartRace seats the local player. StartRecordRace downloads a
 * shadow file, keeps it through SaveShadow and seats it instead. Both fill the shared RoomDataTmp
 * room and seat list, then push the common race scene. The constructor creates the MapRankShadow
 * condition container, which SendLookShadowTask later notifies.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using System;
using Glow11;
using UnityEngine;

public class MapRankData {
    public static Color32 c10 = new Color32(255, 217, 85, 255);

    public static Color32 c8 = new Color32(255, 255, 255, 255);

    public const int RankMostCount = 100;

    public const int RankPageCount = 4;

    public const string c_MapRankChallengeLock = "MapChallengeRankViewCtrl_DriverLevel_Lock";

    public const string c_TopThreeSpriteFormat = "Common_{0}ST_Background_Normal";

    /// <summary>
    /// Resolved through UIText once, when the class's static fields are first initialised, not on
    /// each use.
    /// </summary>
    public static string c_FormatMapRankLocalShadowUp =
            Singleton<UIText>.Instance.GetTextValue("MapChallengeRankViewCtrl_LocalShadowUp");

    public static string s_MapTittleSelectedMap =
            Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_RecordMapView_TweenRoot_RootCenter_LabelMap");

    public static string s_MapTittleSelectedRecord =
            Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_RecordMapView_TweenRoot_RootCenter_LabelRecord");

    /// <summary>
    /// Static, so every instance shares it; it starts at Week with map id -1.
    /// </summary>
    public static ShadowRankingType s_SelectRankType = ShadowRankingType.Week;

    public static int s_SelectedMapId = -1;

    public byte[] MapRankRecordBuffer;

    public int begin_time;

    public int end_time;

    public int left_count;

    public int max_count;

    public int listCount;

    public int mapId;

    public int playerBestScore;

    public int playerRank;

    public int playerRankScore;

    public int playerRankChange;

    public int RankMapId;

    public int RankMapScore;

    public int RankMapRank;

    /// <summary>
    /// Written only by SaveShadow on success, and read by StartRecordRace(int, int) to start the
    /// race.
    /// </summary>
    private RecordTableItem theLastSaveShadow;

    public MapChallengeServerShadowData ServerShadowData = new MapChallengeServerShadowData();

    public int begin = 1;

    public List<RankItemVo> mapRankList = new List<RankItemVo>();

    public static MapRankData GetData() {
        return CarRaceGlobal.GlobalData.Instance.MapRankData;
    }

    public MapRankData() {
        BuildTasks();
    }

    private void BuildTasks() {
        // The null check stops a second MapRankData from creating the container again.
        if (CondContainerManager.Manager(CondId.MapRankShadow) == null) {
            BaseId[] baseIds = { BaseId.MapRankShadow };
            CondContainer.CreateContainer(CondId.MapRankShadow, baseIds, true, true);
        }
    }

    public ShadowSaveErrorCode SaveShadow(ShadowRankingType rankType, byte[] data) {
        // Null or empty data is reported as corrupted without being parsed.
        if (data == null || data.Length <= 0) {
            return ShadowSaveErrorCode.FileCorrupted;
        }
        var record = new CarShadowRecor();
        try {
            // A stream that ends early surfaces as EndOfStreamException and is reported as
            // corrupted; other exceptions propagate to the caller.
            record.Load(data);
        }
        catch (System.IO.EndOfStreamException) {
            return ShadowSaveErrorCode.FileCorrupted;
        }
        // Keeps the raw bytes beside the parsed record and replaces any earlier shadow.
        this.theLastSaveShadow = new RecordTableItem(record, data);
        return ShadowSaveErrorCode.Success;
    }
    public void ReflashShadowList(ShadowRankingType shadowType, int mapId, Action<HttpStatus> callback) {
        this.ServerShadowData.RequestShadowList(shadowType, mapId, callback);
    }

    public int GetShadowFileSize(ShadowRankingType shadowType, int mapId, int playerId) {
        return this.ServerShadowData.GetShadowFileSize(shadowType, mapId, playerId);
    }

    public ShadowFileInfo GetShadow(ShadowRankingType shadowType, int mapId, int playerId) {
        return this.ServerShadowData.GetShadow(shadowType, mapId, playerId);
    }

    public ShadowStateType GetShadowState(ShadowRankingType shadowRank, int mapId, int playerId) {
        return this.ServerShadowData.GetShadowState(shadowRank, mapId, playerId);
    }
    public void StartRecordRace(int playerId, int mapId) {
        // The steps run in a chain: the view model's download request, then the Total shadow file
        // for this player and map, then SaveShadow, and on success the record race.
        MapChallengeRankViewModel.Instance.OnRequestDownloadShadow(0, playerId, mapId, () => {
            ShadowFileManager.DownloadShadowFile(
                ShadowRankingType.Total,
                playerId,
                mapId.ToString(),
                (float progress, int totalSize, int upSize) => {
                },
                (HttpStatus statu, byte[] bs) => {
                    if (statu != HttpStatus.Success) {
                        D.Log("download shadow fail");
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_DownloadShadowFail"));
                    }
                    else {
                        D.Log("download shadow success");
                        // Saved through the global MapRankData, while the next step reads
                        // this.theLastSaveShadow, so the race uses the new file only when both are
                        // the same object.
                        var state = CarRaceGlobal.GlobalData.Instance.MapRankData.SaveShadow(ShadowRankingType.Total, bs);
                        if (state == ShadowSaveErrorCode.Success) {
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_DownloadShadowSuccess"));
                            this.StartRecordRace(theLastSaveShadow, playerId, mapId);
                        }
                        else if (state == ShadowSaveErrorCode.FileCorrupted) {
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_FileCorrupted"));
                        }
                        else {
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_DownloadShadowFail"));
                        }
                    }
                }
            );
        });
    }

    public bool StartRace(int mapId) {
        MapRankData.GetData().MapRankRecordBuffer = null;

        // roomHallVo and seatDatas are shared objects edited in place, so each call overwrites
        // what the previous call set.
        RoomHallVo roomHalledVO = CarRaceGlobal.GlobalData.Instance.RoomDataTmp.roomHallVo;
        MapInfo mapInfo = MapConfig.Instance.GetMap(mapId);
        roomHalledVO.playerNum = 1;
        roomHalledVO.roomMode = RoomMode.Single;
        roomHalledVO.gameMode = GameMode.Speed;
        roomHalledVO.raceMode = RaceMode.MapRank;
        roomHalledVO.mapId = mapId;
        // GetMap's result is used without a null check, so mapId must be configured.
        roomHalledVO.mapLap = mapInfo.mapLap;

        List<RoomMember> seatDatas = CarRaceGlobal.GlobalData.Instance.RoomDataTmp.seatDatas;
        {
            PlayerData playerData = CarRaceGlobal.GlobalData.Instance.PlayerInfo;
            // The seat list ends with exactly one entry: the local player, copied field by field
            // from PlayerInfo.
            seatDatas.Clear();
            var rm = new RoomMember();
            rm.Player.PlayerId = playerData.PlayerId;
            rm.Player.RobotId = playerData.RobotId;
            rm.Player.PlayerName = playerData.PlayerName;
            rm.Player.currentCar = playerData.currentCar;
            rm.Player.petId = playerData.petId;
            rm.Player.SvipGrade = playerData.SvipGrade;
            rm.Player.Sviplevel = playerData.Sviplevel;
            rm.Player.QqPrivilegesPlayerInfo = playerData.QqPrivilegesPlayerInfo;
            rm.Player.SetPlayerClothes(playerData.PlayerClothes);
            seatDatas.Add(rm);
        }

        // The same room object is stored on RaceScoreData, and the record-up window's confirm
        // request sends its roomData.mapId.
        CarRaceGlobal.GlobalData.Instance.RaceScoreData.roomData = roomHalledVO;
        SceneManager.Instance.AutoPush(SceneId.CommonRace);
        return true;
    }

    /// <summary>
    /// Same room setup as StartRace, but with RaceMode.MapRankRecord and a single seat filled from
    /// the saved shadow, flagged as a record and as a robot.
    /// </summary>
    public void StartRecordRace(RecordTableItem item, int playerId, int mapId) {
        MapInfo mapInfo = MapConfig.Instance.GetMap(mapId);

        RoomHallVo roomHalledVO = CarRaceGlobal.GlobalData.Instance.RoomDataTmp.roomHallVo;
        roomHalledVO.playerNum = 1;
        roomHalledVO.roomMode = RoomMode.Single;
        roomHalledVO.gameMode = GameMode.Speed;
        roomHalledVO.raceMode = RaceMode.MapRankRecord;
        roomHalledVO.mapId = mapId;
        roomHalledVO.mapLap = mapInfo.mapLap; // 玩家比赛圈数

        List<RoomMember> seatDatas = CarRaceGlobal.GlobalData.Instance.RoomDataTmp.seatDatas;
        seatDatas.Clear();
        {
            var rm = new RoomMember();
            rm.Player.PlayerId = item.PlayerId;
            rm.Player.IsRecord = true;
            rm.Player.RecordFilebyte = item.RecordFilebyte;
            rm.Player.IsRobot = true;
            rm.Player.RobotId = 0; // 比赛PlayerBehaviour机器人id是0
            rm.Player.PlayerName = item.PlayerName;
            // Utils.AnalyzeApearStringSuit turns ClotheIds into the array that SetPlayerClothes
            // takes.
            string[] clothes = Utils.AnalyzeApearStringSuit(item.ClotheIds);
            rm.Player.SetPlayerClothes(clothes);
            rm.Player.currentCar = new CarVO(item.CarId);
            rm.Player.petId = item.PetId;
            // A fresh list, so later edits to the car's parts do not change the item's collection.
            rm.Player.currentCar.equipSuitPartIds = new List<int>(item.EquipSuitPartIds);
            seatDatas.Add(rm);
        }

        CarRaceGlobal.GlobalData.Instance.RaceScoreData.roomData = roomHalledVO;
        SceneManager.Instance.AutoPush(SceneId.CommonRace);
        this.SendLookShadowTask();

        // The event carries the local player's level and id, not item.PlayerId, plus the map id.
        var eventParams = new Dictionary<string, string>();
        eventParams.Add("level", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level.ToString());
        eventParams.Add("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId.ToString());
        eventParams.Add("mapId", mapId.ToString());

        DataAmbush.OnEvent(AmbushEvent.ReplayShadow, eventParams);
    }

    public void SendLookShadowTask() {
        // If the container from the constructor does not exist, no notification is sent.
        if (CondContainerManager.Manager(CondId.MapRankShadow) != null) {
            Singleton<ListenerManager>.Instance.listener(CondId.MapRankShadow, true, BaseId.MapRankShadow, null);
        }
    }

    public void RemoveDuplicate() {
        // Only the last 12 entries are compared. With 20 entries, i starts at 8, and for each i
        // any later entry with the same rankPlayerId is removed. j runs downward, so a removal
        // never shifts an entry that has not yet been visited. Entries before the start index are
        // never checked.
        int theLastIndex = System.Math.Max(0, this.mapRankList.Count - 12);
        for (int i = theLastIndex; i < this.mapRankList.Count; i++) {
            for (int j = mapRankList.Count - 1; j > i; j--) {
                RankItemVo vo = this.mapRankList[i];
                RankItemVo delVo = this.mapRankList[j];
                if (vo.rankPlayerId == delVo.rankPlayerId) {
                    this.mapRankList.RemoveAt(j);
                }
            }
        }
    }

    public bool HadChallengeTime() {
        // A count of zero or below means no challenge is left.
        return left_count > 0;
    }
}
