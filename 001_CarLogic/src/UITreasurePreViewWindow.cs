/*
 * Shows a preview popup for one treasure seat: the treasure icon, a scrollable list of the items
 * it may give, and a bottom button area whose layout and click handlers depend on the seat's
 * state. Assigning Treasure runs UpdateUI. UpdateUI fills the icon and list when the seat holds a
 * box, then either uses the race-reward layout or picks one of four state layouts by comparing
 * this seat with TreasureData's activating and reward treasures. Init must run before Treasure is
 * assigned, because it looks up the child widgets and subscribes UpdateUI to the cabinet event,
 * which Release removes again.
 */
using System;
using UnityEngine;

public class UITreasurePreViewWindow : UIWindow
{
	#region 界面元素
	protected UIItem item;
	protected UIMButton buttonConfirm;                                              // “确认”按钮
	protected UIMLabel labelTip;													// 提示
	protected GameObject oneButton;													// “一个按钮”
	protected GameObject twoButton;													// “两个按钮”
	protected UIMButton buttonLeftConfirm;                                          // “取消”按钮
	protected UIMButton buttonRightConfirm;                                         // “立即开启”按钮
	protected UIMLabel label1;
	protected UIIcon costIcon;
	protected UIMLabel label2;
	protected UIWrapTable scrollView;
	protected GameObject textTable;
	protected UICountDown labelCountDown;
	#endregion 界面元素

	/// <summary>
	/// Must be set before Treasure is assigned, because the Treasure setter runs UpdateUI at once
	/// and UpdateUI reads this flag to choose the layout.
	/// </summary>
	public bool fromRaceGotWindow = false;

	private TreasureData _TheTreasureData = null;
	/// <summary>
	/// Caches TreasureData.Data on first read; while Data is still null, each read tries again.
	/// </summary>
	private TreasureData TheTreasureData {
		get {
			if(_TheTreasureData == null) {
				_TheTreasureData = TreasureData.Data;
			}
			return _TheTreasureData;
		}
	}

	private TreasureSeatNetVo _Treasure = null;
	public TreasureSeatNetVo Treasure {
		get {
			return _Treasure;
		}
		// A null value is still stored, but UpdateUI is skipped, so the widgets keep whatever they
		// showed before.
		set {
			_Treasure = value;
			if(_Treasure == null) {
				D.LogError("传递预览窗口的参数为空");
				return;
			}
			UpdateUI();
		}
	}

	#region 界面初始化
	public override void Init ()
	{
		base.Init ();
		item = transform.Find("Window_anim_1/RootContent/Sprite/AnchorLeftTop/_Item").gameObject.GetComponent<UIItem>();
		buttonConfirm = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_OneButton/_ButtonConfirm").gameObject.GetComponent<UIMButton>();
		scrollView = transform.Find("Window_anim_1/RootContent/Sprite/AnchorCenter/_ScrollView").gameObject.GetComponent<UIWrapTable>();
		labelTip = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_LabelTip").gameObject.GetComponent<UIMLabel>();
		oneButton = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_OneButton").gameObject;
		twoButton = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_TwoButton").gameObject;
		buttonLeftConfirm = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_TwoButton/_ButtonLeftConfirm").gameObject.GetComponent<UIMButton>();
		buttonRightConfirm = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_TwoButton/_ButtonRightConfirm").gameObject.GetComponent<UIMButton>();
		buttonConfirm = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_OneButton/_ButtonConfirm").gameObject.GetComponent<UIMButton>();
		label1 = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_TextTable/_Label1").gameObject.GetComponent<UIMLabel>();
		costIcon = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_TextTable/_Texture").gameObject.GetComponent<UIIcon>();
		label2 = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_TextTable/_Label2").gameObject.GetComponent<UIMLabel>();
		textTable = transform.Find("Window_anim_1/RootContent/Sprite/AnchorBottom/_TextTable").gameObject;
		labelCountDown = transform.Find("Window_anim_1/RootContent/Sprite/AnchorRightTop/_LabelLeftCountDown").gameObject.GetComponent<UICountDown>();

		scrollView.OnItemChange = OnItemChanage;

		// This is the default close binding; each state layout that calls RemoveAllClick on this
		// button replaces it with its own handler.
		NGUIEvent.AddClick(buttonConfirm,OnWindowClose);

		// Removing before adding leaves exactly one subscription even if Init runs more than once,
		// since removing an absent delegate does nothing.
		TheTreasureData.OnRecCabinetEvent -= UpdateUI;
		TheTreasureData.OnRecCabinetEvent += UpdateUI;
	}

