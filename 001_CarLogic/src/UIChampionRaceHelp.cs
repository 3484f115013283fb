/*
 * Shows a help panel with one visible section at a time, for ship, relay, bounty, qualifying and
 * qualifying-reward rules. Each Show method calls SetVisable with its key, which enables only the
 * matching root and sets the title, and then fills that section. Ship and qualifying reward rows
 * are cloned from templates using data in MathData; relay rows come from a server request. Each
 * row builder runs only while its table is empty, or for the ship table while it holds at most two
 * children, so rows are built once.
 */
using System;
using Glow11;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIChampionRaceHelp : UIBase
{
    #region Prefab
    public GameObject _shipHelpTemplate;
    public GameObject _relayHelpTemplate;
    public GameObject _qualifyingTemplate;
    #endregion

    #region 根节点
    public GameObject rootShip;
    public GameObject rootQualifying;
    public GameObject rootQualifyingReward;

    public GameObject rootRelay;
    public GameObject rootBounty;
    public GameObject rootPk;
    #endregion

    #region 其他
    public UILabel lblTitle;
    
    public UITable tableShipReward;
    public UITable tableRelayReward;
    public UITable tableQualifyingReward;

    public UILabel _lblRuleText;
    public UILabel _lblShipText;
    public UILabel _lblQualifyingText;
    public UILabel _lblBountyText;
    #endregion

    /// <summary>
    /// Reference taken from the global data when the component is created; the qualifying reward
    /// request and its reward list are read through it.
    /// </summary>
    private MatchRaceData matchData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;

    #region Init Release

    /// <summary>
    /// Removes the relay config listener, then hides the panel.
    /// </summary>
    public override void OnRelease()
    {
        ChampionRaceAction.Instance.RemoveRelayHelpConfigListener(OnReponseRelayHelpConfig);

        Visable = false;
    }

    #endregion

    /// <summary>
    /// Keys are compared exactly, and a key that matches no root hides them all. Only the
    /// qualifying-reward key gets its own title; every other key shows the rule title.
    /// </summary>
    private void SetVisable(string wnd)
    {
        base.Visable = true;

        if (rootShip != null)
        {
            NGUITools.SetActive(rootShip.gameObject, wnd == "ShowShip");
        }

        if (rootRelay != null)
        {
            NGUITools.SetActive(rootRelay.gameObject, wnd == "ShowRelay");
        }

        if (rootBounty != null)
        {
            NGUITools.SetActive(rootBounty.gameObject, wnd == "ShowBounty");
        }

        if (rootQualifying != null)
        {
            NGUITools.SetActive(rootQualifying.gameObject, wnd == "ShowQualifying");
        }

        if (rootQualifyingReward != null)
        {
            NGUITools.SetActive(rootQualifyingReward.gameObject, wnd == "ShowQualifyingReward");
        }

        if (wnd == "ShowQualifyingReward")
        {
            lblTitle.text = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ChampionQualifying_RootTween_AnchorBottomRight_Table_1ButtonReward_Label");
        }
        else
        {
            lblTitle.text = Singleton<UIText>.Instance.GetTextValue("Champ_rule");
        }
    }

    #region 锦标赛

    /// <summary>
    /// Rows come from the ship rewards already held in MathData, so no request is sent.
    /// </summary>
    public void ShowShip()
    {
        SetVisable("ShowShip");
        OnResponseRankRewardsList(Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.ChampionShipRewards);

        _lblShipText.text = Singleton<UIText>.Instance.GetTextValue("ChampionRace_Help_Ship_RuleDesc");
    }

    /// <summary>
    /// Placement format string, read once when the class is first used.
    /// </summary>
    static string s_FormatShipPlace = Singleton<UIText>.Instance.GetTextValue("ChampionRace_Help_Place");

    private void OnResponseRankRewardsList(ChampionShipRewardData[] receiveData)
    {
        // Returns at once when the table already has more than two children, leaving the existing
        // rows in place.
        if (tableShipReward.transform.childCount > 2)
            return;

        for (int i = 0; i < receiveData.Length; i++)
        {
            ChampionShipRewardData shipReward = receiveData[i];
            GameObject item = (GameObject)GameObject.Instantiate(_shipHelpTemplate);
            item.transform.parent = tableShipReward.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            // Rows are named by index, for example 0item and 1item.
            item.name = i.ToString() + "item";
            NGUITools.SetActive(item, true);

            UIEventCollections uiipce = item.GetComponent<UIEventCollections>();
            UILabel lblName = uiipce.GetTargetComponent<UILabel>("LabelRewardPlace");
            string sTemp = null;
            // A start of 9999999 or more becomes the top rank bound with a plus sign, as
            // ShipRankMax+. Otherwise a range prints as start-end, such as 4-10, and a single
            // place prints as just its start, such as 1.
            if (shipReward.Range.StartPoint >= 9999999)
            {
                sTemp = string.Format(s_FormatShipPlace, GlobalConfig.ShipRankMax + "+");
            }
            else
            {
                sTemp = shipReward.Range.StartPoint.ToString();
                if (shipReward.Range.StartPoint < shipReward.Range.EndPoint)
                    sTemp = sTemp + "-" + shipReward.Range.EndPoint;
                sTemp = string.Format(s_FormatShipPlace, sTemp);
            }
            lblName.text = sTemp;
            UIItemList uil = uiipce.GetTargetComponent<UIItemList>("ItemList");
            // The row's item list receives this tier's item ids and amounts.
            uil.Set(shipReward.ItemIds, shipReward.ItemAmounts);
        }
        tableShipReward.repositionNow = true;
    }

    #endregion

    #region 排位赛

    public void ShowQualifying()
    {
        SetVisable("ShowQualifying");
    }

    public void ShowQualifyingReward()
    {
        SetVisable("ShowQualifyingReward");
    }

    public void ShowRewardInfo()
    {
        // The request is sent only while the table is empty, with BuildQualifyingRewardList as its
        // callback.
        if(tableQualifyingReward.transform.childCount <= 0)
        {
            matchData.ReqQualifyingRewardInfo(BuildQualifyingRewardList);
        }
    }

    private void BuildQualifyingRewardList()
    {
        ChampionSeasonRewardItem[] rewardItems = matchData.SeasonRewardData;

        // Sorted in place by descending qualifying value, so 1, 3, 2 becomes 3, 2, 1.
        System.Array.Sort(rewardItems, (lhs, rhs) =>
        {
            return rhs.qualifying - lhs.qualifying;
        });

        for (int i = 0, count = rewardItems.Length; i < count; i++)
        {
            ChampionSeasonRewardItem item = rewardItems[i];
            // Null entries are skipped without a row.
            if (item == null) continue;

            GameObject obj = GameObject.Instantiate(_qualifyingTemplate) as GameObject;
            obj.SetActive(true);

            obj.transform.parent = tableQualifyingReward.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.name = "item" + i;

            // The rank sprite and the description both come from the season rank looked up for
            // this tier's qualifying value.
            SeasonRankInfo rankInfo = Singleton<MatchConfig>.Instance.GetSeasonRank(item.qualifying);

            UISprite lblRank = obj.transform.Find("SpriteQualifying").GetComponent<UISprite>();
            lblRank.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(rankInfo);
            
            UILabel lblPlace = obj.transform.Find("LabelRewardPlace").GetComponent<UILabel>();
            lblPlace.text = Singleton<MatchConfig>.Instance.GetSeasonRankDescription(rankInfo);

            UIItemList itemList = obj.transform.Find("ItemList").GetComponent<UIItemList>();
            itemList.Set(item.rewardIds, item.counts);
        }

        // The template is hidden and the table is set to ignore inactive children, so the template
        // is left out of the layout.
        _qualifyingTemplate.SetActive(false);
        tableQualifyingReward.hideInactive = true;
        tableQualifyingReward.repositionNow = true;
    }

    #endregion

    #region 接力赛

    public void ShowRelay()
    {
        SetVisable("ShowRelay");

        // Config is requested only while the table has no rows; the listener removes itself when
        // the reply arrives.
        if (tableRelayReward.transform.childCount <= 0)
        {
            ChampionRaceAction.Instance.AddRelayHelpConfigListener(OnReponseRelayHelpConfig);
            ChampionRaceSend.RequestRelayHelpConfig();
        }
    }

    private void OnReponseRelayHelpConfig(RelayHelpConfig receiveData)
    {
        ChampionRaceAction.Instance.RemoveRelayHelpConfigListener(OnReponseRelayHelpConfig);

        // Only the first two creator reward entries are used, each turned into text for the rule
        // description.
        string createrOneStr = UIHelper.GetRewardText(receiveData.creator_rewards[0], receiveData.creator_rewardCounts[0]);
        string createrTwoStr = UIHelper.GetRewardText(receiveData.creator_rewards[1], receiveData.creator_rewardCounts[1]);

        // The description takes eight arguments in order, with MaxRaceTime filling two consecutive
        // slots.
        _lblRuleText.text = string.Format(Singleton<UIText>.Instance.GetTextValue("ChampionRace_Help_Relay_RuleDesc")
                                                , receiveData.NeedDiamond, receiveData.TotalLaps, createrOneStr, createrTwoStr
                                                , receiveData.MaxRaceTime, receiveData.MaxRaceTime, receiveData.MaxCreateTimes
                                                , receiveData.MaxPlayRace);

        // The template is enabled only while it is cloned. Each joiner reward entry gets one row,
        // using the counts at the same index; afterwards the template is disabled and destroyed.
        _relayHelpTemplate.SetActive(true);
        for (int i = 0, count = receiveData.joiner_rewards.Length; i < count; i ++)
        {
            GameObject gSettingManagerItemTemplate = (GameObject)GameObject.Instantiate(_relayHelpTemplate);
            gSettingManagerItemTemplate.transform.parent = tableRelayReward.transform;
            gSettingManagerItemTemplate.transform.localPosition = Vector3.zero;
            gSettingManagerItemTemplate.transform.localScale = Vector3.one;
            NGUITools.SetActive(gSettingManagerItemTemplate, true);

            UIItemList itemList = gSettingManagerItemTemplate.GetComponent<UIItemList>();
            itemList.Set(receiveData.joiner_rewards[i], receiveData.joiner_rewardCounts[i]);
        }

        _relayHelpTemplate.SetActive(false);
        tableRelayReward.repositionNow = true;

        GameObject.Destroy(_relayHelpTemplate);
    }

    #endregion

    #region 赏金赛

    public void ShowBounty()
    {
        SetVisable("ShowBounty");
        // The bounty section is text only, so no rows are built.
        _lblBountyText.text = Singleton<UIText>.Instance.GetTextValue("ChampionRace_Help_Bounty_RuleDesc");
    }

    #endregion
}
