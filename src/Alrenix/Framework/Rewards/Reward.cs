namespace Alrenix.Framework.Rewards
{
    /// <summary>
    /// An amount of a reward type, such as 50 currency.
    /// </summary>
    [System.Serializable]
    public class Reward
    {
        public RewardType rewardType;
        public int value;

        public Reward(RewardType rewardType, int value)
        {
            this.rewardType = rewardType;
            this.value = value;
        }

        public string GetRewardType()
        {
            return rewardType.GetRewardType;
        }

        public int GetValue()
        {
            return value;
        }
    }
}
