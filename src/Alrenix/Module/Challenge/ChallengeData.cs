using UnityEngine;
using I2.Loc;
using Alrenix.Framework.Utility;

namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// One challenge: the objective event that counts, its X/Y/Z targets per iteration (X the
    /// amount, Y an upper limit when above X, Z the number of runs that must reach X), the text
    /// template with {X}, {Y} and {Z}, its flags, the condition name and, for the dynamic kind, the
    /// stat its X is added to.
    /// </summary>
    public class ChallengeData : ScriptableObject
    {
        public ChallengeObjective objective = new ChallengeObjective();
        public Vector3[] values = new Vector3[0];
        public string challengeText;

        /// <summary>
        /// 0 is a fixed challenge; above 0 is dynamic, its X counted on top of the dynamic stat.
        /// </summary>
        public int challengeType;
        public string dynamicStat;
        public string condition;

        public bool exactValue;
        public bool inARow;
        public bool inOneRun;

        public int GetValueIterationCount()
        {
            return values.Length;
        }

        public int GetChallengeType()
        {
            return challengeType;
        }

        public string GetDynamic()
        {
            return dynamicStat;
        }

        public string GetCondition()
        {
            return condition;
        }

        public string GetEventName()
        {
            return objective.GetEventName();
        }

        public int GetValueX(int iteration, int dynamicValue)
        {
            int x = (int)values[iteration].x;
            return challengeType > 0 ? dynamicValue + x : x;
        }

        /// <summary>
        /// For the dynamic kind Y is counted on from X, so the range moves with the stat.
        /// </summary>
        public int GetValueY(int iteration, int valueX)
        {
            int y = (int)values[iteration].y;
            return challengeType > 0 && y > 0 ? valueX + y : y;
        }

        public int GetValueZ(int iteration)
        {
            return (int)values[iteration].z;
        }

        public string GetFilteredChallengeText(int valueX, int valueY, int valueZ)
        {
            string text = challengeText;
            if (Singleton<ChallengeManager>.Instance.useLocalization)
                text = LocalizationManager.GetTermTranslation(text);
            return text.Replace("{X}", valueX.ToString()).Replace("{Y}", valueY.ToString()).Replace("{Z}", valueZ.ToString());
        }

        public bool IsExactValue()
        {
            return exactValue;
        }

        public bool IsInARow()
        {
            return inARow;
        }

        public bool InOneRun()
        {
            return inOneRun;
        }
    }
}
