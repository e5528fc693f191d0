/*
 * Pairs a handler with an integer priority; GameEvent sorts these by ascending priority and calls
 * each stored handler in turn.
 */
using UnityEngine;

namespace Alrenix.Framework.Events
{
    public class EventPriority
    {
        private event System.EventHandler<GameEventArgs> notifyEvent;

        private int priority;

        public EventPriority(System.EventHandler<GameEventArgs> notifyEvent, int priority)
        {
            this.notifyEvent = notifyEvent;
            this.priority = priority;
        }

        public int Priority
        {
            get
            {
                return this.priority;
            }
        }

        /// <summary>
        /// Removing a priority subscriber compares this delegate with the one passed in, so
        /// unsubscribing needs an equal delegate.
        /// </summary>
        public System.EventHandler<GameEventArgs> NotifyEvent
        {
            get
            {
                return this.notifyEvent;
            }
        }
    }
}
