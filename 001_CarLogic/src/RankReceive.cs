/*
 * Dispatches network packets whose main protocol is 72 to the ranking handlers and returns true
 * for them. Most sub-protocols go to Rank_ReceiveData. 0x34 reads the challenge start reply and
 * passes it to a Rank_Action callback. 0x36 copies the challenge result into the global
 * RaceScoreData before notifying. Main protocol 30 also returns true, with no handling. Every
 * other packet returns false.
 */
using Glow11;

public class RankReceive : IModuleReceive {
    public bool Process(NetModule.NetPacket pack) {
        int mainProtocol = pack.protocolMain;
        int subProtocol = pack.protocolSub;
        // Separate if tests are used rather than else-if; the values differ, so at most one branch
        // runs, and an unlisted sub-protocol under 72 still returns true.
        if (mainProtocol == 72) {
            if (subProtocol == 0x02) // 请求排行榜 72 2
            {
                Rank_ReceiveData.Instance.ResponseRankList(pack);
            }
            if (subProtocol == 0x0A) // 锁定周赛 72 10
            {
                Rank_ReceiveData.Instance.ResponseCheckGuildRank(pack);
            }
            if (subProtocol == 0x2A) { // 获取前几名玩家的信息
                Rank_ReceiveData.Instance.ResponseTopOnePlayerList(pack);
            }
            if (subProtocol == 0x2C) // 获取周赛排行榜
            {
                Rank_ReceiveData.Instance.ResponseRankWeekList(pack);
            }
            if (subProtocol == 0x2E) // 获取周赛排名奖励
            {
                Rank_ReceiveData.Instance.ResponseRankWeekAward(pack);
            }
            if (subProtocol == 0x54) // 领取赛道排名奖励
            {
                Rank_ReceiveData.Instance.ResponseMapRankAward(pack);
            }
            if (subProtocol == 0x1E) // 赛道赛信息
            {
                Rank_ReceiveData.Instance.ResponseRankRaceMapId(pack);
            }
            if (subProtocol == 0x34) // 挑战赛道延时回复
            {
                // Read and forwarded, not stored; with no callback set, the reply is dropped.
                int raceMode = pack.GetField<int>("race_mode");
                int mapId = pack.GetField<int>("map_id");
                int mapLap = pack.GetField<int>("map_lap");
                int result = pack.GetField<int>("result");
                if (Rank_Action.Instance.onRankResponseStartChallenge != null) {
                    Rank_Action.Instance.onRankResponseStartChallenge(raceMode, mapId, mapLap, result);
                }
            }
            if (subProtocol == 0x36) { //  挑战赛道结束
                int raceMode = pack.GetField<int>("race_mode");
                int oldRanking = pack.GetField<int>("old_ranking");
                int newRanking = pack.GetField<int>("new_ranking");
                int oldMapId = pack.GetField<int>("old_map_id");
                int newMapId = pack.GetField<int>("new_map_id");
                int oldScore = pack.GetField<int>("old_score");
                int newScore = pack.GetField<int>("new_score");
                int isEnd = pack.GetField<int>("is_end");
                int serverBestScore = pack.GetField<int>("best_score");
                int myBestScore = pack.GetField<int>("my_best_score");
                string beatPlayer = string.Empty;
                // beat_name and beat_score are read only when HasField reports them; otherwise
                // they stay an empty string and 0.
                if (pack.HasField("beat_name", "DEFAULT")) {
                    beatPlayer = pack.GetField<string>("beat_name");
                }
                int beatScore = 0;
                if (pack.HasField("beat_score", "DEFAULT")) {
                    beatScore = pack.GetField<int>("beat_score");
                }

                // Every field is written before onRankResponseChallengeCommit fires, so its
                // handler sees a complete result.
                var rsd = CarRaceGlobal.GlobalData.Instance.RaceScoreData;
                rsd.RaceMode = raceMode;
                rsd.new_ranking = newRanking;
                rsd.old_ranking = oldRanking;
                rsd.old_map_id = oldMapId;
                rsd.new_map_id = newMapId;
                rsd.old_score = oldScore;
                rsd.new_score = newScore;
                rsd.server_best_Score = serverBestScore;
                rsd.my_best_score = myBestScore;
                rsd.is_end = isEnd;
                rsd.BeatPlayer = beatPlayer;
                rsd.BeatScore = beatScore;

                if (Rank_Action.Instance.onRankResponseChallengeCommit != null) {
                    Rank_Action.Instance.onRankResponseChallengeCommit();
                }
            }
        }
        else if (mainProtocol != 30) {
            if (mainProtocol == 0x64 && subProtocol == 0x64) // 100 100
            {
                // The loading indicator is dismissed, yet the packet still returns false.
                Loading.DismissSimple();
            }
            return false;
        }
        return true;
    }

    public void ClearAllAction() {
        // Only Rank_ReceiveData's actions are cleared; the Rank_Action callbacks used above are
        // not touched here.
        Rank_ReceiveData.Instance.ClearActions();
    }
}
