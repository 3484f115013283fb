/*
 * Drives the parking shop window. On registration it hooks a GrabParkingShopReceiver to main
 * protocol 61, requests the list for shop type 1, and points the shared GrabParkingShopAction
 * callbacks at this view. The list reply builds or reuses one row per item from a template and
 * fills in the name, icon, count, bought state and discounted price. A buy click checks the price
 * against the player's prasie balance, remembers the clicked row and sends the request; the buy
 * reply then marks that row bought. Release unhooks the receiver, clears the pending-buy state and
 * destroys the window.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GrabParkingShopModelView : UIBehaviour
{
	const string templateNodeName = "Template";
	const string contentNodeName = "ShopTable";

	/// <summary>
	/// This is the template row that is cloned for every shop item. It is looked up once in initUI.
	/// </summary>
	private GameObject objTemelate;
	private Transform transContent;
	/// <summary>
	/// Holds row transforms by list index, sized to eight in initUI. updateShopItem pairs each one
	/// with the data at the same index.
	/// </summary>
	private Transform[] allItemTrans;

	/// <summary>
	/// Together with _curBuyTrans, this tracks the row of the buy request in flight; -1 and null
	/// mean there is none. The buy reply uses both values to mark the row.
	/// </summary>
	private int _curBuyIndex = -1;
	/// <summary>
	/// Every list, refresh and buy request from this view uses shop type 1.
	/// </summary>
	private const int nShopType = 1;

	private List<GrabParkingShopItemData> listItemData;
	private GrabParkingShopReceiver recv = new GrabParkingShopReceiver();
	/// <summary>
	/// The diamond cost of a refresh, as reported by the last successful list reply. It is 0 until
	/// that reply arrives and is quoted in the refresh confirmation.
	/// </summary>
	private int nCurNeedFreshDiamond = 0;
	private Transform _curBuyTrans = null;

	private Tip tipGrabPark = null;

	public override void OnInit()
	{
		// The tip is fetched before initUI runs, because initUI registers the close button with
		// it.
		tipGrabPark = Singleton<TipManager>.Instance.GetTip(FocusId.GrabParkFocus);


		base.OnInit();
		initUI();
	}

	public override void OnRelease()
	{
		base.OnRelease();
		UnRegisterReceiver();
		nCurNeedFreshDiamond = 0;
		_curBuyIndex = -1;
		_curBuyTrans = null;

		GameObject.DestroyObject(this.gameObject);
	}

	protected override void OnRegister()
	{
		base.OnRegister();
		// The receiver is registered before the list request goes out, so the protocol 61 reply
		// has a handler.
		RegisterReceiver();
		SendProtocal();

		GrabParkingShopAction.Instance.onReceiveGetItemList = onResponseShopItemList;
		GrabParkingShopAction.Instance.onReceiveBuyItem = onRespnseBuyItem;
	}

	protected override void UnRegister()
	{
		base.UnRegister();
		UnRegisterReceiver();
		// Nulling the callbacks stops replies from reaching this view; the receiver checks for
		// null before calling them.
		GrabParkingShopAction.Instance.onReceiveGetItemList = null;
		GrabParkingShopAction.Instance.onReceiveBuyItem = null;
	}

	private void RegisterReceiver()
	{
		Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(61, recv);
	}

	private void UnRegisterReceiver()
	{
		Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(61, recv);
	}

	private void SendProtocal()
	{
		GrabParkingShopSender.RequestShopItemList(nShopType);
	}

	private void onResponseShopItemList(List<GrabParkingShopItemData> itemList, int nResult, int nRefreshDiamond)
	{
		// An empty list is only logged and processing goes on. With a success code, updateShopItem
		// then runs with no items.
		if (itemList == null || itemList.Count == 0)
		{
			D.LogError("the item number from the server is wrong !");
		}

		// On a failure code, the rows already shown and the stored refresh cost stay as they were.
		if (nResult != 0)
		{
			D.LogWarning("refresh the item list failed");
			return;
		}


		nCurNeedFreshDiamond = nRefreshDiamond;
		updateShopItem(itemList);
	}

	private void onRespnseBuyItem(int nResult)
	{
		string strBuySucc = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopBuySuccess");
		string strFresh    = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopRefreshAlready");
		string strBuyAlready = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopBuyAlready");
		string strNotEnought = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopEnergyNotEnought");

		// Code 0 marks the pending row bought and re-reads the balance label. Codes 1, 2 and 3
		// only show their texts, and any other code gives no feedback.
		switch (nResult)
		{
			case 0:
				Toast.MakeText(strBuySucc, 2.0f, ToastMark.correct);
				updateBuyItemOk();
				updatePraiseCount();
				break;
			case 1:
				Toast.MakeText(strFresh, 2.0f, ToastMark.correct);
				break;
			case 2:
				Toast.MakeText(strBuyAlready, 2.0f, ToastMark.correct);
				break;
			case 3:
				Toast.MakeText(strNotEnought, 2.0f, ToastMark.correct);
				break;
		}
	}

	private void initUI()
	{
		objTemelate = GetTransformByName(templateNodeName).gameObject;
		transContent = GetTransformByName(contentNodeName);

		UILabel praiseCount = GetTransformByName("LabelCurrEnergy").GetComponent<UILabel>();
		// The balance shown is PlayerInfo.prasie, the same value a buy is checked against.
		praiseCount.text = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.prasie.ToString();

		UIButton btnRefresh = GetTransformByName("ButtonRefresh").GetComponent<UIButton>();
		this.AddButtonClick(btnRefresh, "onBtnRefresh", null, -1);

		UIButton btnClose = GetTransformByName("SpriteNormalBack").GetComponent<UIButton>();
		this.AddButtonClick(btnClose, "onBtnClose", null, -1);


		GameObject itemInfoObj = GetTransformByName("ConItemInfo").gameObject;
		// The item info panel starts hidden; showItemInfo opens it and onBtnShowItemClose hides it
		// again.
		itemInfoObj.SetActive(false);

		UIButton btnBoxCollider = GetTransformByName("ConBoxCollider").GetComponent<UIButton>();
		this.AddButtonClick(btnBoxCollider, "onBtnShowItemClose", null, -1);

		allItemTrans = new Transform[8];

		// Ties the close button to the ClickCloseButton guide step.
		tipGrabPark.Register(btnClose.gameObject, (int)GrabParkStepId.ClickCloseButton);
	}

	private void updateShopItem(List<GrabParkingShopItemData> listItem)
	{
		// Rows from an earlier reply are counted by the lowercase "item" in their names. A later
		// reply reuses those rows and clones only the missing ones.
		Transform[] allSubTrans = transContent.GetComponentsInChildren<Transform>();
		int nHasCount = 0;
		for (int i = 0; i < allSubTrans.Length; ++i)
		{
			if (allSubTrans[i].name.Contains("item"))
			{
				nHasCount++;
			}
		}

		listItemData = listItem;

		int nListCount = listItem.Count;
		// Cloning starts at the existing count. For example, a first reply with 6 items makes
		// item0 to item5, and a later 6-item reply clones nothing. Both buttons of a new row carry
		// its index i, which later indexes listItemData.
		for (int i = nHasCount; i < nListCount; ++i)
		{
			GameObject newItem = GameObject.Instantiate(objTemelate) as GameObject;
			newItem.transform.parent = transContent.transform;
			newItem.name = "item" + i;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			newItem.transform.localEulerAngles = Vector3.zero;
			newItem.SetActive(true);
			

			UIButton btnItemIcon = newItem.transform.Find("TextureIcon").GetComponent<UIButton>();
			this.AddButtonClick(btnItemIcon, "onItemBtnShowInfoClick", newItem.transform, i);

			UIButton btnBuyItem = newItem.transform.Find("HasNotBuy/SpriteBackgroudPrice").GetComponent<UIButton>();
			this.AddButtonClick(btnBuyItem, "onItemBtnBuyClick", newItem.transform, i);

			allItemTrans[i] = newItem.transform;

			// 引导
			if (tipGrabPark.CurStep == (int)GrabParkStepId.ClickEnterButton)
			{
				// While the guide waits on the enter step, that step is completed and the
				// first-buy step is aimed at this new row. When the first-buy step finishes, an
				// analytics event is sent with the player's level and id.
				tipGrabPark.Click((int)GrabParkStepId.ClickEnterButton,false,1);

				tipGrabPark.Register(newItem, (int)GrabParkStepId.ClickFirstBuy);
				tipGrabPark.SetStepFinishCallBack((int)GrabParkStepId.ClickFirstBuy, delegate() 
				{
					Dictionary<string, string> paramter = new Dictionary<string, string>();
					paramter.Add("level", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level.ToString());
					paramter.Add("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId.ToString());
					DataAmbush.OnEvent(AmbushEvent.ParkShop, paramter);
				});
				tipGrabPark.Display((int)GrabParkStepId.ClickFirstBuy);
			}
		}

		// Every row is refilled, whether new or reused, because listItemData now holds the new
		// reply's data.
		for (int i = 0; i < nListCount; ++i)
		{
			updateItemUI(listItem[i], allItemTrans[i]);
		}

		// Lays the rows out in the UIGrid after clones may have been added.
		transContent.transform.GetComponent<UIGrid>().Reposition();
	}


	private void updateItemUI(GrabParkingShopItemData itemData, Transform itemTrans)
	{
		int nPlace       = itemData.nPlace;
		int nTemplateId  = itemData.nTemplateId;
		int nItemCount   = itemData.nItemCount;
		int nTimeLeft    = itemData.nTimeLeft;
		int nPrice       = itemData.nPrice;
		bool bHasBuy     = itemData.bHasBought;
		int nCurrencyType = itemData.nCurrencyType;
		int nDiscount     = itemData.nDisCount;

		// The template id must be a key in m_Defines; the name, icon and description all come from
		// that entry.
		ItemTemplateInfo itemTemplateInfo = ItemTemplateConfig.GetInstance().m_Defines[nTemplateId];
		
		UILabel labelItemName = itemTrans.Find("LabelName").GetComponent<UILabel>();
		labelItemName.text = itemTemplateInfo.m_itemName;

		UITexture itemIcon = itemTrans.Find("TextureIcon").GetComponent<UITexture>();
		loadIcon(itemIcon, itemTemplateInfo.m_pic);

		UILabel itemCount = itemTrans.Find("LabelItemCount").GetComponent<UILabel>();
		itemCount.text = "x" + nItemCount.ToString();

		GameObject labelHasBought = itemTrans.Find("LabelHasBought").gameObject;
		GameObject labelbuyItem = itemTrans.Find("HasNotBuy").gameObject;
		// A bought row hides the whole HasNotBuy group, including its buy button, and shows the
		// bought label instead.
		if (bHasBuy)
		{
			labelbuyItem.SetActive(false);
			labelHasBought.SetActive(true);
		}
		else
		{
			labelHasBought.SetActive(false);
			labelbuyItem.SetActive(true);
			UILabel currPrice = itemTrans.Find("HasNotBuy/LabelPrice").GetComponent<UILabel>();
			UILabel oriPrice = itemTrans.Find("HasNotBuy/LabelOriPrice").GetComponent<UILabel>();
			UISprite spriteDiscount = itemTrans.Find("HasNotBuy/SpriteDiscount").GetComponent<UISprite>();
			UILabel labelDiscount = itemTrans.Find("HasNotBuy/LabelDiscount").GetComponent<UILabel>();
			// nDiscount is a percentage of nPrice. A value of 100 means no discount, which hides
			// the original price and the discount marks.
			if (nDiscount != 100)
			{
				oriPrice.gameObject.SetActive(true);
				string strOriPriceValue = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopOriPrice");
				oriPrice.text = string.Format(strOriPriceValue, nPrice);
				spriteDiscount.gameObject.SetActive(true);
				labelDiscount.gameObject.SetActive(true);
				string strDiscount = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopDicount");
				// A multiple of 10 is shown as a whole number, and other values with one decimal;
				// the price is floored in both cases. For example, price 250 with discount 80
				// shows 8 and 200, while discount 85 shows 8.5 and floor(212.5) = 212.
				if (nDiscount % 10 == 0)
				{
					int nRealRate = nDiscount / 10;
					labelDiscount.text = nRealRate.ToString() + strDiscount;
					currPrice.text = Math.Floor((nPrice * nDiscount / 100.0f)).ToString();
				}
				else
				{
					double fRealRate = nDiscount / 10.0f;
					string strRealRate = fRealRate.ToString("#0.0");
					labelDiscount.text = strRealRate + strDiscount;
					currPrice.text = Math.Floor((nPrice * nDiscount / 100.0f)).ToString();
				}
			
			}
			else
			{
				oriPrice.gameObject.SetActive(false);
				spriteDiscount.gameObject.SetActive(false);
				labelDiscount.gameObject.SetActive(false);
				currPrice.text = nPrice.ToString();
			}
		}
	}

	private void loadIcon(UITexture texture, string strPicPath)
	{
		// The texture is assigned inside the load callback, and only when a loaded object exists.
		// An asset that is not a Texture becomes null through the as cast.
		string strPath = Utils.GetIconPath(strPicPath);
		Singleton<ResourcesManager>.Instance.CreatBase(strPath, strPicPath,
			(b, o) =>
			{
				if (b != null)
				{
					UnityEngine.Object item = b.BaseLoadObject;
					if (item != null)
					{
						texture.mainTexture = item as Texture;
					}
				}
			}, null, true, false, false, false, false);
	}

	private void showItemInfo(int nIndex)
	{
		GameObject itemInfoGo = transform.Find("ConItemInfo").gameObject;
		itemInfoGo.SetActive(true);
		// Enabling the collider lets a tap on the backdrop reach onBtnShowItemClose.
		itemInfoGo.transform.Find("ConBoxCollider").GetComponent<BoxCollider>().enabled = true;
		GrabParkingShopItemData itemData = listItemData[nIndex];
		int nItemTemplateId = itemData.nTemplateId;
		ItemTemplateInfo itemTemplateInfo = ItemTemplateConfig.GetInstance().m_Defines[nItemTemplateId];

		UILabel labelName = itemInfoGo.transform.Find("LabelItemName").GetComponent<UILabel>();
		labelName.text = itemTemplateInfo.m_itemName;

		UILabel labelPrice = itemInfoGo.transform.Find("LabelItemPrice").GetComponent<UILabel>();
		string strRealPrice = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopRealPrice");

		// Here a discount of 0 shows the full price, and any other value is applied as a
		// percentage, so 100 also gives the full price.
		if (itemData.nDisCount != 0)
		{
			labelPrice.text = string.Format(strRealPrice, Math.Floor((itemData.nPrice * itemData.nDisCount / 100.0f)).ToString());
		}
		else
		{
			labelPrice.text = string.Format(strRealPrice, itemData.nPrice.ToString());
		}
		

		UILabel labelDes = itemInfoGo.transform.Find("LabelitemDes").GetComponent<UILabel>();
		labelDes.text = itemTemplateInfo.m_description;

		UITexture itemIcon = itemInfoGo.transform.Find("TextureItemInfoIcon").GetComponent<UITexture>();
		loadIcon(itemIcon, itemTemplateInfo.m_pic);
	}

	private void updateBuyItemOk()
	{
		// Both guards cover a buy reply with no pending click. The data flag and the row's labels
		// are updated separately.
		if (_curBuyIndex != -1)
		{
			listItemData[_curBuyIndex].bHasBought = true;
		}

		if (_curBuyTrans != null)
		{
			GameObject labelbuyItem = _curBuyTrans.Find("HasNotBuy").gameObject;
			labelbuyItem.SetActive(false);
			GameObject labelHasBought = _curBuyTrans.Find("LabelHasBought").gameObject;
			labelHasBought.SetActive(true);
		}	
	}

	private void updatePraiseCount()
	{
		UILabel praiseCount = GetTransformByName("LabelCurrEnergy").GetComponent<UILabel>();
		praiseCount.text = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.prasie.ToString();
	}

	private void onBtnRefresh()
	{
		string strShow = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopConsume");
		string strRes = string.Format(strShow, nCurNeedFreshDiamond);
		// The confirmation quotes the refresh cost from the last list reply. On OK, the refresh is
		// sent only if isEnoughGlodOrDiamond passes for that amount.
		MsgBox.Show(strRes, MsgBoxType.OK_CANCEL, 
			delegate(MsgBoxEvent clickType) 
			{
				if (clickType == MsgBoxEvent.OK)
				{
					if (!ShoppingMall_Utils.isEnoughGlodOrDiamond(nCurNeedFreshDiamond, -2, null))
					{
						return;
					}
					GrabParkingShopSender.RequestRefreshShop(nShopType);
				}
			});
	
	}

	private void onItemBtnBuyClick(Transform trans, int nIndex)
	{
		// Every buy click completes the first-buy guide step and reports it done while the guide
		// has not passed it.
		tipGrabPark.Click((int)GrabParkStepId.ClickFirstBuy, true, 1);
		if (tipGrabPark.CurStep <= (int)GrabParkStepId.ClickFirstBuy)
		{
			tipGrabPark.SendDone((int)GrabParkStepId.ClickFirstBuy);
		}

		GrabParkingShopItemData itemData = listItemData[nIndex];
		int nPlace = itemData.nPlace;
		int nShopTypeNow = 1;

		int nBuyDiamond = 0;
		// Uses the same price rule as showItemInfo. For example, price 250 with discount 85 costs
		// 212; if that exceeds prasie, only a toast is shown and nothing is sent.
		if (itemData.nDisCount != 0)
		{
			nBuyDiamond = (int)Math.Floor((itemData.nPrice * itemData.nDisCount / 100.0f));
		}
		else
		{
			nBuyDiamond = itemData.nPrice;
		}

		if (nBuyDiamond > (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.prasie)
		{
			string strEnergyNotEnought = Singleton<UIText>.Instance.GetTextValue("GrabParkingShopEnergyNotEnought");
			Toast.MakeText(strEnergyNotEnought, 2.0f, ToastMark.correct);
			return;
		}

		// The row is remembered only when the request is about to go out, so a rejected click
		// leaves the earlier pending buy as it was.
		_curBuyIndex = nIndex;
		_curBuyTrans = trans;

		GrabParkingShopSender.RequestBuyItem(nShopTypeNow, nPlace);
	}

	private void onItemBtnShowInfoClick(Transform trans, int nIndex)
	{
		showItemInfo(nIndex);
	}

	private void onBtnClose()
	{
		// Reports both guide steps to the tip, releases and destroys this window, then raises the
		// close event for the GrabParking scene.
		tipGrabPark.Click((int)GrabParkStepId.ClickFirstBuy, false, 1);
		tipGrabPark.Click((int)GrabParkStepId.ClickCloseButton, true, 1);
		OnRelease();
		Singleton<SceneManager>.Instance.TriggerWindowCloseEvent(SceneId.GrabParking);

		
	}

	private void onBtnShowItemClose()
	{
		GameObject itemInfoGo = transform.Find("ConItemInfo").gameObject;
		// Turns off the collider that showItemInfo enabled, then hides the panel.
		itemInfoGo.transform.Find("ConBoxCollider").GetComponent<BoxCollider>().enabled = false;
		itemInfoGo.SetActive(false);
	}
}
