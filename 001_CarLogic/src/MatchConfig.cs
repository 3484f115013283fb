/*
 * Gives the season rank table sorted by minimum score and answers rank questions from it: the rank
 * reached by a given score, the next rank up, a lookup by id or by grade, and text or icon names
 * for display. The list is loaded from TableReader and sorted from highest to lowest score on
 * first access through getRankInfoList. Every score-based lookup depends on that order, because it
 * takes the first row whose threshold the score meets. The two texture setters build an icon name
 * from the rank and load it asynchronously through ResourcesManager, passing the Texture to a
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 段位信息,相对于2.7之前升级而言
/// </summary>
[TableFile(PK = "Rank")]
public class SeasonRankInfo : DUniqueInfo
{

    //段位ID
    [TableColumn(Name = "Rank")]
    public int id = 0;
    //大级
    [TableColumn(Name = "Grade")]
    public int grade;
    //小级
    [TableColumn(Name = "Steps")]
    public int steps;
    //段位要求最低得分
    [TableColumn(Name = "Score")]
    public int score = 0;
    //段位标题
    [TableColumn(Name = "Describe")]
    public string des = string.Empty;
}

/// <summary>
/// 赛季段位配置表，参赛者服务器，本地从配置中获取点名对呀的段位相关信息(显示那么相关)
/// </summary>
public class MatchConfig : Singleton<MatchConfig>, IInit
{
    public List<SeasonRankInfo> rankInfoList;

    /// <summary>
    /// Loaded and sorted once; later calls return the same list object. The descending order means
    /// index 0 is the highest rank.
    /// </summary>
    public List<SeasonRankInfo> getRankInfoList()
    {
        if (rankInfoList == null)
        {
            rankInfoList = TableReader.GetInfos<SeasonRankInfo>();
            // 按分数逆序排列
            rankInfoList.Sort((SeasonRankInfo lhs, SeasonRankInfo rhs) =>
            {
                return rhs.score - lhs.score;
            });
        }

        return rankInfoList;
    }

    //初始化赛季段位
    public void Init() { }

    //获取积分段位称号
    public string GetSeasonTitle(int intgeral)
    {
        // The list runs from the highest threshold down, so the first row with score <= intgeral
        // is the highest rank reached. With thresholds 300, 200 and 100, a score of 250 stops at
        // 200. A score below every threshold returns an empty string.
        for (int i = 0, count = getRankInfoList().Count; i < count; ++i)
        {
            SeasonRankInfo info = getRankInfoList()[i];
            if (intgeral >= info.score)
            {
                // Joins the description and the step number with no separator, so steps 2 gives
                // des followed by "2".
                return info.des + info.steps;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 根据积分获取段位信息
    /// </summary>
    /// <param name="intgeral"></param>
    /// <returns></returns>
    public SeasonRankInfo GetSeasonRankInfo(int intgeral)
    {
        for (int i = 0, count = getRankInfoList().Count; i < count; ++i)
        {
            SeasonRankInfo info = getRankInfoList()[i];
            if (intgeral >= info.score)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据id获取段位信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SeasonRankInfo GetSeasonRank(int id)
    {
        // Linear search by rank id. Returns null if no row has that id.
        SeasonRankInfo info = getRankInfoList().Find(
                (SeasonRankInfo lhs) => { return lhs.id == id; }
        );

        return info;
    }

    /// <summary>
    /// 获取跳级段位
    /// </summary>
    /// <param name="intgeral"></param>
    /// <returns></returns>
    public SeasonRankInfo GetSeasonUpRankInfo(int intgeral)
    {
        for (int i = 0, count = getRankInfoList().Count; i < count; ++i)
        {
            SeasonRankInfo info = getRankInfoList()[i];
            if (intgeral >= info.score)
            {
                // Index i-1 is the next higher threshold because the order is descending. With
                // 300, 200 and 100, a score of 250 matches 200 and returns the 300 row. A score
                // that already meets the top rank returns null.
                int up = i - 1;
                if (up >= 0)
                {
                    return getRankInfoList()[up];
                }
                else
                {
                    return null;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 获取最大的段位信息
    /// </summary>
    /// <returns></returns>
    public SeasonRankInfo GetMaxSeasonRankInfo()
    {
        // Index 0 holds the largest threshold because of the descending sort. An empty table
        // throws ArgumentOutOfRangeException.
        return getRankInfoList()[0];
    }

    //获取大段位名字
    public string GetGradeName(int gradeId)
    {
        // Several rows can share one grade, and Find returns the first one in descending score
        // order. That is the highest-scoring row of that grade.
        SeasonRankInfo info = getRankInfoList().Find(
            (SeasonRankInfo lhs) => { return gradeId == lhs.grade; }
        );
        if (info == null)
        {
            D.LogError("没有定位Id = " + gradeId + " 段位");
            return string.Empty;
        }

        return info.des;
    }

    /// <summary>
    /// 根据配置表中对于的段位ID 获取段位描述
    /// </summary>
    /// <param name="seasonInfo"></param>
    /// <returns></returns>
    public string GetSeasonRankDescription(SeasonRankInfo seasonInfo)
    {
        // A steps value of 0 marks a rank with no sub-step, so only the description is shown.
        // Otherwise both go through MatchRaceData.c_FormatIntegralDes as arguments {0} and {1}.
        if (seasonInfo.steps == 0)
        {
            return seasonInfo.des;
        }

        return string.Format(MatchRaceData.c_FormatIntegralDes, seasonInfo.des, seasonInfo.steps);
    }

    public string GetSeasonRankTextureName(SeasonRankInfo seasonInfo, bool isBackgroud = false)
    {
        string str = null;
        if (!isBackgroud)
        {
            // Icons are named by grade only, so every step within one grade shares the same icon.
            // The background variant appends "bg".
            str = "paiweisaiico" + seasonInfo.grade;
        }
        else
        {
            str = "paiweisaiico" + seasonInfo.grade + "bg";
        }
        return str;
    }

    /// <summary>
    /// 根据段位信息设置对应的大段位显示图标
    /// </summary>
    /// <param name="seasonInfo"></param>
    public void SetSeasonRankTexture(SeasonRankInfo seasonInfo, Action<Texture> callback, bool isBackgroud = false)
    {
        string key = GetSeasonRankTextureName(seasonInfo, isBackgroud);
        string iconPathKey = Utils.GetIconPath(key);
        // The texture arrives later through the loader callback. bg.BaseLoadObject is cast with
        // 'as', so anything that is not a Texture reaches the callback as null.
        Singleton<ResourcesManager>.Instance.CreatBase(
                    Utils.GetIconPath(key),
                    (BaseGenerate bg, object ob) =>
                    {
                        callback(bg.BaseLoadObject as Texture);
                    }, iconPathKey);
    }

    /// <summary>
    /// Returns an empty string when steps is 0 or less. Otherwise the sprite name ends with the
    /// step number.
    /// </summary>
    public string GetStepsSpritName(SeasonRankInfo seasonInfo)
    {
        string str = string.Empty;
        if (seasonInfo.steps > 0)
        {
            str = "ChampionScene_paiweisaitxt_Background_Normal" + seasonInfo.steps.ToString();
        }
        return str;
    }

    public void SetSeasonStepTexture(SeasonRankInfo seasonInfo, Action<Texture> callback)
    {
        string iconName = string.Empty;
        // When steps is 0 or less nothing is loaded and the callback is never invoked, so callers
        // must not wait on it in that case.
        if (seasonInfo.steps > 0)
        {
            iconName = "paiweisaitxt" + seasonInfo.steps.ToString();
            Singleton<ResourcesManager>.Instance.CreatBase(
                        Utils.GetIconPath(iconName),
                        (BaseGenerate bg, object ob) =>
                        {
                            callback(bg.BaseLoadObject as Texture);
                        });
        }
    }
}
