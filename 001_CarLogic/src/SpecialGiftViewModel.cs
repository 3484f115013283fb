/*
 * Turns a special-gift packet into a list of obtained items and queues it for display with the
 * packet's description. Each call replaces the stored id, count and day lists and rebuilds
 * giftItemList, so only the latest gift is kept.
 */
using CarRaceGlobal;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特别礼包
/// </summary>
public class SpecialGiftViewModel : Singleton<SpecialGiftViewModel>, IInit
{
    public List<ObtainItemData> giftItemList = new List<ObtainItemData>();
    private List<int> nItemidList = new List<int>();
    private List<int> nValueList = new List<int>();
    private List<int> nDayList = new List<int>();
    public string strDesc = null;

    public void Init()
    {

    }

    /// <summary>
    /// 获取下线补偿的信息
    /// </summary>
    /// <param name="pack"></param>
    public void ShowNewReward(NetModule.NetPacket pack)
    {
        nItemidList = pack.GetField<List<int>>("itemId");
        nValueList = pack.GetField<List<int>>("value");
        nDayList = pack.GetField<List<int>>("day");
        strDesc = pack.GetField<string>("desc");
        
        giftItemList.Clear();
      
        // The value and day lists are read at the same index as itemId, so each needs at least as
        // many entries.
        for (int i = 0; i < nItemidList.Count; ++i)
        {
            ObtainItemData giftitem = new ObtainItemData();
            giftitem.nDays = nDayList[i];
            giftitem.nCount = nValueList[i];
            giftitem.nTemplateId = nItemidList[i];
            giftItemList.Add(giftitem);
        }
       
        // When the chat scene is current, it is popped before the obtain message is queued.
        if(Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.Chat)
        {
            Singleton<SceneManager>.Instance.PopScene();
           
        }
        
        WindowPriorityMessageQueue.SendItemObtainMessage(giftItemList, strDesc);
        
    }
}
