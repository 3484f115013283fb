/*
 * Fetches the VIP privilege record for a level from the server once, caches it, and hands a single
 * privilege field to callers through a callback. A lookup that misses the cache registers a
 * VipReceiver, subscribes a handler to Vip_Action.onReceiveVipSuperPower and sends a request. The
 * reply comes back through VipReceiver and Vip_ReceiveData, which raise that event. The cache and
 * the pending-request count live on the singleton, so every caller shares them.
 */
using System;
using System.Collections.Generic;
using Glow11;
using UnityEngine;

public class VipSuperPowerConfig : Singleton<VipSuperPowerConfig>, IInit
{
    /// <summary>
    /// Created on the first cache miss; the null check in RegisterReceiver keeps it from being
    /// registered twice.
    /// </summary>
    private VipReceiver _vipReceiver;

    /// <summary>
    /// Cache keyed by VIP level; entries are added when a reply arrives and are never removed here.
    /// </summary>
    private Dictionary<int, Vip_SuperPowerVo> dictSuper = new Dictionary<int, Vip_SuperPowerVo>();

    /// <summary>
    /// Number of lookups still waiting for a reply; when it drops to zero the receiver is
    /// unregistered.
    /// </summary>
    private int requestCount = 0;

    public VipSuperPowerConfig()
    {
    }

    public void Init()
    {
    }

    void RegisterReceiver()
    {
        if (_vipReceiver != null)
        {
            return;
        }

        _vipReceiver = new VipReceiver();
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(10, _vipReceiver);

        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(16, _vipReceiver);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(100, _vipReceiver);
    }

    void UnregisterReceiver()
    {
        Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(10, _vipReceiver);
        Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(16, _vipReceiver);
        Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(100, _vipReceiver);
    }

