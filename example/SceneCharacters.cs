/*
 * Builds the two character menus on the canvas: the carousel (CharacterSelect), with its random
 * switch, buy and back buttons, scroll bar and a panel of character entries, and the grid menu
 * (CharacterThemeMenu), with character and theme tiles under two tabs. Tile puts a tile's
 * components on a given object. It serves both the tile prefabs and the fixed random tile inside
 * each grid. The public fields set here are read later by BuildFramework, which reaches the
 * carousel's buy button and object, so BuildCharacterMenus has to run first.
 */
using System.Collections.Generic;
using Alrenix.Framework;
using Alrenix.Module.Character;
using Alrenix.StackJump.UI;
using DG.Tweening.Core;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public partial class Scene
    {
        /// <summary>
        /// Set in BuildCharacterMenus. BuildFramework adds a CanvasGroup and the click guard to its
        /// CharacterBuyButton, and parents the carousel viewpoint under its gameObject, so this
        /// must not be null by then.
        /// </summary>
        public CharacterSelect CharacterSelect;
        /// <summary>
        /// Set in BuildCharacterMenus. Its back button closes it and reopens the main menu through
        /// MainMenu.instance.
        /// </summary>
        public CharacterThemeMenu CharacterThemeMenu;

        /// <summary>
        /// A grid tile: button, backgrounds, preview with its fill, and the new, selected and
        /// locked marks.
        /// </summary>
        static CharacterThemeMenuTile Tile(GameObject go)
        {
            // The tile returned here keeps references to components on fixed child names. Callers
            // either discard it, for prefabs, or store it, for the random tiles.
            go.AddComponent<Button>();
            CharacterThemeMenuTile tile = go.AddComponent<CharacterThemeMenuTile>();
            tile.BG = go.AddComponent<Image>();
            tile.RowBG = Child(go, "RowBG").AddComponent<Image>();
            tile.PreviewImage = Child(go, "Preview").AddComponent<Image>();
            tile.PreviewFill = Child(go, "PreviewFill").AddComponent<Image>();
            tile.InfoIcon = Child(go, "Locked").AddComponent<Image>();
            // NewMark and SelectedMark are kept as transforms, not images. The NEW label is a
            // child of NewMark, so deactivating the mark's object hides the label with it.
            tile.NewMark = Child(go, "NewMark").transform;
            tile.NewText = Label(tile.NewMark.gameObject, "NewText", "NEW");
            tile.SelectedMark = Child(go, "SelectedMark").transform;
            return tile;
        }

        /// <summary>
        /// The carousel (CharacterSelect with its panel and scroll) and the grid menu with its
        /// character and theme tabs.
        /// </summary>
        void BuildCharacterMenus()
        {
            GameObject carousel = Child(Canvas, "CharacterSelect");
            CharacterSelect = carousel.AddComponent<CharacterSelect>();
            // The carousel's models are shown, and collide, only while the carousel is open.
            Child(carousel, "CharacterHolder").AddComponent<CharacterHolder>();
            // PanelColor holds two colours, grey first and a green second, built with Rgb(0.2,
            // 0.8, 0.3).
            CharacterSelect.SelectRandomCharacterSwitch = Child(carousel, "RandomSwitch").AddComponent<Switch>();
            CharacterSelect.SelectRandomCharacterSwitch.graphic = Child(CharacterSelect.SelectRandomCharacterSwitch.gameObject, "Knob").AddComponent<Image>();
            CharacterSelect.SelectRandomCharacterSwitch.PanelColor = new Color[] { Color.grey, Rgb(0.2f, 0.8f, 0.3f) };
            // The buy button invokes UnlockCharacterForCurrency. Its object also becomes
            // CharacterBuyButton, and its price label is a child named BuyPrice.
            Button buy = ButtonTo(carousel, "BuyCharacterButton", CharacterSelect.UnlockCharacterForCurrency);
            CharacterSelect.CharacterBuyButton = buy.gameObject;
            CharacterSelect.CharacterBuyText = Label(buy.gameObject, "BuyPrice");
            // An empty array rather than null, so the carousel has no recolour entries.
            CharacterSelect.ButtonRecolors = new CharacterSelect.RecolorObject[0];
            CharacterSelect.CharacterBuyAnimation = buy.gameObject.AddComponent<AlrenixAnimator>();
            // One full turn about the z axis: 0 to 360 degrees over 0.5 seconds on a linear curve,
            // applied to the buy button itself.
            CharacterSelect.CharacterBuyAnimation.animationWrapper = new AlrenixAnimationWrapper {
                objectToLerp = buy.gameObject, animationType = AnimationType.Rotation, curve = Linear(),
                duration = 0.5f, startRotation = Vector3.zero, endRotation = new Vector3(0, 0, 360)
            };
            CharacterSelect.characterUnlockedText = Label(carousel, "UnlockedCount");
            ButtonTo(carousel, "CharacterSelectBack", CharacterSelect.DoCloseMenu);

            GameObject scrollBar = Child(carousel, "ScrollBar");
            // The scroll bar gets a RectTransform before CharacterSelectScroll is added.
            // SnapPoints starts as an empty list rather than null.
            scrollBar.AddComponent<RectTransform>();
            CharacterSelect.scroll = scrollBar.AddComponent<CharacterSelectScroll>();
            CharacterSelect.scroll.SnapPoints = new List<float>();

            // The panel builds the models at start; after that it is on only while the carousel
            // is open (see BuildUnlocks), so each opening reloads it on the selected character.
            CharacterSelectPanel panel = Child(Canvas, "CharacterPanel").AddComponent<CharacterSelectPanel>();
            // The panel and the carousel reference each other. The panel is also given the
            // carousel's scroll bar object.
            CharacterSelect.panel = panel;
            panel.menuCharacter = CharacterSelect;
            panel.scrollBar = scrollBar;
            // The entry prefab carries an image, a like panel, a localised description and a name
            // label. It is handed to the panel as characterPrefab, alongside the divider and name
            // tag prefabs.
            GameObject entry = Prefab("CharacterEntry");
            CharacterPanelItem item = entry.AddComponent<CharacterPanelItem>();
            item.Image = Child(entry, "Image").AddComponent<Image>();
            item.LikePanel = Child(entry, "LikePanel");
            item.description = Label(entry, "Description").gameObject.AddComponent<Localize>();
            item.nameText = Label(entry, "Name");
            panel.characterPrefab = entry;
            panel.dividerPrefab = Prefab("Divider");
            panel.CharacterNameTag = Prefab("NameTag");
            Label(panel.CharacterNameTag, "challengeText").gameObject.AddComponent<Localize>();
            Child(panel.CharacterNameTag, "progressBar");
            // A pulse pair on the panel: up to 1.2 times its scale in 0.2 seconds, then back to 1
            // in 0.2 seconds.
            panel.scaleUpAnimation = Tween(panel.gameObject, "", DOTweenAnimationType.Scale, Vector3.one * 1.2f, 0.2f);
            panel.scaleBackAnimation = Tween(panel.gameObject, "", DOTweenAnimationType.Scale, Vector3.one, 0.2f);
            panel.lockedCharacterMaterial = new Material((Shader)null);
            panel.tempDescriptionText = Label(panel.gameObject, "CharacterDescription").gameObject.AddComponent<Localize>();
            panel.challengeOverview = Child(panel.gameObject, "ChallengeOverview");
            Label(panel.challengeOverview, "challengeText").gameObject.AddComponent<Localize>();
            GameObject progress = Child(panel.challengeOverview, "progressBar");
            Label(Child(progress, "progressText"), "Text");
            Child(progress, "progressBarFill").AddComponent<Image>();
            // Only the challenge overview is listed for scaling. Its fade in and fade out are
            // scale tweens to one and to zero over 0.2 seconds.
            panel.objectsToScale = new Transform[] { panel.challengeOverview.transform };
            panel.challengeFadeIn = Tween(panel.challengeOverview, "", DOTweenAnimationType.Scale, Vector3.one, 0.2f);
            // Only the fade-in tween gets an endValueFloat, set to 1.
            panel.challengeFadeIn.endValueFloat = 1;
            panel.challengeFadeOut = Tween(panel.challengeOverview, "", DOTweenAnimationType.Scale, Vector3.zero, 0.2f);

            GameObject grid = Child(Canvas, "CharacterThemeMenu");
            CharacterThemeMenu = grid.AddComponent<CharacterThemeMenu>();
            CharacterThemeMenu.scroll = Child(grid, "Scroll").AddComponent<ScrollRect>();
            CharacterThemeMenu.rowLayout = Child(grid, "Rows").AddComponent<GridLayoutGroup>();
            // The rows are laid out three columns wide, alternating white and grey.
            CharacterThemeMenu.rowLayout.constraintCount = 3;
            CharacterThemeMenu.alternateRowColors = new Color[] { Color.white, Color.grey };
            CharacterThemeMenu.lockFillColor = Color.black;
            CharacterThemeMenu.characterCounter = Label(grid, "CharacterCounter");
            CharacterThemeMenu.grayScaleUI = new Material((Shader)null);
            // The back button closes the grid first and then opens the main menu.
            ButtonTo(grid, "CharacterMenuBack", () => { CharacterThemeMenu.CloseMenu(); MainMenu.instance.Open(); });

            // The grids are scroll contents: a RectTransform takes the place of their Transform.
            CharacterThemeMenu.characterHolder = Child(grid, "CharacterTiles").AddComponent<RectTransform>();
            // The character tile prefab is handed over as a template. Its returned tile is not
            // kept.
            GameObject characterTile = Prefab("CharacterTile");
            Tile(characterTile);
            CharacterThemeMenu.characterTileObject = characterTile;
            // The random character tile is built on a child of the character holder, so it sits
            // inside that grid. It is kept as randomCharacterTile.
            CharacterThemeMenu.randomCharacterTile = Tile(Child(CharacterThemeMenu.characterHolder.gameObject, "RandomCharacter"));

            CharacterThemeMenu.themeHolder = Child(grid, "ThemeTiles").AddComponent<RectTransform>();
            GameObject themeTile = Prefab("ThemeTile");
            Tile(themeTile);
            CharacterThemeMenu.themeTileObject = themeTile;
            // The random theme tile is built the same way, under the theme holder.
            CharacterThemeMenu.randomThemeTile = Tile(Child(CharacterThemeMenu.themeHolder.gameObject, "RandomTheme"));
            CharacterThemeMenu.tabNewThemeUnlocks = Child(grid, "NewThemes").transform;

            string[] tabNames = { "CharactersTab", "ThemesTab" };
            CharacterThemeMenu.tabs = new CharacterThemeMenu.TabProperties[tabNames.Length];
            for (int i = 0; i < tabNames.Length; i++)
            {
                // Copies the loop index so each button's lambda captures its own value. Without
                // the copy, both tabs would call SwitchTab with the final value of i, 2.
                int tab = i;
                Button tabButton = ButtonTo(grid, tabNames[i], () => CharacterThemeMenu.SwitchTab(tab));
                // Tab 0 shows and scrolls characterHolder, and tab 1 does the same for
                // themeHolder. The cast holds because both holders were added as RectTransforms.
                // Each tab's label text is its object name.
                CharacterThemeMenu.tabs[i] = new CharacterThemeMenu.TabProperties {
                    enableOnActive = new Transform[] { i == 0 ? CharacterThemeMenu.characterHolder : CharacterThemeMenu.themeHolder },
                    scrollContent = (RectTransform)(i == 0 ? CharacterThemeMenu.characterHolder : CharacterThemeMenu.themeHolder),
                    textOnActive = Label(tabButton.gameObject, "Label", tabNames[i])
                };
            }
            // The scroll view starts on the characters' grid.
            CharacterThemeMenu.scroll.content = CharacterThemeMenu.tabs[0].scrollContent;
        }
    }
}
