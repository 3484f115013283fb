/*
 * Decodes sign-in packets by sub-protocol under the C_SIGN main protocol. The old info reply
 * becomes a DailySignInfo and the old result reply a DailySignResult, and both are handed to
 * DailySignBuff. The three newer sub-protocols pass the raw packet to NewSignViewModel. Process
 * returns true for every packet, including packets of other main protocols, which it ignores.
 */
using NetModule;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 每日签到相关的接收消息类
/// 通过数据类型来区分接收的是每日签到信息(A)还是签到结果(B)
/// </summary>
public class DailySignReceive : IModuleReceive
{
    public bool Process(NetModule.NetPacket pack)
    {
        int main = pack.protocolMain;
        int sub = pack.protocolSub ;

        if (main == (int)P_Main.C_SIGN)
        {
            if (sub == (int)P_Sub.C_SIGN_INFO)
            {
                OldSignReceiveData(pack);
            }
            else if (sub == (int)P_Sub.C_SIGN_RESULT)
            {
                DailySignResult dailyResult = new DailySignResult();
                dailyResult.result = pack.GetField<int>("result");
                dailyResult.remain_resign = pack.GetField<int>("remain_resign");
                dailyResult.resign_dia = pack.GetField<int>("resign_dia");
                    
                DailySignBuff.Instance.SignInResponse(dailyResult);
            }
            else if (sub == (int)P_Sub.C_SIGN_STATE_INFO)
            {
                Singleton<NewSignViewModel>.Instance.OnResponseNewSignState(pack);
            }
            else if (sub == (int)P_Sub.C_SIGN_RESULT_EX)
            {
                Singleton<NewSignViewModel>.Instance.OnResponseSign(pack);
            }
            else if (sub == (int)P_Sub.C_SIGN_TOTALCOUNT_INFO)
            {
                Singleton<NewSignViewModel>.Instance.OnResponseTotalSign(pack);
            }
        }

        return true;
    }

    /// <summary>
    /// 签到信息回包
    /// </summary>
    private void OldSignReceiveData(NetModule.NetPacket pack)
    {
        // The list is created here because DailySignInfo leaves it null.
        DailySignInfo info = new DailySignInfo();
        info.list = new List<DailySignItem>();
        info.daySigned = pack.GetField<int>("day");
        info.hadSigned = pack.GetField<int>("state") == 1;

        List<int> specials = pack.GetField<List<int>>("specials");
        info.listSpecial = specials;

        // ids drives the loop, and values, days, vips and specials are read at the same index.
        // Each must have at least as many entries as ids, or indexing throws
        // ArgumentOutOfRangeException.
        List<int> ids = pack.GetField<List<int>>("ids");
        List<int> values = pack.GetField<List<int>>("values");
        List<int> days = pack.GetField<List<int>>("days");
        List<int> vips = pack.GetField<List<int>>("vips");
        for (int i = 0; i < ids.Count; i++)
        {
            DailySignItem item = new DailySignItem();
            item.itemId = ids[i];
            item.itemCount = values[i];
            // Divides the days field by 24.0 and rounds down: 72 gives 3, 30 gives 1, 23 gives 0
            // and -24 gives -1.
            item.timeLimit = (int)System.Math.Floor((days[i] / 24.0));
            item.isSpecialEffect = specials[i] == 1;
            item.vip = vips[i];

            info.list.Add(item);
        }
        DailySignBuff.Instance.DataDailySign = info;

        // The callback is optional, so it is invoked only when set, with true, once DataDailySign
        // holds the new info.
        if (DailySignBuff.Instance.SignInResponseEx != null)
        {
            DailySignBuff.Instance.SignInResponseEx(true);
        }
    }
    /// <summary>
    /// 当退出游戏(清除数据)时清除掉所有的事件绑定
    /// </summary>
    public void ClearAllAction()
    {
        Singleton<DailySignAction>.Instance.ClearActions();
    }
}
