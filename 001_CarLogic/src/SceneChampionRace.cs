/*
 * Champion race scene. On entry it requests all rank messages and waits for the reply before
 * switching UIChampionRaceMain to the scene's subId. Loadable gates each sub-mode on its own
 * system unlock, and exit frees the map textures.
 */
using System;
using UnityEngine;

public class SceneChampionRace : SceneGame
{

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        UIChampionRaceMain main = obj.Find<UIChampionRaceMain>("ChampionRaceMain");

        //延时响应，等服务器数据到达
        Action<RANK_ResponseAllMessageVO> handler = null;
        // The handler removes itself on the first reply, so it runs once per entry. It reads subId
        // from the scene held by SceneManager when the reply arrives, not at entry.
        handler = vo =>
        {
            ChampionRaceAction.Instance.OnResponseAllMessage -= handler;

            SceneChampionRace thisScene = Singleton<SceneManager>.Instance.GetScene<SceneChampionRace>(SceneId.ChampionRace.ToString());
            ChampionRaceSubId subId = (ChampionRaceSubId)thisScene.subId;

            if (main != null)
            {
               main.SwithTo(subId);
            }

            
        };
        // Subscribing before the request is sent means the reply can't arrive before the handler
        // is attached; the -= affects only this fresh delegate.
        ChampionRaceAction.Instance.OnResponseAllMessage -= handler;
        ChampionRaceAction.Instance.OnResponseAllMessage += handler;

        ChampionRaceSend.SendRANK_RequestAllMessage();
        RaceScoreData data = Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData;
        if (data.IsRankRaceOver())
        {
            data.ShowRaceScore(ScoreRankViewMainId.ChampionRace, ScoreRankViewSubId.RankView, -1);
        }
    }

    public override bool Loadable(int subId, out string msg)
    {
        if ((ChampionRaceSubId)subId == ChampionRaceSubId.ShipRace)
        {
            return TipManager.IsSystemOpen(SystemLimitType.ChampionShip, out msg);
        }
        if ((ChampionRaceSubId)subId == ChampionRaceSubId.RelayRace)
        {
            return TipManager.IsSystemOpen(SystemLimitType.ChampionRelay, out msg);
        }
        if ((ChampionRaceSubId)subId == ChampionRaceSubId.BountyRace)
        {
            return TipManager.IsSystemOpen(SystemLimitType.ChampionBounty, out msg);
        }
        if ((ChampionRaceSubId)subId == ChampionRaceSubId.PKRace)
        {
            return TipManager.IsSystemOpen(SystemLimitType.ChampionPk, out msg);
        }
        if ((ChampionRaceSubId)subId == ChampionRaceSubId.SeasonRace)
        {
            return TipManager.IsSystemOpen(SystemLimitType.SeasonRace, out msg);
        }
        return base.Loadable(subId, out msg);
    }

    public override void OnExit()
    {
        base.OnExit();
        ChampionTweenMap.ClearTextures();//成就图片内存释放
    }
}
