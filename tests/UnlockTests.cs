/*
 * Plays the character and theme menus through the host and checks what gets unlocked, selected,
 * spent and shown. Saved numbers are seeded through StartWith, and the text from "show" is
 * matched. Most tests restart with Play.Start over the same data folder to check that a choice was
 * saved. Each restart returns a new host, so later commands must go to that host.
 */
using Alrenix.Module.Character;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.UI;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class UnlockTests
    {
        [Fact]
        public void SelectedCharacterAndRandomChoiceAreKeptAfterRestart()
        {
            string data = Play.NewDataDir();
            // One more character is saved as unlocked before start, so that scrolling the carousel
            // can settle on Ball.
            Host host = Play.StartWith(data, ("Save_CharacterUnlocked1", 1));
            // In the carousel: random off, scroll on to Ball, back.
            Play.Run(host, "wait 1", "click CharacterSelectButton", "wait 1", "drag RandomSwitch -50", "drag ScrollBar -500", "wait 1", "click CharacterSelectBack", "wait 1");
            // Leaving the carousel swaps the player's model for the character it stopped on.
            Assert.Equal("BallModel(Clone)", Player.Instance.gameObject.name);

            // Restarting over the same folder checks that both the character and the switched-off
            // random choice were saved.
            host = Play.Start(data);
            Play.Run(host, "wait 1");
            Assert.Equal("BallModel(Clone)", Player.Instance.gameObject.name);
            Assert.False(CharacterSelect.instance.SelectRandomCharacter);

            // The carousel opens on the character chosen in the grid and keeps it.
            Play.Run(host, "click CharactersButton", "wait 0.5", "click Cube", "wait 0.5", "click CharacterMenuBack", "wait 1", "click CharacterSelectButton", "wait 1", "click CharacterSelectBack", "wait 1");
            // Cube was picked in the grid, so opening and closing the carousel without scrolling
            // must keep Cube rather than Ball.
            Assert.Equal("CubeModel(Clone)", Player.Instance.gameObject.name);

            // In the grid: the random tile turns random on again, also after a restart.
            Play.Run(host, "click CharactersButton", "wait 0.5", "click RandomCharacter", "wait 0.5");
            Assert.True(CharacterSelect.instance.SelectRandomCharacter);
            host = Play.Start(data);
            Play.Run(host, "wait 1");
            // After the restart the switch itself shows that random choice is on.
            Assert.True(CharacterSelect.instance.SelectRandomCharacterSwitch.isOn);
        }

        [Fact]
        public void TheClosingCarouselNoLongerScrolls()
        {
            Host host = Play.Start(Play.NewDataDir());
            // The drag comes right after Back, while the carousel is closing, and the current item
            // must still be Cube, the one it opened on.
            Play.Run(host, "wait 1", "click CharacterSelectButton", "wait 1", "click CharacterSelectBack", "drag ScrollBar -500", "wait 0.2");
            Assert.Equal("Cube", CharacterSelect.instance.panel.GetCurrentCharacterItem().Name);
        }

        [Fact]
        public void BuyingSpendsTheCostAndRaisesThePriceToItsCapAndTooFewCoinsBuyNothing()
        {
            string data = Play.NewDataDir();
            // With 550 coins, the first buy at 100 leaves 450 and raises the price to 150. The
            // next buy leaves 300 at price 200, and the one after leaves 100 with the price held
            // at 200.
            Host host = Play.StartWith(data, ("Save_Stat_TotalCurrency", 550));
            string shown = Play.Run(host, "wait 1", "click CharacterSelectButton", "wait 1", "show");
            Assert.Contains("BuyPrice: 100", shown);
            Assert.Contains("UnlockedCount: 1/6", shown);

            shown = Play.Run(host, "click BuyCharacterButton", "wait 3.1", "show");
            Assert.Contains("BuyPrice: 150", shown);
            Assert.Contains("UnlockedCount: 2/6", shown);
            Assert.Contains("currency: 450", shown);

            shown = Play.Run(host, "click BuyCharacterButton", "wait 3.1", "click BuyCharacterButton", "wait 3.1", "show");
            Assert.Contains("BuyPrice: 200", shown);
            Assert.Contains("UnlockedCount: 4/6", shown);
            Assert.Contains("currency: 100", shown);

            // 100 coins do not buy a character at 200.
            shown = Play.Run(host, "click BuyCharacterButton", "wait 3.1", "show");
            Assert.Contains("UnlockedCount: 4/6", shown);
            Assert.Contains("currency: 100", shown);

            // The unlocks and the price are saved.
            host = Play.Start(data);
            shown = Play.Run(host, "wait 1", "click CharacterSelectButton", "wait 1", "show");
            // After the restart the price is still 200, not back at 100.
            Assert.Contains("BuyPrice: 200", shown);
            Assert.Contains("UnlockedCount: 4/6", shown);
        }

        [Fact]
        public void ReachingTheRequiredScoreUnlocksStarWithItsPopupAtTheNextMenuOpen()
        {
            Host host = Play.Start(Play.NewDataDir());
            string shown = Play.Run(host, "wait 1", "click CharactersButton", "wait 0.5", "click Star", "wait 0.5", "show");
            Assert.Contains("Requirement: Reach a score of 25", shown);

            Play.Run(host, "click ChallengePopupClose", "click CharacterMenuBack", "wait 1", "tap");
            // Jump uses its default lead of 0.55, and bonus points from perfect landings can carry
            // the score past 25.
            while (ChunksManager.instance.Score < 25)
                Play.Jump(host);
            // Star is still locked while the run goes on.
            Assert.False(CharacterManager.Instance.UnlockData[5].CharacterUnlocked);
            Play.Jump(host, 0.2f);
            // The jump at 0.2 hits the side of the block. Waiting 15 seconds without answering any
            // revive offer lets the run end and the menu reopen.
            Play.Run(host, "wait 15");
            Assert.True(MainMenu.instance.isOpen);
            Assert.True(CharacterManager.Instance.UnlockData[5].CharacterUnlocked);
            // The run also completed a challenge, whose random unlock's popup comes first.
            shown = Play.Run(host, "click ThemeUnlockClose", "wait 1", "show");
            Assert.Contains("UnlockName: Star", shown);
        }

        [Fact]
        public void StarsUnlockUnlocksItsThemeWhichIsSelectedAndKept()
        {
            string data = Play.NewDataDir();
            // A saved top score of 25 meets Star's requirement before any run.
            Host host = Play.StartWith(data, ("Save_Stat_TopScore", 25));
            // Star's theme is still locked: its tile picks nothing.
            Play.Run(host, "wait 1", "click CharactersButton", "wait 0.5", "click ThemesTab", "click NightTheme");
            // Star's theme tile does nothing until the unlock popup has appeared.
            Assert.Equal("Day", ThemeBuilder.instance.getActiveTheme().name);

            string shown = Play.Run(host, "click CharacterMenuBack", "wait 1", "show");
            // Back at the menu, the popup announces both the character and its theme.
            Assert.Contains("ThemeUnlockTitle: New character and theme!", shown);
            Assert.Contains("ThemeUnlockName: Star", shown);

            Play.Run(host, "click ThemeUnlockClose", "wait 0.5", "click CharactersButton", "wait 0.5", "click ThemesTab", "click NightTheme", "wait 0.5");
            Assert.Equal("Night", ThemeBuilder.instance.getActiveTheme().name);

            // Restarting checks that the chosen theme was saved.
            host = Play.Start(data);
            Play.Run(host, "wait 1");
            Assert.Equal("Night", ThemeBuilder.instance.getActiveTheme().name);
        }

        [Fact]
        public void TutorialWalksToTheBuyButtonOncePerSave()
        {
            string data = Play.NewDataDir();
            // 100 coins equals the first character price, which is enough for the tutorial hint to
            // appear.
            Host host = Play.StartWith(data, ("Save_Stat_TotalCurrency", 100));
            string shown = Play.Run(host, "wait 1", "click CharactersButton", "wait 0.5", "click CharacterMenuBack", "wait 0.5", "show");
            Assert.Contains("TutorialHint: Enough coins for a character: open the characters", shown);

            // The wait lets the hint move on to the buy button.
            shown = Play.Run(host, "click CharacterSelectButton", "wait 2.5", "show");
            Assert.Contains("TutorialHint: Buy a random character", shown);
            shown = Play.Run(host, "click BuyCharacterButton", "wait 3", "show");
            Assert.Contains("UnlockedCount: 2/6", shown);
            Assert.DoesNotContain("TutorialHint", shown);

            // Saved coins are raised to 500 before the restart, so money alone would allow another
            // buy, yet no hint may show.
            PlayerPrefs.SetInt("Save_Stat_TotalCurrency", 500);
            host = Play.Start(data);
            shown = Play.Run(host, "wait 1", "click CharactersButton", "wait 0.5", "click CharacterMenuBack", "wait 0.5", "key Return", "wait 0.5", "show");
            Assert.DoesNotContain("TutorialHint", shown);
        }
    }
}
