using System;
using System.Collections.Generic;
using com.ootii.Messages;

/// <summary>
/// 弹窗优先级队列: windows sent here show one at a time, the highest priority first. A shown window
/// locks the queue until its CallClose sends MSG_TYPE_POPWINDOWQUEUE, which shows the next one.
/// </summary>
public class WindowPriorityMessageQueue : Singleton<WindowPriorityMessageQueue>, IInit
{
    public const string MSG_TYPE = "MSG_TYPE_POPWINDOWQUEUE";

    private readonly List<WindowPriorityMessage> queue = new List<WindowPriorityMessage>();

    public bool Locked { get; set; }

    public void Init()
    {
        MessageDispatcher.AddListener(MSG_TYPE, OnMessage, true);
    }

    /// <summary>
    /// A window message joins the queue unless an equal one waits there; any other message of
    /// this type is a close.
    /// </summary>
    private void OnMessage(IMessage msg)
    {
        var wnd = msg as WindowPriorityMessage;
        if (wnd != null && !queue.Contains(wnd))
            queue.Add(wnd);
        Pop();
    }

    /// <summary>
    /// Shows the highest priority window, unless one is showing.
    /// </summary>
    public void Pop()
    {
        if (Locked || queue.Count == 0)
            return;
        var top = queue[0];
        foreach (var m in queue)
        {
            if (m.priority > top.priority)
                top = m;
        }
        queue.Remove(top);
        top.CallShow();
        // A window with nothing to show does not lock; the next one goes on.
        if (!Locked)
            Pop();
    }

    public void Clear()
    {
        queue.Clear();
        Locked = false;
    }

    private static void Send(WindowPriorityMessage msg)
    {
        Singleton<WindowPriorityMessageQueue>.Instance.OnMessage(msg);
    }

    public static void SendItemObtainMessage(List<ObtainItemData> items, string strDescribe = "")
    {
        Send(new ItemObtainShowMessage { itemInfos = new List<ObtainItemData>(items), strDescribe = strDescribe });
    }

    public static void SendCarShowMessage(List<int> carIds, List<int> endTimes, Action onFinishShowNewCar = null, bool skipAnimationAuto = false)
    {
        SceneShowNewCar.ResetParams(carIds, endTimes, onFinishShowNewCar, skipAnimationAuto);
        Send(new CarExhibitionShowMessage());
    }

    public static void SendPetGotMessage(int[] petIds)
    {
        Send(new PetGotShowMessage { petIds = petIds });
    }

    public static void SendPlayerLevelUpMessage(int oldLevel, int newLevel)
    {
        Send(new PlayerLevelUpShowMessage { OldLevel = oldLevel, NewLevel = newLevel });
    }

    public static void SendUnLimitSyste(int newLevel)
    {
        Send(new UnLimitShowMessage { newLevel = newLevel });
    }

    public static void SendVIPObtainMessage(string msg, Action callback)
    {
        Send(new VIPObtainMessage { msg = msg, callback = callback });
    }

    public static void SendFlashSaleMessage(int boxId, Action callBack = null)
    {
        Send(new FlashSaleShowMessage { boxId = boxId, callBack = callBack });
    }

    public static void SendTreasureMessage()
    {
        Send(new TreasureGotShowMessage());
    }
}
