/*
 * Turns VIP reply packets into values or a Vip_SuperPowerVo and passes them on, either by invoking
 * the Vip_Action callbacks or through the window message queue. VipReceiver calls these methods,
 * and one lazily created instance is shared.
 */
using NetModule;

using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class Vip_ReceiveData
{
	static Vip_ReceiveData instance;
	public Vip_ReceiveData ()
	{

	}

	public static Vip_ReceiveData Instance {
		get{
			if(instance == null)
			{
				instance = new Vip_ReceiveData();
			}
			return instance;
		}
	}

    public void ResponseVipBuyGift(NetPacket pack)
    {
        // Each field is unboxed with an int cast, so a field stored as another type makes the cast
        // throw before the callback runs.
        int level = (int)pack.GetField("vipLevel");
        int result = (int)pack.GetField("result");
        Vip_Action.Instance.onReceiveVipBuyGift(level, result);
    }
    
    /// <summary>
    /// vip 特权
    /// </summary>
    /// <param name="pack"></param>
	public void ResponseVipSuperPower(NetPacket pack)
	{
        // Copies every privilege field by name from the packet, then raises
        // onReceiveVipSuperPower, where VipSuperPowerConfig matches the result to pending lookups
        // by Vip_Level.
        Vip_SuperPowerVo superPowerVo = new Vip_SuperPowerVo();
        superPowerVo.Vip_Level = (int)pack.GetField("vipLevel");
        superPowerVo.Vip_Money = (int)pack.GetField("vipMoney");
        superPowerVo.Vip_GiftItem = (int)pack.GetField("giftItem");
        superPowerVo.Vip_GiftDress = (string)pack.GetField("giftDress");
        superPowerVo.Vip_CarId = (int)pack.GetField("carId");
        superPowerVo.Vip_MaxFriend = (int)pack.GetField("maxFriend");
        superPowerVo.Vip_VipLabel = (string)pack.GetField("vipLabel");
        superPowerVo.Vip_LoginNotice = (string)pack.GetField("loginNotice");
        superPowerVo.Vip_CanGift = (int)pack.GetField("canGift");
        superPowerVo.Vip_BuyGiftItem = (int)pack.GetField("buyGiftItem");
        superPowerVo.Vip_GiftPrice = (int)pack.GetField("giftPrice");
        superPowerVo.Vip_PromotionPrice = (int)pack.GetField("promotionPrice");
        superPowerVo.Vip_HeadFrame = (string)pack.GetField("headFrame");
        superPowerVo.Vip_Ornaments = (int)pack.GetField("ornaments");
        superPowerVo.Vip_WChatColor = (string)pack.GetField("wchatColor");
        superPowerVo.Vip_RoleAction = (int)pack.GetField("roleAction");
        superPowerVo.Vip_RoomChatColor = (string)pack.GetField("rchatColor");
        superPowerVo.Vip_RoomChatBubble = (int)pack.GetField("rchatBubble");
        superPowerVo.Vip_CoupeAction = (int)pack.GetField("coupleAction");
        // From here most int fields are read through the generic GetField<int> instead of a cast.
        superPowerVo.Vip_MainAction = pack.GetField<int>("mainAction");
        superPowerVo.Vip_BgHorn = pack.GetField<int>("bgHorn");
        superPowerVo.Vip_MainEffect = pack.GetField<int>("mainEffect");
        superPowerVo.Vip_BgRoom = pack.GetField<int>("bgRoom");
        superPowerVo.Vip_OtherAction = pack.GetField<int>("otherAction");
        superPowerVo.Vip_RoomStick = pack.GetField<int>("roomStick");
        superPowerVo.Vip_DeclineInterVal = pack.GetField<int>("declineInterval");
        superPowerVo.Vip_IsBuyGift = pack.GetField<int>("isBuyGift");
        superPowerVo.Vip_MaxVipLevel = pack.GetField<int>("maxVipLevel");
        superPowerVo.Vip_Currency = pack.GetField<int>("currency");
        superPowerVo.Vip_WchatInterval = pack.GetField<int>("wchatInterval");
        superPowerVo.Vip_RoomAction = (string)pack.GetField("roomAction");
        superPowerVo.Vip_RoomTips = (string)pack.GetField("roomTips");
        D.Log("ResponseVipSuperPower 1");
        // The callbacks run synchronously inside this call, so the cache update and the waiting
        // callers finish before this method returns.
        Vip_Action.Instance.onReceiveVipSuperPower(superPowerVo);
        D.Log("ResponseVipSuperPower 2");
    }

    /// <summary>
    /// 响应领取vip每日礼包的命令;
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseObtainVipInfo(NetPacket pack)
    {
        // The rtMsg text is forwarded unchanged, with no callback.
        string msg = pack.GetField<string>("rtMsg");
        WindowPriorityMessageQueue.SendVIPObtainMessage(msg, null);
    }

    /// <summary>
    /// Splits on '|' and parses each part, so "1|2|3" gives [1, 2, 3]; an empty or non-numeric part
    /// makes int.Parse throw.
    /// </summary>
    int[] StringToIntArray(string info)
    {
        string[] tmp = info.Split('|');
        List<int> arr = new List<int>();
        foreach (string str in tmp)
        {
            arr.Add(int.Parse(str));
        }
        return arr.ToArray();
    }

    /// <summary>
    /// Only a part that is exactly "1" becomes true, so "1|0|2" gives [true, false, false] and an
    /// empty string gives [false].
    /// </summary>
    bool[] StringToBoolArray(string info)
    {
        string[] tmp = info.Split('|');
        List<bool> arr = new List<bool>();
        foreach (string str in tmp)
        {
            if (str == "1")
            {
                arr.Add(true);
            }
            else
            {
                arr.Add(false);
            }
        }
        return arr.ToArray();
    }

	/// <summary>
	/// Resets both Vip_Action callbacks, which also drops any handler that VipSuperPowerConfig left
	/// waiting for a reply.
	/// </summary>
	public void ClearActions()
	{
		Vip_Action.Instance.ClearActions();
	}
}
