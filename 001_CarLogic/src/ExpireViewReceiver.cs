/*
 * Network handler that turns the expire-remind list response into ExpireViewData state and
 * refreshes an open window. Every packet is reported as handled by returning true.
 */
using System.Collections.Generic;
using UnityEngine;
using NetModule;

public class ExpireViewReceiver : IModuleReceive
{
    private Dictionary<int, ExpireViewItemInfo> tempDictionary = new Dictionary<int, ExpireViewItemInfo>();
    private List<int> ids = new List<int>();
    public int count;
    public bool Process(NetPacket pack)
    {
        int __protocolMain = pack.protocolMain;
        int __protocolSub = pack.protocolSub;

        if (__protocolMain == Protocol.MAIN_ExpireRemind)
        {
            if (__protocolSub == Protocol.ResponseExpireRemindList)
            {
                    // Clear empties the list object from the previous response; the packet's new
                    // list then replaces the field.
                    ids.Clear();
                    tempDictionary = new Dictionary<int, ExpireViewItemInfo>();
                    // itemIds, states and leftTimes are parallel arrays read by the same index, so
                    // states and leftTimes must be at least as long as itemIds. A repeated item id
                    // makes Dictionary.Add throw.
                    ids = pack.GetField<List<int>>("itemIds");
                    List<int> states = pack.GetField<List<int>>("states");
                    List<int> leftTimes = pack.GetField<List<int>>("leftTimes");
                    int st = pack.GetField<int>("sendTime");
                    count = ids.Count;
                    for (int i = 0; i < ids.Count; i++) {
                        ExpireViewItemInfo ei=new ExpireViewItemInfo();
                        ei.itemIds = ids[i];
                        ei.states = states[i];
                        ei.leftTimes = leftTimes[i];
                        tempDictionary.Add(ei.itemIds, ei);
                    }
                    ExpireViewData.Instance.ids = ids;
                    ExpireViewData.Instance.tempDictionary = tempDictionary;
                    ExpireViewData.Instance.count = count;
                    // SetData runs after the dictionary is assigned, because its comparer reads
                    // entries from it.
                    ExpireViewData.Instance.SetData();
                    ExpireViewData.Instance.sendTime = st;
                    ExpireViewData.Instance.CloseView = false;
                    ExpireViewData.Instance.RequestCallBack(true);


                    // Only an existing window is refreshed here.
                    if (ExpireViewData.Instance.ExpireViewPlaneScripts != null)
                    {
                        ExpireViewData.Instance.SetExpireViewPlaneScripts();
                    }
            }
        }
        return true;
    }

    public void ClearAllAction()
    {
    }
}
/// <summary>
/// One list entry. itemIds holds a single item id and serves as the dictionary key.
/// </summary>
public class ExpireViewItemInfo {

    public int itemIds;
    public int states;
    public int leftTimes;
}
