/*
 * Turns first-recharge server packets on main protocol 88 into calls on FirstRechargeAction. For
 * the state packet, it instead writes GlobalData's RechargeData and then raises the static
 * StateChangeEvent. Process switches on the sub protocol and reads the named fields. It then
 * forwards them, or it logs a warning and stops when a required field is missing. Every packet is
 * reported as handled, including packets from other main protocols.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using NetModule;
using CarRaceGlobal;

public class FRechargeReceiver : IModuleReceive
{
    private const int FRCHARGE_MAIN = 88;
    private const int RESPONSE_STATUS = 2;
    private const int RESPONSE_FIRST_RECHARGE_REWARD = 4;
    private const int RESPONSE_BUY_BY_GOLDCARD = 6;
    private const int FIRST_RECHARGE_STATE = 12;

	#region IModuleReceive implementation

	/// <summary>
	/// Static, so subscribers are notified no matter which receiver instance processed the packet.
	/// It is raised only after RechargeData.State has been written, so handlers can read the new
	/// value there.
	/// </summary>
	public static event Action StateChangeEvent;

	public bool Process (NetPacket pack)
	{
	    var main = pack.protocolMain;
        var sub = pack.protocolSub;
        if (pack.protocolMain == FRCHARGE_MAIN)
        {
            switch (sub)
            {
                case RESPONSE_FIRST_RECHARGE_REWARD:
                    var rewardObj = pack.GetField("result");
                    var rewarddayObj = pack.GetField("day");
                    var mTypeObj = pack.GetField("mType");

                    // Each missing field logs and returns true at once. The reward call therefore
                    // runs only when all three fields arrived, and the casts below expect each one
                    // to be a boxed int.
                    if (rewardObj == null)
                    {
                        D.LogWarning("rewardObj is null");
                        return true;
                    }
                    if (rewarddayObj == null)
                    {
                        D.LogWarning("rewarddayObj is null");
                        return true;
                    }
                    if (mTypeObj == null)
                    {
                        D.LogWarning("mTypeObj is null");
                        return true;
                    }
                    int reward = (int)rewardObj;
                    int rewardDay = (int)rewarddayObj;
                    int mType = (int)mTypeObj;
                    Singleton<FirstRechargeAction>.Instance.reward(reward, mType, rewardDay);
                    break;
                    
                case RESPONSE_STATUS:
                    var statueObj = pack.GetField("states");
                    var statuedayObj = pack.GetField("day");
                    if (statueObj == null)
                    {
                        D.LogWarning("statueObj is null");
                        return true;
                    }
                    if (statuedayObj == null)
                    {
                        D.LogWarning("statueDayObj is null");
                        return true;
                    }
                    // The cast expects the packet to carry a List<int>; any other runtime type
                    // throws InvalidCastException here.
                    List<int> statueList = (List<int>)statueObj;
                    int dayPara = (int)statuedayObj;
                    Singleton<FirstRechargeAction>.Instance.statueList(statueList, dayPara);
                    break;
                    
                case RESPONSE_BUY_BY_GOLDCARD:
                    var buyCardObj = pack.GetField("result");
                    var buyCarddayObj = pack.GetField("day");
                    
                    if (buyCardObj == null)
                    {
                        D.LogWarning("buyCardObj is null");
                        return true;
                    }
                    // The day field must be present for the purchase result to be forwarded,
                    // although only result is passed to buyCard.
                    if (buyCarddayObj == null)
                    {
                        D.LogWarning("buyCardDayObj is null");
                        return true;
                    }
                    int buyCardResult = (int)buyCardObj;
                    Singleton<FirstRechargeAction>.Instance.buyCard(buyCardResult);
                    break;
                case FIRST_RECHARGE_STATE:
                    // Unlike the other cases, this reads through GetField<int> and makes no
                    // presence check before storing the state.
                    var fRechargeState = pack.GetField<int>("state");
                    Singleton<GlobalData>.Instance.RechargeData.State = fRechargeState;
                    OnStateChangeEvent();
                    break;
            }
        }
		// True is returned for any main or sub protocol, so an unmatched packet is still reported
		// as handled.
		return true;
	}
    /// <summary>
    /// 清除所有action
    /// </summary>
    public void ClearAllAction()
    {
        // Clears the actions registered on RechargeAction.
        Singleton<RechargeAction>.Instance.ClearActions();
    }
	#endregion

    private static void OnStateChangeEvent()
    {
        // Checking for subscribers first keeps a raise with no handlers from throwing
        // NullReferenceException.
        if (StateChangeEvent != null)
        {
            StateChangeEvent();
        }
    }

}
