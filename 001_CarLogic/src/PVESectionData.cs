/*
 * Provides level-select helpers for the section (PVE) screens. GetScrollSectionId picks the
 * section to scroll to, from the last played card and the jump settings in ThroughDefines. The
 * other methods send checkpoint or gift requests and attach one-shot handlers. Each handler
 * unsubscribes itself on the reply and then calls the given callback.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;


public class PVESectionData
{
    public PVESectionData() { }
    /// <summary>
    /// 获得数据单例快捷方式
    /// </summary>
    public static PVESectionData Data
    {
        get
        {
            return Singleton<GlobalData>.Instance.PVEData;
        }
    }

    /// <summary>
    /// 得到上次滚动的节点
    /// </summary>
    /// <returns></returns>
    public int GetScrollSectionId()
    {
        //滚动的区域样式id
        int styleId;
        SectionCardSendInfo cardInfo = Singleton<GlobalData>.Instance.currentCardInfo;
        //首次进入，滚动到当前解锁节点
        if (cardInfo.cardStyleID == -1 || (cardInfo.cardStyleID == ThroughDefines.SectionId && cardInfo.cardID == ThroughDefines.LevelId))
        {
            styleId = ThroughDefines.CurrentStyle;
        }
        else //滚动到刚刚结束的关卡,如果关卡解锁，则滚动到该节点，若没解锁，则滚动到下一个节点
        {
            styleId = Singleton<GlobalData>.Instance.currentCardInfo.cardStyleID;
        }
        //如果有指定区域  则滚动到指定区
        if (ThroughDefines.subID == ThroughDefines.SceneSubID.showSpecify)
        {
            styleId = ThroughDefines.jumpSectionID;
        }
        //如果有指定区域 则滚动到指定 
        if (ThroughDefines.subID != ThroughDefines.SceneSubID.none &&
            ThroughDefines.subID != ThroughDefines.SceneSubID.showSpecify)
        {
            styleId = (int)ThroughDefines.subID;
        }
        // Results below 1 are logged, clamped to 1, and the jump request is cleared so it is not
        // reused.
        if (styleId < 1)
        {
            D.LogError("========= 出问题啦，showSection = " + styleId);
            styleId = 1;
            ThroughDefines.subID = ThroughDefines.SceneSubID.none;
        }
        return styleId;
    }
    public static bool IsRanSectionLevelFail = false;
    /// <summary>
    /// 显示选关窗口
    /// </summary>
    public void SetFightWindow(Action cb)
    {
        ThroughCardInfo cardInfo = ThroughDefines.FightCard;
        if (cardInfo.IsLock())
        {
            Toast.MakeKeyText("CheckpointIsStillLock");
            return;
        }
        //登录返回包（通关数据包）到时，则创建选关窗口
        Action<object> handler = null;
        handler = (object obj) =>
        {
            // Unsubscribing first makes the handler run at most once per request.
            ThroughAction.Instance.onReceiveCheckpointInfo -= handler;
            if (cb != null)
                cb();
        };
        ThroughAction.Instance.onReceiveCheckpointInfo -= handler;
        ThroughAction.Instance.onReceiveCheckpointInfo += handler;
        ThroughSend.RequestCheckpointInfo(cardInfo.cardStyleID, cardInfo.cardID);

    }
    /// <summary>
    /// 显示礼包窗口
    /// </summary>
    /// <param name="cb"></param>
    public void SetGiftWindow(Action cb)
    {
        Action<int> handler = null;
        handler = (int val) =>
        {
            ThroughAction.Instance.onReceiveGift -= handler;
            if (cb != null) cb();
        };
        ThroughStyleInfo card = ThroughDefines.GiftCard;
        // Returns without sending anything, and without calling cb, when no gift card is set. The
        // first card's style id identifies the section.
        if (card == null) return;
        int cardStyleID = card.CardInfo[0].cardStyleID;
        int type = ThroughDefines.GiftType;
        ThroughAction.Instance.onReceiveGift -= handler;
        ThroughAction.Instance.onReceiveGift += handler;
        ThroughSend.ThroughRequestGift(cardStyleID, type);
    }
    /// <summary>
    /// 获得礼包消息
    /// </summary>
    /// <param name="cb"></param>
    public void OnGetGiftMessage(Action cb)
    {
        ThroughStyleInfo info = ThroughDefines.GiftCard;
        int cardStyleID = info.CardInfo[0].cardStyleID;
        int type = ThroughDefines.GiftType;
        Action<bool> handler = null;
        handler = (bool val) =>
        {
            ThroughAction.Instance.onReceiveGetGift -= handler;
            // giftStatus is indexed by type - 1, so gift types start at 1. The value 2 is set once
            // the reply arrives.
            info.giftStatus[type - 1] = 2;
            List<ThroughSectionGift.Item> items = ThroughDefines.sectionGift.items;
            List<ObtainItemData> list = new List<ObtainItemData>();
            // Each gift item becomes an ObtainItemData. The list is queued with an empty title
            // before cb runs.
            for (int i = 0; i < items.Count; i++)
            {
                ObtainItemData itemData = new ObtainItemData();
                itemData.nCount = items[i].count;
                itemData.nTemplateId = items[i].templateID;
                list.Add(itemData);
            }
            WindowPriorityMessageQueue.SendItemObtainMessage(list, string.Empty);
            if (cb != null) cb();

        };
        ThroughAction.Instance.onReceiveGetGift -= handler;
        ThroughAction.Instance.onReceiveGetGift += handler;
        ThroughSend.ThroughRequestGetGift(cardStyleID, type);

    }
}
