/*
 * Reports challenge progress to the framework's progress list as completed challenges over the
 * total, reading both from the ChallengeManager singleton. OnStart takes whether the item is
 * enabled and its sort priority from the manager's ChallengeSettings.
 */
using Alrenix.Framework.Backtrack;
using Alrenix.Framework.Progress;
using Alrenix.Framework.Utility;

namespace Alrenix.Module.Challenge
{
    public class ChallengeProgress : ProgressItem
    {
        public override string GetName
        {
            get
            {
                return GetProgressName();
            }
        }

        public static string GetProgressName()
        {
            return "Challenge";
        }

        protected override void OnStart()
        {
            Enabled = Singleton<ChallengeManager>.Instance.challengeSettings.IncludeInProgress;
            SortPriority = Singleton<ChallengeManager>.Instance.challengeSettings.ProgressSortPriority;
        }

        protected override ProgressFraction GetProgress()
        {
            // Equals the total once all challenges are complete, and 0 before the manager has
            // built its controller.
            int challengeNumber = Singleton<ChallengeManager>.Instance.GetChallengeNumber();
            int totalChallenges = Singleton<ChallengeManager>.Instance.GetChallengeTotal();
            return new ProgressFraction(challengeNumber, totalChallenges);
        }
    }
}
