/*
 * Holds the recharge and purchase callback delegates that other code subscribes to, plus two
 * handlers that decode server packets and fire their delegates. Init gives every delegate an empty
 * lambda, so each can be invoked without a null check. The Add methods remove a callback before
 * adding it, so a repeated registration fires only once. ResponseVipNextDiamond reads VIP diamond
 * progress, and ResponseMonthCardStatus builds two MonthCardStatus objects from fixed-position
 * integer arrays. ClearActions reruns Init, which discards every subscriber.
 */
using System;
using System.Collections.Generic;
using NetModule;

public class RechargeAction : Singleton<RechargeAction>, IInit
{
    public Action<List<ProductData>> requestDiamondList;

    public Action<List<ProductData>> requestGoldList;

    public Action requestFRechargeDiamond;

    /// <summary>
    /// Invoked with the diamond amount, an id and a box id, following the parameter names Init
    /// uses.
    /// </summary>
    public Action<int, int, int> purchaseDiamondSuccess;

    /// <summary>
    /// Invoked with the diamond amount and a result code.
    /// </summary>
    public Action<int, int> purchaseFailed;

    public Action<int> purchaseGoldResult;

    /// <summary>
    /// Invoked with an order number, a serial number and the product involved.
    /// </summary>
    public Action<string, string, ProductData> ResponseOrderNumber;

    public Action<ProductData> requestMonthCard;

    /// <summary>
    /// Invoked with product id, price, diamond number and discount, the same values MonthCardData
    /// holds.
    /// </summary>
    public Action<int, int, int, int> requestFirstCharge;

    public Action canPaymentFaild;

    public Action<bool> TipFRecharge;

    public Action<bool> TipMonRecharge;

    public Action<bool> TipRewardRecharge;

    public Action<int> vipFRecharge;

    /// <summary>
    /// Invoked with a diamond amount and an array of box ids.
    /// </summary>
    public Action<int, int[]> VipShowItemId;

    public Action<int> FRechargeCharge;

    /// <summary>
    /// 下一个VIP等级需要的钻石
    /// </summary>
    public Action<int, int, int> vipNextDiamond;

    /// <summary>
    /// 月卡状态
    /// </summary>
    public Action<MonthCardStatus, MonthCardStatus> responseMonthCardStatus;

    /// <summary>
    /// Called at startup and from ClearActions; every assignment replaces the delegate, so all
    /// existing subscribers are lost.
    /// </summary>
    public void Init()
    {
        requestDiamondList = (productList) =>
        {

        };
        requestGoldList = (productList) =>
        {

        };

        purchaseDiamondSuccess = (diamond, id, boxId) =>
        {

        };
        purchaseFailed = (diamond, code) =>
        {

        };
        purchaseGoldResult = (result) =>
        {

        };

        canPaymentFaild = () =>
        {

        };

        vipNextDiamond = (cur, next, nextVipLevel) =>
        {

        };

        ResponseOrderNumber = (orderNumber, serialNumber, data) =>
        {

        };

        requestMonthCard = (data) =>
        {

        };

        requestFirstCharge = (productID, price, diamondNumber, discount) =>
        {

        };

        requestFRechargeDiamond = () =>
        {

        };

        TipFRecharge = (enable) =>
        {

        };

        TipMonRecharge = (enable) =>
        {

        };


        TipRewardRecharge = (enable) =>
        {

        };

        vipFRecharge = (vip) =>
        {

        };
        VipShowItemId = (diamond, boxId) =>
        {

        };

        FRechargeCharge = (level) =>
        {

        };

        responseMonthCardStatus = (card1, card2) =>
        {

        };
    }

    public void AddFRechargeCharge(Action<int> callback)
    {
        // Remove before add, as in every Add method here, keeps one copy of the callback even if
        // it is registered repeatedly.
        FRechargeCharge -= callback;
        FRechargeCharge += callback;
    }

    public void AddVipShowItem(Action<int, int[]> callback)
    {
        VipShowItemId -= callback;
        VipShowItemId += callback;

    }

    public void AddTipRewardRecharge(Action<bool> callback)
    {
        TipRewardRecharge -= callback;
        TipRewardRecharge += callback;
    }

    public void AddTipMonRecharge(Action<bool> callback)
    {
        TipMonRecharge -= callback;
        TipMonRecharge += callback;
    }

    public void AddTipFRecharge(Action<bool> callback)
    {
        TipFRecharge -= callback;
        TipFRecharge += callback;
    }


    #region IAP
    public void AddCanPaymentFaild(Action callback)
    {
        canPaymentFaild -= callback;
        canPaymentFaild += callback;
    }

    public void RemoveCanPaymentFaild(Action callback)
    {
        canPaymentFaild -= callback;
    }

    /// <summary>
    /// 请求钻石
    /// </summary>
    /// <param name="callback"></param>
    public void AddRequestDiamondListener(Action callback)
    {
        // This subscribes to the parameterless requestFRechargeDiamond delegate; product list
        // listeners go through AddDiamondListListener.
        requestFRechargeDiamond -= callback;
        requestFRechargeDiamond += callback;
    }

    /// <summary>
    /// 获取钻石监听
    /// </summary>
    /// <param name="callback"></param>
    public void AddDiamondListListener(Action<List<ProductData>> callback)
    {
        requestDiamondList -= callback;
        requestDiamondList += callback;
    }

    /// <summary>
    /// 去掉钻石列表
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveDiamondListListener(Action<List<ProductData>> callback)
    {
        requestDiamondList -= callback;
    }

