/*
 * Keeps one race's result data (rankings, map ids and scores before and after the race, plus best
 * and round times) and drives the result screen built from it. The instance used by the rest of
 * the code is the one held by GlobalData, which GetData returns. MapScoreData and
 * ChampionShipScoreData are created on first access and read their numbers back from that
 * GlobalData instance. ShowRaceScore records the screen mode in static fields of UIRaceScoreView,
 * then either submits the round time and defers loading the prefab to a response callback, or
 * loads it at once for the rank view. AsyncLoadUI keeps the created view so Reset can destroy it.
 */
using System;
using CarRaceGlobal;

public class RaceScoreData
{
    public const string c_ScoreFomat = "{0:D2}:{1:D2}:{2:D2}";
    public const string c_RankUpFomat = ")↑{0}(";
    public const string c_RankScoreUpFomat = "-){0:D2}:{1:D2}:{2:D2}(";
    /// <summary>
    /// Same values the scoring helpers put in place of a rank or score of 0.
    /// </summary>
    public const int MaxRank = 999999;
    public const int MaxScore = 999999999;

    /// <summary>
    /// Stays null until AsyncLoadUI's load callback finishes; Reset destroys its game object.
    /// </summary>
    private UIRaceScoreView view = null;

    private MapScoreDataImp _MapScoreData = null;
    private ChampionShipScoreDataImp _ChampionShipScoreData = null;

    public RoomHallVo roomData { get; set; }

    #region nd_rank_result 非01

    /// <summary>
    /// 比赛模式
    /// </summary>
    public int RaceMode { get; set; }

    /// <summary>
    /// 当前排名
    /// </summary>
    public int new_ranking { get; set; }
    /// <summary>
    /// 比赛前排名
    /// </summary>
    public int old_ranking { get; set; }

    /// <summary>
    /// 比赛前房间号
    /// </summary>
    public int old_map_id { get; set; }
    /// <summary>
    /// 比赛后房间号
    /// </summary>
    public int new_map_id { get; set; }

    /// <summary>
    /// 比赛前比赛个人得分
    /// </summary>
    public int old_score { get; set; }
    /// <summary>
    /// 比赛后比赛个人得分
    /// </summary>
    public int new_score { get; set; }
    #endregion

    #region  nd_end_wait_rank 非902

    /// <summary>
    /// 是否最后一个包
    /// </summary>
    public int is_end{ get; set; }

    /// <summary>
    /// 历史最高成绩
    /// </summary>
    public int server_best_Score { get; set; }

    /// <summary>
    /// 个人最佳成绩
    /// </summary>
    public int my_best_score { get; set; }

    /// <summary>
    /// 本次比赛成绩
    /// </summary>
    public int this_round_score { get; set; }

    /// <summary>
    /// 超越的玩家昵称
    /// </summary> 
    public string BeatPlayer { get; set;}

    /// <summary>
    /// 超越的玩家比赛成绩
    /// </summary>
    public int BeatScore { get; set; }

    public int rank_last_score{ get; set; }
    public int add_ranking{ get; set; }
    public int add_score{ get; set; }

    #endregion


    /// <summary>
    /// 地图比赛数据
    /// </summary>
    public MapScoreDataImp MapScoreData
    {
        // Created once on first read; the helper takes its data from the RaceScoreData that
        // GlobalData holds when it is constructed, not from this instance.
        get 
        {
            if(_MapScoreData == null)
            {
                _MapScoreData = new MapScoreDataImp() ;
            }
            return _MapScoreData ; 
        }
    }
    /// <summary>
    /// 锦标赛比赛数据
    /// </summary>
    public ChampionShipScoreDataImp ChampionShipScoreData
    {
        get 
        {
            if(_ChampionShipScoreData == null)
            {
                _ChampionShipScoreData = new ChampionShipScoreDataImp() ;
            }
            return _ChampionShipScoreData ;  
        }
    }
    /// <summary>
    /// 重置比赛结算数据并关闭结算界面
    /// </summary>
    public void Reset()
    {
        // -1 marks "no data" here, but the scoring helpers replace only 0 with their large
        // placeholder, so these -1 values reach them unchanged.
        new_ranking = -1;
        old_ranking = -1;
        old_map_id = -1;
        new_map_id = -1;
        old_score = -1;
        new_score = -1;
        // With is_end set to 1, IsMapRaceConfirm reports true straight after a reset.
        is_end = 1;
        server_best_Score = -1;
        my_best_score = -1;
        this_round_score = -1;
        BeatPlayer = string.Empty;
        BeatScore = -1;

        // The result screen is destroyed only if a prefab load has completed.
        if (view != null)
        {
            UnityEngine.Object.Destroy(view.gameObject);
        }
    }

    /// <summary>
    /// 提供统一接口
    /// </summary>
    /// <returns></returns>
    public static RaceScoreData GetData()
    {
        // May be a different object from the one this method is called on.
        return Singleton<GlobalData>.Instance.RaceScoreData;
    }

