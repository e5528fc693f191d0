/*
 * Writes each event manager operation to the Unity console; it registers itself on Start and
 * unregisters on destroy, so operations before its Start are not logged.
 */
using Alrenix.Framework.Events;
using UnityEngine;

namespace Alrenix.Framework.Events.Logging
{
    public class DebugEventLogger : GameEventLogger
    {
        private void Start()
        {
            GameEventManager.Instance.AddLogger(this);
        }

        private void OnDestroy()
        {
            //event double destroy at game exiting
            //because OnDestroy() can reach singular InstanceExists() while it is still exist
            if (GameEventManager.InstanceExists())
            {
                GameEventManager.Instance.RemoveLogger(this);
            }
        }

        public override void LogNotification(string eventName, GameEventArgs args)
        {
            // Arguments appear as "Arg i: value" pairs built by ArgsToString.
            Debug.Log("Notified " + eventName + " with args: " + args.ArgsToString());
        }

        public override void LogSubscription(string eventName, System.EventHandler<GameEventArgs> notifyEvent)
        {
            // Prints the handler's MethodInfo, which names the method and its parameter types but
            // not the object it belongs to.
            Debug.Log("Subscribed to " + eventName + " by: " + notifyEvent.Method);
        }

        public override void LogUnsubscription(string eventName, System.EventHandler<GameEventArgs> notifyEvent)
        {
            // Reached only when the unsubscribe dropped the channel, so other unsubscribes leave
            // no line.
            Debug.Log("Unsubscribed from " + eventName + " by: " + notifyEvent.Method);
        }

        public override void LogEnqueue(string eventName, GameEventArgs args)
        {
            Debug.Log("Event " + eventName + " queued with args: " + args.ArgsToString());
        }

        public override void LogDequeueFirst(string eventName, GameEventArgs args)
        {
            // The args were peeked before the dequeue, so this is the item handed to subscribers;
            // a null entry prints no args and reaches no one.
            Debug.Log("Event " + eventName + " dequeued first item with args: " + args?.ArgsToString());
        }

        public override void LogDequeueLast(string eventName, GameEventArgs args)
        {
            // These args are read with PeekLast before the queue is trimmed, so they are the ones
            // delivered. The queue-reading logs get null args from an empty queue and show none.
            Debug.Log("Event " + eventName + " dequeued last item with args: " + args?.ArgsToString());
        }

        public override void LogDequeueAll(string eventName)
        {
            Debug.Log("Event " + eventName + " dequeued all items");
        }

        public override void LogPeekFirst(string eventName, GameEventArgs args)
        {
            // Peeks leave the queue as it was; this line only records what was read.
            Debug.Log("Event " + eventName + " peeked first item with args: " + args?.ArgsToString());
        }

        public override void LogPeekLast(string eventName, GameEventArgs args)
        {
            Debug.Log("Event " + eventName + " peeked last item with args: " + args?.ArgsToString());
        }

        public override void LogRemoveFirst(string eventName)
        {
            // The removed args are not passed here, so the line cannot show them.
            Debug.Log("Event " + eventName + " removed first item");
        }

        public override void LogEmptyQueue(string eventName)
        {
            // Args cleared here were never delivered.
            Debug.Log("Event " + eventName + " removed all queued items");
        }
    }
}
