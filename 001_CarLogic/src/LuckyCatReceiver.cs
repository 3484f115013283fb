/*
 * Decodes lucky-cat server replies under main protocol 81 and forwards them to callbacks on the
 * LuckyCatAction singleton. Sub 2 carries the cat's info fields, which are copied into a
 * LuckyCatInfoData and passed to luckyCatInfo. Sub 4 carries the result of a use, whose resultList
 * entries become LuckyCatData items for luckyCatUse. A missing top-level field logs a warning and
 * drops the packet with no callback, and other main or sub IDs are ignored.
 */
using System;
using System.Collections.Generic;
using NetModule;
using intMap = System.Collections.Generic.Dictionary<System.Int32, NetModule.NetPacket>;

public class LuckyCatReceiver : IModuleReceive
{
    /// <summary>
    /// Returns true for every packet, including other main IDs and unhandled sub IDs, so the return
    /// value does not say whether anything was consumed.
    /// </summary>
    public bool Process(NetPacket pack)
    {
        int mainID = pack.protocolMain;
        int subID = pack.protocolSub;
        if (pack.protocolMain == 81)
        {
            switch (subID)
            {
                case 2:
                    {
                        object countLeftObj = pack.GetField("countLeft");
                        object needDiamondObj = pack.GetField("needDiamond");
                        object gainGoldObj = pack.GetField("gainGold");
                        object needDiamondMutiObj = pack.GetField("needDiamondMuti");
                        object gainGoldMutiObj = pack.GetField("gainGoldMuti");
                        object totalCountObj = pack.GetField("totalCount");
                        object nextmutiNumObj = pack.GetField("nextMutiNum");

                        // All seven lookups run before any check, and the first null ends the
                        // case. A packet missing only nextMutiNum still produces no info callback.
                        if (countLeftObj == null) { D.LogWarning("countLeftObj is null"); break; }
                        if (needDiamondObj == null) { D.LogWarning("needDiamondObj is null"); break; }
                        if (gainGoldObj == null) { D.LogWarning("gainGoldObj is null"); break; }
                        if (needDiamondMutiObj == null) { D.LogWarning("needDiamondMutiObj is null"); break; }
                        if (gainGoldMutiObj == null) { D.LogWarning("gainGoldMutiObj is null"); break; }
                        if (totalCountObj == null) { D.LogWarning("totalCountObj is null"); break; }
                        if (nextmutiNumObj == null) { D.LogWarning("nextMutiNumObj is null"); break; }

                        // These are unboxing casts, so each field must be stored as a boxed int; a
                        // field boxed as another numeric type throws here instead of converting.
                        int countLeft = (int)countLeftObj;
                        int needDiamond = (int)needDiamondObj;
                        int gainGold = (int)gainGoldObj;
                        int needDiamondMuti = (int)needDiamondMutiObj;
                        int gainGoldMuti = (int)gainGoldMutiObj;
                        int totalCount = (int)totalCountObj;
                        int nextMutiNum = (int)nextmutiNumObj;
                        LuckyCatInfoData luckycatInfo = new LuckyCatInfoData();
                        luckycatInfo.countLeft = countLeft;
                        luckycatInfo.needDiamond = needDiamond;
                        luckycatInfo.gainGold = gainGold;
                        luckycatInfo.needDiamondMuti = needDiamondMuti;
                        luckycatInfo.gainGoldMuti = gainGoldMuti;
                        luckycatInfo.totalCount = totalCount;
                        luckycatInfo.nextMutiNum = nextMutiNum;
                        // The callback is optional; with no subscriber the decoded data is
                        // discarded.
                        if (Singleton<LuckyCatAction>.Instance.luckyCatInfo != null)
                            Singleton<LuckyCatAction>.Instance.luckyCatInfo(luckycatInfo);
                        break;
                    }
                case 4:
                    {
                        object resultObj = pack.GetField("result");
                        object countLeftUseObjv = pack.GetField("countLeft");
                        if (resultObj == null) { D.LogWarning("resultObj is null"); break; }
                        if (countLeftUseObjv == null) { D.LogWarning("countLeftUseObj is null"); break; }
                        int result = (int)resultObj;
                        int countLeftUse = (int)countLeftUseObjv;
                        // A result of -1 ends the case with no callback, so listeners never see it
                        // or its countLeft.
                        if (result == -1)
                        {
                            break;
                        }
                        else
                        {
                            // List entries are read with GetField<int> and have no per-field null
                            // check, unlike the top-level fields above.
                            object listObj = pack.GetField<System.Collections.Generic.List<NetModule.NetPacket>>("resultList");
                            if (listObj == null) { D.LogWarning("listObj is null"); break; }
                            System.Collections.Generic.List<NetModule.NetPacket> tmpResultList = (System.Collections.Generic.List<NetModule.NetPacket>)listObj;
                            System.Collections.Generic.List<LuckyCatData> lDataList = new System.Collections.Generic.List<LuckyCatData>();
                            // The built list keeps the server's order, one LuckyCatData per entry;
                            // an empty resultList still triggers the callback with an empty list.
                            for (int i = 0; i < tmpResultList.Count; ++i)
                            {
                                LuckyCatData lData = new LuckyCatData();
                                lData.diamond = tmpResultList[i].GetField<int>("needDiamond");
                                lData.gold = tmpResultList[i].GetField<int>("gainGold");
                                lData.multiply = tmpResultList[i].GetField<int>("multiply");
                                lDataList.Add(lData);
                            }
                            if (Singleton<LuckyCatAction>.Instance.luckyCatUse != null)
                                Singleton<LuckyCatAction>.Instance.luckyCatUse(result, countLeftUse, lDataList);
                        }
                        break;
                    }
            }
        }
        return true;
    }

    /// <summary>
    /// The receiver holds no subscriptions of its own, so there is nothing to clear.
    /// </summary>
    public void ClearAllAction()
    { }

}