    public bool IsRankRaceOver()
    {
        // Only a positive time counts, so both the unset 0 and Reset's -1 read as not finished.
        return this_round_score > 0;
    }

    public bool IsMapRaceConfirm()
    {
        // Any nonzero value, not just 1, counts as confirmed.
        return is_end == 0 ? false : true;
    }

    /// <summary>
    /// 将比赛用时，数字转成字符串
    /// </summary>
    /// <returns></returns>
    public static string GetScoreStringFromMSec(int score)
    {
        // TimeSpan components are used, so hours are not shown: 3,723,000 ms (1 h 2 min 3 s)
        // formats as "02:03:00".
        TimeSpan span = TimeSpan.FromMilliseconds(score);
        // The third part is the first two digits of the zero-padded milliseconds, i.e. hundredths
        // cut off: 83,456 ms gives "01:23:45".
        string str = string.Format("{0}:{1}:{2}", span.Minutes.ToString("D2").Substring(0, 2), span.Seconds.ToString("D2").Substring(0, 2), span.Milliseconds.ToString("D3").Substring(0, 2));
        return str;
    }
    /// <summary>
    /// 创建比赛结算界面
    /// </summary>
    public void ShowRaceScore(ScoreRankViewMainId mainId, ScoreRankViewSubId subId = ScoreRankViewSubId.ScoreView, int time = -1)
    {
        // Set on the class before any view instance exists, so it holds for whichever view is
        // created next.
        UIRaceScoreView.MainId = mainId;
        UIRaceScoreView.SubId = subId;

        // Only these two modes change NoRank; any other mode leaves the value from the previous
        // call.
        if (UIRaceScoreView.MainId == ScoreRankViewMainId.ChampionRace)
            UIRaceScoreView.NoRank = GlobalConfig.ShipRankMax;
        else if (UIRaceScoreView.MainId == ScoreRankViewMainId.ChallengeRace)
            UIRaceScoreView.NoRank = 100;

        // Clears the championship submit callback before loading, so the same load is not started
        // again from that hook; it is cleared even when the callback was registered for a
        // challenge race.
        System.Action uiAsyncLoadedCallback = () =>
        {
            ChampionRaceAction.Instance.OnChampionshipSubmitScoreOK = null;
            AsyncLoadUI("ResUIPrefabs/Common/RaceScoreRankView");
        };

        // Read from GlobalData rather than from this, so the time is written to the shared
        // instance.
        RaceScoreData data = Singleton<GlobalData>.Instance.RaceScoreData;

        switch (UIRaceScoreView.SubId)
        {
            case ScoreRankViewSubId.ScoreView:
                // The time is stored before sending, and the prefab is loaded only from the
                // callback registered here, not directly.
                if (UIRaceScoreView.MainId == ScoreRankViewMainId.ChampionRace)
                {
                    data.this_round_score = time;
                    ChampionRaceAction.Instance.OnChampionshipSubmitScoreOK = uiAsyncLoadedCallback ;
                    ChampionRaceSend.RequestSubmitScore(data.this_round_score);
                }
                else if (UIRaceScoreView.MainId == ScoreRankViewMainId.ChallengeRace)
                {
                    data.this_round_score = time;
                    Rank_Action.Instance.onRankResponseChallengeCommit = uiAsyncLoadedCallback;
                    RankSend.RequestRankChallengeResult(Singleton<GlobalData>.Instance.RaceScoreData.roomData.mapId, data.this_round_score);
                }
                else
                {
                    // For any other main mode on the score view nothing is submitted and no screen
                    // is loaded.
                    D.LogWarning("没效的UIRaceScoreView.SubId传入");
                }
                break;
            case ScoreRankViewSubId.RankView:
                // The rank view needs no submission and loads at once.
                AsyncLoadUI("ResUIPrefabs/Common/RaceScoreRankView");
                break;
            default:
                break;
        }

    }
    private void AsyncLoadUI(string uiName)
    {
        // If the asset failed to load, view keeps its earlier value.
        System.Action<UnityEngine.Object, object> loadedCallback = (UnityEngine.Object asset, object userData) =>
        {
            if (null != asset)
            {
                UnityEngine.GameObject clone = UnityEngine.Object.Instantiate(asset) as UnityEngine.GameObject;
                view = clone.GetComponent<UIRaceScoreView>();
            }
        };
        // Adapts the loader's GameObject callback to loadedCallback; no user data is passed.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(uiName, (UnityEngine.GameObject obj, object data) => { loadedCallback(obj, data); }, null);
    }

    /// <summary>
    /// Values run 0 to 5 in the order listed.
    /// </summary>
    public enum RaceRankType
    {
        None = 0,   //未创建排名类型1=最快2=有效速度中较快3 = 进步 4=下降5 = 持平
        TheBest,    //最快
        TheBestBut, //有效速度中较快
        Up,    //进步
        Down,   //下降
        NoChange,  //持平
    }
}
