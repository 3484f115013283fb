/*
 * Shows the ranking rules popup. OnShowRuleVIew calls UpdateRankStr to pick the localized title
 * and rule text for the board in currentTotalOrWeekType, shows that text, then activates the
 * object.
 */
using UnityEngine;

public class UIRankHelp : UIBase
{
    public UILabel labelRuleText;
    public UILabel labelTitleText;
    /// <summary>
    /// Set this before OnShowRuleVIew. Any value other than 0 or 1 leaves the title and the rule
    /// text as they were.
    /// </summary>
    public int currentTotalOrWeekType = 0;

    private string rankHelpStr;

    public void OnShowRuleVIew()
    {
        UpdateRankStr();
        labelRuleText.text = rankHelpStr;
        gameObject.SetActive(true);
    }

    private void UpdateRankStr()
    {
        //0代表总榜rank,1代表周榜rank
        if (currentTotalOrWeekType == 0)
        {
            labelTitleText.text = Singleton<UIText>.Instance.GetTextValue ("Txt_TotalRankRule");
            rankHelpStr = Singleton<UIText>.Instance.GetTextValue("Rank_totalHelp");
        }
        else if (currentTotalOrWeekType == 1)
        {
            labelTitleText.text = Singleton<UIText>.Instance.GetTextValue ("Txt_WeekRankRule");
            rankHelpStr = Singleton<UIText>.Instance.GetTextValue("Rank_weekHelp");
        }
    }
}
