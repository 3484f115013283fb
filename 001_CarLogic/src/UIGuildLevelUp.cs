/*
 * Drives the guild level-up panel. Showing it asks the server for the player's member record, and
 * the reply fills a normal view with the next level's cost and unlocks, or a max-level label
 * instead. Each per-level value is read from parallel GuildDefine arrays at the position of the
 * guild's level inside GuildDefine.GuildLevel; the next position gives what the upgrade unlocks.
 * Confirming checks guild integral and diamonds and then sends an upgrade request. Its reply opens
 * a celebration overlay and re-fetches guild info, whose reply rebuilds the normal view and
 * refreshes GuildGrowth. Each server handler subscribes just before its request and detaches
 * itself when the reply arrives.
 */
using System;
using UnityEngine;
using CarRaceGlobal;

public class UIGuildLevelUp : UIBehaviour
{
	//	UI Object
	private UILabel lblDiamondCost;
	private UILabel lblIntegralConst;
	private UIButton btnConfirm;
	private UIGuildLogo GuildLogo;
	private UISprite sprLogoBackground;
	private UILabel lblMaxLevel;
	private GameObject rootNormal;
	private GameObject templateUnlock;
	private UITable tableCost;
	private UIGrid gridUnlock;
	private GameObject goFunctionUnlock;
	private GameObject rootLevelUp;
	private UIGuildLogo guildLogoLevelUpLogo;
	private UILabel lblLevelCur;
	private UILabel lblLevelNext;
	private UIButton btnBlackScreen;
	private UIGrid gridLevelUpUnlock;
	private GameObject templateLevelUpUnlock;
	/// <summary>
	/// Refreshed by OnGetGuildByIdResult once the upgraded guild data has arrived.
	/// </summary>
	public UIGuildGrowth GuildGrowth;

	[HideInInspector]
	public Action OnClose;

	/// <summary>
	/// The Normal subtree holds the cost and unlock preview, and the LevelUp subtree holds the
	/// overlay shown after a successful upgrade.
	/// </summary>
	public override void OnInit()
	{
		lblDiamondCost = UIHelper.FindNodeByPath<UILabel>("RootTween/Content/Normal/Cost/LblCostDiamond", transform);
		lblIntegralConst = UIHelper.FindNodeByPath<UILabel>("RootTween/Content/Normal/Cost/LblCostIntegral", transform);
		btnConfirm = UIHelper.FindNodeByPath<UIButton>("RootTween/Content/Normal/ButtonConfirm", transform);
		GuildLogo = UIHelper.FindNodeByPath<UIGuildLogo>("RootTween/Content/Normal/RootLogo", transform);
		lblMaxLevel = UIHelper.FindNodeByPath<UILabel>("RootTween/Content/LabelMaxLevel", transform);
		rootNormal = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/Normal", transform);
		templateUnlock = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/Normal/Profit/Template", transform);
		tableCost = UIHelper.FindNodeByPath<UITable>("RootTween/Content/Normal/Cost", transform);
		gridUnlock = UIHelper.FindNodeByPath<UIGrid>("RootTween/Content/Normal/Profit/ClipPanel/Table", transform);
		rootLevelUp = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/LevelUp", transform);
		guildLogoLevelUpLogo = UIHelper.FindNodeByPath<UIGuildLogo>("RootTween/Content/LevelUp/cheduishengji/ani/ditu/RootLogo", transform);
		lblLevelCur = UIHelper.FindNodeByPath<UILabel>("RootTween/Content/LevelUp/LabelCurLevel", transform);
		lblLevelNext = UIHelper.FindNodeByPath<UILabel>("RootTween/Content/LevelUp/LabelNextLevel", transform);
		btnBlackScreen = UIHelper.FindNodeByPath<UIButton>("RootTween/Content/LevelUp/BlackScreen", transform);
		gridLevelUpUnlock = UIHelper.FindNodeByPath<UIGrid>("RootTween/Content/LevelUp/ClipPanel/Table", transform);
		templateLevelUpUnlock = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/LevelUp/ClipPanel/Tempate", transform);
		goFunctionUnlock = UIHelper.FindNodeByPath<GameObject>("RootTween/Content/LevelUp/Label2", transform);
	}

