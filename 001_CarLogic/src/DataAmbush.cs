/*
 * Fans analytics reports out to a static array of IDataAnalysis adapters, which holds one
 * DataCenterAdapter, behind a lazily created singleton. Most instance methods loop over the
 * adapters and forward their arguments, and some add a log line or read the player from
 * GlobalData. Every event path ends in OnEventInner: both static OnEvent overloads and
 * OnEventWithMoney go there, and it stamps player id and level before forwarding. The Dictionary
 * overload of OnEvent and PaySuccess also post a small JSON event to the common SDK.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using quicksdk.SimpleJSON;
using UnityEngine;

public class DataAmbush
{
    /// <summary>
    /// Forwarding order follows this array, and an adapter added here receives every report below.
    /// </summary>
    private static readonly IDataAnalysis[] adapters = new IDataAnalysis[]
                                                           {
                                                               new DataCenterAdapter(),
                                                           };

    #region Instance

    private static DataAmbush instance;

    DataAmbush() { }

    public static DataAmbush Instance
    {
        get
        {
            // The first access builds the instance and then runs OnStart, so each adapter's OnInit
            // happens before any report reaches it.
            if (instance == null)
            {
                instance = new DataAmbush();
                instance.OnStart();
            }
            return instance;
        }
    }

    /// <summary>
    /// This is public, so a direct call would run OnInit on every adapter again.
    /// </summary>
    public void OnStart()
    {
        foreach (var adapter in adapters)
        {
            adapter.OnInit();
        }
    }

    #endregion Instance

    public void SetPlayerSignIn(string serverName, PlayerData player)
    {
        foreach (var adapter in adapters)
        {
            adapter.SetPlayerSignIn(serverName, player);
        }
    }

    public void OnLevelUp(int level)
    {
        // The reported id is whatever PlayerInfo holds at call time, not a parameter.
        PlayerData playerData = Singleton<GlobalData>.Instance.PlayerInfo;
        foreach (var adapter in adapters)
        {
            adapter.OnLevelUp(playerData.PlayerId, level);
        }
    }

    public void StartLevel(string levelName)
    {
        D.Log("发送关卡开始 " + levelName);
        foreach (var adapter in adapters)
        {
            adapter.StartLevel(levelName);
        }
    }

    public void FailLevel(string levelName, string reason)
    {
        D.Log("发送关卡失败 " + levelName + "\t" + reason);
        foreach (var adapter in adapters)
        {
            adapter.FailLevel(levelName, reason);
        }
    }

    public void FinishLevel(string levelName)
    {
        D.Log("发送关卡完成 " + levelName);
        foreach (var adapter in adapters)
        {
            adapter.FinishLevel(levelName);
        }
    }

    public void Pay(string orderId, double cash, string itemName, int itemNumber, double diamondPrice,
                    string currencyType = "CNY", string paymentType = "渠道支付")
    {
        foreach (var adapter in adapters)
        {
            adapter.Pay(orderId, cash, itemName, itemNumber, diamondPrice, currencyType, paymentType);
        }
    }

    public void PaySuccess(string orderNum, string orderId, string isMonthCard, string amounts)
    {
        foreach (var adapter in adapters)
        {
            adapter.PaySuccess(orderNum, orderId, isMonthCard, amounts);
        }
        // After the adapters, the payment is also posted to the common SDK as JSON with EventType
        // "Track Revenue", plus the amounts and isMonthCard strings.
        var jsonTmp = new JSONClass();
        jsonTmp.Add("EventType", new JSONData("Track Revenue"));
        jsonTmp.Add("amounts", new JSONData(amounts));
        jsonTmp.Add("isMonthCard", new JSONData(isMonthCard));
        CommonSdkInstance.Instance.AccountOthers(jsonTmp.ToString());

    }

    public void PayFailed(string orderId, string reason)
    {
        foreach (var adapter in adapters)
        {
            adapter.PayFailed(orderId, reason);
        }
    }

    public void Buy(string itemName, int itemNumber, double diamandPrice)
    {
        foreach (var adapter in adapters)
        {
            adapter.Buy(itemName, itemNumber, diamandPrice);
        }
    }

    public void Use(string itemName, int itemNumber)
    {
        foreach (var adapter in adapters)
        {
            adapter.Use(itemName, itemNumber);
        }
    }

    public void Bonus(int amount, BonusSource bonusSource)
    {
        D.Log("钻石奖励 " + amount + "\t" + bonusSource);
        foreach (var adapter in adapters)
        {
            adapter.Bonus(amount, bonusSource.ToString());
        }
    }

    public static void OnEvent(AmbushEvent eventName, params object[] args)
    {
        // This overload goes straight to OnEventInner and never posts to the common SDK, unlike
        // the Dictionary overload below.
        Instance.OnEventInner(eventName, Utils.ToDict(args));
    }

    public static void OnEvent(AmbushEvent eventName, Dictionary<string, string> dataDic = null)
    {
        Instance.OnEventInner(eventName, dataDic);
        string eEventType = String.Empty;
        // Only these eight events also reach the common SDK, each under a fixed EventType text;
        // for example, CompletePve1_2 is posted as "Level Complete2". The adapters have already
        // been notified above.
        switch (eventName)
        {
            case AmbushEvent.SdkLoginOk:
                eEventType = "Login";
                break;
            case AmbushEvent.SelectCharaCreateSuccess:
                eEventType = "Registration complete";
                break;
            case AmbushEvent.GetDLicense:
                eEventType = "Tutorial Complete ";
                break;
            case AmbushEvent.CompletePve1_1:
                eEventType = "Level Complete1";
                break;
            case AmbushEvent.CompletePve1_2:
                eEventType = "Level Complete2";
                break;
            case AmbushEvent.CompletePve1_3:
                eEventType = "Level Complete3";
                break;
            case AmbushEvent.CompletePve1_4:
                eEventType = "Level Complete4";
                break;
            case AmbushEvent.SecondComplete1_5:
                eEventType = "Level Complete5";
                break;
            default:
                break;
        }

        // Any other event leaves the text empty and skips the SDK call.
        if (eEventType!= String.Empty)
        {
            var jsonTmp = new JSONClass();
            jsonTmp.Add("EventType", new JSONData(eEventType));
            CommonSdkInstance.Instance.AccountOthers(jsonTmp.ToString());
        }
       
    }

    public static void OnEventWithMoney(AmbushEvent eventName, Dictionary<string, string> dataDic = null)
    {
        dataDic = dataDic ?? new Dictionary<string, string>();
        // The current cash coupon and diamond counts are written as strings into the caller's
        // dictionary when one is passed, overwriting existing "ticket" and "diamond" keys. No SDK
        // post follows.
        dataDic["ticket"] = Singleton<GlobalData>.Instance.PlayerInfo.CashCoupon.ToString();
        dataDic["diamond"] = Singleton<GlobalData>.Instance.PlayerInfo.Diamond.ToString();
        Instance.OnEventInner(eventName, dataDic);
    }

    internal void OnEventInner(AmbushEvent eventName, Dictionary<string, string> dataDic = null)
    {
        var player = Singleton<GlobalData>.Instance.PlayerInfo;
        // Stamping waits for a player id above zero, and before that a null dictionary stays null
        // and is forwarded as null. A passed dictionary is changed in place, so its playerId and
        // level entries are overwritten.
        if (player.PlayerId > 0)
        {
            dataDic = dataDic ?? new Dictionary<string, string>();
            dataDic["playerId"] = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId.ToString();
            dataDic["level"] = Singleton<GlobalData>.Instance.PlayerInfo.Level.ToString();
        }

        foreach (var adapter in adapters)
        {
            adapter.OnEvent(eventName, dataDic);
        }
    }

    public void OnAppQuit()
    {
        foreach (var adapter in adapters)
        {
            adapter.OnAppQuit();
        }
    }

    /// <summary>
    /// DataCenterAdapter uses this to forget which once-only events were sent, so they can be
    /// reported again.
    /// </summary>
    public void Clear()
    {
        foreach (var adapter in adapters)
        {
            adapter.Clear();
        }
    }
}
