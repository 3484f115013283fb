/*
 * Keeps the client's copy of roulette data and drives its refresh chain over the network. Init
 * must run first, because it points RouletteDefine's receive delegates at this model's handlers.
 * RequestRouletteVersion starts the chain. A changed or unset version triggers a price request;
 * the price reply stores the price, refresh-time and discount tables and asks for all items; the
 * item reply replaces the item list and calls _delegateOfOnReceiveRouletteAllItems. An unchanged
 * version skips the chain and calls _delegateOfOnReceiveRouletteVersion instead.
 */
using UnityEngine;

using System;


using System.Collections.Generic;

public class RouletteViewModel : Singleton<RouletteViewModel>, IInit
{
	public bool isRouletting;

	/// <summary>
	/// Null until the first version reply and again after Clear; while it is null, the next version
	/// reply reloads everything.
	/// </summary>
	public int? version;

	public Action<int, int> _delegateOfOnReceiveRouletteVersion;

	public Action _delegateOfOnReceiveRouletteAllItems;

	public Action<RouletteAwardData> _delegateOfOnReceiveRouletteResult;

	public List<RouletteItem> rouletteItemList = new List<RouletteItem>();

	public Dictionary<int, int> refreshTimeDic = new Dictionary<int, int>();

	public Dictionary<int, MoneyType> price1MoneyType = new Dictionary<int, MoneyType>();

	/// <summary>
	/// Keyed by roulette id, then by a time value, giving the price count in the currency named by
	/// price1MoneyType.
	/// </summary>
	public Dictionary<int, Dictionary<int, int>> roulettePrice1Dic = new Dictionary<int, Dictionary<int, int>>();

	public Dictionary<int, Dictionary<int, int>> roulettePrice2Dic = new Dictionary<int, Dictionary<int, int>>();

	/// <summary>
	/// Keyed by roulette id, then by the player's VIP level.
	/// </summary>
	public Dictionary<int, Dictionary<int, int>> rouletteDiscountDic = new Dictionary<int, Dictionary<int, int>>();

	public RouletteViewModel()
	{
	}

	public void Init()
	{
		InitDelegate();
	}

	private void InitDelegate()
	{
		Singleton<RouletteDefine>.Instance._delegateOfOnReceiveRouletteVersion = OnReceiveRouletteVersion;
		Singleton<RouletteDefine>.Instance._delegateOfOnReceiveRouletteAllData = OnReceiveRouletteAllItems;
		Singleton<RouletteDefine>.Instance._delegateOfOnReceiveRouletteOneTime = OnReceiveRouletteOneTime;
		Singleton<RouletteDefine>.instance._delegateOfOnReceiveRoulettePrice = OnReceiveRoulettePrice;
	}

	public void Clear()
	{
		D.Log("RouletteViewModel Clear()");
		version = null;
		rouletteItemList.Clear();
		refreshTimeDic.Clear();
		roulettePrice1Dic.Clear();
		roulettePrice2Dic.Clear();
		rouletteDiscountDic.Clear();
	}

	public int GetIndexById(int id)
	{
		// Id 0 and unknown ids both map to index 0; unknown ids are also logged.
		if (id == 0)
		{
			return 0;
		}
		int index = rouletteItemList.FindIndex((RouletteItem item) => item.id == id);
		if (index == -1)
		{
			index = 0;
			D.LogError("====== roulette id is illegal: " + id);
		}
		return index;
	}

	public void UpdateModelData(int rouletteId, int itemIndex)
	{
		for (int i = 0; i < rouletteItemList.Count; i++)
		{
			if (rouletteItemList[i].id != rouletteId)
			{
				continue;
			}
			// Only the first item with this id is touched; a repeated index is logged instead of
			// added, and an unknown id changes nothing.
			if (rouletteItemList[i].indexOfHadGotItem.Contains(itemIndex))
			{
				D.LogError("roulette award had same index : " + itemIndex);
			}
			else
			{
				rouletteItemList[i].indexOfHadGotItem.Add(itemIndex);
			}
			break;
		}
	}

