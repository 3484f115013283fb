/*
 * Drives a ranking window in two stages: a choose view picks week or total rankings, then a main
 * view lists the rank types enabled by config toggles and by server-reported guild and lovers
 * availability. Selecting a type clears the detail table and requests the first page of 20
 * entries. Replies arrive through Rank_Action events in receive, which appends them to
 * rankTableItems and feeds the detail wrap table. Showing the last loaded row of a full page
 * requests the next page. A separate award panel keeps one award list per rank type, filled by
 * Awardreceive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankViewCtrl : MonoBehaviour
{
    public UITexture SpriteWeek;
    public UITexture SpriteTotal;

	/// <summary>
	/// Header sprite that shows week or total; Awake finds it under rankExViewCtrl's transform, so
	/// that path must exist before Awake runs.
	/// </summary>
	private UISprite spriteRankWeekOrTotal;

	public UILabel labelRankNameDes;
	public UILabel labelMyRank;
	public UILabel labelRankDes;
	public UILabel labelMyRankChange;

	public UIWrapTable wrapTableRankType;
	public UIWrapTable wrapTableRankDetail;
	public UIWrapTable wrapTableRankAward;

	public UIPlayTween tweenAwardViewShow;
	public UIPlayTween tweenAwardViewHide;

	public GameObject chooseView;
	public GameObject mainView;
	public GameObject awardView;

	public RankExViewCtrl rankExViewCtrl;

	public GameObject RankItem;
	public GameObject LoversRankItem;

	/// <summary>
	/// Static, so every instance shares them; OnReceiveCheckGuildRank writes them, and
	/// UpdateRankTypeList reads them to decide whether the lovers and guild types appear.
	/// </summary>
	private static bool hasGuildWeekRank = false;
	private static bool hasGuildTotalRank = false;
	private static bool hasFereWeekRank = false;
	private static bool hasFereTotalRank = false;

	//帮会最高排行榜人数
	private static int rankMostCount = 100;
	/// <summary>
	/// Page size for each request and for the paging check in OnItemChangeRankDetail;
	/// rankTotalCount caps paging at 100 rows, so at 100 loaded rows index 99 still passes (100
	/// &lt;= 100) but 120 would not.
	/// </summary>
	private int rankPageCount = 20;
	private int rankTotalCount = rankMostCount;


    enum RankSubViewType
	{
		RankSub_None,
		RankSub_ChooseView,
		RankSub_MainView
	}

	private HttpHandle handleWeek;
	private HttpHandle handleTotal;
	private bool cacheOfBottomVisible;

	/// <summary>
	/// Read only by UpdateBottom to choose the bottom widget's visibility.
	/// </summary>
	RankSubViewType subViewType = RankSubViewType.RankSub_ChooseView;
	/// <summary>
	/// 0 means total and 1 means week, as set by OnShowTotalRank and OnShowWeekRank; it picks the
	/// header sprite, the type list, the request call and whether the level ranking shows level or
	/// score.
	/// </summary>
	int currentTotalOrWeekType;
	int currentRankType = RankType.None;
	/// <summary>
	/// -1 means no selection; OnChangeRankType and OnChangeRankItem act only when the index
	/// differs, so resetting to -1 makes the next selection always apply.
	/// </summary>
	int currentIndexOfRankType = -1;
	int currentIndexOfRankItem = -1;
	/// <summary>
	/// Set by the award toggles; it is the key under which Awardreceive stores each reply and from
	/// which OnItemChangeRankAward reads rows.
	/// </summary>
	int rankAwardType = -1;


	List<int> rankTypeList = new List<int>();

	/// <summary>
	/// Holds every page loaded so far for the current type; its count sets the start index of the
	/// next request.
	/// </summary>
	List<RankItemVo> rankTableItems = new List<RankItemVo>();

	/// <summary>
	/// Award rows cached per rank type, so switching award tabs back shows the stored list without
	/// a new request.
	/// </summary>
	Dictionary<int, List<RankAwardInfoVo> > rankAwardDic = new Dictionary<int, List<RankAwardInfoVo>>();

	/// <summary>
	/// Every type that UpdateRankTypeList can add has a key here and in rankTypeTextStrDic; a new
	/// type needs both, since the indexer throws on a missing key.
	/// </summary>
	Dictionary<int, string> rankTypeTitleStrDic = new Dictionary<int, string>
	{
		{RankType.typeRich, "Rank_pluteRank"},
		{RankType.typeGuild, "Rank_GuildRank"},
		{RankType.typeLevel, "Rank_rankLevel"},
		{RankType.typeHonor, "Rank_honorRank"},
		{RankType.typeAchievement, "Rank_achievemen"},
		{RankType.typeCarNum, "Rank_CarNumRank"},
		{RankType.typeChampion, "Rank_ChampionRank"},
		{RankType.typeUpgradeNum, "Rank_UpgradeRank"},
		{RankType.typeTrumpet, "Rank_TrumpetRank"},
		{RankType.typeGlamour, "Rank_GlamourRank"},
		{RankType.typeLovers, "Rank_LoversRank"},
		{RankType.typeCareer, "Rank_CareerRank"},
		{RankType.typePet, "Rank_PetRank"},
		{RankType.typeHeartBeat, "Rank_HeartBeatRank"},
		{RankType.typePopularity, "Rank_PopularityRank"},
	};

	/// <summary>
	/// Column header text keys, read by UpdateRankStr for the score column.
	/// </summary>
	Dictionary<int, string> rankTypeTextStrDic = new Dictionary<int, string>
	{
		{RankType.typeRich, "RankWindow_ChengZhangZhi"},
		{RankType.typeGuild, "RankWindow_Score"},
		{RankType.typeLevel, "RankWindow_Level"},
		{RankType.typeHonor, "RankWindow_Honor"},
		{RankType.typeAchievement, "RankWindow_Achievement" },
		{RankType.typeCarNum, "RankWindow_CarNumRank" },
		{RankType.typeChampion, "RankWindow_ChampionRank" },
		{RankType.typeUpgradeNum, "RankWindow_UpgradeRank" },
		{RankType.typeTrumpet, "RankWindow_TrumpetRank" },
		{RankType.typeGlamour, "RankWindow_GlamourRank" },
		{RankType.typeLovers, "RankWindow_LoversRank" },
		{RankType.typeCareer, "RankWindow_CareerRank" },
		{RankType.typePet,"RankWindow_PetRank" },
		{RankType.typeHeartBeat,"RankWindow_HeartBeatRank" },
		{RankType.typePopularity,"RankWindow_PopularityRank" },
	};

	/// <summary>
	/// While true, request returns at once, so no rank list is fetched and the detail table stays
	/// empty.
	/// </summary>
	public bool IsTest = true;

    private void Awake()
	{
		spriteRankWeekOrTotal = rankExViewCtrl.transform.Find("RootRight/SpriteRankType").GetComponent<UISprite>();

		// The wrap tables call these with an index and a row transform whenever a row must be
		// filled, including recycled rows.
		wrapTableRankType.OnItemChange = OnItemChangeRankType;
		wrapTableRankDetail.OnItemChange = OnItemChangeRankDetail;
		wrapTableRankAward.OnItemChange = OnItemChangeRankAward;

        // Removing before adding keeps exactly one subscription of this instance's handler; both
        // the total and the week list events go to receive because they carry the same arguments.
        Rank_Action.Instance.onReceiveRankList -= receive;
        Rank_Action.Instance.onReceiveRankList += receive;

        Rank_Action.Instance.onReceiveRankWeekList -= receive;
        Rank_Action.Instance.onReceiveRankWeekList += receive;

        Rank_Action.Instance.onReceiveRankAwardInfo -= Awardreceive;
        Rank_Action.Instance.onReceiveRankAwardInfo += Awardreceive;

		Rank_Action.Instance.onReceiveCheckGuildRank -= OnReceiveCheckGuildRank;
		Rank_Action.Instance.onReceiveCheckGuildRank += OnReceiveCheckGuildRank;

		rankExViewCtrl.delegateOfShowRule -= OnShowRule;
		rankExViewCtrl.delegateOfShowRule += OnShowRule;

		rankExViewCtrl.SetParentTran(transform);
	}

	private void OnEnable()
	{
		// While any flag is still false, every enable re-sends the availability query; once the
		// server has reported all four as true, later openings skip it.
		if (!hasGuildWeekRank || !hasGuildTotalRank || !hasFereWeekRank || !hasFereTotalRank)
		{
			// The loading overlay shown here is dismissed in OnReceiveCheckGuildRank when the
			// reply arrives.
			Loading.ShowSimple(8.0f, false, null);
			NetManager.Instance.GSend(new NetModule.NetPacket(), 72, 9);
		}
	}


    void Start () 
	{
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGWeek, SpriteWeek);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGTotal, SpriteTotal);
		// Captured before any view change so UpdateBottom can restore it when the user returns to
		// the choose view.
		cacheOfBottomVisible = UIBottomWidget.Current.Visable;
		Rank_QuestManager quest = new Rank_QuestManager();
		quest.Init();
		quest.OpenRankDone();
			
	}

	void OnDestroy()
	{
		// Mirrors the subscriptions made in Awake so a destroyed window no longer receives rank or
		// award replies.
		Rank_Action.Instance.onReceiveRankList -= receive;
		Rank_Action.Instance.onReceiveRankWeekList -= receive;
		Rank_Action.Instance.onReceiveRankAwardInfo -= Awardreceive;

		rankExViewCtrl.delegateOfShowRule -= OnShowRule;

		Rank_Action.Instance.onReceiveCheckGuildRank -= OnReceiveCheckGuildRank;

		if (handleWeek != null)
		{
			handleWeek.Cancel();
		}
		if (handleTotal != null)
		{
			handleTotal.Cancel();
		}
	}

	void OnShowRule()
	{
		D.Log("====================== OnShowRule()");
		OnShowAwarViewPanel();
	}

	public void OnShowWeekRank()
	{
		OnChangeRankWeekOrTotal(1);
	}

	public void OnShowTotalRank()
	{
		OnChangeRankWeekOrTotal(0);
	}

	void OnChangeRankWeekOrTotal(int weekOrTotal)
	{
		// The type index and type are cleared so the first-row callback set in UpdateRankTypeList
		// always counts as a change and triggers a request.
		currentTotalOrWeekType = weekOrTotal;
		currentIndexOfRankType = -1;
		currentRankType = RankType.None;
		subViewType = RankSubViewType.RankSub_MainView;

		// Keeps the help view's week/total value in step with this controller.
		if (rankExViewCtrl.rankHelpView != null)
		{
			rankExViewCtrl.rankHelpView.currentTotalOrWeekType = weekOrTotal;
		}

		string spriteName = string.Empty;
		if (weekOrTotal == 0)
		{
			spriteName = "RankScene_paixingbangtxt_Background_Normal2";
		}
		else
		{
			spriteName = "RankScene_paixingbangtxt_Background_Normal1";
		}
		spriteRankWeekOrTotal.spriteName = spriteName;

		chooseView.SetActive(false);
		mainView.SetActive(true);

		// The type list is rebuilt here, so availability flags that arrived after the window
		// opened take effect on the next week or total selection.
		UpdateRankTypeList();
		UpdateBottom();
	}

	void UpdateRankTypeList()
	{
		rankTypeList.Clear();
		// Insertion order is display order: the total branch checks 15 types and the week branch
		// 10; popularity is read through GlobalConfig.Get while the rest use RANKToggle.
		if (currentTotalOrWeekType == 0)
		{
			rankTypeList = new List<int>();
			if (GlobalConfig.RANKToggle["ToggleWealthTotalRank"])
			{
				rankTypeList.Add(RankType.typeRich);
			}
			if (GlobalConfig.RANKToggle["ToggleCarNumTotalRank"])
			{
				rankTypeList.Add(RankType.typeCarNum);
			}
			if (GlobalConfig.RANKToggle["ToggleGlamourTotalRank"])
			{
				rankTypeList.Add(RankType.typeGlamour);
			}
			if (GlobalConfig.RANKToggle["ToggleLoversTotalRank"] && hasFereTotalRank)
			{
				rankTypeList.Add(RankType.typeLovers);
			}
			if (GlobalConfig.RANKToggle["ToggleGuildTotalRank"] && hasGuildTotalRank)
			{
				rankTypeList.Add(RankType.typeGuild);
			}
			if (GlobalConfig.Get<bool>("TogglePopularityTotalRank"))
			{
				rankTypeList.Add(RankType.typePopularity);
			}
			if (GlobalConfig.RANKToggle["ToggleHeartBeatTotalRank"])
			{
				rankTypeList.Add(RankType.typeHeartBeat);
			}
			if (GlobalConfig.RANKToggle["TogglePetTotalRank"])
			{
				rankTypeList.Add(RankType.typePet);
			}
			if (GlobalConfig.RANKToggle["ToggleUpgradeTotalRank"])
			{
				rankTypeList.Add(RankType.typeUpgradeNum);
			}
			if (GlobalConfig.RANKToggle["ToggleTrumpetTotalRank"])
			{
				rankTypeList.Add(RankType.typeTrumpet);
			}
			if (GlobalConfig.RANKToggle["ToggleLevelTotalRank"])
			{
				rankTypeList.Add(RankType.typeLevel);
			}
			if (GlobalConfig.RANKToggle["ToggleAchievementTotalRank"])
			{
				rankTypeList.Add(RankType.typeAchievement);
			}
			if (GlobalConfig.RANKToggle["ToggleHonorTotalRank"])
			{
				rankTypeList.Add(RankType.typeHonor);
			}
			if (GlobalConfig.RANKToggle["ToggleChampionTotalRank"])
			{
				rankTypeList.Add(RankType.typeChampion);
			}
			if (GlobalConfig.RANKToggle["ToggleCareerTotalRank"])
			{
				rankTypeList.Add(RankType.typeCareer);
			}
		}
		else
		{
            rankTypeList = new List<int>();
            if (GlobalConfig.RANKToggle["ToggleWealthWeekRank"])
            {
                rankTypeList.Add(RankType.typeRich);
            }
            if (GlobalConfig.RANKToggle["ToggleLoversWeekRank"] && hasFereWeekRank)
            {
                rankTypeList.Add(RankType.typeLovers);
            }
            if (GlobalConfig.RANKToggle["ToggleGuildWeekRank"] && hasGuildWeekRank)
            {
                rankTypeList.Add(RankType.typeGuild);
            }
            if (GlobalConfig.Get<bool>("TogglePopularityWeekRank"))
            {
                rankTypeList.Add(RankType.typePopularity);
            }
            if (GlobalConfig.RANKToggle["ToggleHeartBeatWeekRank"])
            {
                rankTypeList.Add(RankType.typeHeartBeat);
            }
            if (GlobalConfig.RANKToggle["TogglePetWeekRank"])
            {
                rankTypeList.Add(RankType.typePet);
            }
            if (GlobalConfig.RANKToggle["ToggleUpgradeWeekRank"])
            {
                rankTypeList.Add(RankType.typeUpgradeNum);
            }
            if (GlobalConfig.RANKToggle["ToggleTrumpetWeekRank"])
            {
                rankTypeList.Add(RankType.typeTrumpet);
            }
            if (GlobalConfig.RANKToggle["ToggleChampionWeekRank"])
            {
                rankTypeList.Add(RankType.typeChampion);
            }
            if (GlobalConfig.RANKToggle["ToggleHonorWeekRank"])
            {
                rankTypeList.Add(RankType.typeHonor);
            }
		}

		if (rankTypeList.Count > 0)
		{
			// Set before ItemCount is assigned so it is in place when the table loads its first
			// page; it clears itself so it selects row 0 only once per rebuild.
			wrapTableRankType.OnLoadFirstPageFinish = () =>
			{
				UnityEngine.Debug.Log("======================== set first toggle");
				wrapTableRankType.OnLoadFirstPageFinish = null;
				int index = 0;
				Transform firstItemTran = wrapTableRankType.GetItemTranByIndex(index);
				OnChangeRankType(firstItemTran);
			};
		}
		else
		{
			D.LogError("=================排行榜类型列表没有内容");
		}
		// With an empty list only the error above is logged and the type table is emptied.
		wrapTableRankType.ItemCount = rankTypeList.Count;
	}

	public void OnChangeRankType(Transform tran)
	{
		// GetItemTranByIndex may return nothing for the first-row callback, so a null row is
		// logged and ignored.
		if (tran == null)
		{
			D.LogError("big wrong");
			return;
		}
		int index = wrapTableRankType.GetIndexOfItem(tran);
		// Choosing the already selected type does nothing, so it does not refetch or clear loaded
		// rows.
		if (currentIndexOfRankType != index)
		{
			D.Log("========================== update rank Item");
			Transform tranOld = wrapTableRankType.GetItemTranByIndex(currentIndexOfRankType);
			// The old row's highlight is cleared only when the old index still maps to a row; at
			// -1 or for a recycled-away row nothing is touched.
			if (tranOld)
			{
				tranOld.Find("SpriteSelect").gameObject.SetActive(false);
			}
			
			currentIndexOfRankType = index;
			int type = rankTypeList[index];
			currentRankType = type;
			rankExViewCtrl.currentRankType = type;

			// Clearing the items makes request compute start index 1, so receive treats the reply
			// as a fresh first page.
			rankTableItems.Clear();
			currentIndexOfRankItem = -1;
			
			// Lovers rows use their own prefab with a second name slot; the template must be
			// swapped before the table is reset so rows are rebuilt from the right prefab.
			wrapTableRankDetail.itemTemplate = type.Equals(RankType.typeLovers) ? LoversRankItem : RankItem;
			wrapTableRankDetail.ResetWrapTable(0, 0);
			if (type.Equals(RankType.typeLovers))
			{
				D.Log("===== change typeLover");
			}

			tran.Find("SpriteSelect").gameObject.SetActive(true);
			request();
		}
	}

	public void OnGoBack()
	{
		// Clears the cached model and hides the shot texture; receive's first-page callback turns
		// that texture on again.
		rankExViewCtrl.ClearModelCache();
		chooseView.SetActive(true);
		mainView.SetActive(false);
		subViewType = RankSubViewType.RankSub_ChooseView;
		UpdateBottom();
		rankExViewCtrl.shotPlace.ShowTexture.gameObject.SetActive( false );
	}

	public void OnChangeRankItem(Transform tran)
	{
		int index = wrapTableRankDetail.GetIndexOfItem(tran);
		if (currentIndexOfRankItem != index)
		{
			// The new row is highlighted before the old one is cleared, which stays correct
			// because indices differ when this block runs.
			tran.Find("SpriteSelect").gameObject.SetActive(true);

			Transform tranOld = wrapTableRankDetail.GetItemTranByIndex(currentIndexOfRankItem);
			if (tranOld)
			{
				tranOld.Find("SpriteSelect").gameObject.SetActive(false);
			}
			
			currentIndexOfRankItem = index;
			int playerId = rankTableItems[index].rankPlayerId;
            // For a mixed-sex pair whose entry holds the male player, the partner's id is shown
            // instead; e.g. sex male with rankFereSex female picks rankFereId, while a female
            // entry or a same-sex pair keeps rankPlayerId.
            if (rankTableItems[index].sex != rankTableItems[index].rankFereSex && rankTableItems[index].sex==SexType.male)
            {
                playerId = rankTableItems[index].rankFereId;
            }
			rankExViewCtrl.PlayerId = playerId;

		}
	}

	public void OnChangeRankAwardType(UIToggle toggle)
	{
		// Toggle groups fire for both the toggle turning off and the one turning on; only the one
		// turning on updates the panel.
		if (toggle.value)
		{
			string titleStr = string.Empty;
			// Only these two toggle names map to a type; any other name leaves rankAwardType
			// unchanged and sets an empty title.
			if (toggle.gameObject.name == "HonorRank")
			{
				rankAwardType = RankType.typeHonor;
				titleStr = Singleton<UIText>.Instance.GetTextValue("Rank_awarRank");
			}
			else if (toggle.gameObject.name == "RichRank")
			{
				rankAwardType = RankType.typeRich;
				titleStr = Singleton<UIText>.Instance.GetTextValue("Rank_awarRank1");
			}
			UILabel titleLabel = awardView.transform.Find("TweenRoot/RootCenter/Label").GetComponent<UILabel>();
			titleLabel.text = titleStr;
            if (rankAwardDic.ContainsKey(rankAwardType))
            {
                wrapTableRankAward.ItemCount = rankAwardDic[rankAwardType].Count;
            }
            else
            {
                // The reply is stored by Awardreceive under whatever rankAwardType holds when it
                // arrives, so the table fills only after that event.
                RankSend.RequestRankAwardInfoOk(rankAwardType);
            }
		}
	}

	public void OnShowAwarViewPanel()
	{
		awardView.SetActive(true);
		// The panel is activated before its show tween plays so the tween runs on a visible
		// object.
		tweenAwardViewShow.Play(true);
	}

	public void OnCloseAwarViewPanel()
	{
		// Hiding is split: this starts the hide tween and OnCloseAwarViewCallBack deactivates the
		// panel.
		tweenAwardViewHide.Play(true);
	}

	public void OnCloseAwarViewCallBack()
	{
		awardView.SetActive(false);
	}

	void UpdateRankStr(int type)
	{
		string valueStr = Singleton<UIText>.Instance.GetTextValue(rankTypeTextStrDic[type]);
		// Writes into the row template itself, the one chosen in OnChangeRankType, so rows created
		// from it afterwards carry this header.
		UILabel label = wrapTableRankDetail.itemTemplate.transform.Find("LabelRankTypeDes").GetComponent<UILabel>();
		label.text = valueStr;

		// The guild ranking labels its name column and the player's own line as guild texts; every
		// other type uses the player texts.
		if (type == RankType.typeGuild)
		{
			labelRankNameDes.text = Singleton<UIText>.Instance.GetTextValue("PersonInfo_Guild");
            labelRankDes.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_MyGuildRank");
		}
		else
		{
			labelRankNameDes.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_Name");
			labelRankDes.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_MyRank");
		}
	}

	void UpdateRankBasicUI(int type)
	{
		// Runs only for a first-page reply; a rank of zero or below shows the no-rank text,
		// otherwise the rank is formatted into the RankWindow_RankDes string.
		UpdateRankStr(type);
		// 自己的排名
		if (Rank_Data.playerRank <= 0)
		{
			labelMyRank.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_NoRank");
		}
		else
		{
			labelMyRank.text = string.Format(Singleton<UIText>.Instance.GetTextValue("RankWindow_RankDes"), Rank_Data.playerRank.ToString());		
		}

		//自己的排行榜排名变化
		UISprite sprite = labelMyRankChange.transform.Find("Sprite").GetComponent<UISprite>();
		
		// Zero change hides the arrow; otherwise the sign picks the up or down sprite and the
		// label shows the magnitude, e.g. -3 shows the down arrow with 3.
		if (Rank_Data.playerRankChange == 0)
		{
			labelMyRankChange.text = Singleton<UIText>.Instance.GetTextValue("RankWindow_RankNoChange");
			labelMyRankChange.transform.Find("Sprite").gameObject.SetActive(false);
		}
		else
		{
			string spriteName = Rank_Data.playerRankChange > 0 ? "Common_shangsheng_Background_Normal" : "Common_xiajiang_Background_Normal";
			
			sprite.spriteName = spriteName;
			labelMyRankChange.text = Mathf.Abs(Rank_Data.playerRankChange).ToString();
			
			labelMyRankChange.transform.Find("Sprite").gameObject.SetActive(true);
		}
	}

	void UpdateRankInfo()
	{
	}

    void OnItemChangeRankType(int index, Transform tran)
	{
		// Fills a type button; the highlight follows currentIndexOfRankType so a recycled row does
		// not keep another row's highlight.
		int type = rankTypeList[index];
		string titleStr = rankTypeTitleStrDic[type];
		string valueStr = Singleton<UIText>.Instance.GetTextValue(titleStr);
		tran.Find("Label").GetComponent<UILabel>().text = valueStr;

        bool visible = index == currentIndexOfRankType;
        tran.Find("SpriteSelect").gameObject.SetActive(visible);
	}

	void OnItemChangeRankDetail(int index, Transform tran)
	{
        // The highlight is set before the bounds check, so even an out-of-range row gets the right
        // highlight state before returning.
        bool visible = index == currentIndexOfRankItem;
        tran.Find("SpriteSelect").gameObject.SetActive(visible);

		if (index < 0 || index > rankTableItems.Count - 1)
		{
			D.LogError("=========== index is wrong: " + index);
			return;
		}
		RankItemVo rankVo = rankTableItems[index];
        bool isCurrentGuild = currentRankType == RankType.typeGuild;

        UIGuildLogo logo = tran.transform.Find("GuildLogo").GetComponent<UIGuildLogo>();
        UITexture textureHead = tran.transform.Find("TextureHead").GetComponent<UITexture>();

        if (isCurrentGuild)
        {
            // Guild rows show the guild logo at 0.6 scale and hide the head texture; lovers rows
            // skip the avatar, and the head is hidden again in the lovers branch.
            logo.SetUI(rankVo.logoId, 0.6f);
        }
        else if (currentRankType != RankType.typeLovers)
        {
            AvatarUtil.GetAvatarTexture(rankVo.rankPlayerId, rankVo.avatar, rankVo.sex, textureHead, true);
        }
        textureHead.gameObject.SetActive(!isCurrentGuild);

		PrivilegesIcon label = tran.transform.Find<PrivilegesIcon>("LabelName");
		UISprite spriteBg = tran.transform.Find("Sprite").GetComponent<UISprite>();
		UISprite spriteSVIP = tran.transform.Find("SpriteSVIP").GetComponent<UISprite>();

        if (currentRankType == RankType.typeLovers)
        {
			// LabelName2 and SpriteSVIP2 belong to the lovers prefab, so this lookup is valid only
			// after the lovers template was set.
			PrivilegesIcon labelR = tran.transform.Find<PrivilegesIcon>("LabelName2");
            UISprite spriteSVIPR = tran.transform.Find("SpriteSVIP2").GetComponent<UISprite>();

            // In a mixed-sex pair whose entry holds the male player, the entry's own name goes to
            // the right-hand slot and the partner's to the left; otherwise the entry's name is on
            // the left.
            if (rankVo.sex != rankVo.rankFereSex)
            {
                if (rankVo.sex == SexType.male)
                {
                    // Each name takes the SVIP name color when that person has SVIP status and
                    // color preset 8 otherwise, and the matching SVIP icon is shown only in that
                    // case.
                    labelR.Set(rankVo.rankPlayerName, rankVo.QqPrivilegesPlayerInfo, SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel) ? SvipData.SvipNameColor() : ColorPresets.FromNum(8));
                    spriteSVIPR.gameObject.SetActive(SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel));
					if (SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel))
					{
                        spriteSVIPR.spriteName = SvipData.svipIcon(rankVo.svipGrade, rankVo.svipLevel);
					}
                    label.Set(rankVo.rankFereName, rankVo.fereQqPrivilegesPlayerInfo, SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel) ? SvipData.SvipNameColor() : ColorPresets.FromNum(8));
                    spriteSVIP.gameObject.SetActive(SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel));
					if (SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel))
					{
						spriteSVIP.spriteName = SvipData.svipIcon(rankVo.fereSvipGrade, rankVo.fereSviplevel);
					}
                }
                else
                {
					label.Set(rankVo.rankPlayerName, rankVo.QqPrivilegesPlayerInfo, SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel) ? SvipData.SvipNameColor() : ColorPresets.FromNum(8));
                    spriteSVIP.gameObject.SetActive(SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel));
					if (SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel))
					{
						spriteSVIP.spriteName = SvipData.svipIcon(rankVo.svipGrade, rankVo.svipLevel);
					}
                    labelR.Set(rankVo.rankFereName, rankVo.fereQqPrivilegesPlayerInfo, SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel) ? SvipData.SvipNameColor() : ColorPresets.FromNum(8));
                    spriteSVIPR.gameObject.SetActive(SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel));
					if (SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel))
					{
						spriteSVIPR.spriteName = SvipData.svipIcon(rankVo.fereSvipGrade, rankVo.fereSviplevel);
					}
                }
            }
            else
            {
				label.Set(rankVo.rankPlayerName, rankVo.QqPrivilegesPlayerInfo, SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel) ? SvipData.SvipNameColor() : ColorPresets.FromNum(8));
                spriteSVIP.gameObject.SetActive(SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel));
				if (SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel))
				{
					spriteSVIP.spriteName = SvipData.svipIcon(rankVo.svipGrade, rankVo.svipLevel);
				}
                labelR.Set(rankVo.rankFereName, rankVo.fereQqPrivilegesPlayerInfo, SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel) ? SvipData.SvipNameColor() : ColorPresets.FromNum(8));
                spriteSVIPR.gameObject.SetActive(SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel));
				if (SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel))
				{
					spriteSVIPR.spriteName = SvipData.svipIcon(rankVo.fereSvipGrade, rankVo.fereSviplevel);
				}
            }
            // The pair row gets the SVIP background if either partner has SVIP status.
            if (SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel) || SvipData.isSvip(rankVo.fereSvipGrade, rankVo.fereSviplevel))
            {
                spriteBg.spriteName = "RankScene_paiminglanmu_Background_Normal2";
            }
            else
            {
                spriteBg.spriteName = "RankScene_qinglvpaiming_Background_Normal";
            }

            textureHead.gameObject.SetActive(false);
          
       }
		else if (SvipData.isSvip(rankVo.svipGrade, rankVo.svipLevel)) 
		{
			// Single-player rows choose background, name color and icon from the entry's own SVIP
			// status.
			label.Set(rankVo.rankPlayerName,rankVo.QqPrivilegesPlayerInfo, SvipData.SvipNameColor());
			spriteBg.spriteName = "RankScene_paiminglanmu_Background_Normal2";
			spriteSVIP.spriteName = SvipData.svipIcon(rankVo.svipGrade, rankVo.svipLevel);
			spriteSVIP.gameObject.SetActive(true);
		} 
		else 
		{
			label.Set(rankVo.rankPlayerName,rankVo.QqPrivilegesPlayerInfo, ColorPresets.FromNum(8));
			spriteBg.spriteName = "RankScene_paiminglanmu_Background_Normal";
			spriteSVIP.gameObject.SetActive(false);
		}

        logo.gameObject.SetActive(isCurrentGuild);

		string rankScoreStr = string.Empty;
		// Only the total level ranking shows the player's level; every other case, including the
		// weekly level ranking, shows rankScore.
		if (currentTotalOrWeekType == 0 && currentRankType == RankType.typeLevel)
		{
			rankScoreStr = rankVo.rankLevel.ToString();
		}
		else
		{
			rankScoreStr = rankVo.rankScore.ToString();
		}
        tran.transform.Find("LabelScore").GetComponent<UILabel>().text = rankScoreStr;

		UISprite spriteIcon = tran.transform.Find("SpriteIcon").GetComponent<UISprite>();
		UILabel labelRank = tran.transform.Find("LabelRank").GetComponent<UILabel>();
		// The top three rows show a medal sprite built from the position, e.g. index 0 gives
		// Common_1ST_Background_Normal; lower rows show index + 1 as text.
		if (index < 3)
		{
			string iconName = "Common_" + (index + 1).ToString() + "ST_Background_Normal";
			spriteIcon.spriteName = iconName;
			spriteIcon.gameObject.SetActive(true);
			labelRank.gameObject.SetActive(false);

		}
		else
		{
			spriteIcon.gameObject.SetActive(false);
			labelRank.gameObject.SetActive(true);
			labelRank.text = (index + 1).ToString() + string.Empty;
		}

		int curSize = rankTableItems.Count;
		// Requests the next page only when the last loaded row is drawn, the loaded count is a
		// multiple of 20 and no more than 100; e.g. 40 rows at index 39 request from 41, while 35
		// rows stop paging because 35 % 20 is not 0.
		if ((index + 1) == curSize && (index + 1) <= rankTotalCount && (index + 1) % rankPageCount == 0)
		{
			this.request();
		}



	}

	void OnItemChangeRankAward(int index, Transform target)
	{
		// Row numbers start at 1, so index 0 is passed to UpdateOneAward as rank 1.
		RankAwardInfoVo awardInfo = rankAwardDic[rankAwardType][index];
		UpdateOneAward(index + 1, target, awardInfo);
	}

	void UpdateOneAward(int rank, Transform tran, RankAwardInfoVo awardInfo)
	{
		// The award box's id, value and day lists are read in parallel by slot position.
		BoxConfigInfo boxInfo = Singleton<BoxConfig>.Instance.GetBoxInfo(awardInfo.BoxId);
		int itemCountOrigin = boxInfo.itemIds.Count;
		int itemCount = itemCountOrigin;

		UILabel labelRankNum = tran.Find("L\bblRankNum").GetComponent<UILabel>();
		UISprite spriteRankNum = tran.Find("SptRankNum").GetComponent<UISprite>();
		//更新第一列排名的显示
		if (rank < 4)
		{
			// Ranks 1 to 3 show the medal sprite; from rank 4 the label shows the entry's From -
			// To range instead.
			string spriteNameRank = "Common_" + rank.ToString() + "ST_Background_Normal";
			spriteRankNum.spriteName = spriteNameRank;
			
			labelRankNum.gameObject.SetActive(false);
			spriteRankNum.gameObject.SetActive(true);
		}
		else
		{
			labelRankNum.text = awardInfo.From.ToString() + " - " + awardInfo.To.ToString();
			labelRankNum.gameObject.SetActive(true);
			spriteRankNum.gameObject.SetActive(false);
		}
		
		//奖励数量超过2时，显示3个奖励框
		if (itemCount > 2)
		{
			// A box with more than two items shows the third slot and is capped at three; e.g.
			// five items fill only slots 0 to 2.
			Transform tranNode3 = tran.Find("ItemTemplatePrefab2").transform;
			tranNode3.gameObject.SetActive(true);
			itemCount = 3;
		}
		else
		{
			Transform tranNode3 = tran.Find("ItemTemplatePrefab2").transform;
			tranNode3.gameObject.SetActive(false);
		}
		
		// Each slot named ItemTemplatePrefab0 to ItemTemplatePrefab2 gets the item at the same
		// position in the box lists.
		for (int i = 0; i < itemCount; i++)
		{
            string pos = rank.ToString() + "+" + i.ToString();	
			Transform tranGrid = tran.Find("ItemTemplatePrefab" + i).transform;
			ItemViewCtrl itemView = tranGrid.GetComponent<ItemViewCtrl>();

			//给予物品
			itemView.UpdateAllUI(boxInfo.itemIds[i], boxInfo.itemValue[i],boxInfo.itemDay[i],true,true,false);

			
		}
	}
	
	void UpdateBottom()
	{
		// The choose view restores the visibility cached in Start; the main view always hides the
		// bottom widget.
		if (subViewType == RankSubViewType.RankSub_ChooseView)
		{
			UIBottomWidget.Current.Visable = cacheOfBottomVisible;
		}
		else if (subViewType == RankSubViewType.RankSub_MainView)
		{
			UIBottomWidget.Current.Visable = false;
		}
		else
		{
			D.LogError("big wrong");
		}
	}


	void request()
	{
		if (IsTest) return;

		D.Log("-------------发送请求-------------");
		Loading.ShowSimple(8.0f, false, null);

		//计算发送的第一个节点(一次只发20个)
	    int startIndex = 1;
        // The next page starts after the loaded rows, e.g. 20 loaded rows ask for 21 onward; an
        // empty list asks from 1, which receive treats as a first page.
        if (rankTableItems != null && rankTableItems.Count > 1)
        {
            startIndex = rankTableItems.Count + 1;
        }
		D.LogWarning("startIndex: " + startIndex);


		// Total rankings and weekly rankings use separate request calls, both asking for
		// rankPageCount entries.
		if (currentTotalOrWeekType == 0)
		{
			RankSend.RequestRankListByType(currentRankType, startIndex, rankPageCount);
		}
		else
		{
			RankSend.RequestRankWeekListByPage(currentRankType,startIndex,rankPageCount);
		}
	}

	void receive(int type, int m_startRank, int m_listCount)
	{
		// Dismisses the overlay shown by request.
		Loading.DismissSimple();
		D.Log("-------------收到数据-------------条数:" + Rank_Data.RankItemList.Count);
		if (Rank_Data.RankItemList.Count == 0)
		{
			D.Log("================= no more rank info");
		}

		// Only the first page refreshes the header and the player's own rank, since Rank_Data
		// holds those values with the first reply.
		if (m_startRank == 1)
		{
			UpdateRankBasicUI(type);
		}

		if (m_listCount != 0)
		{
			// Rows are appended in arrival order, so rankTableItems index maps directly to the
			// displayed position.
			rankTableItems.AddRange(Rank_Data.RankItemList);

			if (m_startRank == 1)
			{
				D.Log("======== new items");
				// A first page rebuilds the table: it is emptied, given the template for the
				// reply's type and reset before the new count is set.
				wrapTableRankDetail.ItemCount = 0;
				wrapTableRankDetail.itemTemplate = type.Equals(RankType.typeLovers) ? LoversRankItem : RankItem;
				wrapTableRankDetail.ResetWrapTable(0, 0);
				if (type.Equals(RankType.typeLovers))
				{
					D.Log("===== change typeLover  456");
				}

				// Once the first page is laid out, this selects row 0 and shows the shot texture
				// hidden by OnGoBack; it clears itself so it runs once per first page.
				wrapTableRankDetail.OnLoadFirstPageFinish = () =>
				{
					rankExViewCtrl.shotPlace.ShowTexture.gameObject.SetActive(true);
					wrapTableRankDetail.OnLoadFirstPageFinish = null;
					Transform firstItemTran = wrapTableRankDetail.GetItemTranByIndex(0);
					if (firstItemTran == null)
					{
						D.LogError("====== big wrong ......");
					}
					OnChangeRankItem(firstItemTran);
				};
				wrapTableRankDetail.ItemCount = rankTableItems.Count;
			}
			else
			{
				D.Log("======== add items");
				// Later pages extend the existing table by the reply's count without rebuilding
				// the rows already shown.
				wrapTableRankDetail.AddItems(m_listCount, false);
			}
		}
        else if (m_startRank == 1)
        {
            // An empty first page empties the table; an empty later page changes nothing.
            wrapTableRankDetail.ItemCount = 0;
        }
	}

	void OnReceiveCheckGuildRank(bool hasWeekGuildRank, bool hasTotalGuildRank, bool hasWeekFereRank, bool hasTotalFereRank)
	{
		// Dismisses the overlay shown in OnEnable; the stored flags are read on the next type list
		// rebuild.
		Loading.DismissSimple();
		hasGuildWeekRank = hasWeekGuildRank;
		hasGuildTotalRank = hasTotalGuildRank;
		hasFereWeekRank = hasWeekFereRank;
		hasFereTotalRank = hasTotalFereRank;
	}

	void GetAwarInfoOk()
	{
		int type = 0;
		if (rankAwardDic.ContainsKey(currentIndexOfRankType))
		{
			wrapTableRankAward.ItemCount = rankAwardDic[currentIndexOfRankType].Count;
		}
		else
		{
			RankSend.RequestRankAwardInfoOk(type);
		}
	}

	void Awardreceive()
	{
		// This handler stays subscribed until OnDestroy, so every award reply is received by this
		// instance. An empty award list is ignored.
		if (Rank_Data.RankAwardInfoList == null || Rank_Data.RankAwardInfoList.Count == 0)
		{
			return;
		}

		// The list for a type is created on its first reply.
		if (!rankAwardDic.ContainsKey(rankAwardType))
		{
			rankAwardDic.Add(rankAwardType, new List<RankAwardInfoVo>());
		}

		List<RankAwardInfoVo> d = new List<RankAwardInfoVo>();
		
		// Clearing before adding replaces the cached list, so a repeated reply for the same type
		// does not duplicate rows.
		rankAwardDic[rankAwardType].Clear();
		rankAwardDic[rankAwardType].AddRange(Rank_Data.RankAwardInfoList);


		// Setting the count makes the award table draw its rows through OnItemChangeRankAward.
		wrapTableRankAward.ItemCount = rankAwardDic[rankAwardType].Count;


	}
}
