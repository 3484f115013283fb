/*
 * Sends analytics events through DataAmbush.OnEvent and keeps a static record of why the player
 * was sent to recharge. Callers store a reason with setRechargeReason and later read it back as a
 * short text key. SendData builds a string dictionary from the player fields picked by the
 * DataType flags, merges any caller extras on top, and forwards it with the event id. The static
 * switch Enable turns all sending off.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;

public class RechargeDataAmbush
{
    /// <summary>
    /// When false, SendData returns at once and no event is sent; nothing in this class changes it.
    /// </summary>
    static bool Enable = true;

    public enum RechargeReason
    {
        None = 0,         // 没有理由
        NeedGold,         // 缺金币
        NeedGas,          // 缺汽油
        NeedDiamondToShop,// 缺钻石，商城
        NeedDiamondToDraw,// 缺钻石，抽奖
        NeedDiamondToRefreshJFS,// 缺钻石，刷新加分赛
        NeedDiamondToUpdateTech,// 缺钻石，升级科技
        NeedVIP           // 我需要VIP了
    }

    /// <summary>
    /// Shared static state that keeps the last reason set. Reading it does not reset it, so it
    /// stays until the next setRechargeReason call.
    /// </summary>
    public static RechargeReason _rechargeReason = RechargeReason.None;
    public static void setRechargeReason(RechargeReason rechargeReason)
    {
        _rechargeReason = rechargeReason;
    }

    /// <summary>
    /// Maps the stored reason to its text key, e.g. NeedDiamondToDraw gives "needDiamondToDraw".
    /// None, or any value outside the listed cases, gives an empty string.
    /// </summary>
    public static string getRechargeReason()
    {
        string reason = string.Empty;

        switch (_rechargeReason)
        {
            case (RechargeReason.NeedGold):
                reason = "needGold";
                break;
            case (RechargeReason.NeedGas):
                reason = "needGas";
                break;
            case (RechargeReason.NeedDiamondToShop):
                reason = "needDiamondToShop";
                break;
            case (RechargeReason.NeedDiamondToDraw):
                reason = "needDiamondToDraw";
                break;
            case (RechargeReason.NeedDiamondToRefreshJFS):
                reason = "needDiamondToRefreshJFS";
                break;
            case (RechargeReason.NeedDiamondToUpdateTech):
                reason = "needDiamondToUpdateTech";
                break;
            case (RechargeReason.NeedVIP):
                reason = "needVIP";
                break;
        }
        return reason;
    }

    /// <summary>
    /// Bit flags to be ORed into SendData's dataType; each is a distinct power of two, so they
    /// combine without overlap.
    /// </summary>
    public class DataType
    {
        public static readonly int LEVEL = 1; // 等级
        public static readonly int ID = 2; // 玩家id
        public static readonly int VIP = 4; // VIP
    }

    /// <summary>
    /// dataType 0 adds no player fields. Example: dataType 5 (LEVEL | VIP) sets "level" and "vip"
    /// but not "playerId", because 5 &amp; 2 is 0.
    /// </summary>
    public static void SendData(AmbushEvent id, int dataType = 0, Dictionary<string, string> extraDic = null)
    {
        if (!Enable)
        {
            return;
        }

        Dictionary<string, string> dict = new Dictionary<string, string>();

        if ((dataType & DataType.LEVEL) == DataType.LEVEL)
        {
            dict["level"] = Singleton<GlobalData>.Instance.PlayerInfo.Level.ToString();
        }

        if ((dataType & DataType.VIP) == DataType.VIP)
        {
            dict["vip"] = Singleton<GlobalData>.Instance.PlayerInfo.VipLevel.ToString();
        }

        if ((dataType & DataType.ID) == DataType.ID)
        {
            dict["playerId"] = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId.ToString();
        }

        // Extras are copied after the player fields, so an extra with the key "level", "vip" or
        // "playerId" overwrites the value taken from PlayerInfo.
        if (extraDic != null)
        {
            foreach (KeyValuePair<string, string> kvp in extraDic)
            {
                dict[kvp.Key] = kvp.Value;
            }
        }

        DataAmbush.OnEvent(id, dict);
    }
}