	public override void Release ()
	{
		base.Release ();
		TheTreasureData.OnRecCabinetEvent -= UpdateUI;
	}
	#endregion 界面初始化

	private void UpdateUI()
	{
		if(Treasure.HasBox) {
			item.TemplateId = Treasure.treasureId;
			item.TemplateIcon = null;
			var items = Treasure.MayGotItems;
			int itemCount = items.Length;
			// Sizes the list to the drop count; each row's contents come from OnItemChanage, the
			// OnItemChange callback set in Init.
			scrollView.ResetWrapTable(itemCount, 0);
		}

		if(fromRaceGotWindow) {
			FromRaceGot();
		} else {
			NotFromRaceGot();
		}
	}

	#region 根据秘宝存放信息的每一项来判断并分类更新界面
	void FromRaceGot ()
	{
		FromRaceGotStatusUI();
	}

	/// <summary>
	/// Example: activating seat 3 and this seat 3 gives the open-now layout, this seat 5 gives the
	/// other-is-active layout. With nothing activating, reward seat 2 and this seat 2 gives the
	/// claim layout; every other case gives the activate layout.
	/// </summary>
	private void NotFromRaceGot()
	{
		if(TheTreasureData.ActivingTreasure != null) {
			if(TheTreasureData.ActivingTreasure.seatIndex == Treasure.seatIndex) {
				OpenStatusUI();
			} else {
				HadActivingStatusUI();
			}
		} else if(TheTreasureData.RewardTreasure != null) {
			if(TheTreasureData.RewardTreasure.seatIndex != Treasure.seatIndex) {
				NotHadActivingStatusUI();
			} else {
				RewardStatusUI();
			}
		} else {
			NotHadActivingStatusUI();
		}
	}
	#endregion 根据秘宝存放信息的每一项来判断并分类更新界面

