using Alrenix.Framework.Stats;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RunTests
    {
        [Fact]
        public void TapsStartTheRunLandOnBlocksScoreAndSpeedUp()
        {
            Example.Host host = Play.Start(Play.NewDataDir());
            Play.Run(host, "wait 1", "tap");
            Assert.True(GameManager.instance.gameStarted);

            Play.Land(host, 3);
            Assert.False(MainMenu.instance.isOpen);
            Assert.Equal(3, ChunksManager.instance.currentPlatformsCount);
            Assert.Equal(3, ChunksManager.instance.Score);
            Assert.Contains("ScoreCounter: 3", Play.Run(host, "show"));
            Assert.Equal(1.03f, Time.timeScale, 3);
            Assert.Equal(0, Player.Instance.perfectJumpCount);

            // A tap in the air just before landing is queued and jumps again on landing.
            int jumps = Player.Instance.jumpCount;
            Play.TapAhead(host, 0.75f);
            Play.Run(host, "wait 0.45", "tap", "wait 0.3");
            Assert.Equal(4, ChunksManager.instance.currentPlatformsCount);
            Assert.Equal(jumps + 2, Player.Instance.jumpCount);
        }

        [Fact]
        public void BlocksAddedAfterAPauseStillComeRound()
        {
            Example.Host host = Play.Start(Play.NewDataDir());
            Play.Run(host, "wait 1", "tap");
            Play.Land(host, 1);
            Play.Run(host, "click PauseButton", "wait 1", "click ResumeButton");
            // The tower starts with 20 blocks and grows once fewer than 10 are left above: the 21st
            // is added after the pause. (As the game speeds up, a jump's lead is taken a little
            // longer.)
            for (int i = 0; i < 20; i++)
                Play.Jump(host, i % 2 == 0 ? 0.6f : 0.75f);
            Assert.Equal(21, ChunksManager.instance.currentPlatformsCount);
        }

        [Fact]
        public void PerfectLandingsBuildAStreakWithBonusScoreAndFever()
        {
            Example.Host host = Play.Start(Play.NewDataDir());
            Play.Run(host, "wait 1", "tap");
            for (int i = 0; i < 7; i++)
                Play.Jump(host, 0.55f);

            // The first landing opens the streak; each later one lines up with it and adds its
            // sequence's bonus: 2 for the second sequence, 3 for the last, which starts the fever.
            Assert.Equal(6, Player.Instance.perfectJumpCount);
            Assert.Contains("PerfectJumpCount: 6", Play.Run(host, "show"));
            Assert.Equal(7 + 2 + 2 + 2 + 3 + 3 + 3, ChunksManager.instance.Score);
            Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "+3");
            Assert.NotNull(Player.Instance.transform.Find("FeverModeEffect(Clone)"));
            Assert.Contains("play theme1Cheer", AudioController.Log);
            Assert.Equal(1.6f, AudioController.Pitch["Perfect"], 3);

            // A landing out of line breaks the streak and the fever.
            Play.Jump(host, 0.75f);
            Play.Run(host, "wait 0.5");
            Assert.Equal(6, Player.Instance.perfectJumpCount);
            Assert.False(PerfectJumpCounterUI.instance.content.gameObject.activeSelf);
            Assert.Null(Player.Instance.transform.Find("FeverModeEffect(Clone)"));
            Assert.False(AudioController.Pitch.ContainsKey("Perfect"));
        }

        [Fact]
        public void ACoinOnTheWayIsPickedUpAndSaved()
        {
            string data = Play.NewDataDir();
            Example.Host host = Play.Start(data);
            Play.Run(host, "wait 1", "tap");
            Play.Land(host, 4);

            Assert.Equal(1, Player.Instance.currencyCount);
            Assert.Contains("CurrencyCounter: 1", Play.Run(host, "show"));

            Play.Start(data);
            Assert.Equal(1, StatManager.Instance.GetStatValue("TotalCurrency").GetValue<int>());
        }

        [Fact]
        public void TheFirstDeathOffersARevive()
        {
            Example.Host host = Play.Start(Play.NewDataDir());

            // Refused: the run ends, the score is saved and the reopened menu shows it.
            Play.Run(host, "wait 1", "tap");
            Play.Land(host, 2);
            Play.Jump(host, 0.2f);
            Play.Run(host, "wait 2");
            Assert.True(GameManager.instance.gameStarted);
            Play.Run(host, "click ReviveNoButton", "wait 3");
            Assert.False(GameManager.instance.gameStarted);
            Assert.True(MainMenu.instance.isOpen);
            Assert.Equal(2, PlayerPrefs.GetInt("PPHighScore", 0));
            string shown = Play.Run(host, "show");
            Assert.Contains("HighScore: 2", shown);
            Assert.Contains("LastScore: 2", shown);

            // Watched: the player stands on the block it died on and plays on; the second death
            // ends the run without an offer.
            Play.Run(host, "tap");
            Play.Land(host, 1);
            Play.Jump(host, 0.2f);
            Play.Run(host, "wait 2", "click ReviveVideoButton", "wait 4");
            Assert.True(GameManager.instance.gameStarted);
            Play.Land(host, 1);
            Assert.Equal(2, ChunksManager.instance.Score);
            Play.Jump(host, 0.2f);
            Assert.False(GameManager.instance.gameStarted);
            Assert.Equal(2, PlayerPrefs.GetInt("PPScore", 0));
            Assert.Equal(2, PlayerPrefs.GetInt("PPHighScore", 0));
        }
    }
}
