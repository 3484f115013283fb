/*
 * Keeps the shared flash sale state used by the window and the main scene. The OnReceive methods
 * parse server replies into curPackage, flags and reward lists, then forward them to whichever
 * callback the view has set. A state reply with a nonzero leftTime restarts a countdown whose
 * ticks, with days folded into hours, reach CountTimeListener. getGiftItemList splits the
 * configured box contents into the normal item list and a single grand prize. The DataAmbush
 * methods send open and close analytics events built from curPackage.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NetModule;

/// <summary>
/// 限时礼包的viewModel
/// </summary>
public class FlashSaleViewModel : Singleton<FlashSaleViewModel>, IInit
{
    /// <summary>
    /// Set only by a New state reply and cleared by the view's Close, so the stay prompt shows at
    /// most once per such reply.
    /// </summary>
    public bool canAskAgain = false;
    public bool canShowButton = false;//是否可以显示按钮
    /// <summary>
    /// Recomputed on every state reply; it is true only when the state is New.
    /// </summary>
    public bool newPackageToPop = false;//是否弹出新的礼包
	public bool didPaopaoCountDown = false;//是否起了气泡倒计时,true表示已起过气泡倒计时

	/// <summary>
	/// Set by the view in Awake and used to measure showTime in CloseDataAmbush.
	/// </summary>
	public DateTime startShowTime;
	public ShopGiftItem bigAwardItem = null;

	#region ACTION

	/// <summary>
	/// Receives the raw state value; a positive value means a pack exists.
	/// </summary>
	public Action<int> callbackResponseStateOK;
	/// <summary>
	/// Arguments are rtCode, productId, boxId and giftId; the ids are 0 unless rtCode is 0.
	/// </summary>
	public Action<int,int,int,int> callbackResponsePayBack;
	public Action<int,List<ObtainItemData>> callbackResponseGetReward;
	/// <summary>
	/// Arguments are seconds, minutes and hours, in that order.
	/// </summary>
	public Action<int,int,int> CountTimeListener;
	public Action<int,int,int> paopaoCountTimeListener;
	public SalePackage curPackage = new SalePackage();
    /// <summary>
    /// Cleared and refilled in place by getGiftItemList, so anyone holding this reference sees the
    /// new contents.
    /// </summary>
    public List<ShopGiftItem> giftItemList = new List<ShopGiftItem>();
    public CountTime countTime;
	private CountDownSTimer timer;

	public CountTime paopaoCountTime;
	private CountDownSTimer paopaoTimer;

	public bool autoPop = false;//用于数ambush，true表示是自动弹出的，false表示是点击客户端的按钮弹出的
	public bool canShowPaopao = true;//始终认为是true，除非进了限时礼包大界面
	#endregion

    #region 程序计算倒计时
	public void Init(){}
    public List<ShopGiftItem> getGiftItemList(MallItemVo itemVo)
    {
        // bigAwardItem is reset here, so a pack without a type 2 item has no grand prize.
        giftItemList.Clear();
        bigAwardItem = null;
        ShopGiftItemInfo item = Singleton<ShopGiftConfig>.Instance.GetItemById(itemVo.templateId);
        List<ShopGiftItem> list = new List<ShopGiftItem>();
        if (item != null)
        {//通过id查到item
            // Gift contents depend on the player's sex.
            list = item.GetGiftListBySex((SexType)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex);
        }
        else
        {//没查到
			Toast.Debug("配置表出错，道具个数为0");
            // Missing config returns the cleared, empty list with no grand prize.
            return giftItemList;
        }
        foreach (ShopGiftItem itemMini in list)
        {
            // Types below 2, negatives included, go to the list. Type 2 replaces bigAwardItem, so
            // the last one wins, and higher types are dropped.
            if (itemMini.type < 2)
            {
                giftItemList.Add(itemMini);
            }
            else if (itemMini.type == 2)
            {
                bigAwardItem = itemMini;
            }
        }
        return giftItemList;
    }
    void startCountDown(int leftTime)
    {
        int nLeft = leftTime;
        // Stopping the old timer leaves a single timer driving OnCounting, and countTime is
        // replaced with fresh zeros.
        if (timer != null)
        {
            timer.Stop();
        }
        // The callback passes days, which OnCounting adds to the hours, so a time of 1 day 2 hours
        // shows as 26:00:00.
        timer = new CountDownSTimer(nLeft, null, new CountDownSTimer.CountDownListener(OnCounting));
        countTime = new CountTime();
    }
    
    private void OnCounting(int day, int hour, int min, int sec, object extra)
    {
        // Negative parts are clamped to zero before days are added, so listeners never receive a
        // negative time.
        if (hour < 0) hour = 0;
        if (min < 0) min = 0;
        if (sec < 0) sec = 0;
        hour += day * 24;
        if(timer!=null)
        {
            // Once all parts are zero the timer is stopped, yet this last tick still goes to
            // CountTimeListener, which the view uses to close.
            if (hour<=0&&min<=0&&sec<=0)
            {
                timer.Stop();
            }
        }
        countTime.sec = sec;
        countTime.min = min;
        countTime.hour = hour;
        
        if (CountTimeListener != null)
        {
            CountTimeListener(sec, min, hour);
        }
    }
	#endregion 


	#region 接收请求回包
	public void OnReceiveFlashSaleState(NetPacket pack)
	{
		int state = pack.GetField<int>("state");

		if (state > 0)
		{//有状态，有窗口
			this.canShowButton = true;

			//设置当前包的状态
			if (state == (int)PackageState.New)
			{//新手包
				curPackage.state = PackageState.New;
				canAskAgain = true;
			}
			else if (state == (int)PackageState.UnPurchase)
			{//未购买
				curPackage.state = PackageState.UnPurchase;
			}
			else if (state == (int)PackageState.Purchasing)
			{//购买中
				curPackage.state = PackageState.Purchasing;
			}
			else if (state == (int)PackageState.Purchased)
			{//已经购买
				curPackage.state = PackageState.Purchased;
			}

			//设置属性
			int boxId = pack.GetField<int>("boxId");

			string title = pack.GetField<string>("title");
			int originPrice = pack.GetField<int>("originPrice");
			int price = pack.GetField<int>("price");
			int discount = pack.GetField<int>("discount");
			int leftTime = pack.GetField<int>("leftTime");
			int showTime = pack.GetField<int>("showTime");

			curPackage.boxId = boxId;
			curPackage.title= title;
			curPackage.originPrice = originPrice;
			curPackage.price = price;
			curPackage.discount = discount;
			curPackage.leftTime = leftTime;
			curPackage.showTime = showTime;

			// A leftTime of 0 starts no countdown and leaves any running timer as it was.
			if (leftTime != 0)
				startCountDown (leftTime);
		}
		else
		{//state<=0
			// A zero or negative state hides the button and marks the package NONE; the other
			// fields and the timer are untouched.
			this.canShowButton = false;
			curPackage.state = PackageState.NONE;
		}

        // The unread mark is set only while the state is Purchased.
        UIMainScene.SetExistUnreadType(MainUnreadType.FlashSale, state == (int)PackageState.Purchased);

        newPackageToPop = (state == (int)PackageState.New);
        // The callback runs for every reply, whatever the state.
        if (callbackResponseStateOK != null)
		{
			callbackResponseStateOK(state);
		}
    }

	public void OnReceiveFlashSalePayBack(NetPacket pack)
	{
		int rtCode = pack.GetField<int>("rtCode");
		int productId = 0, boxId = 0,giftid = 0;
		// Ids are read only on success. On failure they stay 0, which the view treats as an error.
		if (rtCode == 0)
		{
            productId = pack.GetField<int>("product_id");
            boxId = pack.GetField<int>("boxId");
            giftid = pack.GetField<int>("giftId");
        }

		if (callbackResponsePayBack != null)
		{
			callbackResponsePayBack(rtCode, productId,boxId,giftid);
		}
	}

	public void OnReceiveFlashSaleGetReward(NetPacket pack)
	{
		int rtCode = pack.GetField<int>("rtCode");
		List<NetPacket> itemList = new List<NetPacket>();
		List<ObtainItemData> lists = new List<ObtainItemData>();
		if (rtCode == 0)
		{
            // Each entry's validDate is stored as nDays. On failure the list stays empty, but the
            // callback is still called.
            itemList = (List<NetPacket>)pack.GetField("itemList");
			for (int i = 0; i < itemList.Count; i++)
			{
				ObtainItemData data = new ObtainItemData();
                data.nTemplateId = itemList[i].GetField<int>("templateId");
                data.nCount = itemList[i].GetField<int>("count");
                data.nDays = itemList[i].GetField<int>("validDate");
				lists.Add(data);
			}
        }
        else
        {
            D.LogError("领取失败");
        }
        if (callbackResponseGetReward != null)
        {
            callbackResponseGetReward(rtCode, lists);
        }
    }
    #endregion 
    #region 收到撤销本次气泡的消息

    /// <summary>
    /// Restores the bubble flags: canShowPaopao becomes true again after the window set it false,
    /// and the countdown flag is reset.
    /// </summary>
    public void ClearCache()
	{
        canShowPaopao = true;
        didPaopaoCountDown = false;
	}

    #endregion

    #region DataAmbush
    // 2) popGiftUI Map：
    // - itemId: 50(商品ID)
    // - origin: get(获取快捷入口) / click(点击限时礼包游戏内按钮)
    // - id: 对应期的商品id|服务器时间戳，比如支持打点在商品到期时间点前5秒内不弹窗，则会传入 “50|126390”.
    // 3) closeGiftUI Map：
    // - itemId: 50(商品ID)
    // - origin: get(获取快捷入口) / click(点击限时礼包游戏内按钮)
    // - id: 对应期的商品id|服务器时间戳
    // - showTime：自弹出窗口开始总共经历时间
    public void PopDataAmbush(bool autoPop)
    {
        // Stored so CloseDataAmbush reports the same origin as this open event.
        this.autoPop = autoPop;

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("itemId", curPackage.boxId.ToString());
        dict.Add("origin", autoPop ? "get" : "click");
        dict.Add("id", curPackage.boxId.ToString() + "|" + curPackage.showTime.ToString());
        DataAmbush.OnEventWithMoney(AmbushEvent.popGiftUI, dict);
    }

    public void CloseDataAmbush ()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("itemId", curPackage.boxId.ToString());
        dict.Add("origin", autoPop ? "get" : "click");
        dict.Add("id", curPackage.boxId.ToString() + "|" + curPackage.showTime.ToString());
        // Milliseconds since startShowTime, measured against server UTC time.
        dict.Add("showTime", (Utils.GetServerUtcTime() - startShowTime).TotalMilliseconds.ToString());
        DataAmbush.OnEventWithMoney(AmbushEvent.closeGiftUI, dict);
    }
    #endregion
}
public class SalePackage
{
	/// <summary>
	/// Set from state replies; it is NONE when the server reports no pack.
	/// </summary>
	public PackageState state;//当前包的状态
    public bool canPopUp = false;//是否允许弹出
    public int boxId;
    public string title;
    public int originPrice;
    public int price;
    public int discount;
    /// <summary>
    /// Passed to startCountDown, while showTime goes into the analytics id.
    /// </summary>
    public int leftTime;
    public int showTime;
}

/// <summary>
/// 延时器里需要用到的数据
/// </summary>
public class CountTime
{
	/// <summary>
	/// Latest tick values from OnCounting; hour already includes the days.
	/// </summary>
	public int sec;
	public int min;
	public int hour;
	public CountTime()
	{

	}

	public CountTime(int sec,int min,int hour)
	{
		this.sec = sec;
		this.min = min;
		this.hour = hour;
	}
}
