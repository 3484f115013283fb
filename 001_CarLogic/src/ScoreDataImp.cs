/*
 * Two IScoreData implementations derive the result screen's values from the RaceScoreData held by
 * GlobalData. Scores are times and ranks are list positions, so a smaller number is better; a raw
 * 0 is replaced by 999999999 for scores or 999999 for ranks, so an unset value compares as the
 * worst. Setters are empty, and every getter recomputes from the shared data on each read. The
 * championship class works out the personal best itself as the smaller of round and old time. The
 * map class takes the best from the server field and classifies the result differently when the
 * map id changed.
 */
using System;
using System.Linq;

public class ChampionShipScoreDataImp : IScoreData
{
    /// <summary>
    /// Captured once when this object is constructed.
    /// </summary>
    RaceScoreData raceData = Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData;

    #region 属性
    /// <summary>
    /// Example: old_score 0 reads as 999999999, so any real time is smaller than it.
    /// </summary>
    public virtual int old_score { get { return raceData.old_score == 0 ? 999999999 : raceData.old_score; } set { } }
    public virtual int new_score { get { return raceData.new_score == 0 ? 999999999 : raceData.new_score; } set { } }
    public virtual int this_round_score { get { return raceData.this_round_score == 0 ? 999999999 : raceData.this_round_score; } set { } }
    /// <summary>
    /// 这个值比较特殊，不是直接从服务器返回，是本轮成绩和老成绩的最小值
    /// </summary>
    public virtual int my_best_score { get { return old_score >= 999999999 ? this_round_score : Math.Min(this_round_score, old_score); } set { } }

    /// <summary>
    /// 此处排名初始值统一取为999999，服务端不会显示这样大的排名
    /// </summary>
    public virtual int old_ranking { get { return raceData.old_ranking == 0 ? 999999 : raceData.old_ranking; } set { } }
    /// <summary>
    /// 此处排名初始值统一取为999999，服务端不会显示这样大的排名
    /// </summary>
    public virtual int new_ranking { get { return raceData.new_ranking == 0 ? 999999 : raceData.new_ranking; } set { } }
    public virtual int server_best { get { return raceData.server_best_Score; } set { } }
    /// <summary>
    /// 与服务器最佳成绩的差值，大于0表示超过服务器，小于0表示落后服务器
    /// </summary>
    public virtual int with_server_delta { get { return my_best_score - server_best; } set { } }
    /// <summary>
    /// 与旧成绩的差值，大于0表示超过玩家自己，小于0表示落后玩家自己
    /// </summary>
    public virtual int with_self_delta { get { return my_best_score - old_score; } set { } }

    /// <summary>
    /// 判断是否为新成绩的boolean
    /// </summary>
    public virtual bool IsNewScore { get { return this_round_score < old_score ? true : false; } set {} }

    /// <summary>
    /// 判断是否显示排名
    /// </summary>
    public virtual bool ShowRank
    {
        get
        {
            RaceScoreData.RaceRankType type = this.GetRaceType();
            // Needs a known old rank, an actual change in rank, and type Up or TheBest; old 10 to
            // new 7 is Up and shows.
            return old_ranking != 999999 && (new_ranking - old_ranking) != 0 && (type == RaceScoreData.RaceRankType.Up || type == RaceScoreData.RaceRankType.TheBest);
        }
        set { }
    }

    /// <summary>
    /// 判断是否显示地图分数绿色阴影（默认为不显示）
    /// </summary>
    public virtual bool UpShadow { get { return false; } set { } }

    /// <summary>
    /// 判断玩家是否在上榜
    /// </summary>
    public virtual bool IsInRanking { get { return new_ranking == 999999 ? false : true; } set { } }
    #endregion

    /// <summary>
    /// 获取服务器返还结果的状态类型
    /// </summary>
    /// <returns></returns>
    public virtual RaceScoreData.RaceRankType GetRaceType()
    {
        // A negative delta means a smaller rank number, i.e. moving up: old 12 to new 5 gives -7.
        int delta = (new_ranking - old_ranking);
        // The round time must be at or under the server best and also beat the player's own old
        // time.
        bool theBestByMe = (this_round_score <= server_best && (this_round_score < old_score));
        // Stays first without improving the old time.
        bool theBestBut = (new_ranking == 1 && old_ranking == 1 && !(this_round_score < old_score));

        bool isUp = (delta < 0);
        bool isDown = (delta > 0);
        // Equal ranks count only when the old rank is known, so both unset gives None instead.
        bool isNoChange = (old_ranking == new_ranking) && old_ranking != 999999;

        // Checks run in priority order: rank 3 to 3 with round 40000, server best 41000 and old
        // 45000 is TheBest, not NoChange.
        if (theBestByMe)
        {
            return RaceScoreData.RaceRankType.TheBest;
        }
        else if (isUp)
        {
            return RaceScoreData.RaceRankType.Up;
        }
        else if (theBestBut)
        {
            return RaceScoreData.RaceRankType.TheBestBut;
        }
        else if (isDown)
        {
            return RaceScoreData.RaceRankType.Down;
        }
        else if (isNoChange)
        {
            return RaceScoreData.RaceRankType.NoChange;
        }
        else
        {
            return RaceScoreData.RaceRankType.None;
        }
    }
}

public class MapScoreDataImp : IScoreData
{
    RaceScoreData raceData = Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData;

