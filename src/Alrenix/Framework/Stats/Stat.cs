using Alrenix.Framework.Events;
using Alrenix.Framework.Saving;

namespace Alrenix.Framework.Stats
{
    /// <summary>
    /// A named, saved player statistic. It counts the game event named by eventName (its first
    /// int arg, or 1); a bestRun stat keeps the best total of one run (a run ends at OnDeath or
    /// when the main menu opens) instead of the sum. Changes made other than by that event
    /// (rewards, spending) notify updateEvent with the change.
    /// </summary>
    public class Stat
    {
        public readonly string name;
        public readonly string eventName;
        readonly bool bestRun;
        readonly string updateEvent;

        public readonly StatValue value = new StatValue();
        int runValue;

        public Stat(string name, string eventName = "", bool bestRun = false, string updateEvent = "")
        {
            this.name = name;
            this.eventName = eventName;
            this.bestRun = bestRun;
            this.updateEvent = updateEvent;
        }

        string SaveKey
        {
            get { return "Stat_" + name; }
        }

        public bool CanSpendCurrency(int amount)
        {
            return value.GetValue<int>() >= amount;
        }

        /// <summary>
        /// Spends the amount when the stat holds enough; otherwise changes nothing.
        /// </summary>
        public bool TrySpendCurrency(int amount)
        {
            if (!CanSpendCurrency(amount))
                return false;
            Add(-amount);
            return true;
        }

        /// <summary>
        /// Changes the value, saves it and notifies updateEvent with the change.
        /// </summary>
        public void Add(int amount)
        {
            Set(value.GetValue<int>() + amount);
            if (!string.IsNullOrEmpty(updateEvent) && amount != 0)
                GameEventManager.Instance.Notify(updateEvent, new GameEventArgs(amount));
        }

        /// <summary>
        /// The counted event already tells its listeners (CurrencyCounter adds pickups itself), so
        /// this change is saved but not notified again.
        /// </summary>
        internal void Count(int amount)
        {
            if (!bestRun)
            {
                Set(value.GetValue<int>() + amount);
                return;
            }
            runValue += amount;
            if (runValue > value.GetValue<int>())
                Set(runValue);
        }

        internal void EndRun()
        {
            runValue = 0;
        }

        internal void Load()
        {
            value.SetValue(SaveManager.Load<int>(SaveKey));
        }

        void Set(int newValue)
        {
            value.SetValue(newValue);
            SaveManager.Save(newValue, SaveKey);
        }
    }
}
