/*
 * Shows the championship ranking as a paged, scrolling list fed by type1001 ranking requests,
 * seven rows at a time. Opening the screen requests the first page, and reaching the bottom edge
 * of the wrap table requests the next. Each reply is appended to the local list and added to the
 * table. reqLock keeps one request in flight, and begin holds the next page's start index. Hiding
 * the screen empties the table and list and resets begin to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIChampionShipRank : UIBase
{
    UILabel _lblSelfRank;
    UILabel _lblDeltaRank;
    public RankExViewCtrl rankExCtrl;
	public UIWrapTable table;

    bool reqLock;
    /// <summary>
    /// Start index of the next page to request; 1 means nothing is loaded yet.
    /// </summary>
    int begin = 1;
    int selectedIndex = -1;
	List<RankItemVo> list = new List<RankItemVo>();
	
	public UIChampionShipRank(){}
	public override void OnInit()
    {
		table.OnItemChange = OnItemChange;
		table.OnWrapTableEdge = OnWrapTableEdge;
        rankExCtrl.SetParentTran(base.transform);
        rankExCtrl.SetBtnRuleVisiable(false);

        _lblSelfRank = UIHelper.FindNodeByPath<UILabel>("RootTween/RankMainView/RootRight/MainViewAnchor/RightTop/MyRankChangeInfo/LabelMyRank", base.transform);
        _lblDeltaRank = UIHelper.FindNodeByPath<UILabel>("RootTween/RankMainView/RootRight/MainViewAnchor/RightTop/MyRankChangeInfo/LabelRankChange", base.transform);
    }

    protected override void OnEnable()
    {
    }

    public override void OnRelease()
    {
        Visable = false;
        Rank_Action.Instance.onReceiveRankList -= this.onReceiveRankList;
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
                // Only an empty list triggers the first-page request, so showing again without
                // hiding keeps the loaded rows.
                if (begin == 1)
                {
                    Rank_Action.Instance.onReceiveRankList -= this.onReceiveRankList;
                    Rank_Action.Instance.onReceiveRankList += this.onReceiveRankList;
                    if (!reqLock)
                    {
                        reqLock = true;
                        RankSend.RequestRankListByType(RankType.type1001, 1, 7);
                    }
                }
                UITopWidget.Current.SetGoBackDelegate("ChampionRace-4", delegate()
                {
                    Visable = false;
                    // Refreshes the ChampionRace-1 scene a tenth of a second after the back action
                    // hides this screen.
                    Invoke("SetTop", 0.1f);
                }, false);
            }
            else
            {
				table.ItemCount = 0;
                rankExCtrl.RestorePlayerRotation();
				list.Clear();
				begin = 1;
            }
        }
    }

    public void SetTop()
    {
        SceneGame top = Singleton<SceneManager>.Instance.GetScene<SceneGame>("ChampionRace-1");
        top.UpdateConfig();
    }

    void onReceiveRankList(int rankType, int startIndex, int listLen)
    {
        if (rankType != (int)RankType.type1001)
        {
            return;
        }
        // Rows from each reply are appended after those already held.
        for (int i = 0; i < Rank_Data.RankItemList.Count; i++)
        {
            list.Add(Rank_Data.RankItemList[i]);
        }
        // On the first page, the first row becomes selected and the player's own rank and rank
        // change are filled in. Later pages leave these alone.
        if (startIndex == 1 && list.Count > 0)
        {
            bool new_up = Rank_Data.new_up == 1;
            selectedIndex = 0;
            rankExCtrl.PlayerId = list[selectedIndex].rankPlayerId;
            rankExCtrl.SetPlayerRank(_lblSelfRank, Rank_Data.playerRank);
            rankExCtrl.SetRankChange(_lblDeltaRank, Rank_Data.playerRankChange, new_up);
        }
        
		table.AddItems(listLen);
        // A first page of 7 rows starting at 1 makes begin 8, the start index of the next request.
        begin = startIndex + listLen;
        reqLock = false;
    }

    void OnItemChange(int index, Transform target)
	{
		RankItemVo vo = list[index];
		UILabel txtrank = target.Find("LabelRank").GetComponent<UILabel>();
		UISprite spriteSelect = target.Find("SpriteSelect").GetComponent<UISprite>();
		UISprite spriteIcon = target.Find("SpriteIcon").GetComponent<UISprite>();
		UILabel txtName = target.Find("LabelName").GetComponent<UILabel>();
		UILabel txtScore = target.Find("LabelScore").GetComponent<UILabel>();
		UIItemList itemlist = target.Find("ItemList").GetComponent<UIItemList>();
		GameObject player = target.Find("PlayerHead").gameObject;

		UILabel txtGrade = target.Find("LabelGrade").GetComponent<UILabel>();
		UISprite spriteGrade = target.Find("SpriteGrade").GetComponent<UISprite>();
		SeasonRankInfo rank = Singleton<MatchConfig>.Instance.GetSeasonRank(vo.qualifyRank);
		txtGrade.text = Singleton<MatchConfig>.Instance.GetSeasonRankDescription(rank);
		spriteGrade.spriteName = MatchRaceData.GetSeasonIntegralSpriteName(rank);
		
		// Ranks 1 to 3 show an icon named from the rank, such as Common_2ST_Background_Normal for
		// rank 2, and hide the numeric label. Other ranks show the number.
		bool showIcon = vo.rankIndex <= 3;
		
		txtName.text = vo.rankPlayerName.ToString();
        // Svip rows get the Svip name colour, the Svip icon and the alternate background. Other
        // rows hide the icon and use white text on the normal background. Both branches set every
        // field, so a reused row keeps nothing from its last use.
        if (SvipData.isSvip(vo.svipGrade,vo.svipLevel))
        {
            txtName.color = SvipData.SvipNameColor(SceneId.None);
            target.Find("SpriteSvip").gameObject.SetActive(true);
            target.Find("SpriteSvip").GetComponent<UISprite>().spriteName = SvipData.svipIcon(vo.svipGrade, vo.svipLevel);
            target.Find("Sprite").GetComponent<UISprite>().spriteName = "ChampionScene2_paiminglanmu_Background_Normal2";
        }
        else
        {
            target.Find("SpriteSvip").gameObject.SetActive(false);
            target.Find("Sprite").GetComponent<UISprite>().spriteName = "ChampionScene2_paiminglanmu_Background_Normal";
            txtName.color = Color.white;
        }
		spriteIcon.spriteName = string.Format("Common_{0}ST_Background_Normal", vo.rankIndex);
		spriteIcon.gameObject.SetActive(showIcon);
		txtrank.text = vo.rankIndex.ToString();
		txtrank.gameObject.SetActive(!showIcon);
		txtScore.text = Rank_ReceiveData.calculateTime(vo.rankScore);

		ChampionShipRewardData rewardData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.GetChampionShipReward(vo.rankIndex);
		if(rewardData != null)
		{
			itemlist.Set(rewardData.ItemIds, rewardData.ItemAmounts);
		}
		// The reward list is hidden when no reward is configured for the rank.
		itemlist.gameObject.SetActive(rewardData != null);
        spriteSelect.gameObject.SetActive(selectedIndex == index);
        UIHelper.SetPlayerHead(player, vo);

		// The row's data is stored on its listener so that OnItemClick can read it back.
		UIEventListener listener = UIEventListener.Get(target.gameObject);
		listener.onClick = OnItemClick;
		listener.parameter = vo;
    }


    void OnWrapTableEdge(UIWrapContent.WrapEdge edge)
    {
        if (edge == UIWrapContent.WrapEdge.Bottom && !reqLock)
        {
            reqLock = true;
            RankSend.RequestRankListByType(RankType.type1001, begin, 7);
        }
    }


    public void OnToggleRankClick(UIToggle tog, string toggleName)
    {
        
    }

    void OnItemClick(GameObject target)
    {
        UIEventListener listener = target.GetComponent<UIEventListener>();
        RankItemVo vo = (RankItemVo)listener.parameter;
        int newIndex = table.GetIndexOfItem(target.transform);
        
        if(selectedIndex != newIndex)
        {
            // The old highlight is cleared only when the previous index still maps to a table
            // item.
            var lastTarget = table.GetItemTranByIndex(selectedIndex);
            if(lastTarget)
            {
                lastTarget.Find("SpriteSelect").gameObject.SetActive(false);
            }

            UISprite spriteSelect = target.transform.Find("SpriteSelect").GetComponent<UISprite>();
            spriteSelect.gameObject.SetActive(true);
        }
        selectedIndex = newIndex;
        rankExCtrl.PlayerId = vo.rankPlayerId;
    }

	public delegate void BoilerLogHandler();
}
