/*
 * Holds a lazily created single instance whose public delegate fields act as events for rank
 * replies; other code assigns handlers and raises them. On first access, Init fills most fields
 * with empty delegates so they can be invoked without a null check.
 * onReceiveWeekRankListAwardOfMapChallenge, OnReceiveDownloadResult and onGetMapRankRewardOk are
 * not set there and stay null until assigned.
 */
using System;

public class Rank_Action
{
    private static Rank_Action instance;
    public Action<int, int, int> onReceiveRankList;
    public Action<bool, bool, bool, bool> onReceiveCheckGuildRank;
    public Action<int, int, int> onReceiveRankWeekList;
    public Action<int, int, int> OnReceiveTotalRankListOfMapChanllenge;
    public Action<int, int, int> OnReceiveWeekRankListOfMapChanllenge;
    public Action<int> onReceiveWeekRankListAwardOfMapChallenge;
    public Action<int> OnReceiveDownloadResult;
    public Action onReceiveRankRaceMapId;
    public Action<int, int, int, int> onRankResponseStartChallenge;
    public Action onRankResponseChallengeCommit;
    public Action onReceiveRankTopOnePlayerList;
    public Action onReceiveRankAwardInfo;
    public Action onGetMapRankRewardOk;
    public Action<int> onShadowActiveOk;

    public static Rank_Action Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Rank_Action();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        onReceiveRankList = delegate (int type, int m_startRank, int m_listCount) { };
        onReceiveRankWeekList = delegate (int type, int m_startRank, int m_listCount) { };
        onReceiveCheckGuildRank = delegate (bool hasWeekGuild, bool hasTotalGuild, bool hasWeekFereRank, bool hasTotalFereRank) { };
        onReceiveRankRaceMapId = delegate () { };
        onReceiveRankTopOnePlayerList = delegate () { };
        onReceiveRankAwardInfo = delegate () { };
        onRankResponseStartChallenge = delegate (int race_mode, int map_Id, int map_lap, int result) { };
        onRankResponseChallengeCommit = delegate () { };
        OnReceiveTotalRankListOfMapChanllenge = delegate (int type, int m_startRank, int m_listCount) { };
        OnReceiveWeekRankListOfMapChanllenge = delegate (int type, int m_startRank, int m_listCount) { };
        onShadowActiveOk = delegate (int reCode) { };
    }

    /// <summary>
    /// Puts empty delegates back on every field Init covers, dropping their handlers. The three
    /// fields Init skips keep whatever was assigned.
    /// </summary>
    public void ClearActions()
    {
        Init();
    }

}
