/*
 * Tests the level-select menu and preset levels. Paging through categories with arrows and dots
 * changes the title, the counter and the active theme. A level is built from its LevelData, and
 * its completion is saved and shown. The tests also cover fireball and perfect-jump modes, a
 * preset level switched to endless, and the leveling mode that starts the next level on its own.
 * Tile and dot names count from 1: Level1-1 is LevelCategories[0].Levels[0], and Dot2 opens
 * category index 1. Tower lists the built blocks in the order of the chunk container's children.
 */
using System.Linq;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.UI;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Levels = Alrenix.StackJump.LevelManager;

namespace Tests
{
    public class LevelTests
    {
        static Levels.LevelSettings Settings
        {
            // Looked up on each use instead of stored, so it follows whichever LevelManager
            // instance is current after a Play.Start.
            get { return Levels.LevelManager.instance.levelSettings; }
        }

        static Platform[] Tower()
        {
            // A child without a Platform component gives a null entry here, not a skipped one.
            return ChunksManager.instance.chunksContainer.Cast<Transform>().Select(t => t.GetComponent<Platform>()).ToArray();
        }

        [Fact]
        public void PagingTheCategoriesShowsTheirTitleCounterAndTheme()
        {
            Host host = Play.Start(Play.NewDataDir());
            string shown = Play.Run(host, "wait 1", "click LevelsButton", "wait 1", "show");
            Assert.Contains("LevelTitle: Classic", shown);
            // Classic has three levels and none are done on a new save.
            Assert.Contains("LevelCounter: 0/3", shown);

            // Two right clicks from index 0 reach category 2, "Fireballs", and switch to that
            // category's theme.
            shown = Play.Run(host, "click LevelsRight", "wait 1", "click LevelsRight", "wait 1", "show");
            Assert.Contains("LevelTitle: Fireballs", shown);
            Assert.Same(Settings.LevelCategories[2].Theme, ThemeBuilder.instance.getActiveTheme());
            Image[] dots = LevelSelectMenu.instance.PaginationDots;
            // Four dots, one per page: the dot of the current page has alpha 1 and the others 0.5.
            Assert.Equal(new float[] { 0.5f, 0.5f, 1, 0.5f }, dots.Select(d => d.canvasRenderer.GetAlpha()));

            // The last page hides the right arrow; a dot goes straight to its page.
            Play.Run(host, "click LevelsRight", "wait 1");
            // A third right click reaches the last page, index 3, where the right arrow's
            // GameObject is switched off.
            Assert.False(LevelSelectMenu.instance.rightArrow.gameObject.activeSelf);
            shown = Play.Run(host, "click Dot2", "wait 1", "show");
            Assert.Contains("LevelTitle: Perfect Jumps", shown);
            Assert.Same(Settings.LevelCategories[1].Theme, ThemeBuilder.instance.getActiveTheme());
        }

        [Fact]
        public void APresetLevelIsBuiltFromItsDataAndSavedWhenFinished()
        {
            string data = Play.NewDataDir();
            Host host = Play.Start(data);
            Play.Run(host, "wait 1", "click LevelsButton", "wait 1", "click Level1-1", "wait 1");
            Levels.LevelData level = Settings.LevelCategories[0].Levels[0];
            Assert.True(GameManager.instance.gameStarted);
            Assert.Equal(Levels.LevelSettings.GameMode.Normal, GameManager.instance.gameMode);
            // Each block's direction must match its data in order: Left gives -1, any other
            // direction gives 1.
            Assert.Equal(level.platforms.Select(p => p.direction == Levels.LevelData.Direction.Left ? -1f : 1f), Tower().Select(p => p.GetDirection()));

            // An offset of 0.7 makes a plain landing. Landing once on every block ends the level,
            // with the player's Celebration state as the last one played.
            for (int i = 0; i < level.platforms.Length; i++)
                Play.Jump(host, 0.7f);
            Assert.False(GameManager.instance.gameStarted);
            Assert.Equal("Celebration", Player.Instance.GetComponent<Animator>().playedStates.Last());
            Assert.True(Levels.LevelManager.instance.GetLevelCompleted(0, 0));
            // The log is cleared so that the single "play levelCompleted" checked below comes from
            // the return to the menu.
            AudioController.Log.Clear();
            string shown = Play.Run(host, "wait 3", "show");
            Assert.Contains("LevelCounter: 1/3", shown);
            // Assert.Single with a value requires exactly one matching entry; reopening the menu
            // at 609 must not play the sound a second time.
            Assert.Single(AudioController.Log, "play levelCompleted");
            LevelSelectTile tile = Object.FindObjectsOfType<LevelSelectTile>().Single(t => t.name == "Level1-1");
            // The finished level's tile shows its checkmark at full scale.
            Assert.Equal(Vector3.one, tile.checkmarkAnimation.transform.localScale);
            Play.Run(host, "click LevelsBack", "wait 1", "click LevelsButton", "wait 1");
            Assert.Single(AudioController.Log, "play levelCompleted");

            // Completions survive a restart and fill the main menu's levels button.
            host = Play.Start(data);
            Play.Run(host, "wait 1");
            // One completed level out of the twelve that the button's fill counts gives 1/12.
            Assert.Equal(1 / 12f, Object.FindObjectOfType<MainMenuButtonFill>().image.fillAmount);
            shown = Play.Run(host, "click LevelsButton", "wait 1", "show");
            Assert.Contains("LevelCounter: 1/3", shown);
        }

