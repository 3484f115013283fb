/*
 * Turns achievement server replies into Achive_Data contents, then fires the Achive_Action
 * callbacks. A list reply can arrive split over several packets. Each packet is appended to the
 * item list and a counter rises; once it reaches the expected packet count, the totals, title and
 * star count are published and the list callback fires. A status reply overwrites status and
 * progress on items already received, so it relies on the list having been loaded first. The award
 * and title replies only forward to their callback, the award reply after dismissing the loading
 * indicator.
 */
using System.Collections.Generic;
using System;
/// <summary>
/// 成就的数据接受处理
/// </summary>
public class Achive_ReceiveData
{
    public Achive_ReceiveData()
    {
    }

    private int m_recevieCount = 0;
    private int starNum = 0;
    private static Achive_ReceiveData instance;
    public static Achive_ReceiveData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Achive_ReceiveData();
            }
            return instance;
        }
    }
    /// <summary>
    /// 请求成就列表
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseAchiveList(NetModule.NetPacket pack)
    {
        // A missing field comes back null and the unboxing cast then throws, so count, reqStucts
        // and titleId must be present.
        int count = (int)pack.GetField("count");
        m_recevieCount++;
        NetModule.NetPacket itemPackets = (NetModule.NetPacket) pack.GetField("reqStucts");
        for (int i = 0; i < count; i++)
        {
            // Sub-packets are keyed "_0", "_1" and so on; a key with no packet is skipped.
            string key = "_" + i.ToString();
            NetModule.NetPacket itemPacket = (NetModule.NetPacket) itemPackets.GetField(key);
            if (itemPacket != null)
            {
                //添加类型区分
                int type = (int) itemPacket.GetField("achiType");
                // Keeps each type once, in order of first appearance.
                if (!Achive_Data.AchiveTypeList.Contains(type))
                {
                    Achive_Data.AchiveTypeList.Add(type);
                }

                Achive_ItemVo itemVo = new Achive_ItemVo();
                itemVo.achiveItem_Id = (int) itemPacket.GetField("id");
                itemVo.achiveItem_Status = (int) itemPacket.GetField("status");
                itemVo.achiveItem_Name = (string) itemPacket.GetField("name");
                itemVo.achiveItem_Desc = (string) itemPacket.GetField("desc");
                itemVo.achiveItem_AchiType = (int) itemPacket.GetField("achiType");
                itemVo.achiveItem_Star = (int) itemPacket.GetField("star");
                itemVo.achiveItem_ProgLen = (int) itemPacket.GetField("progLen");
                itemVo.achiveItem_Prog = (int) itemPacket.GetField("prog");
                itemVo.title = (string) itemPacket.GetField("title");

                // Absent reward fields fall back to -2 for rId and 0 for rValue.
                itemVo.rId = (int) (itemPacket.GetField("rId") ?? -2);
                itemVo.rValue = (int) (itemPacket.GetField("rValue") ?? 0);
                // Counts items, one per item with status 4, rather than summing achiveItem_Star.
                if (itemVo.achiveItem_Status == 4)
                {
                    starNum += 1;
                }
                // Nothing here clears the list; Achive_Data.CleanData does.
                Achive_Data.AchiveItemList.Add(itemVo);
            }
        }

        int titleId = (int) pack.GetField("titleId");
        D.Log("titleId=" + titleId);
        object receivePkgCount = pack.GetField("receivePkgCount");
        int expectedPkgCount = 0;
        // Without receivePkgCount the expected count stays 0, so the first packet completes the
        // list. Example: with receivePkgCount 3, the first two packets only append and the third
        // publishes.
        if (receivePkgCount != null)
        {
            expectedPkgCount = (int) receivePkgCount;
        }
        if (m_recevieCount >= expectedPkgCount)
        {
            m_recevieCount = 0;
            Achive_Data.titleId = titleId;
            // The total is the length of every item gathered so far, including any left from an
            // earlier load that was not cleaned.
            Achive_Data.TotalAchiveNumber = Achive_Data.AchiveItemList.Count;
            Achive_Data.StarNumber = starNum;
            starNum = 0;
            Achive_Action.Instance.onReceiveAchiveList();
        }

    }
    /// <summary>
    /// 请求成就状态列表
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseAchiveStatus(NetModule.NetPacket pack)
    {
        // Only the status list is rebuilt; items keep their other fields and get new status and
        // progress.
        Achive_Data.AchiveStatusList.Clear();
        int count = (int)pack.GetField("count");
        NetModule.NetPacket statusPackets = (NetModule.NetPacket)pack.GetField("reqStatusStucts");
        for (int i = 0; i < count; i++)
        {
            string key = "_" + i.ToString();
            NetModule.NetPacket statusPacket = (NetModule.NetPacket)statusPackets.GetField(key);
            if (statusPacket != null)
            {
                Achive_StatusVo vo = new Achive_StatusVo();
                vo.achiveStatus_Id = (int)statusPacket.GetField("id");
                vo.achiveStatus_Status = (int)statusPacket.GetField("status");
                vo.achiveStatus_Prog = (int)statusPacket.GetField("prog");
                List<Achive_ItemVo> list = Achive_Data.AchiveItemList;
                // Updates the first item with the same id; a status whose id matches no item is
                // still added to the status list.
                foreach (Achive_ItemVo itemVo in list)
                {
                    if (itemVo.achiveItem_Id == vo.achiveStatus_Id)
                    {
                        itemVo.achiveItem_Status = vo.achiveStatus_Status;
                        itemVo.achiveItem_Prog = vo.achiveStatus_Prog;
                        break;
                    }
                }
                Achive_Data.AchiveStatusList.Add(vo);
            }
        }
        //请求数据结束
        Loading.DismissSimple();
        Achive_Action.Instance.onReceiveAchiveStatus();
        // Both callbacks fire, status first and then list.
        Achive_Action.Instance.onReceiveAchiveList();
    }
    /// <summary>
    /// 请求成就奖励
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseAchiveAward(NetModule.NetPacket pack)
    {
        Loading.DismissSimple();

        int id = (int)pack.GetField("reqId");
        Achive_Action.Instance.onReceiveAchiveAward(id);

    }
    /// <summary>
    /// 称号信息的更新
    /// </summary>
    /// <param name="pack"></param>
    public void ResponseAchiveUpdateTittle(NetModule.NetPacket pack)
    {
        Achive_Action.Instance.onUpdateTittle();
    }

    /// <summary>
    /// 逻辑处理
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private int[] StringToIntArray(string info)
    {
        // Example: "1|2|3" gives [1, 2, 3]; an empty piece, as in "1||2" or "", makes int.Parse
        // throw.
        string[] str = info.Split('|');
        List<int> result = new List<int>();
        foreach (var subStr in str)
        {
            result.Add(int.Parse(subStr));
        }
        return result.ToArray();
    }
    private bool[] StringToBoolArray(string info)
    {
        string[] str = info.Split('|');
        List<bool> result = new List<bool>();
        foreach (var subStr in str)
        {
            // Only the exact text "1" is true, so "1|0|x" gives [true, false, false].
            if (subStr == "1")
            {
                result.Add(true);
            }
            else
            {
                result.Add(false);
            }
        }
        return result.ToArray();
    }
    /// <summary>
    /// 消除所有的监听 成就模块关闭
    /// </summary>
    public void ClearActions()
    {
        Achive_Action.Instance.ClearActions();
    }
}
