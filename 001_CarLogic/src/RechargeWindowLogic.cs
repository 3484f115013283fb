/*
 * A singleton that ties the recharge window to RechargeLogic and to trade-result events. init
 * records the window and subscribes TradeSuccess to RechargeAction; uninit unsubscribes and clears
 * it. Purchases go to the shared RechargeLogic. On a trade result it dismisses loading, shows a
 * message chosen by product type or box ID, resets rechargeNum and refreshes the open window.
 */
using System.Collections.Generic;

public class RechargeWindowLogic
{
	static RechargeWindowLogic m_Instance = null;
	public static RechargeWindowLogic Instance 
	{
		get
		{
			// Created lazily on first access; the RechargeLogic is attached here because the
			// public constructor alone leaves _logic null.
			if (null == m_Instance)
			{
				m_Instance = new RechargeWindowLogic();
				m_Instance._logic = new RechargeLogic();
			}
			return m_Instance;
		}
	}
		
	public RechargeWindowLogic()
	{
	}
	
	RechargeLogic _logic;
	UIRechargeWindow _window;
	public UIRechargeWindow CurrentWindow
	{
		get
		{
			return _window;
		}
	}

	/// <summary>
	/// Clears the window and marks no pending recharge amount with -1. Both init and uninit call
	/// it, so each starts from the same state.
	/// </summary>
	void _reset() 
	{
		_window = null;

		_logic.rechargeNum = -1;
	}
	
	public void init(UIRechargeWindow window) 
	{
		_reset();
		Singleton<RechargeAction>.Instance.AddTradeDiamondListener(TradeSuccess);

        _window = window;
	}
	public void uninit() 
	{
		Singleton<RechargeAction>.Instance.RemoveTradeDiamondListener(TradeSuccess);
		_reset();
	}

	/// <summary>
	/// A code of 0 means success. Any other value is appended to the failure text, so code 3 shows
	/// the failed text followed by " 3".
	/// </summary>
	private void TradeSuccess(int code,int id, int boxId)
	{
		Loading.DismissSimple ();
		if (0 == code)
		{
			//success
			if (null != _logic)
            {               
                string text = string.Empty;
                // Product types 2, 4, 5, 6 and 7 each have their own success text. For other
                // types, a positive boxId shows the item's name from ItemTemplateConfig, and
                // otherwise the generic success text is used.
                if (_logic.productType == 2)
                {
                    text = Singleton<UIText>.Instance.GetTextValue("恭喜你购买月卡成功！不要忘记每天前往【日常任务】领取点券哦");
                    MsgBox.Show(text, MsgBoxType.OK_ONLY, null);
                }
                else if (_logic.productType == 4)
                {
                    text = Singleton<UIText>.Instance.GetTextValue("恭喜你购买周卡成功！不要忘记每天前往【日常任务】领取点券哦");
                    MsgBox.Show(text, MsgBoxType.OK_ONLY, null);
                }
                else if (_logic.productType == 5)
                {
                    text = Singleton<UIText>.Instance.GetTextValue("恭喜你购买月费王爵成功！");
                    MsgBox.Show(text, MsgBoxType.OK_ONLY, null);
                }
                else if (_logic.productType == 6)
                {
                    text = Singleton<UIText>.Instance.GetTextValue("恭喜你购买季费王爵成功！");
                    MsgBox.Show(text, MsgBoxType.OK_ONLY, null);
                }
                else if (_logic.productType == 7)
                {
                    text = Singleton<UIText>.Instance.GetTextValue("恭喜你购买年费王爵成功！");
                    MsgBox.Show(text, MsgBoxType.OK_ONLY, null);
                }
                else if(boxId>0)
                {
					ItemTemplateInfo iteminfo = ItemTemplateConfig.GetInstance().m_Defines[boxId];
					if (iteminfo != null)
					{
						string itemName = iteminfo.m_itemName;
						string showText = "购买" + itemName + "成功";
						MsgBox.Show(showText, MsgBoxType.OK_ONLY, null);
					}
					
				}else {
                    MsgBox.Show(
                        Singleton<UIText>.Instance.GetTextValue("CAR_RECHARGE_TRADESUCCESS"),
                        MsgBoxType.OK_ONLY, null);
                }
				// rechargeNum is reset only on success, so a failed trade leaves it unchanged.
				_logic.rechargeNum=-1;
			}
			if (CurrentWindow)
            {
                CurrentWindow.refreshUI();
            }
			Singleton<SoundUtily>.Instance.PlayBuySuccess();
		}
		else
		{
			//fail
			MsgBox.Show(
                Singleton<UIText>.Instance.GetTextValue("CAR_RECHARGE_TRADEFAILED") + " " + code, 
                MsgBoxType.OK_ONLY, null);
		}
	}
	
	/// <summary>
	/// Replaces the player's product list in place, so anyone holding that list object sees the new
	/// contents in the given order.
	/// </summary>
	public void updateDiamondProductList(List<ProductData> list) 
	{
        Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.productList.Clear();
        Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.productList.AddRange(list);
		D.Log("updateDiamondProductList:" + list);
	}

	// 购买道具
    public void PurchaseDiamondProduct(ProductData UserData, int toPlayerId = 0, int toZoneId = 0, int boxid = 0, int giftid = 0)
	{
		D.Log("PurchaseDiamondProduct:" + UserData.ToString());

		_logic.PurchaseDiamondProduct(UserData, toPlayerId, toZoneId, boxid, giftid);
		
	}

	

	
}
