/*
 * Lazily created singleton that caches ranking pages per rank type and forwards rank requests to
 * RankSend. Replies are cached only after Init hooks OnReceiveTotalRankList into Rank_Action. That
 * handler copies Rank_Data.RankItemList into the list for the reply's rank type, then passes the
 * type, start rank and count to _delegateOfReceiveTotalRankList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapChallengeRankViewModel
{
    public Action<int, int, int> _delegateOfReceiveTotalRankList;
    public Action<int, int, int> _delegateOfReceiveWeekRankList;
    public Action<int> _delegateOfReceiveWeekRankAward;

    private static MapChallengeRankViewModel _mapRankModel = null;

    Dictionary<int, List<RankItemVo>> _mapChallengeTotalRankListDic = new Dictionary<int, List<RankItemVo>>();
    Dictionary<int, List<RankItemVo>> _mapChallengeWeekRankListDic = new Dictionary<int, List<RankItemVo>>();

    /// <summary>
    /// Creates the instance on first access and returns the same one afterwards.
    /// </summary>
    public static MapChallengeRankViewModel Instance
    {
        get
        {
            if (_mapRankModel == null)
            {
                _mapRankModel = new MapChallengeRankViewModel();
            }
            return _mapRankModel;
        }
    }

    public Dictionary<int, List<RankItemVo>> MapChallengeTotalRankListDic
    {
        get { return _mapChallengeTotalRankListDic; }
    }

    public Dictionary<int, List<RankItemVo>> MapChallengeWeekRankListDic
    {
        get { return _mapChallengeWeekRankListDic; }
    }

    public void Init()
    {
        Rank_Action.Instance.OnReceiveTotalRankListOfMapChanllenge = OnReceiveTotalRankList;
    }

    public void OnRequestTotalRankList(int rankType, int startIndex, int pageCount)
    {
        RankSend.RequestRankListByType(rankType, startIndex, pageCount);
    }

    public void RequestRankChallenge(int _raceMode, int _mapId)
    {
        RankSend.RequestRankChallenge(_raceMode, _mapId);
    }

    public void OnRequestDownloadShadow(int rankType, int roleId, int mapId, Action callback)
    {
        RankSend.RequestDownloadShadow(rankType, roleId, mapId, callback);
    }

    private void OnReceiveTotalRankList(int rankType, int startRank, int listCount)
    {
        //用于存储所有的RankItem文件
        List<RankItemVo> rankItemList = new List<RankItemVo>();
        foreach (var item in Rank_Data.RankItemList)
        {
            rankItemList.Add(item);
        }

        // The first reply for a rank type is stored as is, whatever its start rank.
        if (_mapChallengeTotalRankListDic.ContainsKey(rankType))
        {
            // A reply starting at rank 1 clears the cached list before adding, so the cache starts
            // again from the top.
            if (startRank == 1)
            {
                _mapChallengeTotalRankListDic[rankType].Clear();
            }

            // The page is appended only if its first player is not already cached. A repeat of
            // cached ranks 1 to 8 is dropped, but after a rank 1 clear the list is empty, so the
            // page is always added.
            if (rankItemList.Count > 0)
            {
                RankItemVo temp = rankItemList[0];
                List<RankItemVo> rankList = _mapChallengeTotalRankListDic[rankType];
                int minStartIndex = rankList.FindIndex((lhs) =>
                {
                    return lhs.rankPlayerId == temp.rankPlayerId;
                });
                if (minStartIndex == -1)
                    _mapChallengeTotalRankListDic[rankType].AddRange(rankItemList);
            }
        }
        else
        {
            _mapChallengeTotalRankListDic.Add(rankType, rankItemList);
        }

        // Listeners are told even when the page was dropped or was empty.
        if (_delegateOfReceiveTotalRankList != null)
        {
            _delegateOfReceiveTotalRankList(rankType, startRank, listCount);
        }
    }
}
