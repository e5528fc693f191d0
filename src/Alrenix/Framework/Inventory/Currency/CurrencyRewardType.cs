using Alrenix.Framework.Rewards;
using Alrenix.Framework.Translations;
using UnityEngine;

namespace Alrenix.Framework.Inventory.Currency
{
    /// <summary>
    /// Reward type which stores both a type reference and value.
    /// </summary>
    public class CurrencyRewardType : RewardType
    {
        #region Properties
        /// <summary>
        /// Fixed type name for this reward. The reward value is a plain amount.
        /// </summary>
        public override string GetRewardType
        {
            get
            {
                return "Currency";
            }
        }

        /// <summary>
        /// Returns the reward flags for this reward type.
        /// </summary>
        public override TypeFlags Flags
        {
            get
            {
                // Currency rewards allow ranges of amounts.
                return TypeFlags.AllowRanges;
            }
        }

        /// <summary>
        /// Indicates whether the value of this reward type is a lookup into the translation table.
        /// </summary>
        public override bool IsTranslatable
        {
            get
            {
                // The amount is used as it is, not looked up in the translation table.
                return false;
            }
        }
        #endregion
    }
}
