/*
 * Holds the two callbacks through which parsed VIP replies reach their listeners, created lazily
 * as one shared instance.
 */
using System;

public class Vip_Action
{
    public Action<Vip_SuperPowerVo> onReceiveVipSuperPower;
    public Action<int, int> onReceiveVipBuyGift;

    static Vip_Action instance;
    public Vip_Action()
    {
    }

    public static Vip_Action Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Vip_Action();
                instance.Init();
            }
            return instance;
        }
    }

    /// <summary>
    /// The empty lambdas keep both fields non-null so they can be invoked with no listener; calling
    /// this again drops every subscriber.
    /// </summary>
    void Init()
    {
        onReceiveVipSuperPower = (superPowerVo) =>
        {

        };

        onReceiveVipBuyGift = (level, result) =>
        {

        };
    }

    public void ClearActions()
    {
        Init();
    }
}
