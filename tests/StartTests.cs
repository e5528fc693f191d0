/*
 * Starts a game over a data folder that already holds a high score and a last score, then checks
 * that the opening menu shows both with the cube character and the theme with ID 0.
 */
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.UI;
using Example;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsSavedScoresWithTheSavedCharacterAndItsTheme()
        {
            Host host = Play.StartWith(Play.NewDataDir(), ("PPHighScore", 42), ("PPScore", 7));
            string shown = Play.Run(host, "wait 1", "show");

            Assert.True(MainMenu.instance.isOpen);
            Assert.Contains("HighScore: 42", shown);
            Assert.Contains("LastScore: 7", shown);
            Assert.NotNull(Player.Instance);
            Assert.Equal("CubeModel(Clone)", Player.Instance.gameObject.name);
            Theme theme = ThemeBuilder.instance.getActiveTheme();
            // With only scores saved, the active theme is expected to be ID 0, and the score
            // counter must take that theme's colour.
            Assert.Equal(0, theme.ID);
            Assert.Equal(theme.scoreCounterColor, ThemeBuilder.instance.scoreCounter.color);
        }
    }
}