    /// <summary>
    /// 获取白金币监听
    /// </summary>
    /// <param name="callback"></param>
    public void AddGoldListener(Action<List<ProductData>> callback)
    {
        requestGoldList -= callback;
        requestGoldList += callback;
    }

    /// <summary>
    /// 去掉白金币监听
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveGoldListener(Action<List<ProductData>> callback)
    {
        requestGoldList -= callback;
    }

    /// <summary>
    /// 交易成功
    /// </summary>
    /// <param name="callback"></param>
    public void AddTradeDiamondListener(Action<int, int, int> callback)
    {
        purchaseDiamondSuccess -= callback;
        purchaseDiamondSuccess += callback;
    }

    public void RemoveFRechargeCharge(Action<int> callback)
    {
        FRechargeCharge -= callback;
    }

    public void RemoveVipShowItem(Action<int, int[]> callback)
    {
        VipShowItemId -= callback;
    }

    public void RemoveTradeDiamondListener(Action<int, int, int> callback)
    {
        purchaseDiamondSuccess -= callback;
    }

    /// <summary>
    /// 交易失败
    /// </summary>
    /// <param name="callback"></param>
    public void AddTradeFailedListener(Action<int, int> callback)
    {
        purchaseFailed -= callback;
        purchaseFailed += callback;
    }

    public void RemoveTipRewardRecharge(Action<bool> callback)
    {
        TipRewardRecharge -= callback;
    }

    public void RemoveTipMonRecharge(Action<bool> callback)
    {
        TipMonRecharge -= callback;
    }

    public void RemoveTipFRecharge(Action<bool> callback)
    {
        TipFRecharge -= callback;
    }

    /// <summary>
    /// 交易失败
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveTradeFailedListener(Action<int, int> callback)
    {
        purchaseFailed -= callback;
    }

    /// <summary>
    /// 交易成功
    /// </summary>
    /// <param name="callback"></param>
    public void AddTradeGoldListener(Action<int> callback)
    {
        purchaseGoldResult -= callback;
        purchaseGoldResult += callback;
    }

    /// <summary>
    /// 去掉交易成功
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveTradeGoldListener(Action<int> callback)
    {
        purchaseGoldResult -= callback;
    }

    /// <summary>
    /// 下一个VIP等级需要的钻石
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseVipNextDiamond(NetPacket pack)
    {
        // The three values are passed on in this order: current VIP diamonds, diamonds still
        // needed for the next level, and the VIP level.
        int currentVipDiamond = (int)pack.GetField("currentVipDiamond");
        int toNextLevelDiamond = (int)pack.GetField("toNextLevelDiamond");
        int vipLevel = (int)pack.GetField("vipLevel");

        // Guarded so that a call before Init, while the field is still null, does nothing.
        if (vipNextDiamond != null)
        {
            vipNextDiamond(currentVipDiamond, toNextLevelDiamond, vipLevel);
        }
    }
    /// <summary>
    /// 下一个VIP等级需要的钻石
    /// </summary>
    /// <param name="callback"></param>
    public void AddNextDiamondListener(Action<int, int, int> callback)
    {
        vipNextDiamond -= callback;
        vipNextDiamond += callback;
    }
    /// <summary>
    /// 下一个VIP等级需要的钻石
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveNextDiamondListener(Action<int, int, int> callback)
    {
        vipNextDiamond -= callback;
    }

    /// <summary>
    /// 月卡状态
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseMonthCardStatus(NetPacket pack)
    {
        // Returning before decoding means that, with no delegate, the packet is not read at all.
        if (responseMonthCardStatus == null)
            return;
        // Each card list has a fixed layout: [0] activated flag (1 means true), [1] diamonds
        // granted so far, [2] total to grant, [3] days left. Each list needs at least four
        // entries; for example [1, 300, 900, 20] is an active card with 300 of 900 diamonds and 20
        // days left.
        int[] card1Status = pack.GetField<List<int>>("card1").ToArray();
        int[] card2Status = pack.GetField<List<int>>("card2").ToArray();
        MonthCardStatus monthCardStatus1 = new MonthCardStatus();
        MonthCardStatus monthCardStatus2 = new MonthCardStatus();
        monthCardStatus1.isActivate = (card1Status[0] == 1);
        monthCardStatus2.isActivate = (card2Status[0] == 1);
        monthCardStatus1.currentDiamond = card1Status[1];
        monthCardStatus2.currentDiamond = card2Status[1];
        monthCardStatus1.aimDiamond = card1Status[2];
        monthCardStatus2.aimDiamond = card2Status[2];
        monthCardStatus1.restDays = card1Status[3];
        monthCardStatus2.restDays = card2Status[3];

        responseMonthCardStatus(monthCardStatus1, monthCardStatus2);
    }

    public void AddMonthCardStatus(Action<MonthCardStatus, MonthCardStatus> callback)
    {
        responseMonthCardStatus -= callback;
        responseMonthCardStatus += callback;
    }

    public void RemoveMonthCardStatus(Action<MonthCardStatus, MonthCardStatus> callback)
    {
        responseMonthCardStatus -= callback;
    }


    #endregion


    public void ClearActions()
    {
        // Rerunning Init swaps in fresh empty lambdas for every delegate.
        Init();
   }
}



/// <summary>
/// 月卡状态
/// </summary>
public class MonthCardStatus
{
    public bool isActivate;//是否已激活
    public int currentDiamond;//钻石已发放进度
    public int aimDiamond;//钻石发放总进度
    public int restDays;//月卡剩余天数
}
