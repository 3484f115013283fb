// Stand-in for the ootii Message Dispatcher: messages by type name go straight to the listeners added for that type.
using System;
using System.Collections.Generic;

namespace com.ootii.Messages
{
    /// <summary>
    /// Keeps one multicast handler per message type in a static dictionary; SendMessage runs it
    /// within the caller's own call and then sets IsSent, even when no listener exists, and
    /// ObjectPool hands back released instances last in, first out.
    /// </summary>
    public interface IMessage
    {
        string Type { get; set; }
        object Sender { get; set; }
        object Data { get; set; }
        float Delay { get; set; }
        bool IsSent { get; set; }
        bool IsHandled { get; set; }
        void Clear();
    }

    public class Message : IMessage
    {
        public string Type { get; set; }
        public object Sender { get; set; }
        public object Data { get; set; }
        public float Delay { get; set; }
        public bool IsSent { get; set; }
        public bool IsHandled { get; set; }

        public virtual void Clear()
        {
            Type = string.Empty;
            Sender = null;
            Data = null;
            Delay = 0;
            IsSent = false;
            IsHandled = false;
        }
    }

    // The game's calls all send with delay 0, so every message is delivered at once.
    public static class MessageDispatcher
    {
        static readonly Dictionary<string, Action<IMessage>> listeners = new Dictionary<string, Action<IMessage>>();

        public static void AddListener(string rMessageType, Action<IMessage> rHandler, bool rImmediate = false)
        {
            Action<IMessage> handlers;
            listeners.TryGetValue(rMessageType, out handlers);
            listeners[rMessageType] = handlers + rHandler;
        }

        public static void RemoveListener(string rMessageType, Action<IMessage> rHandler)
        {
            Action<IMessage> handlers;
            if (listeners.TryGetValue(rMessageType, out handlers))
            {
                listeners[rMessageType] = handlers - rHandler;
            }
        }

        public static void SendMessage(string rType)
        {
            SendMessage(null, rType, null, 0);
        }

        public static void SendMessage(object rSender, string rType, object rData, float rDelay)
        {
            SendMessage(new Message { Sender = rSender, Type = rType, Data = rData, Delay = rDelay });
        }

        public static void SendMessage(IMessage rMessage)
        {
            Action<IMessage> handlers;
            if (listeners.TryGetValue(rMessage.Type, out handlers) && handlers != null)
            {
                handlers(rMessage);
            }
            rMessage.IsSent = true;
        }
    }
}

namespace com.ootii.Collections
{
    public class ObjectPool<T> where T : new()
    {
        readonly Stack<T> items = new Stack<T>();

        // Instances are made when the pool is empty, not ahead of time.
        public ObjectPool(int rStartSize, int rGrowSize)
        {
        }

        public T Allocate()
        {
            return items.Count > 0 ? items.Pop() : new T();
        }

        public void Release(T rInstance)
        {
            items.Push(rInstance);
        }
    }
}
