/*
 * Turns an Escape press into one back action. Listeners of OnBackButtonPressed register a handler
 * and priority through SetPriority, and only the handler with the highest priority runs; if none
 * registered, the no-op Null runs.
 */
using Alrenix.Framework.Utility;
using Alrenix.Framework.Events;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.StackJump.UI
{
    public class BackButton : MonoBehaviour
    {
        public static string OnBackButton = "OnBackButtonPressed";
        public static string OnBackButtonConfirmed = "OnBackButtonConfirmed";

        public static Dictionary<EventHandler<GameEventArgs>, int> PriorityList = new Dictionary<EventHandler<GameEventArgs>, int>();

        /// <summary>
        /// The first priority given for a handler is kept; later calls for the same handler are
        /// ignored.
        /// </summary>
        public static void SetPriority(int priority, EventHandler<GameEventArgs> gameEvent)
        {
            if (!PriorityList.ContainsKey(gameEvent))
            {
                PriorityList.Add(gameEvent, priority);
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                    // Cleared before notifying, so only handlers registered during this press
                    // compete.
                    PriorityList.Clear();
                    SingletonClass<GameEventManager>.Instance.Notify(OnBackButton, new GameEventArgs(new object[0]));

                    EventHandler<GameEventArgs> prioritisedEvent = new EventHandler<GameEventArgs>(Null);
                    int priority = -1;
                    foreach (KeyValuePair<EventHandler<GameEventArgs>, int> availableDelegates in PriorityList)
                    {
                        // Strictly greater, so a priority must be 0 or more to win, and a later
                        // entry with an equal priority does not replace the earlier one.
                        if (availableDelegates.Value > priority)
                        {
                            priority = availableDelegates.Value;
                            prioritisedEvent = availableDelegates.Key;
                        }
                    }
                    prioritisedEvent(this, new GameEventArgs(new object[0]));
            }
        }

        void Null(object sender, GameEventArgs args)
        {
            //This method does nothing and is only used to initalise the event
        }
    }
}