        [Fact]
        public void FireballsComeOnlyInFireballModeAndOneEndsTheLevelUndone()
        {
            Host host = Play.Start(Play.NewDataDir());
            Play.Run(host, "wait 1", "click LevelsButton", "click Dot3", "wait 1", "click Level3-1", "wait 1");
            // In this fireball level only the second of its three blocks is a fireball.
            Assert.Equal(new[] { false, true, false }, Tower().Select(p => p.isFireball));

            // Standing on the first block, the player is hit by the fireball.
            Play.Jump(host, 0.7f);
            // Two seconds give the fireball time to reach the player. The game then ends with fire
            // particles attached under the player, and the level stays unfinished.
            Play.Run(host, "wait 2");
            Assert.False(GameManager.instance.gameStarted);
            Assert.NotNull(Player.Instance.transform.Find("FireParticles(Clone)"));
            string shown = Play.Run(host, "wait 2", "show");
            Assert.Contains("LevelCounter: 0/3", shown);
            Assert.False(Levels.LevelManager.instance.GetLevelCompleted(2, 0));

            // Rush plays the same level in normal mode: its fireball is a plain block.
            Play.Run(host, "click LevelsRight", "wait 1", "click Level4-2", "wait 1");
            Assert.Equal(new[] { false, false, false }, Tower().Select(p => p.isFireball));
        }

        [Fact]
        public void PerfectJumpsLevelEndsOnAPlainLanding()
        {
            Host host = Play.Start(Play.NewDataDir());
            Play.Run(host, "wait 1", "click LevelsButton", "click Dot2", "wait 1", "click Level2-1", "wait 1");
            // The game mode comes from the chosen category, here PerfectJumps.
            Assert.Equal(Levels.LevelSettings.GameMode.PerfectJumps, GameManager.instance.gameMode);
            // Offsets of 0.55 make perfect landings, which keep the level going; the plain landing
            // at 0.7 then ends it unfinished.
            Play.Jump(host, 0.55f);
            Play.Jump(host, 0.55f);
            Assert.True(GameManager.instance.gameStarted);
            Play.Jump(host, 0.7f);
            Assert.False(GameManager.instance.gameStarted);
            Assert.False(Levels.LevelManager.instance.GetLevelCompleted(1, 0));
        }

        [Fact]
        public void AnEndlessPresetLevelGrowsPastItsBlocks()
        {
            Host host = Play.Start(Play.NewDataDir());
            // The mode is changed after the start but before the tile is clicked, so the level is
            // built in endless mode.
            Settings.LevelCategories[0].gameMode = Levels.LevelSettings.GameMode.Endless;
            Play.Run(host, "wait 1", "click LevelsButton", "wait 1", "click Level1-1", "wait 1");
            // Past its three blocks the tower goes on as in an endless run.
            Play.Land(host, 5);
            Assert.True(GameManager.instance.gameStarted);
            // Five landings on a level of three blocks still leave the game running, with five
            // platforms counted.
            Assert.Equal(5, ChunksManager.instance.currentPlatformsCount);
        }

        [Fact]
        public void LevelingStartsTheNextLevelWithTheScoreKept()
        {
            Host host = Play.Start(Play.NewDataDir());
            LevelingManager leveling = LevelingManager.Instance;
            // Leveling is switched on before the run starts.
            leveling.IsLevelingActive = true;
            Play.Run(host, "wait 1", "tap");
            Play.Jump(host);
            // One of the level's three blocks has been landed on, so the bar is at 1/3; the third
            // landing ends the level.
            Assert.Equal(1 / 3f, leveling.progressBar.fillAmount, 3);
            Play.Jump(host);
            Play.Jump(host);
            Assert.False(GameManager.instance.gameStarted);
            int score = ChunksManager.instance.Score;

            // After 3 s the next level starts by itself without opening the menu. It begins with
            // no platforms, the score carried over, the level label at "2" and an empty bar.
            Play.Run(host, "wait 3");
            Assert.True(GameManager.instance.gameStarted);
            Assert.False(MainMenu.instance.isOpen);
            Assert.Equal(0, ChunksManager.instance.currentPlatformsCount);
            Assert.Equal(score, ChunksManager.instance.Score);
            Assert.Equal("2", leveling.levelText.text);
            Assert.Equal(0, leveling.progressBar.fillAmount);
            Play.Jump(host);
            Assert.True(ChunksManager.instance.Score > score);
        }
    }
}
