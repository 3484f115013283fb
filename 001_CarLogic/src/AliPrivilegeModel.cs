/*
 * Keeps the client's copy of a privilege list sent by the server under the PT_MAIN_ALIPRIVILEGE
 * protocol. RequestALiPrivilege sends an empty packet with sub-protocol EPT_REQUEST_INFO.
 * AliPrivilegeReceive routes replies with sub-protocol ERT_REQUEST_INFO to ResponseAliPrivilege,
 * which rebuilds listAliPrivilege from three parallel arrays and then fires actionResponseAli.
 * GetAdditionByItemId reads that list, so it finds entries only after a response has arrived.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AliPrivilegeModel : Singleton<AliPrivilegeModel>, IInit
{
    public bool hasALiPrivilege = false;
    /// <summary>
    /// Starts as a no-op so it can be invoked without subscribers. ResponseAliPrivilege still
    /// checks for null in case it is reassigned.
    /// </summary>
    public Action actionResponseAli = () => { };
    public string picURL = string.Empty;
    public string strTitle = string.Empty;
    public List<AliPrivilegeItem> listAliPrivilege = new List<AliPrivilegeItem>();

   


    public void Init()
    {

    }

    /// <summary>
    /// Finds the entry by id and scales its stored integer by 1/10000, so an addition of 1500 gives
    /// 0.15. It returns -1 when the id is not in the list.
    /// </summary>
    public float GetAdditionByItemId(int id)
    {
        AliPrivilegeItem itemTemp = listAliPrivilege.Find((item) => { return item.id == id; });
        if (itemTemp == null)
        {
            return -1f;
        }
        return itemTemp.addition / 10000f;

    }

    public void RequestALiPrivilege()
    {
        D.Log("RequestState");
        NetModule.NetPacket netPack = new NetModule.NetPacket();
        NetManager.Instance.GSend(netPack,
                                (int)protocolEnum.PT_MAIN_ALIPRIVILEGE,
                                (int)eALiPrivilege.EPT_REQUEST_INFO);

    }

    public void ResponseAliPrivilege(NetModule.NetPacket pack)
    {
        // The list is cleared before the field check. A reply without "privilege" therefore leaves
        // it empty, while hasALiPrivilege and picURL keep their earlier values.
        listAliPrivilege.Clear();
        D.Log("Ali");
        if (pack.GetField("privilege") != null)
        {
            hasALiPrivilege = ((int)pack.GetField("privilege") == 1);
            picURL = pack.GetField<string>("pic");
            int[] KEYS = pack.GetField<int[]>("keys");// list->数组
            string[] descs = pack.GetField<string[]>("descs");
            int[] values = pack.GetField<int[]>("values");

            // keys, descs and values are parallel arrays read at the same index, so descs and
            // values need at least as many entries as keys.
            for (int i = 0; i < KEYS.Length; i++)
            {
                var item = new AliPrivilegeItem();
                item.id = KEYS[i];
                item.descs = descs[i];
                item.addition = values[i];

                listAliPrivilege.Add(item);
            }
        }
        if (actionResponseAli != null)
        {
            actionResponseAli();
        }
    }
}

/// <summary>
/// One row of the privilege list. addition keeps the raw server integer that GetAdditionByItemId
/// divides by 10000.
/// </summary>
public class AliPrivilegeItem
{
    public int id;
    public string descs;
    public int addition;
}
/// <summary>
/// 接收
/// </summary>
public class  AliPrivilegeReceive : IModuleReceive
{
    
    /// <summary>
    /// Returns true for any packet on the privilege main protocol, even one whose sub-protocol has
    /// no case, and false for every other main protocol.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        int main = pack.protocolMain;
        int sub = pack.protocolSub;
        if ((int)protocolEnum.PT_MAIN_ALIPRIVILEGE == main)
        {
            switch (sub)
            {

                case (int)eALiPrivilege.ERT_REQUEST_INFO:
                    {// 响应
                        Singleton<AliPrivilegeModel>.Instance.ResponseAliPrivilege(pack);
                   }     
                break;
            }
        }
        else
        {
            return false;
        }
        return true;
    }
    public void ClearAllAction()
    {
        
    }
}
