/*
 * Gates and loads the PVP scene. Loadable refuses with a text message while the new-feature focus
 * check fails or a season race is being matched, and otherwise defers to SceneGame. LoadScene can
 * first open the quick-match scene and postpone the real load until that scene exits. The static
 * isInVsGame is true from OnEnter until OnExit.
 */
using CarLogic;
using Glow11;
using DG.Tweening;
using CarRaceGlobal;
using UnityEngine;

class ScenePvp : SceneGame
{
    /// <summary>
    /// Static, so it is shared by all instances and can be read without a scene reference.
    /// </summary>
    public static bool isInVsGame = false;
    private static bool isLoad = false;


    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        isInVsGame = true;
    }

    public override void OnExit()
    {
        Singleton<GlobalDelegate>.Instance.View.Attach(() =>
        {
            if (!isLoad)
            {
                return;
            }
        });
        base.OnExit();
        isInVsGame = false;
    }

    public override void OnBackPress()
    {
        base.OnBackPress();
    }

    public override bool Loadable(int subId, out string msg)
    {
        if (GlobalConfig.IsOpenNewFeature && !TipManager.CanPVPFocus())
        {
            msg = Singleton<UIText>.Instance.GetTextValue("FocusProgress_Pvp");
            return false;
        }
        if (Singleton<GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            msg = Singleton<UIText>.Instance.GetTextValue("MatchRaceData_Season_Matching");
            return false;
        }
        return base.Loadable(subId, out msg);
    }

    public override void LoadScene(int subId)
    {
        // The quick-match flag is cleared as soon as the quick-match scene is opened, so the next
        // LoadScene loads directly. The exit handler loads PVP once with the original subId, then
        // removes itself.
        if (PVPQuickMatch.QuickMatchAagain)
        {
            var scene = SceneManager.Instance.AutoPush(SceneId.PVPQuickMatch, 0);
            PVPQuickMatch.QuickMatchAagain = false;
            scene.OnExitEvent = () =>
            {
                LoadScenePvp(subId);
                scene.OnExitEvent = null;
            };
            return;
        }
        LoadScenePvp(subId);
    }

    private void LoadScenePvp(int subId)
    {
        // Runs SceneGame's own loading, bypassing this override's quick-match check.
        base.LoadScene(subId);
    }
}
