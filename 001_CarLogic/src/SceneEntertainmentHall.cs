/*
 * Sets up the entertainment hall scene. On enter it sends the ranking request and, when the answer
 * comes, switches the main panel to the scene's sub id. On exit it clears the textures held by
 * ChampionTweenMap.
 */
using System;
using UnityEngine;

public class SceneEntertainmentHall : SceneGame
{
    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        UIEntertainmentMain mainCtrl = NGUIExtension.Find<UIEntertainmentMain>(obj, "ChampionRaceMain");
        Action<RANK_ResponseAllMessageVO> handle = null;
        // Removes itself on the first response and reads subId from the scene manager at that
        // point, so a sub id set after OnEnter still counts.
        handle = delegate (RANK_ResponseAllMessageVO vo)
        {
            ChampionRaceAction.Instance.OnResponseAllMessage -= handle;
            SceneEntertainmentHall scene = Singleton<SceneManager>.Instance.GetScene<SceneEntertainmentHall>(SceneId.EntertainmentHall.ToString());
            ChampionRaceSubId newSubId = (ChampionRaceSubId) scene.subId;
            if (mainCtrl != null)
            {
                mainCtrl.SwithTo(newSubId);
            }
        };
        ChampionRaceAction.Instance.OnResponseAllMessage -= handle;
        ChampionRaceAction.Instance.OnResponseAllMessage += handle;
        ChampionRaceSend.SendRANK_RequestAllMessage();
        RaceScoreData raceScoreData = Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData;
        // When the rank race is over, the score view opens right away without waiting for the
        // response.
        if (raceScoreData.IsRankRaceOver())
        {
            raceScoreData.ShowRaceScore(ScoreRankViewMainId.ChampionRace, ScoreRankViewSubId.RankView, -1);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        ChampionTweenMap.ClearTextures();
    }
}
