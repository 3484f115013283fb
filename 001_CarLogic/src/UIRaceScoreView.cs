/*
 * Shows the result panel after a challenge or championship race. It is either a score view, with
 * this run's time and personal best, or a rank view, with placing, a movement effect and the
 * server best. Callers set the static MainId and SubId before the window opens, and OnInit picks
 * the matching score data from the global race score data and routes to one update method.
 * Championship results ranked beyond ShipRankMin get UpdateChampionView, which adds a hint about
 * the gap to the ranks ahead. Times are shown as three parts from ConvertMsToMinSecMs, each padded
 * to two digits.
 */
using System;
using CarRaceGlobal;
using UnityEngine;


public class UIRaceScoreView : UIBase
{
    /// <summary>
    /// Read by OnInit to choose a view and reset to None by OnRelease and Clear, so it must be set
    /// before the window initialises.
    /// </summary>
    public static ScoreRankViewSubId SubId;
    public static ScoreRankViewMainId MainId;

    /// <summary>
    /// Invoked once by OnRelease and then cleared.
    /// </summary>
    public static Action OnClose;

    //ScoreView
    //======================================================================

    public GameObject rootScoreView;
    public UITable tableScore;
    public UILabel lblThisScore;
    public UILabel lblDeltaScore;
    public UILabel lblBestScore;
    public GameObject eftScoreTitle;

    //RankView
    //======================================================================

    public GameObject rootRankView;
    public GameObject totalRank;

    public UILabel lblRaceRankBestScore;
    public UILabel lblRaceRankBestScoreDelta;

    public GameObject eftNewTodayRecord;
    public GameObject eftRankDown;
    public GameObject eftRankUnUp;
    public GameObject eftRankUp;
    public GameObject eftScoreUnUp;



    //======================================================================
    //Code

    private RaceScoreData raceData;
    private IScoreData _scoreData;

    /// <summary>
    /// Shown, with a trailing plus, for ranks that SetRank treats as outside the board.
    /// </summary>
    public static int NoRank = 1000;

    public override void OnInit()
    {
        
        // Only the root for the current SubId stays active.
        NGUITools.SetActive(rootScoreView, SubId == ScoreRankViewSubId.ScoreView);
        NGUITools.SetActive(rootRankView, SubId == ScoreRankViewSubId.RankView);


        this.raceData = Singleton<GlobalData>.Instance.RaceScoreData;
        switch (MainId)
        {
            case ScoreRankViewMainId.ChallengeRace:
                _scoreData = raceData.MapScoreData;
                break;
            case ScoreRankViewMainId.ChampionRace:
                _scoreData = raceData.ChampionShipScoreData;
                break;
        }

        switch (SubId)
        {
            case ScoreRankViewSubId.ScoreView:
                this.UpdateScoreView();
                break;
            case ScoreRankViewSubId.RankView:
                // Challenge races always use the plain rank view; championship races use it only
                // while new_ranking is at most ShipRankMin.
                if (MainId == ScoreRankViewMainId.ChallengeRace)
                {
                    this.UpdateRankView();
                    return;
                }
                if (_scoreData.new_ranking <= GlobalConfig.ShipRankMin)
                {
                    this.UpdateRankView();
                    return;
                }
                this.UpdateChampionView();
                break;
        }
    }

    public override void OnRelease()
    {
        // Detaches the response callbacks, resets SubId and fires OnClose once; MainId is left
        // unchanged, so Clear is what resets both.
        ChampionRaceAction.Instance.OnChampionshipSubmitScoreOK = null;
        Rank_Action.Instance.onRankResponseChallengeCommit = null;

        SubId = ScoreRankViewSubId.None;
        if (OnClose != null)
            OnClose();
        OnClose = null;
        base.OnRelease();
    }

    public static void Clear()
    {
        MainId = ScoreRankViewMainId.None;
        SubId = ScoreRankViewSubId.None;
    }

