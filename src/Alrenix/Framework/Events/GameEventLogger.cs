/*
 * Base for components that observe the event manager: the manager calls the matching method on
 * each registered logger before it carries out the operation, so queue logs see the items about to
 * be taken.
 */
using UnityEngine;

namespace Alrenix.Framework.Events
{
    public abstract class GameEventLogger : MonoBehaviour
    {
        public abstract void LogNotification(string eventName, GameEventArgs args);
        /// <summary>
        /// Used for both plain and priority subscriptions.
        /// </summary>
        public abstract void LogSubscription(string eventName, System.EventHandler<GameEventArgs> notifyEvent);
        /// <summary>
        /// Called only when an unsubscribe empties the channel and drops it.
        /// </summary>
        public abstract void LogUnsubscription(string eventName, System.EventHandler<GameEventArgs> notifyEvent);

        public abstract void LogEnqueue(string eventName, GameEventArgs args);
        public abstract void LogDequeueFirst(string eventName, GameEventArgs args);
        public abstract void LogDequeueLast(string eventName, GameEventArgs args);
        public abstract void LogDequeueAll(string eventName);
        public abstract void LogPeekFirst(string eventName, GameEventArgs args);
        public abstract void LogPeekLast(string eventName, GameEventArgs args);
        public abstract void LogRemoveFirst(string eventName);
        public abstract void LogEmptyQueue(string eventName);
    }
}
