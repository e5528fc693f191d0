using System.Collections.Generic;
using UnityEngine;
using Alrenix.Framework.Rewards;

namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// The challenge list in play order, how many challenges there are in all, the reward per
    /// challenge number, the named conditions, and the progress-list options.
    /// </summary>
    public class ChallengeSettings : ScriptableObject
    {
        public List<ChallengeData> challenges = new List<ChallengeData>();
        public int maxChallengeAmount;
        public List<ChallengeReward> rewards = new List<ChallengeReward>();
        public List<ChallengeCondition> conditions = new List<ChallengeCondition>();

        public bool IncludeInProgress;
        public int ProgressSortPriority;

        public int GetMaxChallengeAmount()
        {
            return maxChallengeAmount;
        }

        public int GetChallengesAmount()
        {
            return challenges.Count;
        }

        public ChallengeData GetChallengeData(int index)
        {
            return challenges[index];
        }

        /// <summary>
        /// The reward of the highest challenge number at or below the given one, so a reward
        /// holds until a later entry replaces it; null before the first entry.
        /// </summary>
        public Reward GetReward(int challengeNumber)
        {
            ChallengeReward best = null;
            foreach (ChallengeReward entry in rewards)
            {
                if (entry.GetChallengeNumber() <= challengeNumber && (best == null || entry.GetChallengeNumber() > best.GetChallengeNumber()))
                    best = entry;
            }
            return best == null ? null : best.GetReward();
        }

        public ChallengeCondition GetChallengeCondition(string conditionName)
        {
            if (string.IsNullOrEmpty(conditionName))
                return null;
            return conditions.Find(c => c.GetConditionName() == conditionName);
        }
    }
}