    /// <summary>
    /// 竟然当前玩家已经是最大vip等级
    /// </summary>
    public void IsMaxVipLevel(Action<bool> callback)
    {
        Singleton<VipSuperPowerConfig>.Instance.GetMyValue<int>(SuperPowerTypes.Vip_MaxVipLevel, (canSendFlag) =>
        {
            if (callback != null)
            {
                callback((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel >= canSendFlag);
            }
        });
    }

    /// <summary>
    /// 获取当前玩家指定特权参数
    /// </summary>
    public void GetMyValue<T>(SuperPowerTypes vipType, Action<T> callback)
    {
        // Uses the player's current VIP level from the global player info.
        Singleton<VipSuperPowerConfig>.Instance.GetValue<T>((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel, vipType, callback);
    }

    /// <summary>
    /// 获取指定vip等级指定特权的参数
    /// </summary>
    public void GetValue<T>(int vipLevel, SuperPowerTypes vipType, Action<T> callback)
    {
        // Levels above VipCommon.max_level get default(T) at once with no request; callback must
        // be non-null here and on every other path.
        if (vipLevel > VipCommon.max_level)
        {
            callback(default(T));
            return;
        }
        if (dictSuper != null && dictSuper.ContainsKey(vipLevel))
        {
            callback((T)this._GetValue<T>(dictSuper[vipLevel], vipType));
            return;
        }
        RegisterReceiver();
        requestCount++;
        // Declared as null first so the lambda can refer to itself when it unsubscribes.
        Action<Vip_SuperPowerVo> temp = null;
        temp = (vo) =>
        {
            D.Log("Vip_Action.Instance.onReceiveVipSuperPower 1: ");
            // Every pending handler sees every reply, so a reply for another level is ignored and
            // the handler stays attached until its own level arrives.
            if (vipLevel != vo.Vip_Level)
            {
                return;
            }
            // A multicast delegate keeps its invocation list for the whole call, so two pending
            // handlers for the same level both run on one reply and both detach.
            Vip_Action.Instance.onReceiveVipSuperPower -= temp;
            requestCount--;
            if (requestCount == 0)
                UnregisterReceiver();
            D.Log("Vip_Action.Instance.onReceiveVipSuperPower 2: ");
            D.Log("Vip_Action.Instance.onReceiveVipSuperPower 3: ");
            // This check stops the second handler for the same level from throwing on a duplicate
            // key.
            if (!dictSuper.ContainsKey(vipLevel))
            {
                dictSuper.Add(vipLevel, vo);
            }
            D.Log("Vip_Action.Instance.onReceiveVipSuperPower 4: ");
            callback((T)this._GetValue<T>(vo, vipType));
            D.Log("Vip_Action.Instance.onReceiveVipSuperPower 5: ");
        };

        // Subscribing before sending means a reply that arrives during the send is still caught.
        Vip_Action.Instance.onReceiveVipSuperPower += temp;
        Vip_Sender.RequestVipSuperPower(vipLevel);
        D.Log("Vip_Action.Instance.onReceiveVipSuperPower 6: ");
    }

    /// <summary>
    /// Boxes the field that matches vipType, and the (T) cast in the callers unboxes it. T must be
    /// exactly that field's type, such as string for Vip_VipLabel or int for Vip_MaxVipLevel, or
    /// the cast throws.
    /// </summary>
    object _GetValue<T>(Vip_SuperPowerVo vo, SuperPowerTypes vipType)
    {
        switch (vipType)
        {
            case SuperPowerTypes.Vip_Money:
                return vo.Vip_Money;
            case SuperPowerTypes.Vip_GiftItem:
                return vo.Vip_GiftItem;
            case SuperPowerTypes.Vip_GiftDress:
                return vo.Vip_GiftDress;
            case SuperPowerTypes.Vip_CarId:
                return vo.Vip_CarId;
            case SuperPowerTypes.Vip_RoleAction:
                return vo.Vip_RoleAction;
            case SuperPowerTypes.Vip_CoupleAction:
                return vo.Vip_CoupeAction;
            case SuperPowerTypes.Vip_MaxFriend:
                return vo.Vip_MaxFriend;
            case SuperPowerTypes.Vip_VipLabel:
                return vo.Vip_VipLabel;
            case SuperPowerTypes.Vip_LoginNotice:
                return vo.Vip_LoginNotice;
            case SuperPowerTypes.Vip_CanGift:
                return vo.Vip_CanGift;
            case SuperPowerTypes.Vip_BuyGiftItem:
                return vo.Vip_BuyGiftItem;
            case SuperPowerTypes.Vip_GiftPrice:
                return vo.Vip_GiftPrice;
            case SuperPowerTypes.Vip_PromotionPrice:
                return vo.Vip_PromotionPrice;
            case SuperPowerTypes.Vip_Ornaments:
                return vo.Vip_Ornaments;
            case SuperPowerTypes.Vip_HeadFrame:
                return vo.Vip_HeadFrame;
            case SuperPowerTypes.Vip_WchatColor:
                return vo.Vip_WChatColor;
            case SuperPowerTypes.Vip_MainAciton:
                return vo.Vip_MainAction;
            case SuperPowerTypes.Vip_RChatBubble:
                return vo.Vip_RoomChatBubble;
            case SuperPowerTypes.Vip_WchatInterVal:
                return vo.Vip_WchatInterval;
            case SuperPowerTypes.Vip_DeclineInterval:
                return vo.Vip_DeclineInterVal;
            case SuperPowerTypes.Vip_RChatColor:
                return vo.Vip_RoomChatColor;
            case SuperPowerTypes.Vip_BgHorn:
                return vo.Vip_BgHorn;
            case SuperPowerTypes.Vip_MainEffect:
                return vo.Vip_MainEffect;
            case SuperPowerTypes.Vip_BgRoom:
                return vo.Vip_BgRoom;
            case SuperPowerTypes.Vip_OtherAction:
                return vo.Vip_OtherAction;
            case SuperPowerTypes.Vip_RoomStick:
                return vo.Vip_RoomStick;
            case SuperPowerTypes.Vip_IsBuyGift:
                return vo.Vip_IsBuyGift;
            case SuperPowerTypes.Vip_MaxVipLevel:
                return vo.Vip_MaxVipLevel;
            case SuperPowerTypes.Vip_Currency:
                return vo.Vip_Currency;
            case SuperPowerTypes.Vip_RoomAction:
                return vo.Vip_RoomAction;
            case SuperPowerTypes.Vip_RoomTips:
                return vo.Vip_RoomTips;

            // Unknown types give a boxed default(T), which unboxes cleanly to T.
            default:
                return default(T);
        }
    }
}
