using Alrenix.Framework.Progress;
using Alrenix.Module.Challenge;
using Alrenix.Module.Character;
using Alrenix.StackJump.Themes;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The example's challenges in play order: 1 "Make 2 perfect jumps in one run", 2 "Jump 3
    /// times", 3 "Jump 2 times in one run without a perfect jump", 4 "Jump exactly 3 times in a run",
    /// 5 "Score 1 in 2 runs in a row", 6 one above the best score in one run, 7 the first again
    /// with 3 perfect jumps. Rewards: 20 coins for challenges 1 and 2, 50 from the third on.
    /// </summary>
    public class ChallengeTests
    {
        /// <summary>
        /// A save that stands at the given challenge, as a player who got there has it.
        /// </summary>
        static Host StartAt(string data, int index, int iteration, int number)
        {
            return Play.StartWith(data, ("Save_Challenge_Index", index), ("Save_Challenge_Iteration", iteration), ("Save_Challenge_Number", number));
        }

        /// <summary>
        /// Starts a run and makes the given jumps: the first landing is a plain one, later ones
        /// are perfect.
        /// </summary>
        static void Run(Host host, int jumps)
        {
            Play.Run(host, "wait 1", "tap");
            for (int i = 0; i < jumps; i++)
                Play.Jump(host);
        }

        /// <summary>
        /// Hits a block's side and turns the revive down: the run ends, then the game.
        /// </summary>
        static string Die(Host host)
        {
            Play.Jump(host, 0.2f);
            return Play.Run(host, "wait 2", "click ReviveNoButton", "wait 4", "show");
        }

        /// <summary>
        /// The main menu's challenge bar, found while the menu is open.
        /// </summary>
        static ChallengeView View(Host host)
        {
            Play.Run(host, "wait 1");
            return Object.FindObjectOfType<ChallengeView>();
        }

        [Fact]
        public void RunEventsMoveTheChallengeAndItsView()
        {
            Host host = Play.Start(Play.NewDataDir());
            ChallengeView view = View(host);
            string shown = Play.Run(host, "show");
            Assert.Contains("ChallengeText: Make 2 perfect jumps in one run", shown);
            Assert.Contains("ChallengeProgress: 0/2", shown);
            Assert.Equal(ThemeBuilder.instance.getActiveTheme().levelCompleteColor, view.progressFill.color);

            Run(host, 2);

            ChallengeModel challenge = (ChallengeModel)ChallengeManager.Instance.GetCurrentChallenge();
            Assert.Equal(1, challenge.GetProgress());
            Assert.Equal("1/2", view.progressText.text);
            Assert.Equal(0.5f, view.progressFill.fillAmount);
        }

        [Fact]
        public void MeetingTheTargetPaysMovesOnAndIsKept()
        {
            string data = Play.NewDataDir();
            Host host = Play.Start(data);
            Run(host, 3);
            string shown = Die(host);

            // 20 coins and the one picked up on the way.
            Assert.Contains("ChallengeText: Jump 3 times", shown);
            Assert.Contains("ChallengeProgress: 0/3", shown);
            Assert.Contains("currency: 21", shown);
            Assert.Equal("1/7", ProgressManager.Instance.Items[0].Progress.ToString());

            host = Play.Start(data);
            shown = Play.Run(host, "wait 1", "show");
            Assert.Contains("ChallengeText: Jump 3 times", shown);
            Assert.Contains("currency: 21", shown);

            // Progress short of the target is saved at the run's end too.
            Run(host, 0);
            Assert.Contains("ChallengeProgress: 1/3", Die(host));
            host = Play.Start(data);
            Assert.Contains("ChallengeProgress: 1/3", Play.Run(host, "wait 1", "show"));
        }

        [Fact]
        public void AFailedOneRunOrInARowChallengeLosesItsProgress()
        {
            string data = Play.NewDataDir();
            Host host = Play.Start(data);
            ChallengeView view = View(host);
            Run(host, 2);
            Assert.Equal("1/2", view.progressText.text);
            Assert.Contains("ChallengeProgress: 0/2", Die(host));

            host = StartAt(data, 4, 0, 5);
            Run(host, 1);
            Assert.Contains("ChallengeProgress: 1/2", Die(host));
            Run(host, 0);
            Assert.Contains("ChallengeProgress: 0/2", Die(host));

            // Its condition fails the run at a perfect jump, however many jumps; the next run
            // starts again from nothing.
            host = StartAt(data, 2, 0, 3);
            Run(host, 3);
            Assert.Contains("ChallengeProgress: 0/2", Die(host));
            Run(host, 0);
            Assert.Contains("ChallengeText: Jump 2 times in one run without a perfect jump", Die(host));
        }

        [Fact]
        public void ADynamicChallengeSavesTheBestScoreItCountsFrom()
        {
            Host host = Play.StartWith(Play.NewDataDir(), ("Save_Challenge_Index", 5), ("Save_Challenge_Number", 6), ("Save_Stat_TopScore", 4));
            Assert.Contains("ChallengeText: Score 5 in one run", Play.Run(host, "wait 1", "show"));

            Run(host, 1);
            Die(host);
            Assert.Equal(4, PlayerPrefs.GetInt("Save_Challenge_Dynamic_Value"));
        }

        [Fact]
        public void TheLastChallengeLeavesTheAllCompleteState()
        {
            string data = Play.NewDataDir();
            Host host = StartAt(data, 0, 1, 7);
            Assert.Contains("ChallengeText: Make 3 perfect jumps in one run", Play.Run(host, "show"));

            Run(host, 4);
            string shown = Die(host);

            Assert.True(ChallengeManager.Instance.AllChallengesComplete());
            Assert.Contains("ChallengeText: Challenges Completed", shown);
            Assert.Contains("ChallengeProgress: \n", shown);
            Assert.Contains("CurrencyReward: +50", shown);
            Assert.Equal("7/7", ProgressManager.Instance.Items[0].Progress.ToString());

            host = Play.Start(data);
            Assert.Contains("ChallengeText: Challenges Completed", Play.Run(host, "wait 1", "show"));
            Assert.True(ChallengeManager.Instance.AllChallengesComplete());
        }

        [Fact]
        public void ACompletedChallengeUnlocksACharacterAtTheGameEnd()
        {
            Host host = Play.Start(Play.NewDataDir());
            Run(host, 3);
            Play.Jump(host, 0.2f);
            Assert.Equal(1, CharacterManager.Instance.GetUnlockedCount(false));

            Play.Run(host, "wait 2", "click ReviveNoButton", "wait 2");
            Assert.Equal(2, CharacterManager.Instance.GetUnlockedCount(false));

            // A game end without a completed challenge unlocks nothing.
            Run(host, 1);
            Die(host);
            Assert.Equal(2, CharacterManager.Instance.GetUnlockedCount(false));
        }

        [Fact]
        public void TheCounterFollowsPickupsRewardsAndSpending()
        {
            Host host = Play.StartWith(Play.NewDataDir(), ("Save_Stat_TotalCurrency", 60));
            Assert.Contains("CurrencyCounter: 60", Play.Run(host, "wait 1", "show"));

            // The third block holds a coin; the challenge is met but pays only at the run's end.
            Run(host, 3);
            Assert.Contains("CurrencyCounter: 61", Play.Run(host, "show"));
            Play.Jump(host, 0.2f);
            Assert.Contains("CurrencyCounter: 11", Play.Run(host, "wait 2", "click RevivePayButton", "wait 3", "show"));
            Assert.Equal("play CurrencyRemove", AudioController.Log[AudioController.Log.Count - 1]);

            Play.Jump(host);
            Play.Jump(host, 0.2f);
            string shown = Play.Run(host, "wait 4", "show");
            Assert.Contains("CurrencyCounter: 31", shown);
            Assert.Contains("CoinsText: You have 31 coins", shown);
            Assert.Contains("CurrencyReward: +20", shown);
            Assert.Contains("play CurrencyReward", AudioController.Log);
        }
    }
}
