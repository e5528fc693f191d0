using System;
using System.Collections.Generic;
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;

namespace Alrenix.Framework.Stats
{
	/// <summary>
	/// Named player stats, saved and kept up from the game's events. Built in: TotalCurrency
	/// (coin pickups and "RewardTotalCurrency" rewards; a change other than a pickup, such as a
	/// reward or spending, notifies "UpdateCurrency" with the change), TopScore (best endless run
	/// score; a run ends at "OnDeath" or when the main menu opens), TotalScore, TotalJumps,
	/// PerfectJumps and CharactersUnlocked. StatsData adds more. Every stat also takes rewards
	/// notified as "Reward" + its name.
	/// </summary>
	public class StatManager : Singleton<StatManager>
	{
		public StatsData StatsData;

		Dictionary<string, Stat> stats;
		readonly List<KeyValuePair<string, EventHandler<GameEventArgs>>> subscriptions = new List<KeyValuePair<string, EventHandler<GameEventArgs>>>();

		protected override void AwakeSingleton()
		{
			Init();
		}

		void Init()
		{
			if (stats != null)
				return;
			stats = new Dictionary<string, Stat>();
			List<Stat> definitions = new List<Stat>
			{
				new Stat("TotalCurrency", "OnCurrencyPickup", false, "UpdateCurrency"),
				new Stat("TopScore", "OnScoreIncrease", true),
				new Stat("TotalScore", "OnScoreIncrease"),
				new Stat("TotalJumps", "OnJump"),
				new Stat("PerfectJumps", "OnPerfectJump"),
				new Stat("CharactersUnlocked", "OnCharacterUnlock"),
			};
			if (StatsData != null)
				definitions.AddRange(StatsData.Stats);
			foreach (Stat definition in definitions)
			{
				Stat stat = new Stat(definition.name, definition.eventName, definition.bestRun, definition.updateEvent);
				stat.Load();
				stats[stat.name] = stat;
			}
			foreach (Stat stat in stats.Values)
			{
				Stat s = stat;
				if (!string.IsNullOrEmpty(s.eventName))
					Subscribe(s.eventName, (sender, args) => s.Count(Amount(args)));
				Subscribe("Reward" + s.name, (sender, args) => s.Add(Amount(args)));
			}
			Subscribe("OnDeath", EndRun);
			Subscribe("OnMenuOpened", EndRun);
		}

		void EndRun(object sender, GameEventArgs args)
		{
			foreach (Stat stat in stats.Values)
				stat.EndRun();
		}

		void Subscribe(string eventName, EventHandler<GameEventArgs> handler)
		{
			GameEventManager.Instance.Subscribe(eventName, handler);
			subscriptions.Add(new KeyValuePair<string, EventHandler<GameEventArgs>>(eventName, handler));
		}

		static int Amount(GameEventArgs args)
		{
			return args != null && args.GetArg(0) is int amount ? amount : 1;
		}

		/// <summary>
		/// A name not yet known becomes a new stat (saved, starting at its saved value or 0) that
		/// changes through its rewards and its Stat methods.
		/// </summary>
		public Stat GetStatFromName(string statName)
		{
			Init();
			Stat stat;
			if (!stats.TryGetValue(statName, out stat))
			{
				stat = new Stat(statName);
				stat.Load();
				stats[statName] = stat;
				Stat s = stat;
				Subscribe("Reward" + s.name, (sender, args) => s.Add(Amount(args)));
			}
			return stat;
		}

		public StatValue GetStatValue(string statName)
		{
			return GetStatFromName(statName).value;
		}

		void OnDestroy()
		{
			if (!GameEventManager.InstanceExists())
				return;
			foreach (var subscription in subscriptions)
				GameEventManager.Instance.Unsubscribe(subscription.Key, subscription.Value);
		}
	}
}
