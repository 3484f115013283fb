/*
 * Lists recharge products in a wrapped table. Opening the list requests the diamond product list,
 * and a month card that arrives through the requestMonthCard event is shown as an extra first row
 * ahead of PlayerInfo.productList. Each of the two replies recounts the rows and dismisses the
 * loading indicator.
 */
using CarRaceGlobal;
using System.Collections.Generic;
using UnityEngine;

public class UIRecharge : MonoBehaviour
{
	public UIWrapTable wrapRechargeList;

	public GameObject cellRechargeList;

	private ProductData monthCardData;

	public EventDelegate QQVipMore;

	private void Awake()
	{
		wrapRechargeList.OnItemChange = OnItemChange;
		Singleton<RechargeAction>.Instance.requestMonthCard += requestMonthCardSuccess;
		NGUIExtension.Find<UILabel>(base.transform, "Root/QQVipTip").text = string.Empty;
		NGUIExtension.Find<UILabel>(base.transform, "Root/QQVipTip1").text = string.Empty;
		NGUIExtension.Find<UILabel>(base.transform, "Root/QQVipMore/Label").text = string.Empty;
		NGUIExtension.Find<UIButton>(base.transform, "Root/QQVipMore").gameObject.SetActive(value: false);
	}

	private void OnDestroy()
	{
		// Removes the handler subscribed in Awake.
		Singleton<RechargeAction>.Instance.requestMonthCard -= requestMonthCardSuccess;
	}

	/// <summary>
	/// With a month card present, row 0 shows the card and later rows shift back by one, so row 3
	/// shows productList[2]; without a card, rows map straight to productList.
	/// </summary>
	private void OnItemChange(int idx, Transform tran)
	{
		int rowOffset = 0;
		if (monthCardData != null)
		{
			rowOffset = 1;
		}
		if (idx == 0 && rowOffset == 1)
		{
			tran.GetComponent<UICellRechargeList>().Data = monthCardData;
		}
		else
		{
			tran.GetComponent<UICellRechargeList>().Data = Singleton<GlobalData>.Instance.PlayerInfo.productList[idx - rowOffset];
		}
	}

	/// <summary>
	/// The month card is cleared on open, so it shows only after requestMonthCard delivers it
	/// again.
	/// </summary>
	public void setDisplay(bool isDisplay)
	{
		if (isDisplay)
		{
			monthCardData = null;
			Singleton<RechargeAction>.Instance.AddDiamondListListener(updateDiamondList);
			Loading.ShowForNet();
			RechargeSend.RequestDiamondProductList();
		}
		else
		{
			Singleton<RechargeAction>.Instance.RemoveDiamondListListener(updateDiamondList);
		}
		base.gameObject.SetActive(isDisplay);
	}

	private void requestMonthCardSuccess(ProductData data)
	{
		monthCardData = data;
		updateGrid();
		Loading.DismissSimple();
	}

	/// <summary>
	/// Passes the list to RechargeWindowLogic, then recounts the rows from PlayerInfo.productList.
	/// </summary>
	private void updateDiamondList(List<ProductData> list)
	{
		RechargeWindowLogic.Instance.updateDiamondProductList(list);
		updateGrid();
		Loading.DismissSimple();
	}

	/// <summary>
	/// The row count is the product count plus one when a month card is set, for example 6 products
	/// and a card give 7 rows.
	/// </summary>
	private void updateGrid()
	{
		List<ProductData> productList = Singleton<GlobalData>.Instance.PlayerInfo.productList;
		int packCount = productList.Count;
		int rowOffset = 0;
		if (monthCardData != null)
		{
			rowOffset = 1;
		}
		wrapRechargeList.ItemCount = packCount + rowOffset;
	}
}
