/*
 * Shows a flash sale gift pack window. When enabled, it subscribes to the shared
 * FlashSaleViewModel and to SDK pay events, asks the server for the pack's show or state reply,
 * and redraws everything from the model's curPackage once callbackResponseStateOK reports a
 * positive state. The single buy button is rebound by state to buy, claim or nothing. Buying first
 * refreshes the recharge product list, then asks the server for a product id and hands it to
 * RechargeWindowLogic. The model's countdown drives the timer label and closes the window at zero,
 * and OnDisable unsubscribes everything and sends the close analytics event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FlashSaleViewCtrl : MonoBehaviour {

	/// <summary>
	/// 通用
	/// </summary>
	public UILabel lblTitle;
	public UILabel lblTextMain;
	public UILabel lblTextLast;
	public UILabel lblDiscount;
	public UILabel lblOrigionPrice;
    /// <summary>
    /// Filled by HttpDownloadCaches in OnEnable, each time the window is enabled.
    /// </summary>
    public UITexture _BGFlashSale;

    public GameObject buttonBuy;
	public UILabel lblNewPrice;

    [Header("倒计时")]
	public UILabel lblCountTime;

    [Header("大奖属性")]
    public ItemViewCtrl awardItemVC;
    public UILabel lblCharm;
    /// <summary>
    /// Shown only when the grand prize is a HEAD item, whose glamour value goes into lblCharm.
    /// </summary>
    public GameObject objCharmInfos;
	public UISprite spriteCarLevel;
	/// <summary>
	/// Shown only when the grand prize is a CAR item, whose rank icon goes into spriteCarLevel.
	/// </summary>
	public GameObject objCarInfos;

	[Header("道具")]
	public UIWrapTable wrapTable;
	/// <summary>
	/// One detail popup shared by the item rows and the grand prize.
	/// </summary>
	public GameObject TranAwardDetail;
	private void Awake()
	{
        wrapTable.OnItemChange = OnItemChange;
        // Start of the span that CloseDataAmbush reports as showTime. Awake runs once per object,
        // so later enables do not reset it.
        Singleton<FlashSaleViewModel>.Instance.startShowTime = Utils.GetServerUtcTime();
    }

    void OnEnable () {
        // Subscribing before OnInit sends its request means the reply finds
        // callbackResponseStateOK already attached.
        InitDelegate();
        OnInit();
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGFlashSale,_BGFlashSale);
        // Keeps the main scene bubble hidden while this window is open; ClearCache in the model
        // sets it back to true.
        Singleton<FlashSaleViewModel>.Instance.canShowPaopao = false;
    }
    void OnDisable()
    {
        Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK -= callbackResponseStateOK;
        Singleton<FlashSaleViewModel>.Instance.CountTimeListener -= ShowCountTime;
        CommonSdkInstance.Instance.ActionPayResult -= ActionPayResult;

        if (UIMainScene.instance != null)
        {
            UIMainScene.instance.HideFlashSalePaopao();
        }

        // Reports the close with the time elapsed since startShowTime and the origin stored by
        // PopDataAmbush.
        Singleton<FlashSaleViewModel>.Instance.CloseDataAmbush();
    }

    private void InitDelegate()
    {
        // Removing each handler before adding it means repeated calls never attach it twice, so
        // one reply never triggers two redraws.
        Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK -= callbackResponseStateOK;
        Singleton<FlashSaleViewModel>.Instance.callbackResponseStateOK += callbackResponseStateOK;
        Singleton<FlashSaleViewModel>.Instance.CountTimeListener -= ShowCountTime;
        Singleton<FlashSaleViewModel>.Instance.CountTimeListener += ShowCountTime;
        CommonSdkInstance.Instance.ActionPayResult -= ActionPayResult;
        CommonSdkInstance.Instance.ActionPayResult += ActionPayResult;
    }

    /// <summary>
    /// Handles the state reply. It always ends the loading indicator started in OnInit, and a zero
    /// or negative state closes the window without the stay prompt.
    /// </summary>
    private void callbackResponseStateOK(int state)
    {
		Loading.DismissSimple ();
        if (state > 0)
        {//有效状态
            UpdateUI();
        }
        else
        {//无效状态
			Toast.Debug("出错！不该显示此礼包窗口");
            CloseReally();
        }
    }

	private void OnInit() {
		Loading.ShowForNet ();
		// A New pack sends the show request; any other state, NONE included, asks only for the
		// current state.
		if (Singleton<FlashSaleViewModel>.Instance.curPackage.state == PackageState.New)
		{//请求新包
			FlashSaleSender.RequestFlashSaleShow ();
		}
		else
		{
			FlashSaleSender.RequestFlashSaleState ();
		}
	}

    /// <summary>
    /// Redraws from curPackage in this order: labels and button, then the grand prize, then the
    /// item table.
    /// </summary>
    private void UpdateUI()
    {
        SalePackage curPackage = Singleton<FlashSaleViewModel>.Instance.curPackage;
        
        //通用
        lblTitle.text = curPackage.title;
		ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetItemById(curPackage.boxId);
		// Without the box template nothing further is drawn, neither the button nor the item
		// table.
		if (info == null)
			return;
		string boxName = info.m_itemName;
		lblTextMain.text = ColorPresets.FormatColorKey("[#10]{0}元[-]{1}", curPackage.originPrice, boxName);
        lblTextLast.text = string.Format("{0}元", curPackage.price);
		lblDiscount.text = curPackage.discount.ToString();
		lblOrigionPrice.text = "¥ "+curPackage.originPrice;
		UpdateButton(curPackage);

        //大奖
        MallItemVo itemVO = new MallItemVo();
        itemVO.templateId = curPackage.boxId;
        // Rebuilds giftItemList and bigAwardItem in the model. UpdateAwardInfo and OnItemChange
        // read what this call leaves there, so it must run first.
        Singleton<FlashSaleViewModel>.Instance.getGiftItemList(itemVO);
        ShopGiftItem bigAwardItem = Singleton<FlashSaleViewModel>.Instance.bigAwardItem;
        // A giftId of 0 counts as no grand prize, and the prize widgets keep whatever they showed
        // before.
        if(bigAwardItem != null && bigAwardItem.giftId != 0)
        {
            awardItemVC.UpdateAllUI(bigAwardItem.giftId, bigAwardItem.value, bigAwardItem.value, true, true, false);

            ItemTemplateInfo item = ItemTemplateConfig.GetInstance().GetItemById(bigAwardItem.giftId);
            if (item == null)
                return;
            if (item.m_mainItemType == CommonMallItemType.HEAD)
            {
                lblCharm.text = item.m_baseGlamour.ToString();
            }
            else if (item.m_mainItemType == CommonMallItemType.CAR)
            {
                CarVO vo = new CarVO(bigAwardItem.giftId);
                string iconName = GarageViewModel.Instance.GetCarRankIconName(vo);
                spriteCarLevel.spriteName = iconName;
            }
            // Both toggles follow the item type, so for a type that is neither HEAD nor CAR both
            // info groups are hidden.
            objCarInfos.SetActive(item.m_mainItemType == CommonMallItemType.CAR);
            objCharmInfos.SetActive(item.m_mainItemType == CommonMallItemType.HEAD);
        }

        //里面的道具
        UpdateAwardInfo(itemVO);
    }

    /// <summary>
    /// 根据不同按钮状态更新按钮
    /// </summary>
    private void UpdateButton(SalePackage curPackage)
    {
        // Handlers are bound by method name through EventDelegate, so renaming GetReward or
        // OnBuyClick breaks the button. A NONE state changes neither the label nor the handlers.
        if (curPackage.state == PackageState.Purchasing)
        {//正在购买中
            lblNewPrice.text = "正在购买中";
            buttonBuy.GetComponent<UIEventTrigger>().onClick.Clear();
        }
        else if (curPackage.state == PackageState.Purchased)
        {//已购买
            lblNewPrice.text = "领取";
            EventDelegate addGetReward = new EventDelegate(this, "GetReward");
            buttonBuy.GetComponent<UIEventTrigger>().onClick.Clear();
            buttonBuy.GetComponent<UIEventTrigger>().onClick.Add(addGetReward);
        }
        else if (curPackage.state != PackageState.NONE)
        {//新地礼包或未购买礼包
            lblNewPrice.text = "¥ " + curPackage.price;
            EventDelegate addOnBuyClick = new EventDelegate(this, "OnBuyClick");
            buttonBuy.GetComponent<UIEventTrigger>().onClick.Clear();
            buttonBuy.GetComponent<UIEventTrigger>().onClick.Add(addOnBuyClick);
        }
    }

    /// <summary>
    /// 购买按钮事件
    /// </summary>
    public void OnBuyClick()
    {
        // No purchase starts while a season race match is running. The player can only cancel the
        // match here and must press buy again afterwards.
        MatchRaceData mathData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
        if (mathData.IsSeasonRaceMatching)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("UISeasonRace_CancelMatch"), MsgBoxType.OK_CANCEL, (e) =>
            {
                if (e == MsgBoxEvent.OK_CLICK)
                {
                    mathData.ReqSeasonMatchCancel();
                }
            });
            return;
        }

        Loading.ShowTransparent(LoadingKey.Global);
		// The Then step removes the transparent overlay shown above, so each step must call its
		// done callback on success and on failure alike.
		Async.Start ().Parallel (
			RequestProductList,
			(done) => {
				FlashSaleSender.RequestFlashSalePay ();
				// The handler is set right after the pay request is sent and is invoked by
				// OnReceiveFlashSalePayBack. A product id of 0 or a nonzero rtCode ends the step
				// without buying.
				Singleton<FlashSaleViewModel>.Instance.callbackResponsePayBack = (int rtCode, int productId, int boxId, int giftid) => {
					if (productId == 0 || rtCode != 0) {
						D.LogError ("出错，productId为0 或 rtCode != 0");
						done ();
						return;
					}

					// GetProductData looks the id up in PlayerInfo.productList and returns null
					// when it is absent.
					RechargeWindowLogic.Instance.PurchaseDiamondProduct (GetProductData (productId), 0, 0, boxId, giftid);
					Singleton<FlashSaleViewModel>.Instance.callbackResponsePayBack = null;
					done ();
				};
			}
		).Then (
			() => {
				Loading.DismissTransparent ();
			}
		);
	}

	/// <summary>
	/// 领奖
	/// </summary>
	void GetReward()
	{
		// Holds back new-car popups until the reward reply. On success the lock is lifted and
		// NewCarEventPop runs; otherwise it stays set until CloseReally clears it.
		GarageViewModel.Instance.NewCarEventLock = true;
		Singleton<FlashSaleViewModel>.Instance.callbackResponseGetReward = (int rtCode, List<ObtainItemData> list) => {
			// Cleared first so a later reply cannot run this handler a second time.
			Singleton<FlashSaleViewModel>.Instance.callbackResponseGetReward = null;
			if (rtCode == 0)
            {//成功接收
				WindowPriorityMessageQueue.SendItemObtainMessage(list);
                GarageViewModel.Instance.NewCarEventLock = false;
                GarageViewModel.Instance.NewCarEventPop();

				string tips = Singleton<UIText>.Instance.GetTextValue("已领取");

				// With its click list emptied the button no longer responds, and the main scene's
				// flash sale button is hidden.
				buttonBuy.GetComponent<UIEventTrigger>().onClick.Clear();

                if (UIMainScene.instance != null)
                {
                    UIMainScene.instance.ShowFlashSaleButton(false);
                }
            }
			else
            {
				Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("领取失败"), 2.0f, ToastMark.correct);
            }
		};
		FlashSaleSender.RequestFlashSaleGetReward();
	}

	/// <summary>
	/// 更新道具信息
	/// </summary>
	private void OnItemChange(int index, Transform tran)
	{
		// index comes from the wrap table and indexes giftItemList directly. The row prefab needs
		// children named ItemTemplatePrefab and Sprite.
		ShopGiftItem item = Singleton<FlashSaleViewModel>.Instance.giftItemList[index];
		ItemViewCtrl viewCtrl = tran.Find("ItemTemplatePrefab").GetComponent<ItemViewCtrl>();
        viewCtrl.UpdateAllUI(item.giftId, item.value, item.value, true, true, false);
        UISprite sprite = tran.Find("Sprite").GetComponent<UISprite>();
        // Type 1 and type 0 items get different backgrounds. Type 2 never reaches this list,
        // because getGiftItemList moves it to bigAwardItem.
        if (item.type == 1)
        {
            sprite.spriteName = "Common_zhuangbeidi_Background_Normal2";
        }
        else if (item.type == 0)
        {
            sprite.spriteName = "Common_zhuangbeidi_Background_Normal";
        }
        else
        {
            Toast.Debug("出错！出现不该存在的type");
        }
        EventDelegate OnShowAwardDetailView = new EventDelegate(this, "OnShowAwardDetailView");
        // The giftId becomes the first argument of OnShowAwardDetailView, which is matched by name
        // like the buy button.
        OnShowAwardDetailView.parameters[0] = new EventDelegate.Parameter(item.giftId);
        tran.GetComponent<UIEventTrigger>().onClick.Clear();
        tran.GetComponent<UIEventTrigger>().onClick.Add(OnShowAwardDetailView);
    }

    /// <summary>
    /// 显示倒计时
    /// </summary>
    /// <param name="sec"></param>
    /// <param name="min"></param>
    /// <param name="hour"></param>
    private void ShowCountTime(int sec,int min,int hour)
    {
        if (lblCountTime != null)
        {
            // Each part is padded to two digits, so 2 hours 5 minutes 3 seconds shows as 02:05:03.
            lblCountTime.text = string.Format("{0}:{1}:{2}", hour.ToString("D2"), min.ToString("D2"), sec.ToString("D2"));
        }
        if (hour <= 0 && min <= 0 && sec <= 0)
        {
            // When every part is zero, the close is scheduled through GlobalDelegate with a delay
            // argument of 1 instead of happening at once.
            Singleton<GlobalDelegate>.Instance.View.CallDelay(OnCountTimeOut, 1);
        }
    }
    
    private void OnCountTimeOut()
    {
        CloseReally();
    }

    private void ActionPayResult(SdkPayResult result)
    {
        // Only Cancel and AmountErr report a failed purchase of the current box to the server;
        // other results send nothing here.
        if (result == SdkPayResult.Cancel || result == SdkPayResult.AmountErr)
        {
            FlashSaleSender.RequestBuyFailure(Singleton<FlashSaleViewModel>.Instance.curPackage.boxId);
        }
    }

    /// <summary>
    /// 更新道具
    /// </summary>
    private void UpdateAwardInfo(MallItemVo itemVo)
    {
        if (itemVo == null)
        {
            return;
        }
        ShopGiftItemInfo item = Singleton<ShopGiftConfig>.Instance.GetItemById(itemVo.templateId);
        List<ShopGiftItem> list = Singleton<FlashSaleViewModel>.Instance.giftItemList;

        // Only the count is passed here; each row is drawn through OnItemChange, starting from
        // index 0.
        wrapTable.UpdateWrapTable(list.Count, 0);
    }



    #region RechargeWindowLogic的辅助方法

	private void RequestProductList(Action callback)
	{
		RechargeReceive receive = new RechargeReceive ();
		// The receiver is registered under id 13 only for this request, and the listener below
		// unregisters it.
		Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(13, receive);

		// Declared as null first so the lambda can refer to itself when it removes its own
		// listener.
		Action<List<ProductData>> action = null;
		action = (List<ProductData> list) => {
			Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(13, receive);
			Singleton<RechargeAction>.Instance.RemoveDiamondListListener(action);
            RechargeWindowLogic.Instance.updateDiamondProductList(list);
			// Signals the Async step that RechargeWindowLogic has stored the product list.
			callback();
		};

		Singleton<RechargeAction>.Instance.AddDiamondListListener (action);
        RechargeSend.RequestDiamondProductList();
    }

	private ProductData GetProductData(int productId)
	{
		List<ProductData> productList = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.productList;
		for (int i = 0; i < productList.Count; i++)
		{
			ProductData data = productList[i];
			if (data.productId == productId)
			{
				return data;
			}
		}
		return null;
	}


	#endregion
	public void Close()
	{
		// canAskAgain is set when a New state arrives. The prompt offers a second look, and only
		// its cancel button closes the window.
		if(Singleton<FlashSaleViewModel>.Instance.canAskAgain)
		{
			MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("这么优惠的礼包，真不再考虑一下吗？"), "再考虑下，拒绝",
				(MsgBoxEvent callback) => {
					if (callback == MsgBoxEvent.CANCEL_CLICK)
						CloseReally();
				});
		}
		else
		{
			CloseReally();
		}
		// Cleared on every close attempt, so the prompt appears at most once per New state reply.
		Singleton<FlashSaleViewModel>.Instance.canAskAgain = false;
	}

	private void CloseReally()
	{
		// Lifts the lock set by GetReward so new-car popups are no longer held once the window
		// closes.
		GarageViewModel.Instance.NewCarEventLock = false;
        Singleton<SceneManager>.Instance.PopScene();
	}

	private void OnShowAwardDetailView(int id)
	{
		TranAwardDetail.GetComponent<ItemViewCtrl> ().UpdateAllUI (id,0,0,true,true,false);
		TranAwardDetail.gameObject.SetActive (true);
	}

	public void OnHideAwardDetailView()
	{
		TranAwardDetail.gameObject.SetActive (false);
	}

	public void ShowBigAwardDetailView()
	{
		// Uses the giftId of the model's current bigAwardItem with zero counts, as
		// OnShowAwardDetailView does.
		TranAwardDetail.GetComponent<ItemViewCtrl> ().UpdateAllUI (Singleton<FlashSaleViewModel>.Instance.bigAwardItem.giftId, 0,0,true,true,false);
		TranAwardDetail.gameObject.SetActive (true);
	}
}
