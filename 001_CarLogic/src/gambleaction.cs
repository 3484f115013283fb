/*
 * Lazily created holder of gamble reply callbacks, reached through Instance. Init assigns an empty
 * delegate to each of the eight actions, so invoking them never needs a null check. ClearActions
 * runs Init again, dropping every subscriber.
 */
using System;

public class GambleAction
{
    public Action<GambleGoldStatusData, GambleDiamondStatusData> OnGambleStatusResponse;
    public Action<int, System.Collections.Generic.List<GamblePrizeData>, System.Collections.Generic.List<int>, bool> OnGambleFreeResponse;
    public Action<int, System.Collections.Generic.List<GamblePrizeData>, int, bool> OnGambleUnFreeResponse;
    public Action<System.Collections.Generic.List<GamblePrizeData>> OnPeepResponse;

    public Action m_OnGambleStatus;
    public Action m_OnGambleResultFree;
    public Action m_OnGambleResultCost;
    public Action m_OnPeepResult;

    private static GambleAction instance;
    public static GambleAction Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GambleAction();
                instance.Init();
            }
            return instance;
        }
    }

    private void Init()
    {
        // Empty delegates let callers use += and invoke without checking for null.
        m_OnGambleStatus = delegate { };
        m_OnGambleResultFree = delegate { };
        m_OnGambleResultCost = delegate { };
        m_OnPeepResult = delegate { };

        OnGambleStatusResponse = delegate { };
        OnGambleFreeResponse = delegate { };
        OnGambleUnFreeResponse = delegate { };
        OnPeepResponse = delegate { };
    }

    public void ClearActions()
    {
        Init();
    }
}