	public void OnEnable()
	{
		UIGuildScene.Instance.GenerateBgMsgbox(transform);
	}

	void OnDisable()
	{
		UIGuildScene.Instance.HideBgMsgbox();
	}

	protected override void OnRegister()
	{
		AddButtonClick(btnConfirm, OnConfirmButtonClick);
		AddButtonClick(btnBlackScreen, OnLevelUpBlackScreenClick);
	}

    protected override void UnRegister()
    {
    }

    public override void OnRelease()
	{
		// Drops both server-reply handlers, so a reply that arrives after release does not touch
		// this panel's UI.
		GuildModel.Instance.OnGetGuildMemberResult -= OnGetMemberInfoByIdResult;
		GuildModel.Instance.OnGetGuildInfoByIdReceive -= OnGetGuildByIdResult;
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
				// Removing the handler before adding it keeps a single subscription, even when the
				// panel is shown again before the last reply came back.
				GuildModel.Instance.OnGetGuildMemberResult -= OnGetMemberInfoByIdResult;
				GuildModel.Instance.OnGetGuildMemberResult += OnGetMemberInfoByIdResult;

				PlayerData player = GlobalData.Instance.PlayerInfo;
				GuildSendData.GetMemberInfoById(player.guildData.guild_id, player.PlayerId);
				// The normal view stays hidden until OnGetMemberInfoByIdResult has the fresh
				// member record and rebuilds it.
				rootNormal.SetActive(false);
			}
			else
			{
				OnClose();
			}
		}
	}

	private void OnGetMemberInfoByIdResult(GuildMemberVO member, int result)
	{
		// Each show sends one request and handles one answer. A nonzero result is an error code
		// for GuildErrorKey, and it leaves the normal view hidden.
		GuildModel.Instance.OnGetGuildMemberResult -= OnGetMemberInfoByIdResult;
		if (result != 0)
		{
			GuildErrorKey.HandleErrorKey(result);
			return;
		}

		rootNormal.SetActive(true);
		GlobalData.Instance.PlayerInfo.guildMemberData = member;
		UpdateUI();
	}

	/// <summary>
	/// The guild level is first mapped to its position in GuildDefine.GuildLevel. That position,
	/// not the level itself, indexes the cost arrays, and position + 1 indexes the unlock arrays.
	/// </summary>
	private void UpdateUI()
	{
		GuildVO guildInfo = GlobalData.Instance.PlayerInfo.guildData;
		int index = guildInfo.guild_level;
		int indexNext = index + 1;

		GuildLogo.SetUI(guildInfo.guild_logo, 1f);

		int indexLevelArray = Array.FindIndex<int>(GuildDefine.GuildLevel, (int val) => { return guildInfo.guild_level == val; });
		int indexLevelArrayNext = indexLevelArray + 1;

		int indexMax = GuildDefine.GuildLevel.Length - 1;
		// The last table position has no next level. For example, with five entries indexMax is 4,
		// so a guild found at position 4 sees only the max-level label.
		if (indexLevelArray >= indexMax)
		{
			lblMaxLevel.gameObject.SetActive(true);
			rootNormal.SetActive(false);
			return;
		}
		
		lblMaxLevel.gameObject.SetActive(false);
		rootNormal.SetActive(true);

		int price = GuildDefine.IntegralThreshold[indexLevelArray];
		int integralConst = GuildDefine.PriceLevelUp[indexLevelArray];

		// The diamond label shows the PriceLevelUp entry and the integral label shows the
		// IntegralThreshold entry. A zero cost hides its label, and tableCost repositions so the
		// remaining label closes the gap.
		lblDiamondCost.text = integralConst.ToString();
		lblDiamondCost.gameObject.SetActive(integralConst != 0);
		lblIntegralConst.text = price.ToString();
		lblIntegralConst.gameObject.SetActive(price != 0);
		tableCost.repositionNow = true;

		for (int i=gridUnlock.transform.childCount-1; i>=0; i--)
			Destroy(gridUnlock.transform.GetChild(i).gameObject);

		// The member-cap row for the next position is always added. Skill and shop rows are added
		// only when they are configured.
		GameObject goSingleton = Instantiate(templateUnlock);
		goSingleton.SetActive(true);
		UILabel lblUnlock = goSingleton.transform.Find<UILabel>("Label");
		int maxMember = GuildDefine.GuildMemberMax[indexLevelArrayNext];
		lblUnlock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Donation_MaxMemberNum"), maxMember);
		// Assigning transform.parent keeps the world transform, so local position and scale are
		// reset to put the clone at the grid's origin before the grid lays it out.
		goSingleton.transform.parent = gridUnlock.transform;
		goSingleton.transform.localPosition = Vector3.zero;
		goSingleton.transform.localScale = Vector3.one;

		int skillId = GuildDefine.SkillIdOpen[indexLevelArrayNext];
		// A skill id of zero or less means this level unlocks no skill.
		if (skillId > 0)
		{
			GuildSkillVo skill = Singleton<GuildConfig>.Instance.Get(skillId);

			goSingleton = Instantiate(templateUnlock);
			goSingleton.SetActive(true);
			lblUnlock = goSingleton.transform.Find<UILabel>("Label");
			lblUnlock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Donation_UnlockSkill"), skill.skill_name);
			goSingleton.transform.parent = gridUnlock.transform;
			goSingleton.transform.localPosition = Vector3.zero;
			goSingleton.transform.localScale = Vector3.one;
		}

		int shopItemID = GuildDefine.UnlockShopItemID[indexLevelArrayNext];
		MallItemVo item = ShopDataManager.GetInstance().GetItemInfoByTemplateId(shopItemID);
		if (item != null && !string.IsNullOrEmpty(item.Template_itemName))
		{
			goSingleton = Instantiate(templateUnlock);
			goSingleton.SetActive(true);
			lblUnlock = goSingleton.transform.Find<UILabel>("Label");
			lblUnlock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Donation_UnlockItem"), item.Template_itemName);
			goSingleton.transform.parent = gridUnlock.transform;
			goSingleton.transform.localPosition = Vector3.zero;
			goSingleton.transform.localScale = Vector3.one;
		}

		gridUnlock.repositionNow = true;
	}

	/// <summary>
	/// This runs from OnGuildUpgradResult before guild info is re-fetched, so guildData still holds
	/// the old level. lblLevelCur shows that level, lblLevelNext shows it plus one, and the unlock
	/// rows read the next table position.
	/// </summary>
	private void UpdateLevelUpUI()
	{
		GuildVO guildInfo = GlobalData.Instance.PlayerInfo.guildData;
		int index = guildInfo.guild_level;
		int indexNext = index + 1;

        GuildLogoVO guildLogo = GuildDefine.GetLogoByID(guildInfo.guild_logo);
		guildLogoLevelUpLogo.SetUI(guildInfo.guild_logo, 1f);

		int indexLevelArray = Array.FindIndex<int>(GuildDefine.GuildLevel, (int val) => { return guildInfo.guild_level == val; });
		int indexLevelArrayNext = indexLevelArray + 1;

		int indexMax = GuildDefine.GuildLevel.Length - 1;
		// If the cached level is already the last entry, there is nothing to list, and the overlay
		// is closed at once.
		if (indexLevelArray >= indexMax)
		{
			OnLevelUpBlackScreenClick();
			return;
		}

		// Children are deactivated and destroyed immediately rather than at frame end, so the
		// GetChildList count below sees only the rows added in this call.
		for (int i = gridLevelUpUnlock.transform.childCount - 1; i >= 0; i--)
		{
			GameObject go = gridLevelUpUnlock.transform.GetChild(i).gameObject;
			go.SetActive(false);
			DestroyImmediate(go);
		}

		lblLevelCur.text = index.ToString();
		lblLevelNext.text = indexNext.ToString();

		// Unlike the normal view, the overlay has no member-cap row; it lists only a skill and a
		// shop item when they are configured.
		int skillId = GuildDefine.SkillIdOpen[indexLevelArrayNext];
		if (skillId > 0)
		{
			GuildSkillVo skill = Singleton<GuildConfig>.Instance.Get(skillId);
			GameObject goSingleton = Instantiate(templateLevelUpUnlock);
			goSingleton.SetActive(true);
			UILabel lblUnlock = goSingleton.transform.Find<UILabel>("Label");
			lblUnlock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Donation_UnlockSkill"), skill.skill_name);
			goSingleton.transform.parent = gridLevelUpUnlock.transform;
			goSingleton.transform.localPosition = Vector3.zero;
			goSingleton.transform.localScale = Vector3.one;
		}

		int shopItemID = GuildDefine.UnlockShopItemID[indexLevelArrayNext];
		MallItemVo item = ShopDataManager.GetInstance().GetItemInfoByTemplateId(shopItemID);
		if (item != null && !string.IsNullOrEmpty(item.Template_itemName))
		{
			GameObject goSingleton = Instantiate(templateLevelUpUnlock);
			goSingleton.SetActive(true);
			UILabel lblUnlock = goSingleton.transform.Find<UILabel>("Label");
			lblUnlock.text =string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Donation_UnlockItem"), item.Template_itemName);
			goSingleton.transform.parent = gridLevelUpUnlock.transform;
			goSingleton.transform.localPosition = Vector3.zero;
			goSingleton.transform.localScale = Vector3.one;
		}

		gridLevelUpUnlock.repositionNow = true;

		goFunctionUnlock.SetActive(gridLevelUpUnlock.GetChildList().Count > 0);
	}

	private void OnGuildUpgradResult(int result)
	{
		GuildModel.Instance.OnUpgradGuildResult -= OnGuildUpgradResult;
		Loading.DismissSimple();
		if (result != 0)
		{
			GuildErrorKey.HandleErrorKey(result);
			return;
		}

		// The overlay opens on the pre-upgrade data. The request below brings the new level, and
		// OnGetGuildByIdResult then redraws the normal view.
		rootLevelUp.SetActive(true);
		UpdateLevelUpUI();

		GuildVO guildInfo = GlobalData.Instance.PlayerInfo.guildData;
		GuildModel.Instance.OnGetGuildInfoByIdReceive -= OnGetGuildByIdResult;
		GuildModel.Instance.OnGetGuildInfoByIdReceive += OnGetGuildByIdResult;

		GuildSendData.GetGuildInfoById(guildInfo.guild_id);
	}

	private void OnGetGuildByIdResult(int result, GuildVO guildInfo)
	{
		Loading.DismissSimple();
		GuildModel.Instance.OnGetGuildInfoByIdReceive -= OnGetGuildByIdResult;
		if (result != 0)
		{
			GuildErrorKey.HandleErrorKey(result);
			return;
		}

		GlobalData.Instance.PlayerInfo.guildData = guildInfo;
		UpdateUI();

		GuildGrowth.Reflash();
	}

	/// <summary>
	/// The guild's integral must first reach IntegralThreshold at the current table position, and
	/// then the PriceLevelUp entry is checked in diamonds. When HasEnoughMoney returns true, the
	/// callback runs at once. Otherwise the upgrade is left to HasEnoughMoney, which is handed the
	/// same callback.
	/// </summary>
	void OnConfirmButtonClick()
	{
		PlayerData player = GlobalData.Instance.PlayerInfo;
		GuildVO guildInfo = GlobalData.Instance.PlayerInfo.guildData;
		int index = Array.FindIndex<int>(GuildDefine.GuildLevel, (int val) => { return guildInfo.guild_level == val; });

		int integralConst = GuildDefine.IntegralThreshold[index];
		if (guildInfo.guild_integral < integralConst)
		{
			Toast.MakeKeyText("Guild_Levelup_NotEnoughIntegral");
			return;
		}

		System.Action callback = () => { DoLevelUp(guildInfo); };
		if (UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, GuildDefine.PriceLevelUp[index], true, callback))
			callback();
	}

	private void DoLevelUp(GuildVO guildInfo)
	{
		GuildModel.Instance.OnUpgradGuildResult -= OnGuildUpgradResult;
		GuildModel.Instance.OnUpgradGuildResult += OnGuildUpgradResult;
		Loading.ShowSimple();
		// Asks for the cached guild level plus one.
		GuildSendData.Upgrade(guildInfo.guild_id, guildInfo.guild_level + 1);
	}

	/// <summary>
	/// Hides only the overlay; the normal view underneath stays as it is.
	/// </summary>
	void OnLevelUpBlackScreenClick()
	{
		rootLevelUp.SetActive(false);
	}
}
