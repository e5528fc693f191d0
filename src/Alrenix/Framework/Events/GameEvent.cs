using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.Framework.Events
{
    /// <summary>
    /// One named channel: plain subscribers notified together, priority subscribers called one at a
    /// time, and a queue of pending args.
    /// </summary>
    public class GameEvent
    {
        private event System.EventHandler<GameEventArgs> NotifyEvent;

        private List<EventPriority> priorityEventList;
        private int currentEventToCall;

        private Queue<GameEventArgs> eventQueue;

        public GameEvent()
        {
            this.eventQueue = new Queue<GameEventArgs>();

            //- definition list of subscribe event with its priority
            this.priorityEventList = new List<EventPriority>();
        }

        public bool IsPriorityEventFinished()
        {
            // True once every priority handler has been called. Also true when there are no
            // priority subscribers.
            return this.currentEventToCall >= this.priorityEventList.Count;
        }

        public void Subscribe(System.EventHandler<GameEventArgs> notifyEvent)
        {
            this.NotifyEvent += notifyEvent;
        }
        // with priority
        public void SubscribeWithPriority(System.EventHandler<GameEventArgs> notifyEvent, int priority)
        {
            //- add to the list first
            EventPriority eventPriority = new EventPriority(notifyEvent, priority);
            // The list is re-sorted on every add. List.Sort is not stable, so handlers with equal
            // priority may run in any order.
            this.priorityEventList.Add(eventPriority);
            //- sort the priority, at the lowest priority will be executed first
            this.priorityEventList.Sort(delegate (EventPriority a, EventPriority b)
            {
                return a.Priority.CompareTo(b.Priority);
            });
        }

        public void Notify(GameEventArgs args)
        {
            if (this.NotifyEvent != null)
            {
                // Handlers always receive a null sender.
                this.NotifyEvent(null, args);
            }
        }

        // notify with priority and with callback
        public void NotifyPriority(GameEventArgs args, bool isInitialNotify)
        {
            //- at the initial notify has sent (isInitialNotify = true)
            //--- set currentEventCall = 0 (start from behind)
            if (isInitialNotify)
            {
                // Restarts the chain at the lowest priority.
                this.currentEventToCall = 0;
            }

            //- do the notify from list by sorting the priority

            if (this.priorityEventList.Count >= 0 && this.currentEventToCall < this.priorityEventList.Count)
            {
                // Only one handler runs per call. The next one runs on a later call with
                // isInitialNotify false.
                EventPriority eventPriority = this.priorityEventList[this.currentEventToCall];

                // The index advances before the call, so a handler that immediately calls back
                // reaches the next handler, not itself.
                if (eventPriority != null)
                {
                    //- currentEventToCall = currentEventToCall + 1, for next callback
                    this.currentEventToCall = this.currentEventToCall + 1;

                    //- notify that was subscribe with priority at index current
                    eventPriority.NotifyEvent(null, args);
                }
            }
        }

        public void Enqueue(GameEventArgs args)
        {
            this.eventQueue.Enqueue(args);
        }

        public void DequeueAll()
        {
            // The count is taken first, so args enqueued by handlers during this loop wait for a
            // later call.
            int eventCount = this.eventQueue.Count;
            for (int i = 0; i < eventCount; i++)
            {
                DequeueFirst();
            }
        }

        public void DequeueFirst()
        {
            if (this.eventQueue.Count > 0)
            {
                GameEventArgs first = this.eventQueue.Dequeue();
                // Null args are removed without notifying.
                if (first != null)
                {
                    Notify(first);
                }
            }
        }

        public GameEventArgs PeekFirst()
        {
            if (this.eventQueue.Count > 0)
            {
                GameEventArgs first = this.eventQueue.Peek();
                if (first != null)
                {
                    return first;
                }
            }
            // Returns null for an empty queue or a null head.
            return null;
        }

        public void RemoveFirst()
        {
            if (this.eventQueue.Count > 0)
            {
                this.eventQueue.Dequeue();
            }
        }

        public void DequeueLast()
        {
            // Discards everything except the newest args and notifies with that. The queue ends
            // empty.
            int eventCount = this.eventQueue.Count;
            for (int i = 0; i < (eventCount - 1); i++)
            {
                this.eventQueue.Dequeue();
            }
            DequeueFirst();
        }

        public GameEventArgs PeekLast()
        {
            // A queue has no access to its last element, so the items are moved in order into a
            // new queue that replaces the old one.
            Queue<GameEventArgs> queueCache = new Queue<GameEventArgs>();
            int qSize = this.eventQueue.Count;
            if (qSize > 0)
            {
                for (int i = 0; i < (qSize - 1); i++)
                {
                    queueCache.Enqueue(this.eventQueue.Dequeue());
                }
                GameEventArgs last = this.eventQueue.Dequeue();
                queueCache.Enqueue(last);
                this.eventQueue = queueCache;
                return last;
            }
            return null;
        }

        public void EmptyQueue ()
        {
            this.eventQueue.Clear();
        }

        public bool Unsubscribe(System.EventHandler<GameEventArgs> notifyEvent)
        {
            this.NotifyEvent -= notifyEvent;
            // True only when no plain subscribers, no priority subscribers and no queued args
            // remain. The manager then drops the whole channel.
            return this.NotifyEvent == null && this.priorityEventList.Count < 1 && this.eventQueue.Count < 1;
        }

        //- unsubscribe with priority
        public bool UnsubscribeWithPriority(System.EventHandler<GameEventArgs> notifyEvent)
        {
            //- find it first
            EventPriority eventPriorityRemove = this.priorityEventList.Find(x => x.NotifyEvent == notifyEvent);
            // Handlers that were not subscribed with priority are not found here and are left
            // alone.
            if (eventPriorityRemove != null)
            {
                //- remove it from the list
                this.priorityEventList.Remove(eventPriorityRemove);
            }
            // True only when no priority subscribers, no plain subscribers and no queued args
            // remain, as in Unsubscribe.
            return this.priorityEventList.Count < 1 && this.NotifyEvent == null && this.eventQueue.Count < 1;
        }
    }
}