	#region 	根据数据更改界面
	/// <summary>
	/// Layout for the seat that is currently counting down: the left button closes, the right one
	/// pays to finish the wait now.
	/// </summary>
	private void OpenStatusUI()
	{
		oneButton.SetActive(false);
		twoButton.SetActive(true);
		labelTip.gameObject.SetActive(false);
		textTable.gameObject.SetActive(true);
		labelCountDown.gameObject.SetActive(true);

		buttonLeftConfirm.text = Singleton<UIText>.Instance.GetTextValue("取消");
		buttonRightConfirm.text = Singleton<UIText>.Instance.GetTextValue("立即开启");
		NGUIEvent.RemoveAllClick(buttonLeftConfirm);
		NGUIEvent.AddClick(buttonLeftConfirm, ()=>
		{
			OnWindowClose();
		});

		// The cost charged on click comes from this snapshot taken at layout time, while the cost
		// shown on screen comes from the countdown's current totalSec.
		int leftSeconds = Treasure.leftTime;
		NGUIEvent.RemoveAllClick(buttonRightConfirm);
		NGUIEvent.AddClick(buttonRightConfirm, ()=>
		{
			Action action = ()=>{
				int seatIndex = Treasure.seatIndex;
				TheTreasureData.ReqOpenTreasure( seatIndex,(ret, target)=>{
					Release();
				});
			};

			Action cancelAction = ()=>{
				Release();
			};

			int costType = 0;
			int moneyNum = 0;
			TheTreasureData.GetLeftTimeCost(leftSeconds, out costType, out moneyNum);
			
			// The open request and the release are also handed to HasEnoughMoney; the request is
			// sent from here only when it returns true.
			if(UtilsEx.HasEnoughMoney((MoneyType)costType, moneyNum, true, action, cancelAction, null, true))
			{
				action();
			}
		});

		// Formats run from days down to seconds only, each field padded to two digits.
		labelCountDown.FormatText = new string[]{
			Singleton<UIText>.Instance.GetTextValue("[#8]{0:D2}天{1:D2}时{2:D2}分{3:D2}秒[-]"),
			Singleton<UIText>.Instance.GetTextValue("[#8]{0:D2}时{1:D2}分{2:D2}秒[-]"),
			Singleton<UIText>.Instance.GetTextValue("[#8]{0:D2}分{1:D2}秒[-]"),
			Singleton<UIText>.Instance.GetTextValue("[#8]{0:D2}秒[-]"),
		};
		// When the timer ends, the seat is marked locally as 0 seconds left with state 2, and the
		// layout is rebuilt from that data without waiting for the server.
		labelCountDown.OnCountDownFinish = ()=>
		{
			Treasure.leftTime = 0;
			Treasure.treasureState = 2;
			UpdateUI();
		};
		// Each tick recomputes the cost from the whole seconds still left, so the shown price
		// stays in step with the timer.
		labelCountDown.OnCountDownTick = (day, hour, min, sec, extra)=>{

			int totalSec = (int)labelCountDown.totalSec;
			int type = 0;
			int costVal = 0;
			TheTreasureData.GetLeftTimeCost(totalSec, out type, out costVal);
			label1.text = string.Format(Singleton<UIText>.Instance.GetTextValue("[#8]消耗[-][#10]{0}[-]"), costVal);
			costIcon.TempateId = type;
			label2.text = string.Format(Singleton<UIText>.Instance.GetTextValue("[#8]可立即开启秘宝，是否开启[-]？"));
		};
		labelCountDown.Play(leftSeconds);
	}

	/// <summary>
	/// Layout for a seat whose box waits while a different seat is active: a single open-now
	/// button, priced on the seat's full stored wait.
	/// </summary>
	private void HadActivingStatusUI ()
	{
		oneButton.SetActive(true);
		twoButton.SetActive(false);
		labelTip.gameObject.SetActive(true);
		textTable.gameObject.SetActive(false);
		labelCountDown.gameObject.SetActive(false);

		int costType = 0;
		int costVal = 0;
		// Computed once here; no countdown runs in this layout, so the shown and charged cost stay
		// fixed until the next refresh.
		TheTreasureData.GetLeftTimeCost(Treasure.leftTime, out costType, out costVal);

		labelTip.gameObject.SetActive(false);
		label1.text = string.Format(Singleton<UIText>.Instance.GetTextValue("[#8]消耗[-][#10]{0}[-]"), costVal);
		costIcon.TempateId = costType;
		label2.text = Singleton<UIText>.Instance.GetTextValue("[#8]可立即开启秘宝，是否开启[-]？");

		textTable.gameObject.SetActive(true);
		buttonConfirm.text = Singleton<UIText>.Instance.GetTextValue("立即开启");
		buttonConfirm.ToRewardState();
		NGUIEvent.RemoveAllClick(buttonConfirm);

		NGUIEvent.RemoveAllClick(buttonConfirm);
		NGUIEvent.AddClick(buttonConfirm, ()=>
		{
			Action action = ()=>{
				int seatIndex = Treasure.seatIndex;
				TheTreasureData.ReqOpenTreasure( seatIndex,(ret, target)=>{
					Release();
				});
			};

			Action cancelAction = ()=>{
				Release();
			};

			if(UtilsEx.HasEnoughMoney((MoneyType)costType, costVal, true, action, cancelAction, null, true))
			{
				action();
			}
		});
	}

