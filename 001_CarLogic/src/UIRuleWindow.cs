using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Rules/help popup: a title and a text, made by the static Creat* calls; OnClose destroys it.
/// </summary>
public class UIRuleWindow : MonoBehaviour
{
    const string Path = "ResUIPrefabs/Common/UIRuleWindow";

    public UILabel LabelTitle;
    public UILabel LabelContent;

    public static void CreatCommonHelpWindow(string title, string content, Action<UIRuleWindow> onCreate)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(Path, (obj, o) =>
        {
            UIRuleWindow wnd = NGUITools.AddChild(Utils.GetUICamera().gameObject, obj).GetComponent<UIRuleWindow>();
            wnd.LabelTitle.text = title;
            wnd.LabelContent.text = content;
            if (onCreate != null)
            {
                onCreate(wnd);
            }
        }, null);
    }

    public static void CreatChampionRuleWindow()
    {
        CreatCommonHelpWindow(UIText.Str("帮助"), UIText.Str(RuleType.ChampionHelp1.ToString()), null);
    }

    /// <summary>
    /// The rules of the race type followed by its rank rewards (rank range and title).
    /// </summary>
    public static void CreatChampionRewardWindow(RuleType type, Action<UIRuleWindow> onCreate)
    {
        StringBuilder sb = new StringBuilder(UIText.Str(type.ToString()));
        foreach (RuleRewardInfoVo vo in RuleRewardInfoVo.getByRaceType((int)type))
        {
            sb.Append('\n').Append(UIText.Str("第{0}-{1}名 {2}", vo.rankUp, vo.rankDown, UIText.Str(vo.endingTitle)));
        }
        CreatCommonHelpWindow(UIText.Str("帮助"), sb.ToString(), onCreate);
    }

    public void OnClose()
    {
        Destroy(gameObject);
    }
}
