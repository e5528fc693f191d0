/*
 * Routes named events to GameEvent channels kept in a dictionary by name, and reports each
 * operation to registered loggers. Notify, NotifyWithPriority, Enqueue and both Subscribe methods
 * create a missing channel and retry, so they always return true; the queue and unsubscribe
 * methods return false or null for an unknown name and create nothing. Plain notification reaches
 * only plain subscribers, while priority notification reaches one priority subscriber per call,
 * stepped on by NotifyCallback. After a channel is dropped, a later Subscribe starts a fresh one.
 */
using Alrenix.Framework.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.Framework.Events
{
    public class GameEventManager : SingletonClass<GameEventManager>
    {
        /// <summary>
        /// Loggers are called in the order they were added; one added twice logs twice.
        /// </summary>
        private List<GameEventLogger> loggers = new List<GameEventLogger>();
        /// <summary>
        /// One channel per event name; keys are matched case-sensitively.
        /// </summary>
        private Dictionary<string, GameEvent> eventDictionary = new Dictionary<string, GameEvent>();

        public bool Notify(string eventName, GameEventArgs args)
        {
            bool successful = false;
            GameEvent gameEvent;
            // Loggers hear of the notification before any handler runs.
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    logger.LogNotification(eventName, args);
                }
                gameEvent.Notify(args);
                return true;
            }
            else
            {
                // On a miss a fresh channel is added and the call repeats once; the second pass
                // finds it. With no subscribers yet, the notification reaches no one but is still
                // logged.
                this.eventDictionary.Add(eventName, new GameEvent());
                return this.Notify(eventName, args);
            }
        }

        //- notify with priority
        public bool NotifyWithPriority(string eventName, GameEventArgs args, bool isInitialNotify = true)
        {
            bool successful = false;
            GameEvent gameEvent;
            // Priority chain: subscribers with priorities 5, 1 and 3 are held as 1, 3, 5. An
            // initial call resets the position and runs the priority-1 handler; each
            // NotifyCallback then runs the next, 3 then 5. After all three, further callbacks
            // still log and return true but call nobody until an initial notify starts over.
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    logger.LogNotification(eventName, args);
                }
                //- do the notification until the events are finished
                //- but at the initial notification (isInitialNotify = true)
                //--- must be done with raw notification with priority
                if (!gameEvent.IsPriorityEventFinished() || isInitialNotify)
                {
                    // isInitialNotify is passed on so the channel resets its position to zero
                    // before delivering.
                    gameEvent.NotifyPriority(args, isInitialNotify);
                }
                return true;
            }
            else
            {
                this.eventDictionary.Add(eventName, new GameEvent());
                // The retry uses the default, an initial notify, which on a new empty channel
                // calls no one.
                return this.NotifyWithPriority(eventName, args);
            }
        }

        //- callback after the previous event has executing
        public bool NotifyCallback(string eventName, GameEventArgs args)
        {
            // Advances a priority chain by one subscriber without resetting its position.
            return this.NotifyWithPriority(eventName, args, false);
        }

        public bool Enqueue(string eventName, GameEventArgs args)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    logger.LogEnqueue(eventName, args);
                }
                // Queued args wait for a dequeue call; no subscriber is notified now.
                gameEvent.Enqueue(args);
                return true;
            }
            else
            {
                this.eventDictionary.Add(eventName, new GameEvent());
                return this.Enqueue(eventName, args);
            }
        }

        public bool DequeueFirst(string eventName)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    // The logger gets the front args before they are taken, so it sees what is
                    // delivered; a null entry is dropped without notifying.
                    logger.LogDequeueFirst(eventName, gameEvent.PeekFirst());
                }
                gameEvent.DequeueFirst();
                successful = true;
            }
            return successful;
        }

        public GameEventArgs PeekFirst (string eventName)
        {
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    // PeekFirst is read once per logger and again for the result; peeking leaves
                    // the queue unchanged.
                    logger.LogPeekFirst(eventName, gameEvent.PeekFirst());
                }
                return gameEvent.PeekFirst();
            }
            return null;
        }

        public bool RemoveFirst(string eventName)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    logger.LogRemoveFirst(eventName);
                }
                // Discards the front args without notifying anyone.
                gameEvent.RemoveFirst();
                successful = true;
            }
            return successful;
        }

        public bool DequeueLast(string eventName)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    // Each PeekLast walks and rebuilds the whole queue, one full pass per logger
                    // before the trim.
                    logger.LogDequeueLast(eventName, gameEvent.PeekLast());
                }
                // All but the last queued args are discarded unseen, then the last is delivered;
                // with three queued, only the third reaches subscribers.
                gameEvent.DequeueLast();
                successful = true;
            }
            return successful;
        }

        public GameEventArgs PeekLast(string eventName)
        {
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    logger.LogPeekLast(eventName, gameEvent.PeekLast());
                }
                // Contents and order survive PeekLast, since it moves every item into a new queue
                // in sequence.
                return gameEvent.PeekLast();
            }
            return null;
        }

        public bool EmptyQueue (string eventName)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    logger.LogEmptyQueue(eventName);
                }
                // Cleared args never reach subscribers; an emptied channel is dropped only by a
                // later unsubscribe.
                gameEvent.EmptyQueue();
                successful = true;
            }
            return successful;
        }

        public bool DequeueAll(string eventName)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    logger.LogDequeueAll(eventName);
                }
                // Delivers exactly the args queued at this moment, front first; args a handler
                // enqueues during delivery stay queued.
                gameEvent.DequeueAll();
                successful = true;
            }
            return successful;
        }

        public bool Subscribe (string eventName, System.EventHandler<GameEventArgs> notifyEvent)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach(GameEventLogger logger in this.loggers)
                {
                    // Logged on every call, duplicates included; a handler subscribed twice runs
                    // twice per notify.
                    logger.LogSubscription(eventName, notifyEvent);
                }
                gameEvent.Subscribe(notifyEvent);
                return true;
            }
            else
            {
                this.eventDictionary.Add(eventName, new GameEvent());
                return this.Subscribe(eventName, notifyEvent);
            }
        }

        //- subscribe with priority
        public bool SubscribeWithPriority(string eventName, System.EventHandler<GameEventArgs> notifyEvent, int priority)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                foreach (GameEventLogger logger in this.loggers)
                {
                    logger.LogSubscription(eventName, notifyEvent);
                }
                // The channel re-sorts on each add; equal priorities may land in any order, since
                // List.Sort is not stable.
                gameEvent.SubscribeWithPriority(notifyEvent, priority);
                return true;
            }
            else
            {
                this.eventDictionary.Add(eventName, new GameEvent());
                return this.SubscribeWithPriority(eventName, notifyEvent, priority);
            }
        }

        public bool Unsubscribe(string eventName, System.EventHandler<GameEventArgs> notifyEvent)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                // The channel is removed, and the removal logged, only when no subscribers of
                // either kind and no queued args remain.
                if (gameEvent.Unsubscribe(notifyEvent))
                {
                    foreach(GameEventLogger logger in this.loggers)
                    {
                        logger.LogUnsubscription(eventName, notifyEvent);
                    }
                    this.eventDictionary.Remove(eventName);
                }
                // True whenever the name is known, even if the handler was never subscribed.
                successful = true;
            }
            return successful;
        }

        //- unsubscribe with priority
        public bool UnsubscribeWithPriority(string eventName, System.EventHandler<GameEventArgs> notifyEvent)
        {
            bool successful = false;
            GameEvent gameEvent;
            if (this.eventDictionary.TryGetValue(eventName, out gameEvent))
            {
                // Removes the channel once it holds no subscribers of either kind and no queued
                // args.
                if (gameEvent.UnsubscribeWithPriority(notifyEvent))
                {
                    foreach (GameEventLogger logger in this.loggers)
                    {
                        logger.LogUnsubscription(eventName, notifyEvent);
                    }
                    this.eventDictionary.Remove(eventName);
                }
                // Likewise true when the handler was absent; only the first entry holding that
                // handler is removed.
                successful = true;
            }
            return successful;
        }

        public void AddLogger(GameEventLogger logger)
        {
            // Loggers take effect from the next operation; nothing earlier is replayed.
            this.loggers.Add(logger);
        }

        public void RemoveLogger(GameEventLogger logger)
        {
            // Removes one occurrence of the logger, if present.
            this.loggers.Remove(logger);
        }
    }
}
