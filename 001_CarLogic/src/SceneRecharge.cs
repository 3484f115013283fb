/*
 * Static entry points for the recharge scene. They check per-type open switches in GlobalConfig,
 * then either switch the already-visible recharge window to a type or push the Recharge scene with
 * the type as its subId, and they record a recharge reason. OnEnter reads that subId back to
 * select the tab. OnExit fires and clears the window-close event and resets the reason to None.
 */
using System;

internal class SceneRecharge : SceneGame
{
	private static bool hasFirstRecharge = false;

	private static bool needShowRechargeTipe = false;

	/// <summary>
	/// Write-only; every assignment fires FirstRechargeStatusChange, even when the value does not
	/// change.
	/// </summary>
	public static bool HasFirstRecharge
	{
		set
		{
			hasFirstRecharge = value;
			D.Log("set hasFirstRecharge=" + hasFirstRecharge);
			if (SceneRecharge.FirstRechargeStatusChange != null)
			{
				SceneRecharge.FirstRechargeStatusChange();
			}
		}
	}

	public static bool NeedShowRechargeTipe
	{
		get
		{
			D.Log("get hasFirstRecharge=" + hasFirstRecharge);
			return needShowRechargeTipe;
		}
		set
		{
			needShowRechargeTipe = value;
		}
	}

	public static bool IsPoped = false;

	public static bool isSimple = false;

	/// <summary>
	/// Starts as an empty delegate, so it stays non-null until something assigns null to it.
	/// </summary>
	public static Action FirstRechargeStatusChange = delegate
	{
	};

	public static bool IsPopedQQPrivileges = false;

	public static QQPrivileges.PageType QQPrivilegesPageType = QQPrivileges.PageType.Help;

	public static void CreateSimpleRechargeWindow(RechargeType rechargeType)
	{
		// Only the Box type is gated by CheckCanFirstRecharge; every other type always shows the
		// first-recharge window.
		if (rechargeType == RechargeType.Box && !CheckCanFirstRecharge())
		{
			return;
		}
		UIFirstRecharge.ShowWindow(null, delegate(UIFirstRecharge recharge)
		{
			recharge.OnVisbaleCallBack = delegate(bool visible)
			{
				if (!visible)
				{
					Singleton<global::TipManager>.Instance.Click(global::FocusId.DiamondGambleFocus, 16, false, 1);
				}
			};
		});
	}

	public static bool CreateRechargeWindow(RechargeType rechargeType = RechargeType.Recharge, global::RechargeDataAmbush.RechargeReason rechargeReason = global::RechargeDataAmbush.RechargeReason.None, Action onVIPLevelMax = null)
	{
		if (CheckNoOpenWithTips(rechargeType))
		{
			return false;
		}
		int vipLevel = (int)global::Singleton<global::CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
		// A VIP request at or above max_level returns false only when onVIPLevelMax is given;
		// without it the window still opens.
		if (rechargeType == RechargeType.VIP && vipLevel >= global::VipCommon.max_level && onVIPLevelMax != null)
		{
			onVIPLevelMax();
			return false;
		}
		isSimple = false;
		// If the recharge window is already visible, its tab is switched in place instead of
		// pushing the scene again.
		if (RechargeWindowLogic.Instance.CurrentWindow != null && RechargeWindowLogic.Instance.CurrentWindow.gameObject.activeSelf)
		{
			RechargeWindowLogic.Instance.CurrentWindow.setCurrentType(rechargeType);
		}
		else
		{
			global::Singleton<global::SceneManager>.Instance.PushScene(SceneId.Recharge, (int)rechargeType);
		}
		global::RechargeDataAmbush.setRechargeReason(rechargeReason);
		return true;
	}

	public static bool CheckCanFirstRecharge()
	{
		return GlobalConfig.IsOpenFirstRecharge && !hasFirstRecharge;
	}

	private static bool CheckNoOpenByType(RechargeType rechargeType)
	{
		// Types not named here count as open and yield false.
		return (rechargeType == RechargeType.Recharge && !GlobalConfig.IsOpenRecharge) || (rechargeType == RechargeType.Box && !GlobalConfig.IsOpenFirstRecharge) || (rechargeType == RechargeType.MonthCard && !GlobalConfig.IsOpenMonthCard) || (rechargeType == RechargeType.VIP && !GlobalConfig.IsOpenVipMain) || (rechargeType == RechargeType.QQPrivileges && !GlobalConfig.IsOpenQQvip);
	}

	public static bool CheckNoOpenWithTips(RechargeType rechargeType)
	{
		return CheckNoOpenByType(rechargeType);
	}

	public static bool CheckRechargeNoOpenWithTips()
	{
		if (CheckNoOpenByType(RechargeType.Recharge))
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("钻石余额不足"), 2f, ToastMark.correct);
			return true;
		}
		return false;
	}

	public override void OnEnter(UnityEngine.GameObject obj)
	{
		base.OnEnter(obj);
		RechargeWindowLogic.Instance.CurrentWindow.setCurrentType((RechargeType)subId);
		if (subId == 0)
		{
			RechargeDataAmbush.SendData(AmbushEvent.EnterFirstPayScence, RechargeDataAmbush.DataType.ID | RechargeDataAmbush.DataType.LEVEL);
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		if (TargetObject != null)
		{
			if (UIRechargeWindow.OnWindowCloseEvent != null)
			{
				UIRechargeWindow.OnWindowCloseEvent();
			}
			// The close handler is cleared after one call, so it fires at most once per
			// registration.
			UIRechargeWindow.OnWindowCloseEvent = null;
			NGUITools.SetActive(TargetObject, false);
		}
		// Resetting here means a reason set by CreateRechargeWindow lasts only until this scene
		// exits.
		RechargeDataAmbush.setRechargeReason(RechargeDataAmbush.RechargeReason.None);
	}
}