    private void UpdateScoreView()
    {
        var minute = 0;
        var second = 0;
        var millsecond = 0;

        var chap = Singleton<ChampionRaceUtily>.Instance;
        
        chap.ConvertMsToMinSecMs(_scoreData.this_round_score, ref minute, ref second, ref millsecond);

        // Each part is padded to at least two digits; e.g. parts 1, 5 and 30 give "01:05:30".
        lblThisScore.text = string.Format("{0:D2}:{1:D2}:{2:D2}", minute, second, millsecond);


        // The delta appears only for a new score whose old_score is not 999999999, and always as
        // an absolute value inside the fixed markers.
        if (_scoreData.IsNewScore && _scoreData.old_score != 999999999)
        {
            int dv = _scoreData.with_self_delta;

            int dmin = 0;
            int dsec = 0;
            int dms = 0;
            chap.ConvertMsToMinSecMs(Math.Abs(dv), ref dmin, ref dsec, ref dms);
            lblDeltaScore.text = string.Format("-){0:D2}:{1:D2}:{2:D2}(", dmin, dsec, dms);
            lblDeltaScore.gameObject.SetActive(true);
        }
        else
        {
            lblDeltaScore.gameObject.SetActive(false);
        }


        // Repositioning the table closes the gap left when the delta label is hidden.
        tableScore.repositionNow = true;


        //最佳
        int mbmin = 0;
        int mbsec = 0;
        int mbms = 0;
        chap.ConvertMsToMinSecMs(_scoreData.my_best_score, ref mbmin, ref mbsec, ref mbms);
        lblBestScore.text = string.Format("{0:D2}:{1:D2}:{2:D2}", mbmin, mbsec, mbms);


        eftScoreTitle.SetActive(_scoreData.IsNewScore);
    }

  
    public void UpdateRankView()
    {
        // Exactly one effect is enabled for the five listed rank types, and any other type enables
        // none. Effects are only switched on here, never off.
        RaceScoreData.RaceRankType t = _scoreData.GetRaceType();
        if (t == RaceScoreData.RaceRankType.TheBest)
        {
            this.eftNewTodayRecord.SetActive(true);
        }
        else if (t == RaceScoreData.RaceRankType.Up)
        {
            this.eftRankUp.SetActive(true);
        }
        else if (t == RaceScoreData.RaceRankType.TheBestBut)
        {
            this.eftScoreUnUp.SetActive(true);
        }
        else if (t == RaceScoreData.RaceRankType.Down)
        {
            this.eftRankDown.SetActive(true);
        }
        else if (t == RaceScoreData.RaceRankType.NoChange)
        {
            this.eftRankUnUp.SetActive(true);
        }


        var subRankBestScoreObject = UIHelper.FindNodeByPath<GameObject>("RootTween/RootRankView/BestScore", transform);
        var subrankSortObject =  UIHelper.FindNodeByPath<GameObject>("RootTween/RootRankView/1SEnhance", transform);
        var outrankSortObject = UIHelper.FindNodeByPath<GameObject>("RootTween/RootRankView/OutRank", transform);

        // The plain rank view shows the best-score node and hides the two championship hint nodes.
        subRankBestScoreObject.SetActive(true);
        subrankSortObject.SetActive(false);
        outrankSortObject.SetActive(false);

        //总排名
        SetRank(_scoreData.new_ranking, _scoreData.old_ranking, _scoreData.ShowRank, totalRank.transform);


        

        //最好记录
        int sbScore = _scoreData.server_best;
        int sbmin = 0;
        int sbsec = 0;
        int sbms = 0;
        Singleton<ChampionRaceUtily>.Instance.ConvertMsToMinSecMs(sbScore, ref sbmin, ref sbsec, ref sbms);
        lblRaceRankBestScore.text = string.Format("{0:D2}:{1:D2}:{2:D2}", sbmin, sbsec, sbms);
        int dvScore = _scoreData.with_server_delta;
        // The server-best delta label appears only when with_server_delta is positive.
        lblRaceRankBestScoreDelta.gameObject.SetActive(dvScore > 0);
        if (dvScore > 0)
        {
            int dsmin = 0;
            int dssec = 0;
            int dsms = 0;
            Singleton<ChampionRaceUtily>.Instance.ConvertMsToMinSecMs(Math.Abs(dvScore), ref dsmin, ref dssec, ref dsms);
            lblRaceRankBestScoreDelta.text = string.Format("-){0:D2}:{1:D2}:{2:D2}(", dsmin, dssec, dsms);
        }
        var uitb = lblRaceRankBestScoreDelta.GetComponent<UITable>();
        if (uitb != null)
            uitb.repositionNow = true;


    }


