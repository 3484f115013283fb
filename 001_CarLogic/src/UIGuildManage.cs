/*
 * Lets a guild officer appoint a target member to an office. Showing the panel builds one toggle
 * per office level the player may manage and pre-checks the target's present office. Clicking a
 * toggle shows that office's permission text. Confirming sends a guild transfer for level 0, after
 * a confirmation box, or an office change for any other level. The reply then resets the guild
 * scene, or writes the new level back to the target and refreshes the member list.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;

public class UIGuildManage : UIBehaviour
{
	private const string _pathBtnsMng = "RootTween/Content/BtnsManage";
	private const string _pathBtnViceCaptain = "RootTween/Content/BtnsManage/BtnViceCaptain";
	private const string _pathBtnElite = "RootTween/Content/BtnsManage/BtnElite";
	private const string _pathBtnRegular = "RootTween/Content/BtnsManage/BtnRegular";
	private const string _pathBtnRookie = "RootTween/Content/BtnsManage/BtnRookie";
	private const string _pathBtnPresbyter = "RootTween/Content/BtnsManage/BtnPresbyte";
	private const string _pathBtnSenior = "RootTween/Content/BtnsManage/BtnSenior";
	private const string _pathBtnJonior = "RootTween/Content/BtnsManage/BtnJonior";

	private GameObject template;
	private UITable table;
	private UILabel lblLevelText;
	private UIButton btnConfirm;
	private UIScreenPlayTween screenTw;
	/// <summary>
	/// Chosen at confirm time, and applied to TargetGuildMember only after the server accepts the
	/// change.
	/// </summary>
	private int selectedOfficeLevel = -1;
	public GuildMemberVO TargetGuildMember = new GuildMemberVO();

	private List<UIToggle> togList = new List<UIToggle>();

	public override void OnInit()
	{
		template = UIHelper.FindNodeByPath<GameObject>("RootTween/MainTemplate", transform);
		table = UIHelper.FindNodeByPath<UITable>("RootTween/LeftLayout/Content/ClipPanel/Table", transform);
		lblLevelText = UIHelper.FindNodeByPath<UILabel>("RootTween/RightLayout/LabelLevelText", transform);
		btnConfirm = UIHelper.FindNodeByPath<UIButton>("RootTween/ButtonConfirm", transform);
		screenTw = gameObject.GetComponent<UIScreenPlayTween>();
	}

	public void OnEnable()
	{
		UIGuildScene.Instance.GenerateBgMsgbox(transform);
	}

	protected override void OnRegister()
	{
		AddButtonClick(btnConfirm, OnConfirmButtonClick);
	}

    protected override void UnRegister()
    {
    }

    public override void OnRelease()
	{
		GuildModel.Instance.OnTransferGuildResult -= OnGiveGuildToMemberResponse;
		GuildModel.Instance.OnChangeMemberOfficialLevelResult -= OnChangeMemberOfficialLevelResult;
	}

	public override bool Visable
	{
		// Visibility here is the GameObject's own active state, not the base implementation.
		get { return GameObjectTools.GetActive(gameObject); }
		set
		{
			gameObject.SetActive(value);
			if (value)
			{
				GuildMemberVO member = GlobalData.Instance.PlayerInfo.guildMemberData;
				int amountCanManageTogs = GuildDefine.GetAmountCanCtrl(member.office_level);
				// A value of -1 means the player may manage no office, so the panel closes again
				// right after opening.
				if (amountCanManageTogs == -1)
				{
					Toast.MakeKeyText("权限不足");
					gameObject.SetActive(false);
					return;
				}

				// The managed levels are consecutive and end just below the total office count.
				// For example, with 6 offices overall and 3 manageable, level starts at 3 and the
				// toggles are for levels 3, 4 and 5.
				int[] levelCanManage = new int[amountCanManageTogs];
				int amount = GuildPermissionCfg.GetOfficialCountManage(0);
				int amountMax = GuildPermissionCfg.GetOfficialCountManage(member.office_level);
				int level = amount - amountMax;
				for (int i = 0; i < amountMax; i++)
				{
					levelCanManage[i] = level++;
				}
				BuildToggles(levelCanManage);
			}
		}
	}

	private void BuildToggles(int[] level)
	{
		for (int i = table.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(table.transform.GetChild(i).gameObject);
		}

		togList.Clear();
		for (int i = 0, max = level.Length; i < max; i++)
		{
			int lvl = level[i];
			GameObject go = Instantiate(template);
			go.transform.parent = table.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.SetActive(true);

			UILabel lbl = go.transform.Find("Label").GetComponent<UILabel>();
			UIToggle tog = go.GetComponent<UIToggle>();
			// The level is stored on the toggle through UIDataBind and read back by both the click
			// handler and confirm.
			UIDataBind dataBind = go.AddComponent<UIDataBind>();

			go.name = lvl.ToString();
			lbl.text = GuildPermissionCfg.GetOfficialName(lvl);
			dataBind.parameter = lvl;
			AddToggleClick(tog, OnOfficeLevelToggleClick);
			togList.Add(tog);

			// Only the toggle matching the target's current office starts checked.
			tog.Set(lvl == TargetGuildMember.office_level);
		}

		table.repositionNow = true;
	}

	private void OnOfficeLevelToggleClick()
	{
		// The change event also fires for toggles turning off; only the toggle becoming checked
		// updates the permission text.
		if (!UIToggle.current.value)
		{
			return;
		}

		UIDataBind dataBind = UIToggle.current.GetComponent<UIDataBind>();
		int level = (int)dataBind.parameter;
		lblLevelText.text = GuildPermissionCfg.GetOfficialPermissionDesc(level);
	}

	private void OnConfirmButtonClick()
	{
		UIToggle selected = null;
		// The first checked toggle is taken. With none checked, confirm only plays the hide tween.
		for (int i = 0, max = togList.Count; i < max; i++)
		{
			if (togList[i].value)
			{
				selected = togList[i];
				break;
			}
		}

		if (selected == null)
		{
			screenTw.PlayHideTween();
			return;
		}

		UIDataBind dataBind = selected.GetComponent<UIDataBind>();
		selectedOfficeLevel = (int)dataBind.parameter;

		// Level 0 hands the whole guild to the target and needs explicit confirmation.
		if (selectedOfficeLevel == 0)
		{
			string desc = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_GuildTransfer_RootTween_Content_Transfer_LabelPS"),
				TargetGuildMember.player_name);
			MsgBox.Show(desc, MsgBoxType.OK_CANCEL, (MsgBoxEvent mEvent) =>
			{
				// Only BUTTON1 sends the transfer; any other answer drops it.
				if (mEvent == MsgBoxEvent.BUTTON1)
				{
					GuildModel.Instance.OnTransferGuildResult -= OnGiveGuildToMemberResponse;
					GuildModel.Instance.OnTransferGuildResult += OnGiveGuildToMemberResponse;
					GuildSendData.Transfer(GlobalData.Instance.PlayerInfo.GuildID, TargetGuildMember.player_id,
						TargetGuildMember.player_name);
					Loading.ShowSimple();
				}
			});
		}
		else
		{
			GuildModel.Instance.OnChangeMemberOfficialLevelResult -= OnChangeMemberOfficialLevelResult;
			GuildModel.Instance.OnChangeMemberOfficialLevelResult += OnChangeMemberOfficialLevelResult;
			GuildSendData.ChangeMemberOfficeLevel(GlobalData.Instance.PlayerInfo.GuildID, TargetGuildMember.player_id,
				selectedOfficeLevel);
			Loading.ShowSimple();
		}
	}

	private void OnGiveGuildToMemberResponse(int result)
	{
		Loading.DismissSimple();
		GuildModel.Instance.OnTransferGuildResult -= OnGiveGuildToMemberResponse;
		if (result == 0)
			UIGuildScene.Instance.ResetSceneGuild();
	}

	private void OnChangeMemberOfficialLevelResult(int result)
	{
		Loading.DismissSimple();
		GuildModel.Instance.OnChangeMemberOfficialLevelResult -= OnChangeMemberOfficialLevelResult;
		if (result != 0)
		{
			GuildErrorKey.HandleErrorKey(result);
			return;
		}

		Toast.MakeKeyText("Guild_AppointmentSuccess");
		// The member record is updated locally and the list redrawn, so the new office shows
		// without a re-fetch.
		TargetGuildMember.office_level = selectedOfficeLevel;
		if (UIGuildScene.Instance != null)
		{
			UIGuildScene.Instance.GuildInfo.WrapTable.WrapValue();
		}
		screenTw.PlayHideTween();
	}
}