    #region 属性
    public virtual int old_score { get { return raceData.old_score == 0 ? 999999999 : raceData.old_score; } set { } }
    public virtual int new_score { get { return raceData.new_score == 0 ? 999999999 : raceData.new_score; } set { } }
    public virtual int this_round_score { get { return raceData.this_round_score == 0 ? 999999999 : raceData.this_round_score; } set { } }
    /// <summary>
    /// Taken straight from the server field, with no substitution for 0.
    /// </summary>
    public virtual int my_best_score { get { return raceData.my_best_score; } set { } }

    /// <summary>
    /// 此处排名初始值统一取为999999，服务端不会显示这样大的排名
    /// </summary>
    public virtual int old_ranking { get { return raceData.old_ranking == 0 ? 999999 : raceData.old_ranking; } set { } }
    /// <summary>
    /// 此处排名初始值统一取为999999，服务端不会显示这样大的排名
    /// </summary>
    public virtual int new_ranking { get { return raceData.new_ranking == 0 ? 999999 : raceData.new_ranking; } set { } }
    public virtual int server_best { get { return raceData.server_best_Score; } set { } }
    /// <summary>
    /// 与服务器最佳成绩的差值，大于0表示超过服务器，小于0表示落后服务器
    /// </summary>
    public virtual int with_server_delta { get { return raceData.new_score - server_best; } set { } }
    /// <summary>
    /// 与旧成绩的差值，大于0表示超过玩家自己，小于0表示落后玩家自己
    /// </summary>
    public virtual int with_self_delta { get { return my_best_score - old_score; } set { } }

    /// <summary>
    /// 判断是否为新成绩的boolean
    /// </summary>
    public virtual bool IsNewScore { get { return this_round_score == my_best_score ? true : false; } set { } }

    /// <summary>
    /// 判断是否显示排名
    /// </summary>
    public virtual bool ShowRank
    {
        get
        {
            RaceScoreData.RaceRankType type = this.GetRaceType();
            return old_ranking != 999999 && (new_ranking - old_ranking) != 0 && (type == RaceScoreData.RaceRankType.Up || type == RaceScoreData.RaceRankType.TheBest);
        }
        set { }
    }

    /// <summary>
    /// 判断是否显示地图分数绿色阴影
    /// </summary>
    public virtual bool UpShadow
    {
        get
        {
            // Shown when the player is ranked, the stored score changed, and this round beat the
            // old score.
            bool isShow = (new_ranking != 999999 && old_score != new_score && this_round_score < old_score) ? true : false;
            return isShow;
        }
        set { }
    }

    /// <summary>
    /// 判断玩家是否在上榜
    /// </summary>
    public virtual bool IsInRanking { get { return new_ranking == 999999 ? false : true; } set { } }
    #endregion

    /// <summary>
    /// 获取服务器返还结果的状态类型
    /// </summary>
    /// <returns></returns>
    public virtual RaceScoreData.RaceRankType GetRaceType()
    {
        if (IsSameMap()) { return SameMap(); }
        return NotSameMap();
    }

    private bool IsSameMap()
    {
        // An old map id of 0 always counts as a different map, even if the new id is also 0.
        return raceData.old_map_id != 0 && raceData.old_map_id == raceData.new_map_id;
    }

    /// <summary>
    /// 获取服务器返还结果的状态类型（旧地图和新地图相同时调用）
    /// </summary>
    /// <returns></returns>
    private RaceScoreData.RaceRankType SameMap()
    {
        int delta = (new_ranking - old_ranking);
        bool theBestByMe = (this_round_score <= server_best && (this_round_score < old_score));
        bool theBestBut = (new_ranking == 1 && old_ranking == 1 && !(this_round_score < old_score));

        bool isUp = (delta < 0);
        bool isDown = (delta > 0);
        bool isNoChange = (old_ranking == new_ranking) && old_ranking != 999999;

        if (theBestByMe)
        {
            return RaceScoreData.RaceRankType.TheBest;
        }
        else if (isUp)
        {
            return RaceScoreData.RaceRankType.Up;
        }
        else if (theBestBut)
        {
            return RaceScoreData.RaceRankType.TheBestBut;
        }
        else if (isDown)
        {
            return RaceScoreData.RaceRankType.Down;
        }
        else if (isNoChange)
        {
            return RaceScoreData.RaceRankType.NoChange;
        }
        else
        {
            return RaceScoreData.RaceRankType.None;
        }
    }

    /// <summary>
    /// 获取服务器返还结果的状态类型（旧地图和新地图不相同时调用）
    /// </summary>
    /// <returns></returns>
    private RaceScoreData.RaceRankType NotSameMap()
    {
        int delta = (new_ranking - old_ranking);
        // Only the best time against the server best decides TheBest here; the old score plays no
        // part.
        bool theBestByMe = (my_best_score <= server_best);
        bool theBestBut = (new_ranking == 1 && old_ranking == 1 && !(this_round_score < old_score));

        bool isUp = (delta < 0);
        bool isDown = (delta > 0);
        bool isNoChange = (old_ranking == new_ranking) && old_ranking != 999999;

        if (theBestByMe)
        {
            return RaceScoreData.RaceRankType.TheBest;
        }
        else if (isUp)
        {
            return RaceScoreData.RaceRankType.Up;
        }
        else if (isDown || isNoChange || theBestBut)
        {
            return RaceScoreData.RaceRankType.NoChange;
        }
        else
        {
            return RaceScoreData.RaceRankType.None;
        }
    }
}
