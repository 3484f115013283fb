/*
 * Drives the champion shop screen. OnLoad records the shop type, subscribes to the list event and
 * requests the list. The result fills a table from category curShopType and redraws the wrap
 * table, whose row callback binds each row's detail and buy buttons. A purchase checks stock,
 * unlock state and funds, then asks for confirmation, and subscribes to the buy result only just
 * before sending. Update counts down to the reset time and requests a new list once it passes.
 * isRefreshing is cleared only when a list holding the category arrives, and OnDestroy removes
 * both handlers.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;
using UnityEngine;
using System.Linq;

public class UIChampionShop : MonoBehaviour
{
	public UILabel LblGuildName;
	public UILabel LblShoppingMoney;
	public UILabel LblUpdateTime;
	public UIButton BtnUpdate;
	public UIButton BtnClose;

	public UIWrapTable WrapTable;
	public UIButton BtnHelp;

	public UIGuildShopItemDetail ItemDetail;

	private ChampionShop.ChampionShopTable TblGuildShop;

	private int lastTime;
	private bool isRefreshing;

	private int ShopType = 1;

	private int curShopType = 2;

	void Awake()
	{
		// WrapTable calls this with each row's index into TblGuildShop.ListItems. The click
		// handlers close over that row's shopItem and are reassigned with "=", so a reused row
		// never keeps the previous item's handlers.
		WrapTable.OnItemChange = delegate(int index, Transform trans) {
			UIChampionShopItem uiItem = trans.GetComponent<UIChampionShopItem>();
			
			ChampionShop.ChampionShopItem shopItem = TblGuildShop.ListItems[index];
			
			uiItem.UIContent(shopItem);
			
			uiItem.BtnTxtIcon.onClick = delegate(GameObject go) {
				MallItemVo vo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(shopItem.TemplateId);
				ItemDetail.UpdateInfo(vo);
				ItemDetail.gameObject.SetActive(true);
			};

			uiItem.BtnBuy.onClick = delegate(GameObject go) {
				// For sold-out and locked items, the row is redrawn from the item's current fields
				// before the message is shown.
				if(shopItem.leftCount < 1) {
					Toast.MakeKeyText("Guild_Shop_Has_Out_Sell", new object[]{});
					uiItem.UIContent(shopItem);
					return;
				}

				if(!shopItem.CheckUnLock()) {
					uiItem.UIContent(shopItem);
					Toast.MakeText(shopItem.GetUnLockStr(), 2, ToastMark.correct);
					return;
				}
				
				int priceReal = GetShopRealPrice(shopItem.price, shopItem.discount);
	            System.Action actionPass = () => {
	                string msg = UIText.Str("Chanpion_Shop_Buy_Notice_Format", new object[] { shopItem.Name, priceReal, UtilsEx.GetMoneyStrByType((MoneyType)shopItem.priceType) });
	                MsgBox.Show(msg, MsgBoxType.OK_CANCEL, (e) =>
	                {
	                    if (e == MsgBoxEvent.OK)
	                    {
	                        // The handler is subscribed only after the OK click, so it is tied to
	                        // this request; OnBuyChampionShopItemResult removes itself when the
	                        // result comes back.
	                        ChampionShopNet.Instance.BuyResult += OnBuyChampionShopItemResult;
	                        ChampionShopNet.Instance.BuyGuildShopItem(ShopType, shopItem.ItemId);
	                    }
	                });
	            };
	            // actionPass is passed to HasEnoughMoney, and it is also called directly here when
	            // that call returns true.
	            if (UtilsEx.HasEnoughMoney((MoneyType)shopItem.priceType, priceReal, true, actionPass, null, null,true))
	            {
	                actionPass();
	            };
			};
		};
	}

	public void OnLoad(SceneChampionShopType shopType, int subId)
	{
		// ShopType picks the shop that is listed and bought from; the category shown is still
		// curShopType.
		ShopType = (int)shopType;
		ChampionShopNet.Instance.ShopListResult += OnGetShopListResult;
		ChampionShopNet.Instance.RequestShopList(ShopType);
	}

	void OnDestroy()
	{
		ChampionShopNet.Instance.ShopListResult -= OnGetShopListResult;
		ChampionShopNet.Instance.BuyResult -= OnBuyChampionShopItemResult;
	}

	private void UIContent()
	{
		LblShoppingMoney.text = CarRaceGlobal.GlobalData.Instance.PlayerInfo.CHAMPIONMoney.ToString();
		LblUpdateTime.text = FLUtils.SecondsToDateString(TblGuildShop.RefreshSecondsRemain);
		
		WrapTable.UpdateWrapTable(TblGuildShop.ListItems.Count, 0);
	}
	
	void Update(){
		// There is nothing to count down before the first list arrives, and no new request is sent
		// while one is pending.
		if(isRefreshing || TblGuildShop == null)
			return;
		
		// RefreshSecondsRemain holds the server's reset time, so this fires once the current time
		// reaches it.
		if(TblGuildShop.RefreshSecondsRemain - (int)Utils.GetCurrentData() <= 0) {
			isRefreshing = true;
			ChampionShopNet.Instance.RequestShopList(ShopType);
		}else {
			// Example: with a reset time of 1000 and a current time of 940, this formats 60
			// seconds.
			LblUpdateTime.text = FLUtils.SecondsToDateString(TblGuildShop.RefreshSecondsRemain - (int)Utils.GetCurrentData());
		}
	}

	private void OnBuyChampionShopItemResult(int rtCode)
	{
		// Unsubscribing first means each buy request is handled once.
		ChampionShopNet.Instance.BuyResult -= OnBuyChampionShopItemResult;
		
		// Code 0 re-requests the list so the counts and sold-out state update, and codes 1 to 3
		// show their own toasts. Any other code shows nothing.
		if (rtCode == 0)
		{
			Toast.MakeKeyText("BuyItemSuccess", new object[] { });
			ChampionShopNet.Instance.RequestShopList(ShopType);
		}
		else if (rtCode == 1)
		{
			Toast.MakeKeyText("拥有的货币不足", new object[] { });
		}
		else if (rtCode == 2)
		{
			Toast.MakeKeyText("商品售罄", new object[] { });
		}
		else if (rtCode == 3)
		{
			Toast.MakeKeyText("未达到购买条件", new object[] { });
		}
	}

	private void OnGetShopListResult(Dictionary<int, List<ChampionShop.ChampionShopItem>> AllShopList)
	{
		// A fresh table replaces the old one on every result. If the category is missing, no
		// redraw happens and isRefreshing keeps its value.
		TblGuildShop = new ChampionShop.ChampionShopTable();

		if(AllShopList.ContainsKey(curShopType)) {
			TblGuildShop.ListItems = AllShopList[curShopType];
			// The reset time is read from the first item, so the category's list must not be
			// empty.
			TblGuildShop.RefreshSecondsRemain = TblGuildShop.ListItems[0].resetTime;
			UIContent();
			isRefreshing = false;
		}
	}

	/// <summary>
	/// discount is in tenths of full price, where 10 means full price, and the result is rounded
	/// up. For example, worth 99 with discount 7 gives 693/10 = 69.3, which becomes 70.
	/// </summary>
	public static int GetShopRealPrice(int worth, int discount)
	{
		float fItemRealPrice = worth * discount;
		var intItemRealPrice =  Mathf.CeilToInt(fItemRealPrice / 10f);
		return intItemRealPrice;
	}
}
