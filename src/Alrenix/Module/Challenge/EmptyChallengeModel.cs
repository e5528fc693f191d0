using UnityEngine;

namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// Stands in for the current challenge once all are done. Its data is a blank challenge named
    /// by the text, so callers that read the data's name or text still work.
    /// </summary>
    public class EmptyChallengeModel : IChallengeModel
    {
        int challengeNumber;
        string text;
        ChallengeData challengeData;

        public EmptyChallengeModel(int challengeNumber, string text)
        {
            this.challengeNumber = challengeNumber;
            this.text = text;
            challengeData = ScriptableObject.CreateInstance<ChallengeData>();
            challengeData.name = text;
            challengeData.challengeText = text;
            challengeData.values = new Vector3[] { Vector3.zero };
        }

        public ChallengeData GetChallengeData()
        {
            return challengeData;
        }

        public int GetChallengeIndex()
        {
            return 0;
        }

        public int GetChallengeIteration()
        {
            return 0;
        }

        /// <summary>
        /// The number of the last challenge, which is also the completed count.
        /// </summary>
        public int GetChallengeNumber()
        {
            return challengeNumber;
        }

        public string GetText()
        {
            return text;
        }
    }
}
