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
    /// PerfectJumps and CharactersUnlocked. Every stat also takes rewards notified as "Reward" +
    /// its name.
    /// </summary>
    public class StatManager : Singleton<StatManager>
    {
        Dictionary<string, Stat> stats;

        protected override void AwakeSingleton()
        {
            Init();
        }

        void Init()
        {
            if (stats != null)
                return;
            stats = new Dictionary<string, Stat>();
            Add(new Stat("TotalCurrency", "OnCurrencyPickup", false, "UpdateCurrency"));
            Add(new Stat("TopScore", "OnScoreIncrease", true));
            Add(new Stat("TotalScore", "OnScoreIncrease"));
            Add(new Stat("TotalJumps", "OnJump"));
            Add(new Stat("PerfectJumps", "OnPerfectJump"));
            Add(new Stat("CharactersUnlocked", "OnCharacterUnlock"));
            GameEventManager.Instance.Subscribe("OnDeath", EndRun);
            GameEventManager.Instance.Subscribe("OnMenuOpened", EndRun);
        }

        /// <summary>
        /// Loads the stat's saved value and subscribes it to its event and its rewards.
        /// </summary>
        Stat Add(Stat stat)
        {
            stat.Load();
            stats[stat.name] = stat;
            if (!string.IsNullOrEmpty(stat.eventName))
                GameEventManager.Instance.Subscribe(stat.eventName, (sender, args) => stat.Count(Amount(args)));
            GameEventManager.Instance.Subscribe("Reward" + stat.name, (sender, args) => stat.Add(Amount(args)));
            return stat;
        }

        void EndRun(object sender, GameEventArgs args)
        {
            foreach (Stat stat in stats.Values)
                stat.EndRun();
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
            return stats.TryGetValue(statName, out stat) ? stat : Add(new Stat(statName));
        }

        public StatValue GetStatValue(string statName)
        {
            return GetStatFromName(statName).value;
        }
    }
}
