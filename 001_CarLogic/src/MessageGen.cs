/*
 * Pooled message types on top of the ootii Message class. MessageGen<T> keeps a static ObjectPool
 * for each T. WindowPriorityMessage and its subclasses describe popup windows sent with type
 * "MSG_TYPE_POPWINDOWQUEUE", and their priority comes from a static table built as a chain.
 * CallShow locks the WindowPriorityMessageQueue singleton and opens a window whose close hook
 * calls CallClose. CallClose unlocks the queue, returns the message to the pool and sends
 * MSG_TYPE_POPWINDOWQUEUE again. Each subclass must make sure CallClose runs, or the queue stays
 * locked.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Object = UnityEngine.Object;

using com.ootii.Collections;
using com.ootii.Messages;

//MessageGenerator
public class MessageGen<T> : Message where T : IMessage, new()
{
    public MessageGen()
    {

    }
  
    /// <summary>
    /// Each closed type T gets its own static pool. Every window message derives from
    /// MessageGen&lt;PriorityMessage&gt;, so they all share the PriorityMessage pool.
    /// </summary>
    private static ObjectPool<T> sPool = new ObjectPool<T>(40, 10);

    public override void Clear()
    {
        base.Clear();
    }

    public static T Allocate()
    {
        // The sent and handled flags are reset so a reused instance reads as new.
        T lMsg = sPool.Allocate();
        lMsg.IsSent = false;
        lMsg.IsHandled = false;

        if (lMsg == null)
        {
            lMsg = new T();
        }

        return lMsg;
    }

    /// <summary>
    /// Unlike the IMessage overload, this one does not call Clear. Release(this) in CallClose binds
    /// here, because a WindowPriorityMessage converts better to PriorityMessage than to IMessage.
    /// </summary>
    public static void Release(T rInstance)
    {
        if (rInstance == null) return;
        rInstance.IsSent = true;
        rInstance.IsHandled = true;

        sPool.Release(rInstance);
    }

    public static void Release(IMessage rInstance)
    {
        if (rInstance == null) return;
        rInstance.Clear();
        rInstance.IsSent = true;
        rInstance.IsHandled = true;

        // An instance of any other type is cleared and flagged but not pooled.
        if (rInstance is T)
            sPool.Release((T)rInstance);
    }
}

public class PriorityMessage : MessageGen<PriorityMessage>
{
    /// <summary>
    /// The gap between two neighbouring priority levels in the table.
    /// </summary>
    public const int PRIORITY_DOMAIN = 99999;

    public PriorityMessage()
    {
    }
    /// <summary>
    /// Virtual; WindowPriorityMessage overrides it with a table lookup and ignores writes.
    /// </summary>
    public virtual int priority { get; set; }

    public override void Clear()
    {
        base.Clear();
        // In window subclasses the setter ignores this value, so the reset has no effect there.
        priority = 1;
    }
}

//弹窗协议，带优先级以及多窗体锁
public class WindowPriorityMessage : PriorityMessage
{
    /// <summary>
    /// Maps a concrete message type to its priority; the first constructor call builds it.
    /// </summary>
    public static Dictionary<Type, int> s_PriorityDomain = null;

    public WindowPriorityMessage()
    {
        Type = "MSG_TYPE_POPWINDOWQUEUE";
        Delay = 0;
        if (s_PriorityDomain == null)
            ResetPriority();
    }

    /// <summary>
    /// Types not in the table, such as TreasureGotShowMessage, get priority 1.
    /// </summary>
    public override int priority
    {
        get
        {
            Type type = this.GetType();
            if (s_PriorityDomain.ContainsKey(type) == false)
                return 1;
            return s_PriorityDomain[type];
        }
        set
        {
        }
    }

    public virtual void CallShow()
    {
        D.Log("WindowPriotyQueue CallShow " + this.GetType().Name);
        Singleton<WindowPriorityMessageQueue>.Instance.Locked = true;
    }

    //注意这个要调用
    public virtual void CallClose()
    {
        D.Log("WindowPriotyQueue CallClose " + this.GetType().Name);
        Singleton<WindowPriorityMessageQueue>.Instance.Locked = false;
        Release(this);
        // The queue is unlocked and the message released before the dispatch, so whatever handles
        // MSG_TYPE_POPWINDOWQUEUE finds the queue unlocked.
        MessageDispatcher.SendMessage("MSG_TYPE_POPWINDOWQUEUE");
    }

    public override void Clear()
    {
        base.Clear();
    }

    public override bool Equals(object obj)
    {
        // Never equal, not even to itself; subclasses that want matches override this, for example
        // by NewLevel or boxId.
        return false;
    }

    public override string ToString()
    {
        return this.GetType().Name + ":" + this.priority;
    }

    static void ResetPriority()
    {
        if (s_PriorityDomain == null)
            s_PriorityDomain = new Dictionary<Type, int>();
        // Listed from lowest to highest priority, each entry one step above the one before.
        s_PriorityDomain.Clear();

        //从低到高
        //物品
        PriorityAfter(null, typeof(ItemObtainShowMessage));
        //赛季升级
        PriorityAfter(typeof(ItemObtainShowMessage), typeof(SeasonLevelUpShowMessage));
        //萌宠获得
        PriorityAfter(typeof(SeasonLevelUpShowMessage), typeof(PetGotShowMessage));
        //新车展示
        PriorityAfter(typeof(PetGotShowMessage), typeof(CarExhibitionShowMessage));
        //解锁提示
        PriorityAfter(typeof(CarExhibitionShowMessage), typeof(UnLimitShowMessage));
        //玩家升级
        PriorityAfter(typeof(UnLimitShowMessage), typeof(PlayerLevelUpShowMessage));
        //VIP
        PriorityAfter(typeof(PlayerLevelUpShowMessage), typeof(VIPObtainMessage));
        //定时促销（放在最高优先级）
        PriorityAfter(typeof(VIPObtainMessage), typeof(FlashSaleShowMessage));
    }

    static void PriorityAfter(Type before, Type after)
    {
        // Gives after the priority of before plus PRIORITY_DOMAIN; a null or unknown before counts
        // as 1. Example: ItemObtainShowMessage gets 100000 and SeasonLevelUpShowMessage 199999, up
        // to FlashSaleShowMessage at 1 + 8 × 99999 = 799993.
        if (after == null)
            return;
        int beforePriority = 1;
        if (before != null)
            if (s_PriorityDomain.ContainsKey(before))
                beforePriority = s_PriorityDomain[before];
        s_PriorityDomain[after] = beforePriority + PRIORITY_DOMAIN;
    }
}

public class ItemObtainShowMessage : WindowPriorityMessage
{
    public List<ObtainItemData> itemInfos;

    public string strDescribe = string.Empty;

    public ItemObtainShowMessage()
    {

    }

    public override void CallShow()
    {
        // Without items it returns before locking, so nothing is shown and CallClose is never
        // called.
        if (itemInfos == null)
            return;
        base.CallShow();
        MsgBoxObtainCommon.LoadObtaimPrefab(itemInfos, () =>
        {
            //这里需要判定释放不需要才释放
            if (this != null)
                CallClose();
        }, strDescribe);
    }

    public override void CallClose()
    {
        base.CallClose();
    }
}

public class PetGotShowMessage : WindowPriorityMessage
{
    public int[] petIds;


    public PetGotShowMessage()
    {

    }

    public override void CallShow()
    {
        if (petIds == null)
            return;
        base.CallShow();
        PetData.ShowGotsWindow(null, petIds, () =>
        {
            //这里需要判定释放不需要才释放
            if (this != null)
                CallClose();
        });
    }

    public override void CallClose()
    {
        base.CallClose();
    }
}

public class PlayerLevelUpShowMessage : WindowPriorityMessage
{
    public int OldLevel;
    public int NewLevel;

    public PlayerLevelUpShowMessage()
    {

    }

    public override int priority
    {
        get
        {
            int p = base.priority;
            // Adds another step and subtracts the level: with a base of 599995 and NewLevel 10 the
            // result is 699984. That is still below VIPObtainMessage (699994) and above
            // UnLimitShowMessage (499996), and a higher level ranks slightly lower.
            p = p + PRIORITY_DOMAIN - NewLevel;
            return p;
        }
        set
        {
            // Forwards to the WindowPriorityMessage setter, which ignores the value.
            base.priority = value;
        }
    }

    public override void CallShow()
    {
        base.CallShow();
        UIPlayerLevelUpWindow.Show(OldLevel, NewLevel, () =>
        {
            if (this != null)
                CallClose();
        });
    }

    public override void CallClose()
    {
        base.CallClose();
    }

    public override bool Equals(object obj)
    {
        PlayerLevelUpShowMessage p = obj as PlayerLevelUpShowMessage;
        if (p == null)
            return false;
        // Two level-up messages are equal when they target the same NewLevel.
        return this.NewLevel == p.NewLevel;
    }
}

public class CarExhibitionShowMessage : WindowPriorityMessage
{
    public CarExhibitionShowMessage()
    {

    }

    public override void CallShow()
    {
        base.CallShow();
        var s = Singleton<SceneManager>.Instance.PushScene(SceneId.ShowNewCar);
        Action lAction = () =>
        {
            if (this != null)
                CallClose();
        };
        s.OnReleaseEvent -= lAction;
        // The queue is closed when the pushed scene is released.
        s.OnReleaseEvent += lAction;
    }

    public override void CallClose()
    {
        base.CallClose();
    }

    public override bool Equals(object obj)
    {
        //不同玩家进行
        return false;
    }
}

public class SeasonLevelUpShowMessage : WindowPriorityMessage
{
    public int OldLevel;
    public int NewLevel;

    public SeasonLevelUpShowMessage()
    {
        
    }

    public override void CallShow()
    {
        base.CallShow();
        UISeasonRaceUpgrade.Show(()=>
        {
            if (this != null)
                CallClose();
        });
    }

    public override void CallClose()
    {
        base.CallClose();
    }

    public override bool Equals(object obj)
    {
        //不同玩家进行
        return false;
    }

}

public class FlashSaleShowMessage : WindowPriorityMessage
{
    /// <summary>
    /// 只需要暂存boxId 服务器会重发FlashSale
    /// </summary>
    public int boxId;

    public Action callBack;

    public FlashSaleShowMessage()
    {
    
    }

    public override void CallShow()
    {
        base.CallShow();
        var s = Singleton<SceneManager>.Instance.PushScene(SceneId.FlashSale);
        Action lAction = () =>
        {
            if (this != null)
                CallClose();
        };

        s.OnExitEvent -= lAction;
        // This one closes on the scene's exit event, not its release event.
        s.OnExitEvent += lAction;
    }
    public override void CallClose()
    {
        base.CallClose();
        if (callBack != null)
        {
            // Runs after base.CallClose, so the queue has already been unlocked and the next popup
            // message sent.
            callBack();
        }
    }
    public override bool Equals(object obj)
    {
        FlashSaleShowMessage p = obj as FlashSaleShowMessage;
        if (p == null)
            return false;
        // Two flash-sale messages are equal when they carry the same boxId.
        return this.boxId == p.boxId;
    }
}

public class TreasureGotShowMessage : WindowPriorityMessage
{
    public TreasureGotShowMessage()
    {
    }

    public override void CallShow()
    {
        base.CallShow();
        TreasureData.Data.TheGameObjects.GetGameObject<UITreasureRaceGotWindow>(wnd =>
            {
                wnd.Treasure = TreasureData.Data.NewTreasureSeat;

                GameObject go = wnd.gameObject;
                AbstractView av = go.GetComponent<AbstractView>();
                if (av == null)
                {
                    av = go.AddComponent<AbstractView>();
                }
                // Replaces any OnRelease the view already had, so releasing the window closes the
                // queue entry.
                av.OnRelease = () =>
                    {
                        CallClose();
                    };

            });
    }

    public override void CallClose()
    {
        base.CallClose();
    }

    public override bool Equals(object obj)
    {
        //不同玩家进行
        return false;
    }
}

//完成解锁功能（活动解锁）
public class UnLimitShowMessage : WindowPriorityMessage
{
    public int newLevel;

    public UnLimitShowMessage()
    {
        
    }

    public override void CallShow()
    {
        base.CallShow();
        //浮窗 有一路的是
        UnlockTips.ShowUnlockTips(newLevel, () =>
            {
                CallClose();
            });
    }

    public override void CallClose()
    {
        base.CallClose();
    }

    public override bool Equals(object obj)
    {
        //不同玩家进行
        return false;
    }
}

public class VIPObtainMessage : WindowPriorityMessage
{
    public string msg;

    public Action callback;

    public VIPObtainMessage()
    {
    
    }

    public override void CallShow()
    {
        base.CallShow();
        MsgBox.Show(msg, MsgBoxType.OK_ONLY, (e) =>
        {
            // Only the OK event closes the entry; the extra callback runs after CallClose.
            if (e == MsgBoxEvent.OK)
            {
                CallClose();
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }
    public override void CallClose()
    {
        base.CallClose();
    }
    public override bool Equals(object obj)
    {
        return false;
    }
}
