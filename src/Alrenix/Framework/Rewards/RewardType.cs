using UnityEngine;

namespace Alrenix.Framework.Rewards
{
    /// <summary>
    /// Describes a kind of reward (an asset, such as CurrencyRewardType). Its name makes the
    /// reward's event: "RewardTotal" + name.
    /// </summary>
    public abstract class RewardType : ScriptableObject
    {
        public abstract string GetRewardType { get; }
        public abstract TypeFlags Flags { get; }
        public abstract bool IsTranslatable { get; }
    }
}