    private void UpdateChampionView()
    {
	    RaceScoreData.RaceRankType t = _scoreData.GetRaceType();
	    if (t == RaceScoreData.RaceRankType.TheBest)
	    {
		    this.eftNewTodayRecord.SetActive(true);
	    }
	    else if (t == RaceScoreData.RaceRankType.Up)
	    {
		    this.eftRankUp.SetActive(true);
	    }
	    else if (t == RaceScoreData.RaceRankType.TheBestBut)
	    {
		    this.eftScoreUnUp.SetActive(true);
	    }
	    else if (t == RaceScoreData.RaceRankType.Down)
	    {
		    this.eftRankDown.SetActive(true);
	    }
	    else if (t == RaceScoreData.RaceRankType.NoChange)
	    {
		    this.eftRankUnUp.SetActive(true);
	    }
	
	
	    var subRankBestScoreObject = UIHelper.FindNodeByPath<GameObject>("RootTween/RootRankView/BestScore", transform);
	    var subrankSortObject =  UIHelper.FindNodeByPath<GameObject>("RootTween/RootRankView/1SEnhance", transform);
	    var subrankSortObjectLabel = UIHelper.FindNodeByPath<UILabel>("Label", subrankSortObject.transform);
	    var outrankSortObject = UIHelper.FindNodeByPath<GameObject>("RootTween/RootRankView/OutRank", transform);
	    var outrankSortObjectLabel = UIHelper.FindNodeByPath<UILabel>("Label", outrankSortObject.transform);
	
	    //总排名
	    SetRank(_scoreData.new_ranking, _scoreData.old_ranking, _scoreData.ShowRank, totalRank.transform);

	    int newRank = _scoreData.new_ranking;
	    // The hint node shows for ranks in (ShipRankMin, ShipRankMax], otherwise the out-of-range
	    // node; e.g. with limits 10 and 100, rank 50 shows the hint and rank 150 shows the
	    // out-of-range text.
	    bool activeSub = newRank > GlobalConfig.ShipRankMin && newRank <= GlobalConfig.ShipRankMax;
	    subRankBestScoreObject.SetActive(false);
	    subrankSortObject.SetActive(activeSub);
	    outrankSortObject.SetActive(!activeSub);

	    // The gap to rank_last_score in seconds, rounded up; e.g. 61500 against 60000 gives 1.5,
	    // so 2.
	    float dv = (_scoreData.this_round_score - raceData.rank_last_score)/1000.0f;
	    int deltaSec = Mathf.CeilToInt(dv);

	    if (activeSub)
	    {
		    int dsec = 1;
		    int dscore = raceData.add_ranking;
		    // With no rank gain recorded, the hint switches to seconds taken from add_score
		    // (rounded up) and a count of 1; e.g. add_score 2300 gives 3 seconds.
		    if (dscore <= 0)
		    {
			    dsec = Mathf.CeilToInt(raceData.add_score / 1000.0f);
			    dscore = 1;
		    }

		    subrankSortObjectLabel.text = UIText.Str("UIRoot_RaceScoreRankView_RootTween_RootRankView_1SEnhance_Label", dsec, dscore);
	    }
	    else
	    {
		    outrankSortObjectLabel.text = UIText.Str("UIRoot_RaceScoreRankView_RootTween_RootRankView_OutRank_Label", deltaSec, GlobalConfig.ShipRankMax);
	    }
	
    }

    /// <summary>
    /// Ranks at or below 0, or at or above 999999, are shown as NoRank with a plus, e.g. "1000+" by
    /// default. When showDetla is set, the delta label shows |cur - old| with the up arrow whatever
    /// the sign; e.g. 5 from 8 shows 3. The table is repositioned after the labels change.
    /// </summary>
    private  void SetRank(int curRank, int oldRank, bool showDetla, Transform target)
    {
        //总排名
        UILabel lRCurRank = UIHelper.FindNodeByPath<UILabel>("Table/0LabelRank", target);
        UILabel lRCurRankDelta = UIHelper.FindNodeByPath<UILabel>("Table/1LabelRankDelta", target);
        UITable tCurRank = UIHelper.FindNodeByPath<UITable>("Table", target);
        int deltaRank = curRank - oldRank;

        int maxRankNum = 999999;
        int thisRank = maxRankNum;
        if (curRank > 0 && curRank < maxRankNum)
        {
            thisRank = curRank;
        }
        if (thisRank == maxRankNum)
        {
            lRCurRank.text = NoRank + "+";
        }
        else
        {
            lRCurRank.text = thisRank.ToString();
        }
        
        lRCurRankDelta.gameObject.SetActive(showDetla);
        if (showDetla)
        {
            lRCurRankDelta.text = string.Format(")↑{0}(", Math.Abs(deltaRank));
        }

        tCurRank.repositionNow = true;
    }

    /// <summary>
    /// SubId is checked before OnRelease, which resets it to None, and the scene is popped only
    /// when SubId is neither None nor RankView. The object found by name is hidden if it exists.
    /// </summary>
    public void OnSpriteGoBlackClick()
    {
        GameObject speedRaceUI = GameObject.Find("SpeedRaceUI(Clone)");
        if (null != speedRaceUI)
        {
            speedRaceUI.SetActive(false);
        }

        if (SubId != ScoreRankViewSubId.None && SubId != ScoreRankViewSubId.RankView)
            Singleton<SceneManager>.Instance.PopScene();
        OnRelease();

        adManager.Instance.OnBtnAdClick1(false);

    }
}
