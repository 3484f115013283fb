/*
 * Shows a scrollable list of guilds with a detail panel (captain, manifesto, requirement) for the
 * selected row, plus buttons to search, join, quick-join, create a guild or open its detail. On
 * enable, requestGetGuildList picks one of three requests: a lookup of a guild id pending on the
 * current SceneGuild, the paged ranked list when the player has a guild, or a recommended list
 * otherwise. Each request removes then re-adds its handler on GuildModel.Instance, and each
 * handler unsubscribes itself. Responses fill ListGuilds, and UpdateWrapTable resizes the wrap
 * table, which calls OnItemChange to bind each shown row. IndexSelected indexes ListGuilds, and -1
 * means no selection.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;

public class UIGuildRanking : MonoBehaviour
{
	/// <summary>
	/// Records which request filled ListGuilds: only NORMAL lets OnItemChange fetch further pages,
	/// and RECOMMEND hides GoLblRank in UIVisable.
	/// </summary>
	enum RankListState
	{
		NORMAL,
		SEARCH,
		RECOMMEND
	} 

    RankListState state;

    public UIInput IptSearch;
    public UIButton BtnJoinGuild;
    public UIButton BtnGetDetail;
    public UIButton BtnCreate;
    public UIButton BtnSearch;
    public UIButton BtnClean;
    public UIButton BtnQuickJoin;
    public UIButton BtnHelp;
    public UIButton BtnClose;
    public UIWrapTable WrapTableGuilds;

    public UILabel LblCaptainName;
    public UILabel LblManifesto;
    public UILabel LblCondition;

    public GameObject GoLblRank;
    public GameObject GoMyRank;

    public UILabel LblRank;
    public UILabel LblIntegralRecent;

	List<GuildVO> ListGuilds = new List<GuildVO>();
	/// <summary>
	/// Replaced by every list response and extended after a successful application; rows whose
	/// guild id is listed are shown as applied.
	/// </summary>
	List<int>		ListGuildIdHasApplied = new List<int>();
	
	/// <summary>
	/// Set for a fresh first page or a search result; UpdateWrapTable consumes it once to highlight
	/// row 0 and fill the detail panel.
	/// </summary>
	bool		isNeedSelectFirstItem = false;
	int			IndexSelected = -1;

    void Awake()
    {
        BtnJoinGuild.onClick.Add(new EventDelegate(OnClickJoinGuild));
        BtnGetDetail.onClick.Add(new EventDelegate(OnClickGetDetail));
        BtnCreate.onClick.Add(new EventDelegate(OnClickCreate));
        BtnQuickJoin.onClick.Add(new EventDelegate(OnClickQuickJoin));
        BtnSearch.onClick.Add(new EventDelegate(OnClickSearch));
        BtnClean.onClick.Add(new EventDelegate(OnClickClean));
        BtnHelp.onClick.Add(new EventDelegate(OnClickHelp));
        BtnClose.onClick.Add(new EventDelegate(OnClickClose));
        IptSearch.onSubmit.Add(new EventDelegate(OnSubmitSearch));

        WrapTableGuilds.OnItemChange = OnItemChange;
    }
	
	void OnEnable ()
    {
		ListGuilds.Clear ();
		ListGuildIdHasApplied.Clear ();
		// A fresh list starts at position 1; paging later passes count + 1 and count + 20, e.g. 21
		// and 40 once 20 rows are loaded.
		requestGetGuildList (1, 20);
		IndexSelected = -1;
		GuildInfo (string.Empty, string.Empty, string.Empty);

		UIVisable();
	}

    void OnDisable()
    {
        // Zeroing the item count makes the table rebuild on the next enable; the handlers are
        // removed because a response may still be pending when the panel closes.
        WrapTableGuilds.ItemCount = 0;
		GuildModel.Instance.OnQuickJoinResponse 					-= QuickJoinResponse;
		GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive 		-= OnGetGuildInfoReceive;
		GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive 		-= OnGetGuildInfoForDetailReceive;
		GuildModel.Instance.OnGetGuildsListRecommendReceive 		-= OnGetGuildsListRecommendReceive;
		GuildModel.Instance.OnGetGuildsListReceive					-= OnGetGuildsListReceive;
		GuildModel.Instance.OnAddApplicantResult 					-= AddApplicantResponse;
    }

    void OnItemChange(int index, Transform tran)
    {
        GameObject obj = tran.gameObject;
        UIGuildRankingItem item = obj.GetComponent<UIGuildRankingItem>();
		GuildVO guildVo = ListGuilds [index];
		// Unset ranks (-1) take the row position, so index 4 shows rank 5; recommended rows carry
		// -2 and keep it, so the item shows no rank at all.
		guildVo.guild_rank = guildVo.guild_rank == -1 ? index + 1 : guildVo.guild_rank;
        item.InitUI(guildVo, ListGuildIdHasApplied.Contains(guildVo.guild_id));
		item.OnSelected (IndexSelected == index);

		int count = ListGuilds.Count;
		// Fetches the next page only when the last loaded row is bound and the row count is a
		// multiple of 20, e.g. index 19 of 20 rows; a short page such as 15 rows never triggers
		// it.
		if ((index + 1) % 20 == 0 && index == count - 1 && state == RankListState.NORMAL) 
		{
			//分页横拉
			requestGetGuildList (count + 1, count + 20);
			Loading.ShowSimple ();
		}
       
		// The handler is replaced on every rebind, so it captures the index and guild of the row's
		// current data.
		item.GetComponent<UIEventNotify>().onClick = new EventDelegate(delegate{
			//取消上一次选中项高亮
			Transform tranPrev = WrapTableGuilds.GetItemTranByIndex (IndexSelected);
			// The previously selected row may have no transform (e.g. IndexSelected is -1), so
			// only the new row is highlighted then.
			if (tranPrev != null) {
				tranPrev.GetComponent<UIGuildRankingItem> ().OnSelected (false);
			}

			item.OnSelected (true);
			GuildInfo (guildVo.guild_captain , guildVo.guild_desc , GuildDefine.GetRequirementString(guildVo));

			IndexSelected = index;
        });
    }

    void OnClickClose()
    {
        Singleton<SceneManager>.Instance.PopScene();
    }

    void OnClickHelp()
    {
        UIGuildScene.Instance.OpenGuildHelp();
    }

    void OnClickClean()
    {
        IptSearch.value = string.Empty;
        WrapTableGuilds.ItemCount = 0;
        IndexSelected = -1;
        // Emptying the list first makes the response's ranks start again from 1.
        ListGuilds.Clear();
        requestGetGuildList(1, 20);
        Loading.ShowSimple();

        state = RankListState.NORMAL;
    }

    void OnClickQuickJoin()
    {
        GuildSendData.QuickJoin();
        // Removing before adding keeps exactly one subscription when the button is pressed
        // repeatedly.
        GuildModel.Instance.OnQuickJoinResponse -= QuickJoinResponse;
        GuildModel.Instance.OnQuickJoinResponse += QuickJoinResponse;
        Loading.ShowSimple();
    }

    void OnClickCreate()
    {
        if (!TipManager.IsSystemOpen(SystemLimitType.GuildCreate))
        {
            UnlockLimitInfo info = TableReader.GetInfo<UnlockLimitInfo>(SystemLimitType.GuildCreate.ToString());
            // The toast reports the player level from the unlock table that the create feature
            // requires.
            Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), info.PlayerLevel), 2f, ToastMark.correct);
        }
        else
        {
            UIGuildScene.Instance.OpenGuildCreate();
        }
    }

    void OnClickGetDetail()
    {
		if(IndexSelected >= 0)
		{
			UIGuildScene.Instance.OpenGuildDetail(ListGuilds [IndexSelected]);
		}
		else
		{
			Toast.MakeKeyText("NotChoice");
		}
    }
	
	public void Show()
	{
		this.gameObject.SetActive (true);
	}
	
	void UIVisable()
	{
		// A GuildID above 0 means the player already belongs to a guild, so create and join
		// buttons are hidden.
		bool hadGuild = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.GuildID > 0;
        BtnCreate.gameObject.SetActive(!hadGuild);
        BtnJoinGuild.gameObject.SetActive(!hadGuild);
        BtnQuickJoin.gameObject.SetActive(!hadGuild);

		GoLblRank.SetActive (state != RankListState.RECOMMEND);
	}

    void OnSubmitSearch()
    {
        if (string.IsNullOrEmpty(IptSearch.value))
        {
            Toast.MakeKeyText("Guild_Error_Search_IsEmpty");
            return;
        }

        if (GuildDefine.IsInputTooLong(IptSearch, 7, "Guild_ErrorCode_GuildNameLong"))
        {
            return;
        }
    }

    void OnClickSearch()
    {
        string guildName = IptSearch.value;

        if (string.IsNullOrEmpty(IptSearch.value))
        {
            Toast.MakeKeyText("Guild_Error_Search_IsEmpty");
            return;
        }
        else
        {
            // The search text is sent as either a name or an id; OnGetGuildInfoReceive replaces
            // the list with the single result.
            WrapTableGuilds.ItemCount = 0;     
            state = RankListState.SEARCH;   

            GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive -= OnGetGuildInfoReceive;
            GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive += OnGetGuildInfoReceive;
            GuildSendData.GetGuildInfoByNameOrId(guildName);

            Loading.ShowSimple();
        }
    }

	/// <summary>
	/// Used when the scene carries a guild id to join: after the lookup answers, the found guild's
	/// detail opens.
	/// </summary>
	void SearchGuildByIdForDetail(string guildId)
	{
		state = RankListState.SEARCH;
		GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive -= OnGetGuildInfoForDetailReceive;
		GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive += OnGetGuildInfoForDetailReceive;
		GuildSendData.GetGuildInfoByNameOrId(guildId);
		
		Loading.ShowSimple ();
	}

	void OnGetGuildInfoForDetailReceive (int count, GuildVO guild)
	{
		GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive -= OnGetGuildInfoForDetailReceive;
		// OnGetGuildInfoReceive leaves at most one guild in ListGuilds, which is then opened as
		// ListGuilds[0].
		OnGetGuildInfoReceive (count, guild);
		if (ListGuilds.Count > 0)
		{
			UIGuildScene.Instance.OpenGuildDetail(ListGuilds [0]);
		}
	}

	void requestGetGuildsListRecommend()
	{
		state = RankListState.RECOMMEND;
		GuildModel.Instance.OnGetGuildsListRecommendReceive -= OnGetGuildsListRecommendReceive;
		GuildModel.Instance.OnGetGuildsListRecommendReceive += OnGetGuildsListRecommendReceive;

		GuildSendData.GetGuildListRecommend();
	}
	
	/// <summary>
	/// Requires the current scene to be a SceneGuild; the as cast gives null for any other scene.
	/// </summary>
	bool IsToJoinGuild
	{
		get
		{
			SceneGuild scene = Singleton<SceneManager>.Instance.CurrentScene as SceneGuild;
			return scene.GuildIdJoin > 0;
		}
	}
	
	/// <summary>
	/// The id is carried as a string and parsed back with int.Parse, so setting "-1" clears the
	/// pending join.
	/// </summary>
	string GuildIdToJoin
	{
		get
		{
			SceneGuild scene = Singleton<SceneManager>.Instance.CurrentScene as SceneGuild;
			return scene.GuildIdJoin.ToString();
		}
		set
		{
			SceneGuild scene = Singleton<SceneManager>.Instance.CurrentScene as SceneGuild;
			scene.GuildIdJoin = int.Parse(value);
		}
	}

	void requestGetGuildList (int startIndex, int count)
	{
		if (IsToJoinGuild) 
		{
			SearchGuildByIdForDetail (GuildIdToJoin);
			// Clearing the id sends later calls, such as paging or Clean, back to the normal or
			// recommended list.
			GuildIdToJoin = "-1";
		}
		else 
		{
			if (GuildDefine.HadGuild ())
				requestGetGuildListHasGuild (startIndex, count);
			else
				requestGetGuildsListRecommend ();
		}

		// The my-rank block is shown only for players in a guild.
		UIGuildRankVisable (GuildDefine.HadGuild ());
		UIVisable ();
	}

	void requestGetGuildListHasGuild (int startIndex, int count)
	{
		// Position 1 means a new list, so its first row is selected when it arrives.
		if (startIndex == 1)
		{
			isNeedSelectFirstItem = true;
		}

		state = RankListState.NORMAL;
		GuildModel.Instance.OnGetGuildsListReceive -= OnGetGuildsListReceive;
		GuildModel.Instance.OnGetGuildsListReceive += OnGetGuildsListReceive;

		GuildSendData.GetGuildList(startIndex, count);
	}

	void GuildInfo(string captainName, string menifesto, string condition)
	{
		LblCaptainName.text = captainName;
		LblCondition.text = condition;
		LblManifesto.text = menifesto;
	}

	void OnGetGuildsListRecommendReceive(int count, List<GuildVO> guilds, List<int> guildIdHasApplied)
	{
		Loading.DismissSimple();
		GuildModel.Instance.OnGetGuildsListRecommendReceive -= OnGetGuildsListRecommendReceive;
		// Scrolls to five rows before the previous end, e.g. 25 loaded rows gives start 20, and
		// fewer than 6 rows gives 0.
		int startIndex = ListGuilds.Count - 5;
		WrapTableGuilds.startIndex = startIndex > 0 ? startIndex : 0;
		ListGuildIdHasApplied = guildIdHasApplied;

		if (count > 0)
		{
			for(int i=0; i<guilds.Count; i++)
			{
				// -2 marks recommended guilds as unranked; OnItemChange keeps it and the item
				// hides both rank text and sprite.
				guilds[i].guild_rank = -2;
			}

			ListGuilds.AddRange(guilds);
			// This path selects row 0 itself instead of setting isNeedSelectFirstItem.
			IndexSelected = 0;
			GuildVO guildVo = ListGuilds[IndexSelected];
			GuildInfo (guildVo.guild_captain , guildVo.guild_desc , GuildDefine.GetRequirementString(guildVo));
			UpdateWrapTable ();
		}
	}

	void OnGetGuildsListReceive(int count, int myRank, List<GuildVO> guilds, List<int> guildIdHasApplied)
	{
		Loading.DismissSimple();
		GuildModel.Instance.OnGetGuildsListReceive -= OnGetGuildsListReceive;
		int startIndex = ListGuilds.Count - 5;
		WrapTableGuilds.startIndex = startIndex > 0 ? startIndex : 0;
		ListGuildIdHasApplied = guildIdHasApplied;

		GuildVO guildVoPlayer = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.guildData;
		// Starts from the player's cached guild score and takes the fresh value if the player's
		// guild appears in this page.
		int liveness = guildVoPlayer.IntegralRecent;
		if (count > 0)
		{
			for(int i=0; i<guilds.Count; i++)
			{
				// Ranks continue from the rows already loaded, computed before AddRange: with 20
				// loaded, this page gets 21 to 40.
				guilds[i].guild_rank = i + 1 + ListGuilds.Count;
				if(guilds[i].guild_id == guildVoPlayer.guild_id)
				{
					liveness = guilds[i].IntegralRecent;
				}
			}

			ListGuilds.AddRange(guilds);
			UpdateWrapTable();
		}

        // The my-rank block is refreshed even when the page is empty.
        UIGuildRankContent(myRank, liveness);
		UIGuildRankVisable(true);
	}

	void UIGuildRankContent(int rank, int integralRecent)
	{
		LblRank.text = rank.ToString();
        LblIntegralRecent.text = integralRecent.ToString();
	}

    /// <summary>
    /// Fills the my-rank block from the player's cached guild data instead of a server response.
    /// </summary>
    void UIGuildRankContent()
    {
        GuildVO vo = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.guildData;
        UIGuildRankContent(vo.guild_rank, vo.IntegralRecent);
    }

	void UIGuildRankVisable(bool visable)
	{
        GoMyRank.SetActive(visable);
	}

    void UpdateWrapTable()
    {
        // An empty list leaves ItemCount unchanged, so callers that empty the list set ItemCount
        // to 0 themselves.
        if (ListGuilds.Count != 0 && WrapTableGuilds.ItemCount != ListGuilds.Count)
        {
            WrapTableGuilds.ItemCount = ListGuilds.Count;
        }

		// IndexSelected <= 0 allows the search path, which sets 0 before raising the flag.
		if(isNeedSelectFirstItem && IndexSelected <= 0 && ListGuilds.Count > 0)
		{
			Transform tran = WrapTableGuilds.GetItemTranByIndex(0);
			// Row 0 may have no transform yet, so only the data and detail panel are set then.
			if(tran)
			{
				tran.GetComponent<UIGuildRankingItem>().OnSelected(true);
			}

			IndexSelected = 0;
			GuildVO guildVo = ListGuilds [IndexSelected];
			GuildInfo (guildVo.guild_captain , guildVo.guild_desc , GuildDefine.GetRequirementString(guildVo));
			isNeedSelectFirstItem = false;
		}
    }

    void OnGetGuildInfoByCaptain(int count, GuildVO guild)
    {
        GuildModel.Instance.OnGetGuildByCaptainNameResult -= OnGetGuildInfoByCaptain;
        ListGuilds.Clear();
        if (count > 0)
        {
            ListGuilds.Add(guild);
        }

        UpdateWrapTable();
    }

    void OnGetGuildInfoReceive(int count, GuildVO guild)
    {
        GuildModel.Instance.OnGetGuildInfoByNameOrIdReceive -= OnGetGuildInfoReceive;

        Loading.DismissSimple();
        // A positive count with a guild replaces the list with that guild; a positive count
        // without one shows a message box; zero clears the list and shows a toast.
        if (count > 0)
        {
            if (guild != null)
            {
				IndexSelected = 0;
				isNeedSelectFirstItem = true;
                WrapTableGuilds.ItemCount = 0;
                ListGuilds.Clear();
                ListGuilds.Add(guild);
                UpdateWrapTable();

                // After a search the my-rank block shows the player's own cached rank and score.
                UIGuildRankContent();
            }
            else
            {
                MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Guild_ErrorCode_notFindResult"), MsgBoxType.OK_ONLY);
            }
        }
        else
        {
            IndexSelected = -1;
            ListGuilds.Clear();
            UpdateWrapTable();
            Toast.MakeKeyText("Guild_Ranking_Search_Not_Such_Guild");
        }       
    }
	
	void OnClickJoinGuild()
	{
		if(IndexSelected < 0)
		{
			Toast.MakeKeyText("Guild_GuildNotSelectGuild");
			return;
		}
		
		// The selected guild and player are captured before the dialog, so the request uses them
		// even if the list changes while it is open.
		GuildVO guildSelected = ListGuilds[IndexSelected];
        PlayerData myPlayerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;

        MsgBox.Show(string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_You_Want_Join_Guild"), guildSelected.guild_name)
           , MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent mbEvent)
           {
               if (mbEvent == MsgBoxEvent.OK)
               {
                   GuildModel.Instance.OnAddApplicantResult -= AddApplicantResponse;
                   GuildModel.Instance.OnAddApplicantResult += AddApplicantResponse;
                   GuildSendData.AddApplicant(guildSelected.guild_id, myPlayerData.PlayerId);
                   Loading.ShowSimple();
               }
           });
	}

    void AddApplicantResponse(int result, int guildId, bool isJoinGuild)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnAddApplicantResult -= AddApplicantResponse;
        // Result 0 is success; isJoinGuild tells a direct join from a pending application.
        if (result == 0)
        {
			if (isJoinGuild) 
			{
				Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.GuildID = guildId;
                UIGuildScene.Instance.ResetSceneGuild();

                if (guildId > 0)
                {
                    ChatSystem.GetInstance().JoinGuildChannel();
                }
            } 
			else 
			{
				// Marks the guild at the current selection as applied, and WrapValue redraws the
				// rows to show it.
				ListGuildIdHasApplied.Add(ListGuilds[IndexSelected].guild_id);
				WrapTableGuilds.WrapValue();
			}
        }
        else
        {
			GuildErrorKey.HandleErrorKey(result);
        }
    }

    void QuickJoinResponse(int result, int guildId)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnQuickJoinResponse -= QuickJoinResponse;
        if (result == 0)
        {
            Toast.MakeKeyText("Guild_Quick_Join_Success");
            // Quick join stores the new id in guildData.guild_id, then resets the guild scene.
            Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.guildData.guild_id = guildId;

            if (guildId > 0)
            {
                ChatSystem.GetInstance().JoinGuildChannel();
            }

            UIGuildScene.Instance.ResetSceneGuild();
        }
        else
        {
			GuildErrorKey.HandleErrorKey(result);
        }
    }
}
