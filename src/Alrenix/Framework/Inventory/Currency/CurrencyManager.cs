using Alrenix.Framework.Events;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;
using UnityEngine;

namespace Alrenix.Framework.Inventory.Currency
{
    /// <summary>
    /// Component which handles adding and removing currency from the player's inventory.
    /// </summary>
    public class CurrencyManager : Singleton<CurrencyManager>
    {
        /// <summary>
        /// Current amount of currency owned by player.
        /// </summary>
        [SerializeField, Tooltip("Current amount of currency owned by player.")]
        private int currency;

        /// <summary>
        /// Indicates whether to load the last saved currency amount on startup.
        /// </summary>
        [SerializeField, Tooltip("Load the last saved currency amount on startup.")]
        private bool loadOnAwake = true;

        /// <summary>
        /// Indicates whether to save the currency amount when this manager is destroyed.
        /// </summary>
        [SerializeField, Tooltip("Load the last saved currency amount on startup.")]
        private bool saveOnDestroy = true;

        protected override void AwakeSingleton()
        {
            // With loading off, the inspector value is the starting balance.
            if (this.loadOnAwake)
            {
                this.LoadCurrency();
            }
            // Each OnCurrencyPickup notification adds exactly one coin. The event args are
            // ignored.
            GameEventManager.Instance.Subscribe("OnCurrencyPickup", AddCurrencyEndpoint);
        }

        /// <summary>
        /// Keys used for saving the currency.
        /// </summary>
        private class CurrencySavingKeys
        {
            /// <summary>
            /// Changing this key leaves balances saved under the old key unread.
            /// </summary>
            public const string SavedCurrency = "SavedCurrency";
        }

        /// <summary>
        /// Returns the amount of currency currently owned by the player.
        /// </summary>
        public int Currency
        {
            get
            {
                return this.currency;
            }
        }

        private void AddCurrencyEndpoint(object sender, GameEventArgs args)
        {
            AddCurrency(1);
        }

        /// <summary>
        /// Load the last saved currency into the player's inventory.
        /// </summary>
        public void LoadCurrency()
        {
            // Replaces the balance. Coins added before this call are overwritten.
            this.currency = SaveManager.Load<int>(CurrencySavingKeys.SavedCurrency);
        }

        /// <summary>
        /// Add a specified amount of currency to the player's inventory.
        /// </summary>
        /// <param name="amount">Amount to add.</param>
        public void AddCurrency(int amount)
        {
            this.currency += amount;
        }

        /// <summary>
        /// Subtract a specified amount of currency from the player's inventory.
        /// </summary>
        /// <param name="amount">Amount to subtract.</param>
        public void SubtractCurrency(int amount)
        {
            // Not clamped; the balance can go below zero.
            this.currency -= amount;
        }

        /// <summary>
        /// Save the current currency amount into the player's inventory.
        /// </summary>
        public void SaveCurrency()
        {
            SaveManager.Save(this.currency, CurrencySavingKeys.SavedCurrency);
        }

        /// <summary>
        /// Automatically save the current currency amount when the manager is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (this.saveOnDestroy)
            {
                // Writes under the same key LoadCurrency reads, so the next load restores this
                // balance.
                this.SaveCurrency();
            }
        }
    }
}