	/// <summary>
	/// Opened from the race reward popup: shows only how long activation takes, and the button just
	/// closes the window.
	/// </summary>
	private void FromRaceGotStatusUI ()
	{
		oneButton.SetActive(true);
		twoButton.SetActive(false);
		labelTip.gameObject.SetActive(true);
		textTable.gameObject.SetActive(false);
		labelCountDown.gameObject.SetActive(false);

		string timeString = Treasure.TimeString;
		labelTip.text = string.Format(Singleton<UIText>.Instance.GetTextValue("激活该秘宝需要[#10]{0}[-]"), timeString);
		buttonConfirm.text = Singleton<UIText>.Instance.GetTextValue("确认");
		buttonConfirm.ToRewardState();
		NGUIEvent.RemoveAllClick(buttonConfirm);
		NGUIEvent.AddClick(buttonConfirm, ()=>
		{
			Release();
		});
	}

	/// <summary>
	/// Layout for starting activation; a toast reports the outcome, and the window stays open
	/// either way.
	/// </summary>
	private void NotHadActivingStatusUI ()
	{
		oneButton.SetActive(true);
		twoButton.SetActive(false);
		labelTip.gameObject.SetActive(true);
		textTable.gameObject.SetActive(false);
		labelCountDown.gameObject.SetActive(false);

		buttonConfirm.text = Singleton<UIText>.Instance.GetTextValue("激活");
		buttonConfirm.ToNormalState();

		string timeString = Treasure.TimeString;
		labelTip.text = string.Format(Singleton<UIText>.Instance.GetTextValue("激活该秘宝需要[#10]{0}[-]，是否激活？"), timeString);

		NGUIEvent.RemoveAllClick(buttonConfirm);
		NGUIEvent.AddClick(buttonConfirm, ()=>
			{
				int seatIndex = Treasure.seatIndex;
				TheTreasureData.ReqActiveTreasure(seatIndex, (ret)=>{
					if(ret) {
						Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("激活成功"), 2f, ToastMark.correct);
					} else {
						Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("激活失败"), 2f, ToastMark.correct);
					}
				});
			});
	}

	/// <summary>
	/// Claim layout for the seat whose reward is ready; the window closes only when the request
	/// reports success, so a failure leaves it open to try again.
	/// </summary>
	private void RewardStatusUI ()
	{
		oneButton.SetActive(true);
		twoButton.SetActive(false);
		labelTip.gameObject.SetActive(false);
		textTable.gameObject.SetActive(false);
		labelCountDown.gameObject.SetActive(false);

		buttonConfirm.text = Singleton<UIText>.Instance.GetTextValue("领取");
		buttonConfirm.ToRewardState();
		NGUIEvent.RemoveAllClick(buttonConfirm);
		NGUIEvent.AddClick(buttonConfirm, ()=>{
			int seatIndex = Treasure.seatIndex;
			TheTreasureData.ReqOpenTreasure(seatIndex, (ret, list)=>{
				if(ret) {
					Release();
				}
			});
		});
	}

	/// <summary>
	/// The local item is the row's own UIItem, not the header field of the same name. The bounds
	/// check skips rows past the list; e.g. with 5 drops, index 5 returns at once.
	/// </summary>
	private void OnItemChanage (int index, Transform target)
	{
		var items = Treasure.MayGotItems;
		int itemCount = items.Length;
		if(index < 0 || index >= itemCount) {
			return;
		}
		ItemTemplateInfo itemInfo = items[index];
		UIItem item = target.gameObject.GetComponent<UIItem>();
		item.TemplateId = itemInfo.m_templateId;
		item.TemplateIcon = null;
	}
	#endregion 根据数据更改界面

	#region 按钮的回调

	/// <summary>
	/// Goes through Release, so the cabinet-event subscription is dropped as well.
	/// </summary>
	protected override void OnWindowClose ()
	{
		Release();
	}
	#endregion
}
