using Alrenix.Framework;
using Alrenix.Framework.Events;
using Alrenix.SjSkins;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.Tutorial;
using Alrenix.StackJump.UI;
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class Scene
    {
        /// <summary>
        /// What buying and unlocking add to the character menus: the main menu's carousel button
        /// and characters fill, the random switch, the unlock machine, the unlock and requirement
        /// popups, the category titles, the theme tiles' press and the tutorial that walks the
        /// player to the buy button.
        /// </summary>
        partial void BuildUnlocks()
        {
            GameObject menu = MainMenu.gameObject;
            GameObject characters = menu.transform.Find("CharactersButton").gameObject;
            MainMenuButtonFill fill = Child(characters, "CharactersFill").AddComponent<MainMenuButtonFill>();
            fill.fillType = MainMenuButtonFill.FillType.Characters;
            fill.image = fill.gameObject.AddComponent<Image>();

            // The carousel, where characters are bought, opens in place of the main menu and hands
            // back to it.
            // Its panel is switched on with it and off whenever the main menu opens.
            GameObject panel = CharacterSelect.panel.gameObject;
            Button carousel = ButtonTo(menu, "CharacterSelectButton", () => { MainMenu.Close(); panel.SetActive(true); CharacterSelect.OpenMenu(); });
            CharacterSelect.transform.Find("CharacterSelectBack").GetComponent<Button>().onClick.AddListener(MainMenu.Open);
            GameEventManager.Instance.Subscribe("OnMenuOpened", (sender, args) => panel.SetActive(false));
            CharacterSelect.gameObject.AddComponent<CanvasGroup>();

            // The random switch is swiped (drag RandomSwitch 50 turns it on, -50 off).
            Switch random = CharacterSelect.SelectRandomCharacterSwitch;
            random.onValueChanged.AddListener(CharacterSelect.ToggleRandomCharacter);
            SwitchRecolour recolour = random.gameObject.AddComponent<SwitchRecolour>();
            recolour.switchObject = random;
            recolour.swipeDistance = 20;
            random.gameObject.AddComponent<AudioToggleTrigger>();

            GameObject titles = Child(CharacterSelect.gameObject, "Categories");
            for (int i = 0; i < Characters.Categories.Length; i++)
                Label(titles, "Category" + i).gameObject.AddComponent<CategoryTitle>().id = i;

            // A theme tile (and the random one) picks its theme; its name lets the player click it.
            CharacterThemeMenuTile themeTile = CharacterThemeMenu.themeTileObject.GetComponent<CharacterThemeMenuTile>();
            foreach (CharacterThemeMenuTile tile in new CharacterThemeMenuTile[] { themeTile, CharacterThemeMenu.randomThemeTile })
                tile.GetComponent<Button>().onClick.AddListener(tile.OnPress);
            themeTile.gameObject.AddComponent<ThemeTileName>();
            // The random tiles are never new.
            CharacterThemeMenu.randomCharacterTile.NewMark.gameObject.SetActive(false);
            CharacterThemeMenu.randomThemeTile.NewMark.gameObject.SetActive(false);

            GameObject machine = Child(Canvas, "CharacterUnlockMachine");
            CharacterUnlockMachine unlockMachine = machine.AddComponent<CharacterUnlockMachine>();
            unlockMachine.holder = Child(machine, "MachineHolder");
            unlockMachine.holder.SetActive(false);
            Label(unlockMachine.holder, "MachineTitle", "Unlocking a character...");
            unlockMachine.previewImage = Child(unlockMachine.holder, "MachinePreview").AddComponent<Image>();

            UnlockPopup("CharacterUnlockPopup", "Unlock", "New character!", false);
            UnlockPopup("ThemeUnlockPopup", "ThemeUnlock", "New character and theme!", true);

            GameObject requirement = Child(Canvas, "ChallengePopup");
            ChallengePopup challenge = requirement.AddComponent<ChallengePopup>();
            GameObject holder = Child(requirement, "ChallengeHolder");
            holder.SetActive(false);
            challenge.holder = holder.transform;
            challenge.previewImage = Child(holder, "RequirementPreview").AddComponent<Image>();
            challenge.requirementText = Label(holder, "Requirement").gameObject.AddComponent<Localize>();
            challenge.currValueText = Label(holder, "RequirementProgress");
            challenge.animations = challenge.backAnimations = new DOTweenAnimation[] { Tween(holder, "", DOTweenAnimationType.Scale, Vector3.one, 0.2f) };
            challenge.closeButton = ButtonTo(holder, "ChallengePopupClose", challenge.ClosePrompt);

            GameObject tutorial = Child(Canvas, "Tutorial");
            TutorialManager tutorials = tutorial.AddComponent<TutorialManager>();
            tutorials.characterTutorials = new TutorialScreen[] {
                TutorialStep(tutorial, "TutorialScreen1", "Enough coins for a character: open the characters", carousel),
                TutorialStep(tutorial, "TutorialScreen2", "Buy a random character", CharacterSelect.CharacterBuyButton.GetComponent<Button>())
            };
        }

        /// <summary>
        /// An unlock popup: title, the character's name, its preview (and its theme's), reveal
        /// particles and the close button, in a holder shown while it is open.
        /// </summary>
        void UnlockPopup(string name, string prefix, string title, bool includeTheme)
        {
            GameObject go = Child(Canvas, name);
            CharacterUnlockPopup popup = go.AddComponent<CharacterUnlockPopup>();
            popup.includeTheme = includeTheme;
            GameObject holder = Child(go, prefix + "Holder");
            holder.SetActive(false);
            popup.holder = holder.transform;
            Label(holder, prefix + "Title", title);
            popup.unlockText = Label(holder, prefix + "Name").gameObject.AddComponent<Localize>();
            popup.previewImage = Child(holder, prefix + "Preview").AddComponent<Image>();
            popup.revealParticles = Child(holder, prefix + "Reveal").AddComponent<ParticleSystem>();
            if (includeTheme)
            {
                popup.themeImage = Child(holder, prefix + "ThemePreview").AddComponent<Image>();
                popup.themeRevealParticles = Child(holder, prefix + "ThemeReveal").AddComponent<ParticleSystem>();
            }
            popup.previewVisibleDelay = 0.5f;
            popup.animations = popup.backAnimations = new DOTweenAnimation[] { Tween(holder, "", DOTweenAnimationType.Scale, Vector3.one, 0.2f) };
            popup.closeButton = ButtonTo(holder, prefix + "Close", popup.ClosePrompt);
        }

        /// <summary>
        /// A tutorial overlay with its hint, fading in under the id the tutorial plays back, and
        /// the button it lifts above itself.
        /// </summary>
        static TutorialScreen TutorialStep(GameObject parent, string name, string hint, Button button)
        {
            GameObject screen = Child(parent, name);
            screen.SetActive(false);
            screen.AddComponent<Image>().material = new Material((Shader)null);
            Label(screen, "TutorialHint", hint);
            Tween(screen, "OpenCharacterTutorial", DOTweenAnimationType.Scale, Vector3.one, 0.3f, true);
            TutorialScreen step = screen.AddComponent<TutorialScreen>();
            step.screen = screen;
            step.tutorialButton = button;
            return step;
        }

        /// <summary>
        /// Names a theme tile after its theme (NightTheme), as the grid names character tiles.
        /// </summary>
        class ThemeTileName : MonoBehaviour
        {
            void Start()
            {
                Theme theme = GetComponent<CharacterThemeMenuTile>().Theme;
                if (theme != null)
                    name = theme.name + "Theme";
            }
        }
    }
}
