/*
 * Shows a tip with the base limit from MembershipCardData and the percent bonus of the two
 * membership cards, and brings it back after races. While isDeath is false, leaving the common
 * race scene starts ReBuild, which waits until UIScene is loaded and not loading, then creates a
 * fresh window. Closing by button, the end of the hide tween, or being hidden outside UIScene each
 * set isDeath and unhook the scene-exit handler.
 */
using System.Collections;
using UnityEngine;

public class UIMemberGoldTipsWindow:UIWindow
{
    private UIScreenPlayTween twScreen;
    public static bool isDeath = false;
    public override  void Init()
    {
        isDeath = false;
        SceneGame scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(SceneId.CommonRace.ToString());
        // Removing before adding keeps a single subscription when Init runs again on a rebuilt
        // window. The handler is static, so every instance shares it.
        scene.OnExitEvent -= OnRaceSceneExit;
        scene.OnExitEvent += OnRaceSceneExit;

        twScreen = GetComponent<UIScreenPlayTween>();
        twScreen.SetShowTweenFactor(2f);

        UILabel lbl = this.Find<UILabel>("RootTween/RootOffset/CenterAnchor/Label");
        string txt;
        if (GlobalConfig.IsOpenSvip)
        {
            txt = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_WeekGoldTipsWindow_CenterAnchor_Label");
        }
        else
        {
            txt = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_WeekGoldTipsWindow_CenterAnchor_Label_notSVIP");
        }
        int def = MembershipCardData.Instance.GetLimitNumber(ID_MEMBERSHIP_CARD.None);
        int memCard = MembershipCardData.Instance.GetLimitNumber(ID_MEMBERSHIP_CARD.MembershipCard);
        int advCard = MembershipCardData.Instance.GetLimitNumber(ID_MEMBERSHIP_CARD.AdvancedMembershipCard);
        // Each bonus is the percent increase over the base limit, truncated; e.g. def 10 and
        // memCard 15 give (15 - 10) / 10 * 100 = 50.
        int memCardBonus = (int)(((float)(memCard - def) / def) * 100);
        int advCardBonus = (int)(((float)(advCard - def) / def) * 100);
        lbl.text = string.Format(txt, def, memCardBonus, advCardBonus);
    }
    public override void Release()
    {

    }
    public override void OnRegister()
    {
        twScreen.onHideTweenFinish = () =>
        {
            Destroy(gameObject);
            isDeath = true;
            SceneGame scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(SceneId.CommonRace.ToString());
            scene.OnExitEvent -= OnRaceSceneExit;
        };
        ButtonClose.onClick.Clear();
        ButtonClose.onClick.Add(new EventDelegate(this, "OnWindowClose"));
    }
    private static void OnRaceSceneExit()
    {
        if (!isDeath)
        {
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(ReBuild());
        }
    }

    public override void OnVisable(bool val)
    {
        base.OnVisable(val);
        if (!val)
        {
            if (Application.isLoadingLevel || Application.loadedLevelName != "UIScene") //change the lobby
            {
                Singleton<GlobalDelegate>.Instance.View.StopCoroutine(ReBuild());
                isDeath = true;
                SceneGame scene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(SceneId.CommonRace.ToString());
                scene.OnExitEvent -= OnRaceSceneExit;
            }
        }
    }

    private void OnWindowClose()
    {
        isDeath = true;
        Singleton<SceneManager>.Instance.GetScene<SceneGame>(SceneId.CommonRace.ToString()).OnExitEvent -= OnRaceSceneExit;
        SetVisable(false);
        Destroy(gameObject);
    }
    private static IEnumerator ReBuild()
    {
        SceneGame raceScene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(SceneId.CommonRace.ToString());
        // Yielding 0 waits one frame between checks, so the window is rebuilt only once the lobby
        // scene has finished loading.
        while (Application.isLoadingLevel || Application.loadedLevelName != "UIScene") //change the lobby
        {
            yield return 0;
        }
        Singleton<ResourcesManager>.Instance.CreateWindow<UIMemberGoldTipsWindow>("ResUIPrefabs/MembershipCard/MemberGoldTipsWindow", UIDepthType.Level2);
    }
}
