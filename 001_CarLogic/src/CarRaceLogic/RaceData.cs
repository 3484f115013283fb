/*
 * Shared per-race data covering room and player counts, the self car, delay values, camera and
 * path helpers, ranking and player lookups, map, results and timing. Defaults are TotalLap 3 and
 * TimeLimit 300f.
 */
using System.Collections.Generic;
using CarRaceLogic;
using CarLogic;

namespace CarRaceLogic
{
    public class RaceData
    {
        public int PlayerCount;
        public uint RoomId;
        public RaceControlType CtrlType;
        public CarView SelfCar;
        public long StandardDelay;
        public long NetDelay;
        public CameraController CamController;
        public RacePathManager PathManager;
        public UIGame_MiniMapCamera MapCamera;

        public bool TeamRace;
        public bool CoupleRace;

        public int winTeam;

        public int TotalLap = 3;

        public List<CarView> Rank = new List<CarView>(6);
        public List<RoomMember> PlayerInfos = new List<RoomMember>(6);
        public Dictionary<uint, CarState> AllPlayers = new Dictionary<uint, CarState>(6);
        public float TimeLimit = 300f;

        public MapInfo Map = new MapInfo();
        /// <summary>
        /// Results starts as an empty array rather than null, so loops over it run zero times
        /// before results arrive.
        /// </summary>
        public RacePlayerResult[] Results = new RacePlayerResult[0];

        public float GameStartTime;
        public float GameFinishTime;

        /// <summary>
        /// PlayerInfos is set to null while Rank and AllPlayers are only emptied, so code touching
        /// PlayerInfos after Release must check for null.
        /// </summary>
        public void Release()
        {
            Rank.Clear();
            SelfCar = null;
            PlayerInfos = null;
            AllPlayers.Clear();
            CamController = null;
            PathManager = null;
            MapCamera = null;
        }
    }
}
