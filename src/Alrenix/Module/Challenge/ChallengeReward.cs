/*
 * Serializable pair of a challenge number and the reward granted for it; the parameterless
 * constructor lets serializers create one with number 0 and no reward.
 */
using UnityEngine;
using Alrenix.Framework.Rewards;

namespace Alrenix.Module.Challenge
{
    [System.Serializable]
    public class ChallengeReward
    {
        [SerializeField]
        public int challengeNumber = 0;
        [SerializeField]
        public Reward reward = null;

        public ChallengeReward() { }

        public ChallengeReward(int challengeNumber, Reward reward)
        {
            this.challengeNumber = challengeNumber;
            this.reward = reward;
        }

        public int GetChallengeNumber() { return challengeNumber; }
        public Reward GetReward() { return reward; }
    }
}
