/*
 * Runs a window where the player spends diamonds for gold, either once or in a multi use. Opening
 * it registers listeners and a receiver, asks the server for status and plays an opening animation
 * on a prefab that is loaded on first use. A status reply (updateState) fills the labels and
 * caches the prices that onBuy and onSureMulti check against diamonds plus cash coupons before
 * sending a use request. A use reply (updateHistory) sums the gold, may show a multiplier effect,
 * adds the results to a static capped history and asks for fresh status. Closing the window
 * removes the listeners.
 */
using Assets.Scripts.Custom.Utils;
using CarRaceGlobal;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILuckyCat : UIBase
{
	public UILabel labelRestTimes;

	public UILabel labelTimes;

	public UILabel labelNeedDiamond;

	public UILabel labelGainMoney;

	public GameObject containerBuy;

	public GameObject containerSoldOut;

	public UIDynamicTable tableHistory;

	public UIButton buttonMultiBuy;

	public UIButton buttonBuy;

	public GameObject effectJinBi;

	public UIPanel panelMulti;

	public UILabel labelTimesMulti;

	public UILabel labelNeedDiamondMulti;

	public UILabel labelGainMoneyMulti;

	public UILabel labelRealGold;

	public GameObject multiplyUI;

	public UILabel labelButtonBuy;

	public UILabel labelButtonMultiBuy;

	public UILabel labelSoldOut1;

	public UILabel labelSoldOut2;

	public UILabel labelShowVIP;

	public UILabel labelGetMultiplyUI;

	public UILabel labelMoneyMultiplyUI;

	/// <summary>
	/// Static, so the history outlives each window instance; it is kept newest first and belongs to
	/// the player in listHistoryID.
	/// </summary>
	private static List<LuckyCatData> listHistory = new List<LuckyCatData>();

	/// <summary>
	/// Player id that owns listHistory; setDisplay clears the history when a different player opens
	/// the window.
	/// </summary>
	private static int listHistoryID = 0;

	private static readonly int HISTORY_MAX_LIMIT = 20;

	private LuckyCatReceiver receiver;

	/// <summary>
	/// Single-use price from the last status reply; reset to 0 on each open until updateState fills
	/// it.
	/// </summary>
	private int needDiamond = 0;

	private int needMultiDiamond = 0;

	/// <summary>
	/// Looked up on each access and null until the lazily loaded prefab is parented under
	/// LeftContainer; PlayEffectAnimation uses that null to decide whether to load it. Unity's
	/// overloaded == also makes destroyed objects compare as null.
	/// </summary>
	private Transform luckyCatEffect
	{
		get
		{
			if (this == null || base.gameObject == null)
			{
				return null;
			}
			return base.transform.FindChild("RootTween/Root/LeftContainer/zhaocaimao/mianpian");
		}
	}

	/// <summary>
	/// Digit sprite that DoPlayMultiEffect shows only for multipliers of 10 or more; null until the
	/// multiplier prefab is loaded, which playMultiEffect uses to decide whether to load it.
	/// </summary>
	private UISprite multiplyNum1
	{
		get
		{
			if (this == null || base.gameObject == null)
			{
				return null;
			}
			Transform digitNode = multiplyUI.transform.FindChild("zhaocaimao_baoji/Panel/anim/zhi1");
			if (digitNode)
			{
				return digitNode.GetComponent<UISprite>();
			}
			return null;
		}
	}

	/// <summary>
	/// The other multiplier digit sprite, always shown while the effect plays; null before the
	/// prefab is loaded.
	/// </summary>
	private UISprite multiplyNum2
	{
		get
		{
			if (this == null || base.gameObject == null)
			{
				return null;
			}
			Transform digitNode = multiplyUI.transform.FindChild("zhaocaimao_baoji/Panel/anim/zhi11");
			if (digitNode)
			{
				return digitNode.GetComponent<UISprite>();
			}
			return null;
		}
	}

	/// <summary>
	/// Fills fixed labels from the localized text table; the multi-buy button is visible only when
	/// GlobalConfig.IsOpenVipMain is set.
	/// </summary>
	public override void OnInit()
	{
		base.OnInit();
		tableHistory.OnItemChange = itemChange;
		labelButtonBuy.text = Singleton<UIText>.Instance.GetTextValue("Luckycat_LuckyMoney");
		labelButtonMultiBuy.text = Singleton<UIText>.Instance.GetTextValue("Luckycat_MultiLuckyMoney");
		labelSoldOut1.text = Singleton<UIText>.Instance.GetTextValue("Luckycat_TodayLuckyNoTimes");
		labelSoldOut2.text = Singleton<UIText>.Instance.GetTextValue("Luckycat_PromoteVIPIncreaseTimes");
		labelShowVIP.text = Singleton<UIText>.Instance.GetTextValue("Luckycat_Show") + "VIP";
		labelGetMultiplyUI.text = Singleton<UIText>.Instance.GetTextValue("Luckycat_Get");
		labelMoneyMultiplyUI.text = Singleton<UIText>.Instance.GetTextValue("CAR_RECHARGE_GOLD");
		buttonMultiBuy.gameObject.SetActive(GlobalConfig.IsOpenVipMain);
	}

	public override void OnRelease()
	{
		base.OnRelease();
	}

	/// <summary>
	/// On open: prices are reset, the row count is taken from the cached history, any leftover
	/// multiplier effect is hidden, and listeners are added before LuckyCatGetInfo is sent so the
	/// reply has a handler. The loading indicator stays until updateState dismisses it. On close:
	/// listeners and the receiver are removed and the coin effect is hidden.
	/// </summary>
	public void setDisplay(bool isDisplay)
	{
		if (isDisplay)
		{
			needDiamond = 0;
			needMultiDiamond = 0;
			if (listHistoryID != Singleton<GlobalData>.Instance.PlayerInfo.PlayerId)
			{
				listHistory.Clear();
			}
			listHistoryID = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
			tableHistory.Count = listHistory.Count;
			playMultiEffect(isPlay: false);
			AddListener();
			LuckyCatSend.LuckyCatGetInfo();
			Loading.ShowSimple();
			PlayEffectAnimation(LuckyCatState.Open);
		}
		else
		{
			playMultiEffect(isPlay: false);
			RemoveListener();
			effectJinBi.SetActive(value: false);
		}
		base.gameObject.SetActive(isDisplay);
	}

	/// <summary>
	/// Fills one history row; idx indexes listHistory, newest first. The crit label appears only
	/// for multipliers above 1, for example 3 is formatted into the Luckycat_CritxXX text.
	/// </summary>
	public void itemChange(int idx, Transform tran)
	{
		tran.FindChild("LabelUse").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("Luckycat_Use");
		tran.FindChild("LabelGet").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("Luckycat_Get");
		tran.FindChild("LabelUseDiamond").GetComponent<UILabel>().text = listHistory.ToArray()[idx].diamond + string.Empty;
		tran.FindChild("LabelGetMoney").GetComponent<UILabel>().text = listHistory.ToArray()[idx].gold + string.Empty;
		int multiply = listHistory.ToArray()[idx].multiply;
		if (multiply > 1)
		{
			tran.FindChild("LabelCrit").GetComponent<UILabel>().text = string.Format(Singleton<UIText>.Instance.GetTextValue("Luckycat_CritxXX"), multiply);
			tran.FindChild("LabelCrit").gameObject.SetActive(value: true);
		}
		else
		{
			tran.FindChild("LabelCrit").gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// The null check keeps repeated calls from registering a second receiver under id 81;
	/// UnregisterReceiver nulls the field so the next open creates a fresh one.
	/// </summary>
	private void RegisterReceiver()
	{
		if (receiver == null)
		{
			receiver = new LuckyCatReceiver();
			Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(81, receiver);
		}
	}

	private void UnregisterReceiver()
	{
		if (receiver != null)
		{
			Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(81, receiver);
			receiver = null;
		}
	}

	public void AddListener()
	{
		Singleton<LuckyCatAction>.Instance.AddLuckyCatInfoListener(updateState);
		Singleton<LuckyCatAction>.Instance.AddLuckyCatUseListener(updateHistory);
		RegisterReceiver();
	}

	public void RemoveListener()
	{
		Singleton<LuckyCatAction>.Instance.RemoveLuckyCatInfoListener(updateState);
		Singleton<LuckyCatAction>.Instance.RemoveLuckyCatUseListener(updateHistory);
		UnregisterReceiver();
	}

	/// <summary>
	/// D2 pads to two digits, so 5 shows as "05"; zero or fewer shows the sold-out container
	/// instead of the buy container.
	/// </summary>
	private void updateRestTimes(int restTimes)
	{
		labelRestTimes.text = $"{restTimes:D2}";
		if (restTimes > 0)
		{
			containerBuy.SetActive(value: true);
			containerSoldOut.SetActive(value: false);
		}
		else
		{
			containerBuy.SetActive(value: false);
			containerSoldOut.SetActive(value: true);
		}
	}

	/// <summary>
	/// Handles a status reply: the total appears as "/" plus two digits (10 gives "/10"), and the
	/// cached prices become what onBuy and onSureMulti compare against.
	/// </summary>
	private void updateState(LuckyCatInfoData data)
	{
		labelTimes.text = "/" + $"{data.totalCount:D2}";
		updateRestTimes(data.countLeft);
		labelNeedDiamond.text = data.needDiamond + string.Empty;
		labelGainMoney.text = data.gainGold + string.Empty;
		labelTimesMulti.text = data.nextMutiNum + string.Empty;
		labelNeedDiamondMulti.text = data.needDiamondMuti + string.Empty;
		labelGainMoneyMulti.text = data.gainGoldMuti + string.Empty;
		needDiamond = data.needDiamond;
		needMultiDiamond = data.needDiamondMuti;
		Loading.DismissSimple();
	}

	/// <summary>
	/// If the digit sprite is missing, the multiplier prefab is loaded asynchronously, parented
	/// under multiplyUI, tied to the HalfBoard texture for render order, and only then played.
	/// setDisplay calls this with isPlay false, which hides the effect and also triggers that first
	/// load.
	/// </summary>
	private void playMultiEffect(bool isPlay, int multiTime = 0, int totalGold = 0)
	{
		if (!(this == null) && !(base.gameObject == null))
		{
			if (multiplyNum1 == null)
			{
				Singleton<ResourcesManager>.Instance.CreatBaseMultPrefab("zhaocaimao_baoji", delegate(BaseGenerate bg, object o)
				{
					GameObject baseObjectInstance = bg.BaseObjectInstance;
					baseObjectInstance.name = bg.BaseLoadObject.name;
					baseObjectInstance.transform.SetParent(multiplyUI.transform, worldPositionStays: false);
					UITexture halfBoard = multiplyUI.transform.FindChild("GameObject/HalfBoard").gameObject.GetComponent<UITexture>();
					baseObjectInstance.transform.FindChild("Panel/anim").gameObject.GetComponent<RenderQueueUtilEx>().basicWidget = halfBoard;
					DoPlayMultiEffect(isPlay, multiTime, totalGold);
				}, string.Empty);
			}
			else
			{
				DoPlayMultiEffect(isPlay, multiTime, totalGold);
			}
		}
	}

	/// <summary>
	/// With isPlay false this only hides multiplyUI. Otherwise it shows the total gold, draws
	/// multiTime with the ten digit sprite names (12 shows both digits, 7 hides multiplyNum1),
	/// fades both digits in from alpha 0, and hides the whole effect after 2.8 seconds.
	/// </summary>
	private void DoPlayMultiEffect(bool isPlay, int multiTime = 0, int totalGold = 0)
	{
		multiplyUI.SetActive(isPlay);
		if (isPlay)
		{
			labelRealGold.text = totalGold.ToString();
			if (multiTime >= 10)
			{
				multiplyNum1.gameObject.SetActive(value: true);
			}
			else
			{
				multiplyNum1.gameObject.SetActive(value: false);
			}
			UISprite[] numObj = new UISprite[2]
			{
				multiplyNum2,
				multiplyNum1
			};
			string[] numStr = new string[10]
			{
				"HotScene_zhaocaimaoshuzi_Background_Normal0",
				"HotScene_zhaocaimaoshuzi_Background_Normal1",
				"HotScene_zhaocaimaoshuzi_Background_Normal2",
				"HotScene_zhaocaimaoshuzi_Background_Normal3",
				"HotScene_zhaocaimaoshuzi_Background_Normal4",
				"HotScene_zhaocaimaoshuzi_Background_Normal5",
				"HotScene_zhaocaimaoshuzi_Background_Normal6",
				"HotScene_zhaocaimaoshuzi_Background_Normal7",
				"HotScene_zhaocaimaoshuzi_Background_Normal8",
				"HotScene_zhaocaimaoshuzi_Background_Normal9"
			};
			Utils.ShowNumber(numObj, numStr, multiTime);
			TweenAlpha tweenAlpha = TweenAlpha.Begin(multiplyNum2.gameObject, 1.1f, 1f);
			tweenAlpha.method = UITweener.Method.EaseIn;
			tweenAlpha.from = 0f;
			TweenAlpha tweenAlpha2 = TweenAlpha.Begin(multiplyNum1.gameObject, 1f, 1f);
			tweenAlpha2.method = UITweener.Method.EaseIn;
			tweenAlpha2.from = 0f;
			Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
			{
				if (multiplyUI != null)
				{
					multiplyUI.SetActive(value: false);
				}
			}, 2.8f);
		}
	}

	/// <summary>
	/// A result of 0 means success, and any other result is ignored. On success the list must hold
	/// at least one entry. Gold is summed over all entries: results of 100, 200 and 100 give 400 in
	/// the effect. The multiplier is taken from the last entry.
	/// </summary>
	private void updateHistory(int result, int count, List<LuckyCatData> list)
	{
		if (result == 0)
		{
			int totalGold = 0;
			int multiply = 0;
			for (int i = 0; i < list.Count; i++)
			{
				totalGold += list[i].gold;
			}
			multiply = list[list.Count - 1].multiply;
			if (list.Count == 1)
			{
				multiply = list[0].multiply;
			}
			if (multiply > 1)
			{
				playMultiEffect(isPlay: true, multiply, totalGold);
			}
			// Reversing and then inserting at index 0 puts this batch ahead of older rows, in
			// reversed order.
			list.Reverse();
			listHistory.InsertRange(0, list);
			// Trims the oldest rows: 18 stored plus 5 new gives 23, so 3 are removed starting at
			// index 20.
			if (listHistory.Count > HISTORY_MAX_LIMIT)
			{
				listHistory.RemoveRange(HISTORY_MAX_LIMIT, listHistory.Count - HISTORY_MAX_LIMIT);
			}
			tableHistory.Count = listHistory.Count;
			updateRestTimes(count);
			// Shows the coin animation, then asks for status again so that the prices and counts
			// shown are refreshed.
			PlayEffectAnimation(LuckyCatState.Money);
			LuckyCatSend.LuckyCatGetInfo();
		}
	}

	/// <summary>
	/// Loads the cat prefab under LeftContainer on first use, ties its render order to the
	/// background sprite, then plays the clip for the given state.
	/// </summary>
	private void PlayEffectAnimation(LuckyCatState state)
	{
		if (!(this == null) && !(base.gameObject == null))
		{
			if (luckyCatEffect == null)
			{
				Singleton<ResourcesManager>.Instance.CreatBaseMultPrefab("zhaocaimao", delegate(BaseGenerate bg, object o)
				{
					Transform parent = base.transform.FindChild("RootTween/Root/LeftContainer");
					GameObject baseObjectInstance = bg.BaseObjectInstance;
					baseObjectInstance.name = bg.BaseLoadObject.name;
					baseObjectInstance.transform.SetParent(parent, worldPositionStays: false);
					UISprite background = base.transform.FindChild("RootTween/Root/SpriteBg").gameObject.GetComponent<UISprite>();
					baseObjectInstance.GetComponent<RenderQueueUtilEx>().basicWidget = background;
					DoPlayEffectAnimation(state);
				}, string.Empty);
			}
			else
			{
				DoPlayEffectAnimation(state);
			}
		}
	}

	/// <summary>
	/// Cross-fades to the clip for the state and, once that clip's length has passed, cross-fades
	/// back to the normal clip. The Money state also shows the coin effect and disables the single
	/// buy button for 2.5 seconds.
	/// </summary>
	private void DoPlayEffectAnimation(LuckyCatState state)
	{
		if (!(this == null) && !(base.gameObject == null))
		{
			string clipName = string.Empty;
			float clipLength = 0f;
			switch (state)
			{
			case LuckyCatState.Money:
				clipName = LuckyCatEffectWidgetName.moneyName;
				break;
			case LuckyCatState.Normal:
				clipName = LuckyCatEffectWidgetName.normalName;
				break;
			case LuckyCatState.Open:
				clipName = LuckyCatEffectWidgetName.openName;
				break;
			}
			AnimationClip clip = luckyCatEffect.gameObject.GetComponent<Animation>().GetClip(clipName);
			clipLength = clip.length;
			luckyCatEffect.gameObject.GetComponent<Animation>().CrossFade(clipName);
			Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
			{
				if (listHistory != null && luckyCatEffect != null)
				{
					luckyCatEffect.gameObject.GetComponent<Animation>().CrossFade(LuckyCatEffectWidgetName.normalName);
				}
			}, clipLength);
			if (state == LuckyCatState.Money)
			{
				effectJinBi.SetActive(value: true);
				buttonBuy.enabled = false;
				Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
				{
					if (!(this == null) && !(base.gameObject == null) && listHistory != null)
					{
						effectJinBi.SetActive(value: false);
						buttonBuy.enabled = true;
					}
				}, 2.5f);
			}
		}
	}

	/// <summary>
	/// Used when diamonds alone fall short but diamonds plus cash coupons cover the price; OK sends
	/// the use request with bFlag, which is true for a multi use.
	/// </summary>
	private void showNotEnoughDiamond(bool bFlag)
	{
		MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Gamble_NotEnoughDiamond"), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e)
		{
			if (e == MsgBoxEvent.OK)
			{
				LuckyCatSend.LuckyCatUse(bFlag);
			}
		});
	}

	/// <summary>
	/// The prompt appears only when CheckRechargeNoOpenWithTips returns false. OK switches an open
	/// recharge window to the Recharge tab and records the NeedGold reason. Nothing happens if no
	/// window is open.
	/// </summary>
	private void showRecharge()
	{
		if (!SceneRecharge.CheckRechargeNoOpenWithTips())
		{
			MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Luckycat_DiamondNotEnoughToRecharge"), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e)
			{
				if (e == MsgBoxEvent.OK)
				{
					UIRechargeWindow currentWindow = RechargeWindowLogic.Instance.CurrentWindow;
					if (currentWindow != null)
					{
						currentWindow.setCurrentType(RechargeType.Recharge);
						RechargeDataAmbush.setRechargeReason(RechargeDataAmbush.RechargeReason.NeedGold);
					}
				}
			});
		}
	}

	/// <summary>
	/// Three-way price check, for example price 50 with 30 diamonds: 30 coupons leads to the
	/// confirm box, 10 coupons leads to the recharge prompt, and 50 or more diamonds sends the
	/// request directly.
	/// </summary>
	public void onBuy()
	{
		int diamond = (int)Singleton<GlobalData>.Instance.PlayerInfo.Diamond;
		int cashCoupon = (int)Singleton<GlobalData>.Instance.PlayerInfo.CashCoupon;
		if (needDiamond > diamond && needDiamond <= diamond + cashCoupon)
		{
			showNotEnoughDiamond(bFlag: false);
		}
		else if (needDiamond > diamond + cashCoupon)
		{
			showRecharge();
		}
		else
		{
			LuckyCatSend.LuckyCatUse(false);
		}
	}

	/// <summary>
	/// VIP level above 0 opens the multi confirmation panel; otherwise it offers to switch the
	/// recharge window to the VIP tab.
	/// </summary>
	public void onMultiBuy()
	{
		if ((int)Singleton<GlobalData>.Instance.PlayerInfo.VipLevel > 0)
		{
			panelMulti.gameObject.SetActive(value: true);
		}
		else if (!SceneRecharge.CheckNoOpenWithTips(RechargeType.VIP))
		{
			MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Luckycat_GetVipToMultiLucky"), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent e)
			{
				if (e == MsgBoxEvent.OK)
				{
					UIRechargeWindow currentWindow = RechargeWindowLogic.Instance.CurrentWindow;
					if (currentWindow != null)
					{
						currentWindow.setCurrentType(RechargeType.VIP);
					}
				}
			});
		}
	}

	public void onCancelMulti()
	{
		panelMulti.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Same three-way check as onBuy, using the multi price; the panel is closed on every branch.
	/// </summary>
	public void onSureMulti()
	{
		int diamond = (int)Singleton<GlobalData>.Instance.PlayerInfo.Diamond;
		int cashCoupon = (int)Singleton<GlobalData>.Instance.PlayerInfo.CashCoupon;
		if (needMultiDiamond > diamond && needMultiDiamond <= diamond + cashCoupon)
		{
			showNotEnoughDiamond(bFlag: true);
		}
		else if (needMultiDiamond > diamond + cashCoupon)
		{
			showRecharge();
		}
		else
		{
			LuckyCatSend.LuckyCatUse(true);
		}
		panelMulti.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Switches an open recharge window to the VIP tab unless CheckNoOpenWithTips returns true.
	/// </summary>
	public void onShowVIP()
	{
		if (!SceneRecharge.CheckNoOpenWithTips(RechargeType.VIP))
		{
			UIRechargeWindow currentWindow = RechargeWindowLogic.Instance.CurrentWindow;
			if (currentWindow != null)
			{
				currentWindow.setCurrentType(RechargeType.VIP);
			}
		}
	}
}
