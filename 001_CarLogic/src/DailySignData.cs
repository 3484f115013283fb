/*
 * Plain data shapes for daily sign-in: the per-day reward item, the sign-in info that groups those
 * items, and the result of a sign-in request.
 */
using System.Collections.Generic;
using CarRaceGlobal;

/// <summary>
/// 每日签到道具数据结构
/// </summary>
public class DailySignItem
{
    public int itemId = -1;
    public int itemCount = -1;
    public int timeLimit = -1;     //-1永久 n有效天数
    public int vip = -1;
    public bool isSpecialEffect = false;
}

/// <summary>
/// 每日签到信息数据结构
/// </summary>
public class DailySignInfo
{
    public int daySigned = -1;
    public bool hadSigned = false;
    /// <summary>
    /// Stays null until a receiver fills it.
    /// </summary>
    public List<DailySignItem> list = null;
    public List<int> listSpecial;
}

public class DailySignResult
{
    public int result = -1;
    public int remain_resign = -1;  //剩余补签次数
    public int resign_dia = -1;     //补签花费
}
