/*
 * Serializable pairing of an objective's name with the event name it is tied to, exposed through
 * two getters.
 */
using UnityEngine;

namespace Alrenix.Module.Challenge
{
    [System.Serializable]
    public class ChallengeObjective
    {
        [SerializeField]
        public string objectiveName;
        [SerializeField]
        public int eventNameInt;

        public string eventName;

        public string GetObjectiveName() { return objectiveName; }
        public string GetEventName() { return eventName; }
    }
}
