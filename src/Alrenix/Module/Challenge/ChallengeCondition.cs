namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// A named condition a challenge can refer to: the game event it watches and what that event
    /// does to the run.
    /// </summary>
    [System.Serializable]
    public class ChallengeCondition
    {
        public string conditionName;
        public string eventName;
        public ChallengeConditionType conditionType;

        public string GetConditionName() { return conditionName; }
        public string GetEventName() { return eventName; }
        public ChallengeConditionType GetConditionType() { return conditionType; }
    }
}
