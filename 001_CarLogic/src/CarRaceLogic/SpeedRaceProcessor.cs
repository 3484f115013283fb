/*
 * Decodes race packets by the subtype byte at offset 4 and hands each one to the matching
 * RaceManager callback, first building a typed packet object from the raw bytes. A one-shot flag
 * ensures the race-start message is applied once. A hook sees every movement packet for a known
 * player, and check-time replies are turned into network and clock delay values. Gain-gas packets
 * go only to speed-race managers, and unknown subtypes fall through to RaceManager.OnRevOther.
 */
using System;
using CarLogic;
using UnityEngine;
using CarRaceGlobal;

namespace CarRaceLogic
{
    /// <summary>
    /// 包含了所有竞速模式公用的网络消息。
    /// </summary>
    public class SpeedRaceProcessor
    {
        public SpeedRaceProcessor(RaceManager manager)
        {
            raceManager = manager;
        }

        RaceManager raceManager;
        /// <summary>
        /// Becomes true on the first race-start packet; repeated start packets are then ignored.
        /// </summary>
        bool started = false;

        /// <summary>
        /// Invoked for every movement packet whose player is known, even when that player has no
        /// view yet.
        /// </summary>
        Action<MovementData> _onRecvMoveAsyncData = null;

        public Action<MovementData> OnRecvMoveAsyncData
        {
            get { return _onRecvMoveAsyncData; }
            set { _onRecvMoveAsyncData = value; }
        }

        public void OnRev(byte[] data)
        {
            // Packets shorter than 7 bytes are rejected before the subtype at index 4 is read.
            if (data == null || data.Length < 4 + 3)
            {
                D.LogWarning("Error data on SpeedRaceProcessor");
                return;
            }

            var st = data[4];
            switch (st)
            {
                case 3:
                    onCheckTime(data);
                    break;

                case 6:
                    D.LogWarning("Position correction required.");
                    onPosCorrectBack(data);
                    break;

                // Room message.
                case 13:
                    onGameOver(data);
                    break;

                case 14:
                    onGameResult(data);
                    break;

                case 12:
                    onRaceStart(data);
                    break;

                case 11:// 断线重连后丢包
                    onRoomInfo(data);
                    break;

                case 2:
                    D.LogWarning("On Recv " + st);
                    onSomeExit(data);
                    break;

                case 7:
                    onSomeReachEndBack(data);
                    break;

                // Subtype 5 is accepted and deliberately ignored, so it does not reach the default
                // branch.
                case 5:
                    break;

                // 发送位置同步。
                case 4:
                    OnMoveAsync(data);
                    break;

                case 8:
                    onUseItemBack(data);
                    break;

                case 10:
                    onAIResponse(data);
                    break;

                case 15:
                    onTriggerPassiveItem(data);
                    break;

                case 16:
                    onGainGas(data);
                    break;
                case 20:
                    onSeasonResult(data);
                    break;               

                case 100:
                    onPing(data);
                    break;

                case 30:
                    onChampion(data);
                    break;

                default:
                    D.LogWarning("No processor at subtype " + st);
                    // The default branch passes the subtype from RacePack.GetSubType along with
                    // the raw bytes.
                    raceManager.OnRevOther(RacePack.GetSubType(data), data);
                    break;
            }
        }

        void onAIResponse(byte[] data)
        {
            RaceAIResponse rep = new RaceAIResponse(data);
            D.Log("On AI Response." + (RaceItemId)rep.ItemId + " playerId:" + rep.PlayerId + " num:" + rep.Targets.Length);
            raceManager.OnRevAIResponse(rep);
        }

        void onTriggerPassiveItem(byte[] data)
        {
            RaceTogglePassivetem toggle = new RaceTogglePassivetem(data);
            // A zero instance id cannot be matched to an item, so such packets are only logged.
            if (toggle.InstanceId != 0)
            {
                D.Log("Process instanceid = " + toggle.InstanceId);
                raceManager.OnRevTriggerPassive(toggle);
            }
            else
            {
                D.LogWarning(" Zero Instance Id: SpeedRaceProcessor.onTriggerPassiveItem");
            }

        }

        void onUseItemBack(byte[] data)
        {
            RaceUseItem use = new RaceUseItem(data);
            raceManager.OnRevUseItem(use);
        }

        void onRoomInfo(byte[] data)
        {
            RaceRoomInfo info = new RaceRoomInfo(data);

            // Lap count is clamped to at least 1. A clock check is requested right after the room
            // is entered, and its reply comes back as subtype 3.
            raceManager.GameData.TotalLap = Mathf.Max((int)info.LapCount, 1);
            raceManager.GameData.TimeLimit = info.MaxTime;
            D.LogWarning("Room info Plyaer num=" + info.Number + " LapCount:" + info.LapCount);

            raceManager.OnRevEnterMap(info);
            raceManager.SendCheckTimeRequest();
        }

