/*
 * Holds a single shared pair of shop reply callbacks, which the receiver calls and the open shop
 * view replaces. Init, also run by ClearActions, restores do-nothing handlers.
 */
using System.Collections.Generic;
using System;

public class GrabParkingShopAction
{
	private static GrabParkingShopAction instance;

	public System.Action<List<GrabParkingShopItemData>, int, int> onReceiveGetItemList;
	public System.Action<int> onReceiveBuyItem;

	public static GrabParkingShopAction Instance
	{
		get 
		{
			if (instance == null)
			{
				instance = new GrabParkingShopAction();
				instance.Init();
			}

			return instance;
		}
	}
	
	private void Init()
	{
		onReceiveGetItemList = (List<GrabParkingShopItemData> list, int shopType, int nNeedDiamond) =>
		{

		};

		onReceiveBuyItem = (int result) =>
		{

		};
	}

	public void ClearActions()
	{
		Init();
	}
}
