/*
 * Keeps the current month's sign-in state and exchanges it with the server. Three requests go out
 * through GSend with 89 and with 11, 13 or 15. The response handlers parse each packet, rebuild or
 * update the shared lists and counters, then raise callbackOfSignState, callbackOfSign or
 * callbackOfTotalSignAward. Daily cells are kept in signDataList, indexed by day − 1, and
 * cumulative awards in totalSignAwardList. The Test methods change the same state locally and
 * raise the same callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NetModule;

public class NewSignViewModel : Singleton<NewSignViewModel>, IInit
{
    /// <summary>
    /// The view reads this on enable to choose between requesting state and replaying cached data.
    /// This class never changes it.
    /// </summary>
    public bool ShouldRequestNewSignStatue = true;

    /// <summary>
    /// Set from the shouldOpenOldSign flag of each state reply.
    /// </summary>
    public bool ShouldOpenOldSign = false;

    public int curDayOfMonth = 1;

    public int totalDaysOfMonth = 1;

    public int curMonthOfYear = 0;

    /// <summary>
    /// The minimum VIP level for a paid re-sign, checked by the view before it sends the request.
    /// </summary>
    public int resignVipLevel = 1;

    public int hadSignDays = 0;

    public int repairSignMoneyType = 0;

    public int repairSignMoneyCount = 0;

    // 每个小格子的签到数据
    public List<SignData> signDataList = new List<SignData>();

    // 月总签到的奖励
    public List<SignExAwardData> totalSignAwardList = new List<SignExAwardData>();

    /// <summary>
    /// Raised once state has been loaded into the two lists.
    /// </summary>
    public Action callbackOfSignState;

    /// <summary>
    /// Arguments are result, 1-based day and isRepairSign. result 0 means success.
    /// </summary>
    public Action<int, int, int> callbackOfSign;

    /// <summary>
    /// Arguments are result, award day and the index of the matched award, or -1 if none matched.
    /// </summary>
    public Action<int, int, int> callbackOfTotalSignAward;

    public bool HadSignToday
    {
        get
        {
            // Day numbers are 1-based, so today's cell is at curDayOfMonth − 1.
            return signDataList[curDayOfMonth - 1].hadSign;
        }
    }

    public void Init()
    {
        InitDelegate();
    }

    void InitDelegate()
    {

    }

    // 根据当前签到数获取进度条进度
    public float SignProBar()
    {
        float proValue = 0.1f;
        float preNeedDays = 0;       // 没签到的日子的前一个阶段需要的日期
        float sufNeedDays = 0;       // 没签到的日子的后一个阶段需要的日期
        // 进度条草的状况：有小于签到数的有大于签到数的
        float findSmallNeedDayPos = 0;
        float findLargeNeedDayPos = 0;
        // Finds the last award already reached and the first award not yet reached. For awards at
        // 3, 10 and 30 days with hadSignDays 5, the loop ends with findSmallNeedDayPos 1,
        // preNeedDays 3 and sufNeedDays 10.
        for (int i = 0; i < totalSignAwardList.Count; i++)
        {
            SignExAwardData signExAwardData = NewSignViewModel.Instance.totalSignAwardList[i];
            if (signExAwardData.needDays <= hadSignDays)
            {
                findSmallNeedDayPos = i;
                preNeedDays = signExAwardData.needDays;
            }
            if (hadSignDays >= signExAwardData.needDays)
            {
                findSmallNeedDayPos = i + 1;
            }
            if (signExAwardData.needDays > hadSignDays)
            {
                findLargeNeedDayPos = i;
                sufNeedDays = signExAwardData.needDays;
                break;
            }
        }
        // At or past the last award's needDays the bar is full. The list must hold at least one
        // award, because its last entry is read here.
        if (hadSignDays >= totalSignAwardList[totalSignAwardList.Count - 1].needDays)
        {
            proValue = 1f;
        }
        else
        {
            // 结束结点需要的天数
            float endNodeNeedDay = totalSignAwardList[totalSignAwardList.Count - 1].needDays;
            // 相邻结点之间间距
            float distPerPeriod = endNodeNeedDay / totalSignAwardList.Count;
            // Each award gets an equal segment of the bar. Here trueLoc = 1 + (5 − 3)/(10 − 3) ≈
            // 1.29 and distPerPeriod = 30/3 = 10, so the value is 1.29 × 10 / 30 ≈ 0.43. Before
            // the first award preNeedDays stays 0, so 1 signed day gives 1/3 × 10 / 30 ≈ 0.11.
            float trueLoc = findSmallNeedDayPos + (hadSignDays - preNeedDays) * 1f / (sufNeedDays - preNeedDays);
            proValue = (trueLoc * distPerPeriod) / totalSignAwardList[totalSignAwardList.Count - 1].needDays * 1f;
        }
        return proValue;
    }

  
    // 测试所有的数据
    public void TestGetAllAData()
    {
        // 补签要求数据
        repairSignMoneyType = (int)MoneyType.TCGold;
        repairSignMoneyCount = 2000;
        totalDaysOfMonth = 31;
        // 今天是16号 _curDayOfMonth   总共签到数 _hadSignDays
        curDayOfMonth = 16;
        curMonthOfYear = 3;
        // 清空老数据
        signDataList.Clear();
        for (int i = 0; i < totalDaysOfMonth; ++i)
        {
            // Each test day gets id -2, day 100, count 100, unsigned, double at VIP 3. Some ids
            // and signed flags are overridden below, and hadSignDays is set to 5 to match the five
            // signed days.
            SignData signData = new SignData(-2, 100, 100, 0, 3);
            signDataList.Add(signData);
        }
        signDataList[14].id = 321;
        signDataList[14].day = 0;
        signDataList[15].id = 1743;
        hadSignDays = 5;
        signDataList[0].hadSign = true;
        signDataList[3].hadSign = true;
        signDataList[6].hadSign = true;
        signDataList[7].hadSign = true;
        signDataList[12].hadSign = true;
        // 总签到天数的奖励数据
        totalSignAwardList.Clear();
        SignExAwardData exAward1 = new SignExAwardData(100001, 0, 100, 3, 0);
        totalSignAwardList.Add(exAward1);
        SignExAwardData exAward2 = new SignExAwardData(100003, 0, 100, 10, 0);
        totalSignAwardList.Add(exAward2);
        SignExAwardData exAward3 = new SignExAwardData(100005, 0, 100, 30, 0);
        totalSignAwardList.Add(exAward3);
        // Called without a null check. The view subscribes before it triggers this.
        callbackOfSignState();
    }

    /// <summary>
    /// Applies a successful sign locally the same way OnResponseSign does, then raises
    /// callbackOfSign.
    /// </summary>
    public void TestRepairSign(int result, int day, int isRepairSign)
    {
        // result  0 是成功
        signDataList[day - 1].hadSign = true;
        hadSignDays++;
        callbackOfSign(result, day, isRepairSign);
    }

    /// <summary>
    /// Marks the first award whose needDays equals day as claimed and reports its index, or -1 if
    /// no award matched.
    /// </summary>
    public void TestAwardSign(int result, int day)
    {
        int index = -1;
        for (int i = 0; i < totalSignAwardList.Count; ++i)
        {
            SignExAwardData exData = totalSignAwardList[i];
            if (exData.needDays == day)
            {
                exData.HadGet = true;
                index = i;
                break;
            }
        }
        callbackOfTotalSignAward(result, day, index);
    }

    #region 与服务器的交互

    public void RequestNewSignState()
    {
        NetPacket sendPack = new NetPacket();
        NetManager.Instance.GSend(sendPack, 89, 11);
    }

    public void RequestRepairSign(int day, int isRepairSign)
    {
        NetPacket sendPack = new NetPacket();
        sendPack.SetField("day", day);
        // isResign 0 is today's automatic sign, and 1 is a paid re-sign of a past day.
        sendPack.SetField("isResign", isRepairSign);
        NetManager.Instance.GSend(sendPack, 89, 13);
    }

    public void RequestTotalSignAward(int day)
    {
        NetPacket sendPack = new NetPacket();
        sendPack.SetField("day", day);
        NetManager.Instance.GSend(sendPack, 89, 15);
    }

    // 接收到请求界面数据的回调
    public void OnResponseNewSignState(NetPacket pack)
    {
        int result = (int)pack.GetField("shouldOpenOldSign");
        ShouldOpenOldSign = result == 1;
        List<int> signs = pack.GetField<List<int>>("signs");
        List<int> ids = pack.GetField<List<int>>("ids");
        List<int> values = pack.GetField<List<int>>("values");
        List<int> days = pack.GetField<List<int>>("days");
        List<int> vips = pack.GetField<List<int>>("vips");
        List<int> signRewardDays = pack.GetField<List<int>>("signRewardDays");
        List<int> signGets = pack.GetField<List<int>>("signGets");
        int date = (int)pack.GetField("date");
        repairSignMoneyType = (int)pack.GetField("resign_type");
        repairSignMoneyCount = (int)pack.GetField("resign_cost");
        resignVipLevel = pack.GetField<int>("resign_vip");
        // date packs month and day as decimal digits: the last two are the day and the two before
        // them the month, so 1203 gives day 3 and month 12.
        curDayOfMonth = date % 100;
        curMonthOfYear = (date % 10000) / 100;
        // ids, days and values list the month's daily entries first and the cumulative awards
        // after them. signGets has one entry per award, so 34 ids with 3 signGets give 31 days,
        // and ids 31–33 become awards 0–2.
        totalDaysOfMonth = ids.Count - signGets.Count;
        // hadSignDays is recounted from the sign flags rather than read from the packet.
        hadSignDays = 0;
        // 清空老数据
        signDataList.Clear();
        totalSignAwardList.Clear();
        for (int i = 0; i < ids.Count; ++i)
        {
            if (i < totalDaysOfMonth)
            {
                // values is passed as the count argument. SignData's constructor takes day before
                // count.
                SignData signData = new SignData(ids[i], days[i], values[i], signs[i], vips[i]);
                signDataList.Add(signData);
                // 统计签到天数
                if (signData.hadSign)
                    hadSignDays++;
                continue;
            }
            int index = i - totalDaysOfMonth;
            SignExAwardData signExAwardData = new SignExAwardData(ids[i], days[i], values[i], signRewardDays[index], signGets[index]);
            totalSignAwardList.Add(signExAwardData);
        }
        if (callbackOfSignState != null)
            callbackOfSignState();
    }

    public void OnResponseSign(NetPacket pack)
    {
        int result = (int)pack.GetField("result");
        int day = (int)pack.GetField("day");
        int isRepairSign = (int)pack.GetField("isResign");
        repairSignMoneyType = (int)pack.GetField("resign_type");
        repairSignMoneyCount = (int)pack.GetField("resign_cost");

        if (result == 0)
        {
            // Only a successful sign updates the local flag and the counter. The cost fields are
            // refreshed on every reply.
            signDataList[day - 1].hadSign = true;
            hadSignDays++;
        }
        if (callbackOfSign != null)
            callbackOfSign(result, day, isRepairSign);
    }

    public void OnResponseTotalSign(NetPacket pack)
    {
        int result = (int)pack.GetField("result");
        int day = (int)pack.GetField("day");
        // The reply's day is reduced modulo 100 before it is matched against needDays, so 210
        // matches an award of 10 days.
        int realDay = day % 100;
        int index = -1;
        for (int i = 0; i < totalSignAwardList.Count; ++i)
        {
            SignExAwardData exData = totalSignAwardList[i];
            if (exData.needDays == realDay)
            {
                exData.HadGet = true;
                index = i;
                break;
            }
        }
        if (callbackOfTotalSignAward != null)
            callbackOfTotalSignAward(result, realDay, index);
    }
    #endregion
}

// 客户端自定义的数据结构
public class SignData
{
    public int id = -1;
    public int count = -1;
    public int day = -1;
    public bool hadSign = false;
    public int vipLevelToDouble = 0;
    /// <summary>
    /// Parameters come in the order id, day, count. signFlag 1 means signed, and a doubleVipLevel
    /// of 0 shows no double badge.
    /// </summary>
    public SignData(int _id, int _day, int _count, int signFlag, int doubleVipLevel)
    {
        hadSign = signFlag == 1;
        vipLevelToDouble = doubleVipLevel;
        id = _id;
        count = _count;
        day = _day;
    }
}

// 总累计签到奖励的数据
public class SignExAwardData
{
    public int id = -1;
    public int count = -1;
    public int day = -1;
    public int needDays = 0;
    public bool HadGet = false;
    /// <summary>
    /// _getFlag 1 marks the award as already claimed. needDays is the signed-day total needed to
    /// claim it.
    /// </summary>
    public SignExAwardData(int _id, int _day, int _count, int _needDays, int _getFlag)
    {
        id = _id;
        count = _count;
        day = _day;
        needDays = _needDays;
        HadGet = _getFlag == 1;
    }
}
