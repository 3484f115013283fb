/*
 * Shows the ranking for one relay race. Set stores the relay and map, and showing the page clears
 * the table, requests the help config and then the rank list for that relay. The reply becomes
 * rankList, the player's own rank or a not-joined text, and the table's count. The table calls
 * OnRankItemChange for each row it shows, which draws rank, name, SVIP styling, rewards from the
 * help config and the time score.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChampionRelayRank : UIBase
{
    #region View

    public UIDynamicTable table;
    public UILabel _lblMeRank;
    public UIMap _uiMap;
    private Texture texMap;
    #endregion

    #region vo

    /// <summary>
    /// Per-row cache for the ranking table; widgets are looked up again when the entry shows on another row.
    /// </summary>
    private class RelayRankVo
    {
        public UIEventCollections ec;
        public UISprite spRank;
        public UISprite spRank1;
        public UILabel lblRank;
        public UILabel lblPlayerName;
        public UILabel lblScore;
        public UIItemList itemList;

        public RelayRankItem Data;
    }

    /// <summary>
    /// Two-digit minutes, seconds and milliseconds. 1 min, 5 s and 30 ms shows "01:05:30". D2 is
    /// only a minimum width, so 125 ms shows "01:05:125".
    /// </summary>
    public const string c_ScoreFomat = "{0:D2}:{1:D2}:{2:D2}";
    #endregion

    #region Internal methods

    private List<RelayRankVo> rankList = new List<RelayRankVo>();
    /// <summary>
    /// Stays -1 until Set is called.
    /// </summary>
    private int relayId = -1;
    private int mapId = -1;

    public UILabel Champ_yourRank;
    public UILabel Champ_relayRacerank;
    public UILabel Rank_rankrank;
    public UILabel SingleResultUI2_TitleText_Label1;
    public UILabel Rank_rankScore;

    public override void OnInit()
    {
        // The table calls this for each row it needs drawn.
        table.OnItemChange = this.OnRankItemChange;
        Champ_yourRank.text = Singleton<UIText>.Instance.GetTextValue("Champ_yourRank");
        Champ_relayRacerank.text = Singleton<UIText>.Instance.GetTextValue("Champ_relayRacerank");
        Rank_rankrank.text = Singleton<UIText>.Instance.GetTextValue("Rank_rankrank");
        SingleResultUI2_TitleText_Label1.text = Singleton<UIText>.Instance.GetTextValue("SingleResultUI2_TitleText_Label1");
        Rank_rankScore.text = Singleton<UIText>.Instance.GetTextValue("Rank_rankScore");

    }

    public override void OnRelease()
    {
        this.table.OnItemChange = null;
        // Drops the rank listener in case a reply is still pending.
        ChampionRaceAction.Instance.RemoveRelayRankListListener(OnResponseRelayRankList);
    }

    public void Set(int relayId, int mapId, Texture texMap)
    {
        this.relayId = relayId;
        this.mapId = mapId;
        this.texMap = texMap;
        _uiMap.MapId = this.mapId;
    }


    public override bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            base.Visable = value;
            if (value)
            {
				GetRelyRankList();
            }
        }
    }

    private void GetRelyRankList()
    {
        // Emptying the table first keeps the rows of an earlier relay off screen while the new
        // list loads.
        this.table.Count = 0;

        System.Action<RelayHelpConfig> temp = null;

        // Removes itself so that it handles one config reply, then requests the ranks for the
        // relayId stored by Set.
        temp = (RelayHelpConfig cfg) =>
        {
            ChampionRaceAction.Instance.RemoveRelayHelpConfigListener(temp);
            ChampionRaceAction.Instance.AddRelayRankListListener(OnResponseRelayRankList);
            ChampionRaceSend.RequestRelayRankList(relayId);
        };

        ChampionRaceAction.Instance.RemoveRelayHelpConfigListener(temp);
        ChampionRaceAction.Instance.AddRelayHelpConfigListener(temp);
        ChampionRaceSend.RequestRelayHelpConfig();

    }

    private void OnResponseRelayRankList(List<RelayRankItem> receiveData)
    {
        ChampionRaceAction.Instance.RemoveRelayRankListListener(OnResponseRelayRankList);

        if (receiveData == null)
        {
            return;
        }

        // Own rank is found by PlayerId. If several items match, the last one wins.
        bool bMeInList = false;
        this.rankList.Clear();
        for (int i = 0; i < receiveData.Count; i++)
        {
            RelayRankVo vo = new RelayRankVo();
            vo.Data = receiveData[i];
            this.rankList.Add(vo);

            if (vo.Data.playerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
            {
                _lblMeRank.text = vo.Data.rank.ToString();
                bMeInList = true;
            }
        }
        if (!bMeInList)
        {
            _lblMeRank.text = Singleton<UIText>.Instance.GetTextValue("ChampionRace_Relay_NotJoined");
        }

        // Setting the count last makes the table draw rows from the rebuilt rankList.
        this.table.Count = this.rankList.Count;

    }

    /// <summary>
    /// index selects both the rankList entry and the joiner_rewards and joiner_rewardCounts
    /// entries, so both reward arrays need an entry for every row.
    /// </summary>
    private void OnRankItemChange(int index, Transform target)
    {
        RelayRankVo rankVO = this.rankList[index];
        RelayHelpConfig relayHelpConfig = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.RelayHelpData;
        RelayRankItem rankItem = rankVO.Data;

        // Widgets are looked up again when the entry is shown on a different row object than the
        // one it cached.
        if (rankVO.ec == null || rankVO.ec.transform != target)
        {
            rankVO.ec = target.gameObject.GetComponent<UIEventCollections>();
            rankVO.lblRank = rankVO.ec.GetTargetComponent<UILabel>("LabelRank");
            rankVO.spRank = rankVO.ec.GetTargetComponent<UISprite>("SpriteRank");
            rankVO.spRank1 = rankVO.ec.GetTargetComponent<UISprite>("SpriteRank1");
            rankVO.lblPlayerName = rankVO.ec.GetTargetComponent<UILabel>("LabelPlayerName");
            rankVO.lblScore = rankVO.ec.GetTargetComponent<UILabel>("LabelScore");
            rankVO.itemList = rankVO.ec.GetTargetComponent<UIItemList>("ItemList");
        }

        rankVO.lblRank.text = rankItem.rank.ToString();
        rankVO.spRank.spriteName = UIHelper.GetRankSpriteName(rankItem.rank);

        if (rankItem.rank == 1)
        {
            rankVO.spRank1.spriteName = "Common_jinji_Background_Normal";
        }
        else if (rankItem.rank == 2)
        {
            rankVO.spRank1.spriteName = "Common_yinji_Background_Normal";
            rankVO.spRank1.MakePixelPerfect();
        }
        else if (rankItem.rank == 3)
        {
            rankVO.spRank1.spriteName = "Common_tongji_Background_Normal";
            rankVO.spRank1.MakePixelPerfect();
        }
        // Ranks 1 to 3 show the sprite and hide the number label; every other rank shows the
        // number.
        bool bShowLabel = rankItem.rank >= 1 && rankItem.rank <= 3;
        rankVO.lblRank.gameObject.SetActive(!bShowLabel);
        rankVO.spRank.gameObject.SetActive(bShowLabel);
        rankVO.spRank1.gameObject.SetActive(false);
        if (SvipData.isSvip(rankItem.svipGrade, rankItem.svipLevel))
        {
            rankVO.lblPlayerName.color = SvipData.SvipNameColor(SceneId.None);
            rankVO.ec.GetTargetComponent<UISprite>("SpriteSvip").gameObject.SetActive(true);
            rankVO.ec.GetTargetComponent<UISprite>("SpriteSvip").spriteName = SvipData.svipIcon(rankItem.svipGrade, rankItem.svipLevel);
            rankVO.ec.GetTargetComponent<UISprite>("Spritebg").spriteName = "ChampionScene2_paiminglanmu_Background_Normal2";
        }
        else
        {
            rankVO.lblPlayerName.color = Color.white;
            rankVO.ec.GetTargetComponent<UISprite>("SpriteSvip").gameObject.SetActive(false);
            rankVO.ec.GetTargetComponent<UISprite>("Spritebg").spriteName = "ChampionScene2_paiminglanmu_Background_Normal";
        }
        rankVO.lblPlayerName.text = rankItem.playerName;

        rankVO.itemList.Set(relayHelpConfig.joiner_rewards[index],
            relayHelpConfig.joiner_rewardCounts[index],
            null, null);

        int min = 0, sec = 0, ms = 0;
        // Splits the score in milliseconds into the parts that c_ScoreFomat prints.
        Singleton<ChampionRaceUtily>.Instance.ConvertMsToMinSecMs(rankItem.score, ref min, ref sec, ref ms);
        rankVO.lblScore.text = string.Format(c_ScoreFomat, min, sec, ms);
    }

    #endregion

    #region Button click



    #endregion


}
