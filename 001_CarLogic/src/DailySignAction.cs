/*
 * Holds three response callbacks for daily sign-in and lets screens subscribe to them and
 * unsubscribe. Init, and ClearActions through it, replace each callback with an empty lambda,
 * which drops every subscriber and keeps the fields non-null so they can be invoked without a null
 * check. Each Add method removes the callback before adding it, so registering the same delegate
 * repeatedly leaves a single copy.
 */
using System;

/// <summary>
/// 当前item在拥有购买记录时的买取结果类型
/// </summary>
public class ItemBuyResult
{
    public int nfree;        //0为无优惠券购买，1为有优惠券购买
    public int shopItemId = -1000;
    public int templateId = -1000;
    public int nCount = 1;
    public int nValidTime = -1;       //取消合并道具时使用，修改道具已购数量时使用,以天为单位(如果到期时间是永久则为0)
}

public class DailySignAction : Singleton<DailySignAction>, IInit
{
    public Action<DailySignInfo> OnReponseDailySigneInfo;
    public Action<bool> OnReponseDailyTodaySined;
    public Action<DailySignResult> OnReponseSignResult;

    public void Init()
    {
        OnReponseDailySigneInfo = (receiveData) => { };
        OnReponseDailyTodaySined = (result) => { };
        OnReponseSignResult = (result) => { };
    }

    /// <summary>
    /// DailySignReceive.ClearAllAction calls this, and it leaves the same state as a fresh Init.
    /// </summary>
    public void ClearActions()
    {
        Init();
    }
    /// <summary>
    /// 添加签到信息界面
    /// </summary>
    public void AddDailySignInfoListener(Action<DailySignInfo> callback)
    {
        OnReponseDailySigneInfo -= callback;
        OnReponseDailySigneInfo += callback;
    }
    public void RemoveDailySignInfoListener(Action<DailySignInfo> callback)
    {
        OnReponseDailySigneInfo -= callback;
    }
    /// <summary>
    /// 当日是否签到过信息
    /// </summary>
    public void AddDailyTodaySign(Action<bool> callback)
    {
        OnReponseDailyTodaySined -= callback;
        OnReponseDailyTodaySined += callback;
    }
    public void RemoveDailyTodaySign(Action<bool> callback)
    {
        OnReponseDailyTodaySined -= callback;
    }
    /// <summary>
    /// 签到发送消息后响应的结果
    /// </summary>
    public void AddSignResult(Action<DailySignResult> callback)
    {
        OnReponseSignResult -= callback;
        OnReponseSignResult += callback;
    }
    public void RemoveSignResult(Action<DailySignResult> callback)
    {
        OnReponseSignResult -= callback;
    }
}
