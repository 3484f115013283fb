/*
 * Race score contract holding old, new and round scores, best scores, old and new rankings, deltas
 * and display flags.
 */
using UnityEngine;

public interface IScoreData
{
    int old_score { get; set; }
    int new_score { get; set; }
    int this_round_score { get; set; }
    int my_best_score { get; set; }
    int old_ranking { get; set; }
    int new_ranking { get; set; }
    int server_best { get; set; }
    int with_server_delta { get; set; }
    int with_self_delta { get; set; }
    bool IsNewScore { get; set; }
    bool ShowRank { get; set; }
    bool UpShadow { get; set; }
    bool IsInRanking { get; set; }

    /// <summary>
    /// Returns the rank type from RaceScoreData that this score belongs to.
    /// </summary>
    RaceScoreData.RaceRankType GetRaceType();
}
