/*
 * Starts a diamond purchase by requesting an order number over HTTP. When RechargeAction reports
 * the number, it requests an SDK payment if an SDK is in use. The handler subscribes before the
 * request and unsubscribes on the first response, and the loading indicator spans that wait.
 */
using UnityEngine;

public class RechargeLogic
{
	private ProductData m_CurrentProductData = null;
	// 钻石充值数量
	public int rechargeNum = -1;
	//充值类型
	public int productType = -1;

	public RechargeLogic()
	{

	}
	
	/// <summary>
	/// 购买实体商品的响应
	/// </summary>
	/// <param name="UserData">用户购买的商品信息</param>
	/// <param name="toPlayerid">为别人祝福的时候的id</param>
	/// <param name="toZoneId">为别人祝福的时候的zoneid</param>
	/// <param name="boxid">开宝箱的时候的id</param>
	/// <param name="giftid">送礼物的时候的id</param>
	public void PurchaseDiamondProduct(ProductData UserData,int toPlayerid = 0, int toZoneId = 0,int boxid = 0,int giftid = 0)
	{
		if (UserData == null)
		{
			return;
		}
		ProductData product = UserData;
		if (product != null)
		{
			m_CurrentProductData = product;
			this.productType = product.productType;
			// For example, a topValue of 60 and a discount of 6 give a rechargeNum of 66.
			rechargeNum = m_CurrentProductData.topValue+m_CurrentProductData.discount;
			Singleton<RechargeAction>.Instance.ResponseOrderNumber += responseOrderNumber;
			Loading.ShowSimple();
			RechargeHttp.RequestOrderNum(bellera.BelleRaUtil.getInstance().getChannelID(), product.productId,UserData,toPlayerid,toZoneId,boxid,giftid);
		}
		if(rechargeNum == -1)
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_RECHARGE_TRADEFAILED"),2f,ToastMark.correct); //充值交易失败
		}
	}

	/// <summary>
	/// 响应充值流水号
	/// </summary>
	private void responseOrderNumber(string orderNumber, string serialNumber, ProductData data)
	{
		// The product from the response replaces the stored one. The amount and type are
		// recomputed from it whether or not an SDK payment was requested.
		m_CurrentProductData = data;
		Singleton<RechargeAction>.Instance.ResponseOrderNumber -= responseOrderNumber;
		Loading.DismissSimple();
		
		//添加对不同sdk方式的充值的处理流程 处理CPid 和 OrderNum
		if (EnvUtil.IsSdk())
		{
			// The SDK payment takes the global player info along with the order and serial
			// numbers.
			CommonSdkInstance.Instance.RequestPay(m_CurrentProductData, orderNumber, serialNumber,Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo);
		}
		this.productType = data.productType;
		rechargeNum = m_CurrentProductData.topValue+m_CurrentProductData.discount;
		
	}
}
