/*
 * Holds three public callback delegates that other code subscribes to and invokes: a status list
 * with a day, a reward result with type and day, and a card purchase result. Init gives each
 * delegate an empty lambda, so callers can invoke it without a null check. Each Add method removes
 * the callback before adding it, so registering it twice still leaves one copy. ClearActions
 * reruns Init, which discards every subscriber at once.
 */
using System;
using System.Collections.Generic;

public class FirstRechargeAction : Singleton<FirstRechargeAction>, IInit
{
    public Action<List<int>, int> statueList;

    public Action<int, int, int> reward;

    public Action<int> buyCard;

    public void Init()
    {
        // The no-op lambda keeps the delegate non-null even when no listener has subscribed.
        statueList = (statuePar, day) =>
        {
        };

        reward = (result, type, day) =>
        {

        };

        buyCard = (result) =>
        {

        };
    }

    /// <summary>
    /// 监听状态列表
    /// </summary>
    /// <param name="callback"></param>
    public void AddStatueListener(Action<List<int>, int> callback)
    {
        // Removing first means a second Add of the same callback does not make it fire twice per
        // invocation.
        statueList -= callback;
        statueList += callback;
    }
    /// <summary>
    /// 去掉状态列表事件
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveStatueListener(Action<List<int>, int> callback)
    {
        statueList -= callback;
    }

    /// <summary>
    /// 监听领取奖励
    /// </summary>
    /// <param name="callback"></param>
    public void AddRewardListener(Action<int, int, int> callback)
    {
        reward -= callback;
        reward += callback;
    }

    /// <summary>
    /// 去掉奖励事件
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveRewardListener(Action<int, int, int> callback)
    {
        reward -= callback;
    }

    /// <summary>
    /// 监听购买卡
    /// </summary>
    /// <param name="callback"></param>
    public void AddBuyCardListener(Action<int> callback)
    {
        buyCard -= callback;
        buyCard += callback;
    }

    /// <summary>
    /// 去掉购买卡事件
    /// </summary>
    /// <param name="callback"></param>
    public void RemoveBuyCardListener(Action<int> callback)
    {
        buyCard -= callback;
    }

    /// <summary>
    /// 清除所有的消息
    /// </summary>
    public void ClearActions()
    {
        // Reassigning the fresh empty lambdas drops every subscriber on all three delegates.
        Init();
    }
}
