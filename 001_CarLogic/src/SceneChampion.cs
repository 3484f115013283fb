/*
 * Champion scene that refuses to open while its system is locked or a season race is matching. On
 * entry it ensures a UIChampionRace is present, and on release it clears the championship data.
 */
using UnityEngine;

public class SceneChampion : SceneGame
{
    public ChampionRaceNetVo RaceInfo;

    public override bool Loadable(int subId, out string msg)
    {
        if (!TipManager.IsSystemOpen(SystemLimitType.Champion, out msg))
        {
            return false;
        }
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            msg = Singleton<UIText>.Instance.GetTextValue("MatchRaceData_Season_Matching");
            return false;
        }
        msg = string.Empty;
        return base.Loadable(subId, out msg);
    }

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        UIChampionRace main = obj.GetComponent<UIChampionRace>();
        if (main == null)
        {
            // Adds the component when the object lacks one, so SetVisable always has a target.
            main = obj.AddComponent<UIChampionRace>();
        }
        //强制折叠当前场景下除自己以外的所有其他场景
        main.SetVisable(true);
    }

    public override void OnBreak(SceneGame next)
    {
        base.OnBreak(next);
    }

    public override void Release()
    {
        base.Release();
        ChampionShipData.Data.Release();
        // Reset so the next entry doesn't start with the previous subId or race.
        subId = 0;
        RaceInfo = null;
    }
}