	public void GetRoulettePrice(int rouletteId, int time, out string priceIconStr, out int priceCount, out int discount, out MoneyType moneType)
	{
		// The VIP level, cast to int, selects the discount row for this roulette.
		int vipLevel = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
		if (!roulettePrice1Dic.ContainsKey(rouletteId))
		{
			D.LogError("find price, rouletteId = " + rouletteId);
		}
		else if (!roulettePrice1Dic[rouletteId].ContainsKey(time))
		{
			D.LogError("find price, rouletteId = " + rouletteId + "\ttime = " + time);
		}
		moneType = price1MoneyType[rouletteId];
		priceCount = roulettePrice1Dic[rouletteId][time];
		discount = rouletteDiscountDic[rouletteId][vipLevel];
		// Cash coupons and diamonds get their own icons; any other money type falls back to the
		// last icon name.
		if (moneType == MoneyType.CASHCOUPON)
		{
			priceIconStr = "Common_dianquanicon_Background_Normal";
		}
		else if (moneType == MoneyType.DIAMOND)
		{
			priceIconStr = "Common_zuanshi_Background_Normal";
		}
		else
		{
			priceIconStr = "Common_qianqian_Background_Normal";
		}
	}


	public void RequestRouletteVersion()
	{
		NetModule.NetPacket packet = new NetModule.NetPacket();
		NetManager.Instance.GSend(packet, 87, 51);
	}

	public void RequestRoulettePrices()
	{
		NetModule.NetPacket packet = new NetModule.NetPacket();
		NetManager.Instance.GSend(packet, 87, 57);
	}

	public void RequestRouletteAllItems()
	{
		NetModule.NetPacket packet = new NetModule.NetPacket();
		NetManager.Instance.GSend(packet, 87, 53);
	}

	public void RequestRouletteAward(int rouletteItemId)
	{
		NetModule.NetPacket netPacket = new NetModule.NetPacket();
		netPacket.SetField("rouletteId", rouletteItemId);
		// version.Value throws while version is null, so an award request is valid only after a
		// version reply has arrived.
		netPacket.SetField("versionId", version.Value);
		NetManager.Instance.GSend(netPacket, 87, 55);
	}

	public void OnReceiveRouletteVersion(int versionCode, int time)
	{
		// Also true on the first reply, when no version is stored yet.
		if (!version.HasValue || version.Value != versionCode)
		{
			D.Log("roulette has new version = " + versionCode);
			version = versionCode;
			RequestRoulettePrices();
		}
		else
		{
			D.Log("roulette do not need refresh");
			_delegateOfOnReceiveRouletteVersion(versionCode, time);
		}
	}

	public void OnReceiveRoulettePrice(List<Dictionary<int, Dictionary<int, int>>> roulettePriceData, Dictionary<int, int> refreshTime, Dictionary<int, MoneyType> price1Type)
	{
		// The received dictionaries are stored as they are, replacing the previous ones rather
		// than merging with them.
		refreshTimeDic = refreshTime;
		// The list is read by position: 0 is price1, 1 is price2 and 2 is the discount table.
		roulettePrice1Dic = roulettePriceData[0];
		roulettePrice2Dic = roulettePriceData[1];
		rouletteDiscountDic = roulettePriceData[2];
		price1MoneyType = price1Type;
		D.Log("OnReceiveRoulettePrice success");
		RequestRouletteAllItems();
	}

	public void OnReceiveRouletteAllItems(List<RouletteItem> allData)
	{
		rouletteItemList = allData;
		if (_delegateOfOnReceiveRouletteAllItems != null)
		{
			_delegateOfOnReceiveRouletteAllItems();
		}
	}

	public void OnReceiveRouletteOneTime(RouletteAwardData awardData)
	{
		D.Log("=============== RouletteViewModel OnReceiveRouletteOneTime");
		if (_delegateOfOnReceiveRouletteResult != null)
		{
			_delegateOfOnReceiveRouletteResult(awardData);
		}
	}
}
