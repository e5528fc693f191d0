/*
 * Keeps one table per type argument T that maps event names to the challenge handlers created for
 * them, and links those handlers to the shared GameEventManager. CreateEvent stores a handler and
 * lets it set itself up against a receiver, but it subscribes nothing. RegisterEvent or
 * RegisterAll must follow before events reach ExecuteEvent, and UnregisterEvent or UnregisterAll
 * detach the handlers again. DeleteEvent and DeleteAll unsubscribe before they drop entries, so no
 * subscription outlives the table entry that could remove it.
 */
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;
using System.Collections.Generic;

namespace Alrenix.Module.Challenge
{
	/// <summary>
	/// Because this is a static generic class, each closed type such as
	/// ChallengeEventFactory&lt;int&gt; gets its own separate table.
	/// </summary>
	public static class ChallengeEventFactory<T>
	{
		private static Dictionary<string, List<IChallengeEventHandler<T>>> challengeEventsList = new Dictionary<string, List<IChallengeEventHandler<T>>>();

		public static void CreateEvent(string eventName, IChallengeEventHandler<T> eventHandler, T receiver)
		{
			// A null name drops the whole call: the handler is not stored and its CreateEvent is
			// not called.
			if(eventName != null)
			{
				if (challengeEventsList.TryGetValue(eventName, out List<IChallengeEventHandler<T>> list))
				{
					// Adding the same handler twice keeps both entries, so a later register calls
					// Subscribe for it once per entry.
					list.Add(eventHandler);
				}
				else
				{
					list = new List<IChallengeEventHandler<T>>();
					list.Add(eventHandler);
					challengeEventsList.Add(eventName, list);
				}
				eventHandler.CreateEvent(receiver);
			}
		}

		public static void DeleteEvent(string eventName)
		{
			UnregisterEvent(eventName);
			challengeEventsList.Remove(eventName);
		}

		public static void DeleteAll()
		{
			UnregisterAll();
			// The old dictionary is replaced rather than cleared, and only after every handler in
			// it has been unsubscribed.
			challengeEventsList = new Dictionary<string, List<IChallengeEventHandler<T>>>();
		}

		public static void RegisterEvent(string eventName)
		{
			if (challengeEventsList.TryGetValue(eventName, out List<IChallengeEventHandler<T>> list))
			{
				foreach (IChallengeEventHandler<T> eventHandler in list)
				{
					// The method group builds a new delegate on each call; Unsubscribe can still
					// match it because delegates made from the same instance and method compare
					// equal.
					SingletonClass<GameEventManager>.Instance.Subscribe(eventName, eventHandler.ExecuteEvent);
				}
			}
		}

		public static void RegisterAll()
		{
			foreach(KeyValuePair<string, List<IChallengeEventHandler<T>>> keyValuePair in challengeEventsList)
			{
				List<IChallengeEventHandler<T>> list = keyValuePair.Value;
				foreach(IChallengeEventHandler<T> eventHandler in list)
				{
					SingletonClass<GameEventManager>.Instance.Subscribe(keyValuePair.Key, eventHandler.ExecuteEvent);
				}
			}
		}

		public static void UnregisterEvent(string eventName)
		{
			if (challengeEventsList.TryGetValue(eventName, out List<IChallengeEventHandler<T>> list))
			{
				foreach (IChallengeEventHandler<T> eventHandler in list)
				{
					SingletonClass<GameEventManager>.Instance.Unsubscribe(eventName, eventHandler.ExecuteEvent);
				}
			}
		}

		public static void UnregisterAll()
		{
			foreach(KeyValuePair<string, List<IChallengeEventHandler<T>>> keyValuePair in challengeEventsList)
			{
				List<IChallengeEventHandler<T>> list = keyValuePair.Value;
				foreach(IChallengeEventHandler<T> eventHandler in list)
				{
					SingletonClass<GameEventManager>.Instance.Unsubscribe(keyValuePair.Key, eventHandler.ExecuteEvent);
				}
			}
		}
	}
}
