/*
 * Map challenge ranking scene. It allows loading only when TipManager reports the MapRace system
 * open, using TipManager's message on refusal. It resets the global race score data both when
 * another scene is pushed over it and when it is released. Release also clears the selected map
 * and rank type in MapRankData and closes all message boxes.
 */
using UnityEngine;

public class SceneMapChallengeRank : SceneGame
{
    public override bool Loadable(int subId, out string msg)
    {
        if (!TipManager.IsSystemOpen(SystemLimitType.MapRace, out msg))
        {
            return false;
        }

        return base.Loadable(subId, out msg);
    }

    public override void OnBreak(SceneGame next)
    {
        base.OnBreak(next);
        Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData.Reset();
    }

    public override void Release()
    {
        base.Release();
        MapRankData.s_SelectedMapId = -1;
        MapRankData.s_SelectRankType = ShadowRankingType.None;
        Singleton<MsgBox>.Instance.ClearAll();
        Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData.Reset();
    }
}
