/*
 * Handles shop replies on main protocol 61. Sub 32 turns the item list into
 * GrabParkingShopItemData and passes it, with the result code and refresh cost, to the shared list
 * callback. Sub 36 passes the buy result to the buy callback. Sub 8 dismisses the loading
 * indicator and shows a currency message. Process returns true for every packet, matched or not.
 */
using System.Collections.Generic;

public class GrabParkingShopReceiver : IModuleReceive
{
	public bool Process(NetModule.NetPacket pack)
	{
		int pMain = pack.protocolMain;
		int pSub = pack.protocolSub;

		if (pMain == 61 && pSub == 32)
		{
			int nResult = pack.GetField<int>("result");
			int nShopType = pack.GetField<int>("shopType");
			int nRefreshTime = pack.GetField<int>("refreshTimes");
			int nRefreshDiamond = pack.GetField<int>("refreshDiamond");
			List<NetModule.NetPacket> listPack = pack.GetField<List<NetModule.NetPacket>>("itemList");

			// A new list is built each time, so an empty itemList reaches the callback as an empty
			// list rather than null.
			List<GrabParkingShopItemData> listItemData = new List<GrabParkingShopItemData>();
			for (int i = 0; i < listPack.Count; ++i)
			{
				NetModule.NetPacket aItemPack = listPack[i];
				GrabParkingShopItemData aItemData = convertToGrabParkingItemData(aItemPack);
				listItemData.Add(aItemData);
			}

			// The null check matters because the view sets these callbacks to null when it
			// unregisters.
			if (GrabParkingShopAction.Instance.onReceiveGetItemList != null)
			{
				GrabParkingShopAction.Instance.onReceiveGetItemList(listItemData, nResult, nRefreshDiamond);
			}
		}
		else if (pMain == 61 && pSub == 36)
		{
			int nShopType = pack.GetField<int>("shopType");
			int nResult = pack.GetField<int>("result");

			if (GrabParkingShopAction.Instance.onReceiveBuyItem != null)
			{
				GrabParkingShopAction.Instance.onReceiveBuyItem(nResult);
			}
		}
		else if (pMain == 61 && pSub ==8)
		{
			Loading.DismissSimple();
			int nResult = pack.GetField<int>("rtCode");
			// rtCode 1 to 3 each show a localized text looked up by key; any other code only
			// dismisses the loading indicator.
			switch (nResult)
			{
				case 1:
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("点券不足"), 2.0f, ToastMark.correct);
					break;
				case 2:
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("钻石和可替换的点券不足"), 2.0f, ToastMark.correct);
					break;
				case 3:
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("金币不足"), 2.0f, ToastMark.correct);
					break;
			}
		}

		return true;
	}

	private GrabParkingShopItemData convertToGrabParkingItemData(NetModule.NetPacket pkg)
	{
		int nPlace       = pkg.GetField<int>("place");
		int nTemplateId  = pkg.GetField<int>("templateId");
		int nItemCount   = pkg.GetField<int>("count");
		int nPrice       = pkg.GetField<int>("price");
		bool bHasBought  = pkg.GetField<bool>("hasBought");
        int nCurrencyType = pkg.GetField<int>("currencyType");
		int nDiscount      = pkg.GetField<int>("discount");
		// nTimeLeft is not read from the packet, so it keeps its default of -1.
		GrabParkingShopItemData itemData = new GrabParkingShopItemData
		{
			nPlace = nPlace,
			nTemplateId = nTemplateId,
			nItemCount = nItemCount,
			nPrice = nPrice,
			bHasBought = bHasBought,
            nCurrencyType = nCurrencyType,
			nDisCount = nDiscount
		};

		return itemData;
	}

	public void ClearAllAction()
	{
		// Restores the do-nothing callbacks in GrabParkingShopAction.
		GrabParkingShopAction.Instance.ClearActions();
	}

}
