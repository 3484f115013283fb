/*
 * Keeps two callback delegates for the lucky-cat feature, one taking info data and one taking a
 * result, a count left and a list of entries. Init sets both to empty lambdas, so invoking them
 * with no listener attached does nothing.
 */
using System;
using System.Collections.Generic;

public class LuckyCatAction : Singleton<LuckyCatAction>, IInit
{
    public void Init()
    {
		luckyCatInfo = (LuckyCatInfoData data)=>{};
		luckyCatUse = (int result, int leftCount ,List<LuckyCatData> listData)=>{};
    }
    #region 查看招财猫信息
	public System.Action<LuckyCatInfoData> luckyCatInfo;

    public void AddLuckyCatInfoListener(System.Action<LuckyCatInfoData> callback)
    {
        // Removing first means adding the same callback twice still leaves a single subscription.
        this.luckyCatInfo -= callback;
        this.luckyCatInfo += callback;
    }

    public void RemoveLuckyCatInfoListener(System.Action<LuckyCatInfoData> callback)
    {
        this.luckyCatInfo -= callback;
    }
    #endregion

    #region 使用招财猫
	public System.Action<int, int, List<LuckyCatData>> luckyCatUse;

    public void AddLuckyCatUseListener(System.Action<int, int, List<LuckyCatData>> callback)
    {
        this.luckyCatUse -= callback;
        this.luckyCatUse += callback;
    }

    public void RemoveLuckyCatUseListener(System.Action<int, int, List<LuckyCatData>> callback)
    {
        this.luckyCatUse -= callback;
    }
    #endregion
}
