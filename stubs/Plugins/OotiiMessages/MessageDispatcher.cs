// Stand-in for ootii Messages (com.ootii.Messages): a plain dispatcher; listeners of a message type get the messages sent with that type, at once or after a delay on the stand-in clock (FrameDriver.Tick). Not the real library (see README.md).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Messages
{
    public delegate void MessageHandler(IMessage rMessage);

    public interface IMessage
    {
        string Type { get; }
        object Sender { get; }
        object Data { get; }
    }

    public class Message : IMessage
    {
        public string Type { get; set; }
        public object Sender { get; set; }
        public object Data { get; set; }
    }

    /// <summary>Listeners and pending delayed messages are dropped by FrameDriver.Reset.</summary>
    public static class MessageDispatcher
    {
        private static readonly Dictionary<string, MessageHandler> listeners = new Dictionary<string, MessageHandler>();
        private static readonly List<KeyValuePair<float, IMessage>> delayed = new List<KeyValuePair<float, IMessage>>();

        static MessageDispatcher()
        {
            FrameDriver.Tick += Tick;
            FrameDriver.ResetDone += () =>
            {
                listeners.Clear();
                delayed.Clear();
            };
        }

        public static void AddListener(string rMessageType, MessageHandler rHandler)
        {
            MessageHandler handlers;
            listeners.TryGetValue(rMessageType, out handlers);
            listeners[rMessageType] = handlers + rHandler;
        }

        public static void RemoveListener(string rMessageType, MessageHandler rHandler)
        {
            MessageHandler handlers;
            if (listeners.TryGetValue(rMessageType, out handlers)) listeners[rMessageType] = handlers - rHandler;
        }

        /// <summary>Delivers now when <paramref name="rDelay"/> is 0 or less, else after that many seconds.</summary>
        public static void SendMessage(object rSender, string rType, object rData, float rDelay)
        {
            var message = new Message { Type = rType, Sender = rSender, Data = rData };
            if (rDelay > 0f)
                delayed.Add(new KeyValuePair<float, IMessage>(rDelay, message));
            else
                Deliver(message);
        }

        public static void SendMessage(string rType, float rDelay = 0f)
        {
            SendMessage(null, rType, null, rDelay);
        }

        private static void Deliver(IMessage message)
        {
            MessageHandler handlers;
            if (listeners.TryGetValue(message.Type, out handlers) && handlers != null) handlers(message);
        }

        private static void Tick(float deltaTime)
        {
            if (delayed.Count == 0) return;
            var due = new List<IMessage>();
            for (int i = 0; i < delayed.Count; i++)
            {
                float left = delayed[i].Key - deltaTime;
                if (left <= 0f)
                {
                    due.Add(delayed[i].Value);
                    delayed.RemoveAt(i);
                    i--;
                }
                else
                {
                    delayed[i] = new KeyValuePair<float, IMessage>(left, delayed[i].Value);
                }
            }
            foreach (IMessage message in due) Deliver(message);
        }
    }
}