        void onSomeExit(byte[] data)
        {
            var exit = new RacePlayerExitRoom(data);
            raceManager.OnRevSomeExitRoom(exit.PlayerId);
        }

        void onGameResult(byte[] data)
        {
            D.LogWarning("On Game Result." + Time.time);
            var result = new RaceGameResult(data);

            raceManager.OnRevGameResult(result);
        }

        void onGameOver(byte[] data)
        {
            raceManager.OnRevGameOver();
        }

        void onPosCorrectBack(byte[] data)
        {
            var posCorrect = new RaceCorrectPosition(data);
            raceManager.OnRevCorrectPosition(posCorrect.x, posCorrect.y);
        }

        void onSomeReachEndBack(byte[] data)
        {
            var info = new RaceReachEnd(data);
            D.LogWarning("Someone reach end id = " + info.PlayerId);

            // The local player's own reach-end packet is ignored here.
            if (info.PlayerId != raceManager.GameData.SelfCar.PlayerInfo.PlayerId)
            {
                raceManager.OnRevOtherReachEnd(info.PlayerId);
            }
        }

        void onRaceStart(byte[] data)
        {
            D.LogWarning("On Race Start");
            if (started)
            {
                return;
            }

            started = true;
            raceManager.OnRevGameStart();
        }

        private void OnMoveAsync(byte[] data)
        {
            var move = new MovementData(data);
            RaceData GameData = raceManager.GameData;
            RaceState GameState = raceManager.GameState;

            if (!GameData.AllPlayers.ContainsKey(move.PlayerId))
            {
                D.LogWarning("Error player id " + move.PlayerId);
                return;
            }
 
            // The hook runs before the view null check, so listeners see movement even for players
            // without a view.
            if(_onRecvMoveAsyncData != null)
            {
                _onRecvMoveAsyncData(move);
            }

            if (GameData.AllPlayers[move.PlayerId].view == null)
            {
                return;
            }
            // The view is enabled for every known player's packet, but movement is applied only
            // while racing, in the end countdown, or after reaching the end.
            GameData.AllPlayers[move.PlayerId].view.enabled = true;
            Transform transform = GameData.AllPlayers[move.PlayerId].transform;

            switch (GameState.Status)
            {
                case RaceStatus.RACING:
                    GameData.AllPlayers[move.PlayerId].view.SyncMovement(move, false);
                    break;

                case RaceStatus.END_REVERT_COUNT:
                    GameData.AllPlayers[move.PlayerId].view.SyncMovement(move, false);
                    break;
                case RaceStatus.REACH_END:
                    GameData.AllPlayers[move.PlayerId].view.SyncMovement(move, false);
                    break;
                default:

                    break;
            }
        }


        void onCheckTime(byte[] data)
        {
            RaceCheckConnection answer = new RaceCheckConnection(data);

            // Converts the server's seconds plus nanoseconds to milliseconds.
            long ServerTimeMs = answer.server_sec * 1000 + answer.server_nsec / 1000 / 1000;//ms

            // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds, and net is the
            // round-trip time measured from the client time echoed back. With client_time 1000,
            // now 1100 and server time 1080, net is 100 and StandardDelay is 1080 - 50 - 1000 =
            // 30. A negative result is clamped to 0.
            long net = DateTime.Now.Ticks / 10000 - answer.client_time;
            raceManager.GameData.NetDelay = net;
            raceManager.GameData.StandardDelay = Math.Max(0, ServerTimeMs - net / 2 - answer.client_time);

            D.Log("onCheckTime : Net delay(ms) = " + net + "  stdTime delay(ms) = " + raceManager.GameData.StandardDelay);
        }

        void onGainGas(byte[] data)
        {
            RaceGainGas gas = new RaceGainGas(data);

            // OBSystemSpeedRaceManager is tried first, then SpeedRaceManager. Any other manager
            // type drops the packet.
            var teacher = raceManager as OBSystemSpeedRaceManager;
            if (teacher != null)
            {
                teacher.OnRevGainGas(gas);
            }
            else
            {
                var manager = raceManager as SpeedRaceManager;
                if (manager != null)
                    manager.OnRevGainGas(gas);
            }
        }

        void onSeasonResult(byte[] data)
        {
            // Season and champion results reuse OnRevGameResult with their own result packet
            // types.
            SeasonRaceGameResult result = new SeasonRaceGameResult(data);
            raceManager.OnRevGameResult(result);
        }

        void onPing(byte[] data)
        {
            raceManager.onPing(data);
        }

        void onChampion(byte[] data)
        {
            var result = new ChampionRaceGameResult(data);
            raceManager.OnRevGameResult(result);
        }

    }

}
