/*
 * Builds and runs the theme-picking grid that sits beside the character grid. The grid has a fixed
 * random-theme tile followed by one generated tile per theme, each shown locked or unlocked from
 * ThemeManager unlock data. InitTheme reads the saved random flag and theme ID through ES2.
 * SetTheme writes them back, applies the theme through ThemeBuilder and rebuilds the grid.
 * Switching tabs toggles each tab's objects, points the shared scroll view at the active tab's
 * content and regenerates both grids.
 */
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Themes;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    public class CharacterThemeMenu : CharacterMenu
    {
        [HeaderAttribute("Character Theme Menu")]
        public MenuTab activeTab;
        public Transform themeHolder;

        public CharacterThemeMenuTile randomThemeTile;
        public CharacterThemeMenuTile selectedThemeTile;
        public Theme SelectedTheme;

        /// <summary>
        /// Rebuilt on every GenerateTilesTheme call: index 0 is always randomThemeTile, and the
        /// rest follow the order of ThemeBuilder.instance.themes.
        /// </summary>
        public List<CharacterThemeMenuTile> themeTiles;
        public GameObject themeTileObject;
        public Transform tabNewThemeUnlocks;

        /// <summary>
        /// Saved under the key "SelectRandomTheme". While set, InitTheme leaves SelectedTheme
        /// untouched, and being the active theme no longer marks a tile as selected.
        /// </summary>
        public bool SelectRandomTheme;
        public Material grayScaleUI;
        public TabProperties[] tabs;

        public enum MenuTab
        {
            CharacterTab,
            ThemeTab
        }

        [System.Serializable]
        public struct TabProperties
        {
            public Transform[] enableOnActive;
            public RectTransform scrollContent;
            public Text textOnActive;

            /// <summary>
            /// Only the active tab moves the shared scroll view to its own content. Every call ends
            /// in RegenerateTiles, so a SwitchTab over two tabs rebuilds both grids twice before
            /// its own extra rebuild.
            /// </summary>
            public void SetActive(CharacterThemeMenu _this, bool active)
            {
                if (active)
                {
                    foreach (Transform trans in enableOnActive)
                        trans.gameObject.SetActive(true);
                    textOnActive.color = Color.white;
                    _this.scroll.content = scrollContent;
                }
                else
                {
                    foreach (Transform trans in enableOnActive)
                        trans.gameObject.SetActive(false);
                    textOnActive.color = Color.grey;
                }
                _this.RegenerateTiles();
            }
        }

        public static CharacterThemeMenu instance;

        private void Awake()
        {
            instance = this;
            GameEventManager.Instance.Subscribe(BackButton.OnBackButton, OnAndroidBackButton);
        }

        void Start()
        {
            // Takes over the base CharacterMenu singleton only when theme selection is enabled.
            if (Alrenix.StackJump.Gameplay.GameManager.instance.enableThemeSelection)
            {
                CharacterMenu.instance = this;
            }
            Init();

            InitTheme();
        }

        public void InitTheme()
        {

            if (ES2.Exists("SelectRandomTheme"))
            {
                SelectRandomTheme = ES2.Load<bool>("SelectRandomTheme");
            }
            else
            {
                SelectRandomTheme = false;
            }

            // Falls back to the first theme's ID when no theme has been saved yet.
            int id = ThemeBuilder.instance.themes[0].ID;

            if (ES2.Exists("SelectedTheme"))
            {
                id = ES2.Load<int>("SelectedTheme");
            }

            // With random selected, SelectedTheme keeps whatever value it already holds.
            if (!SelectRandomTheme)
            {
                SelectedTheme = ThemeManager.Instance.GetThemeWithID(id);
            }
        }

        public void SwitchTab(int tab)
        {
            // Exactly one tab ends up active, the one whose index equals tab; an index outside the
            // array turns them all off.
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i].SetActive(this, i == tab);
            }

            switch (tab)
            {
                case (0):
                    activeTab = MenuTab.CharacterTab;
                    GenerateTiles();
                    break;

                case (1):
                    activeTab = MenuTab.ThemeTab;
                    GenerateTilesTheme();
                    break;

            }


        }

        public void OpenMenu()
        {
            OpenMenuStandard();
            GenerateTilesTheme();
        }

        protected void RegenerateTiles()
        {
            GenerateTiles();
            GenerateTilesTheme();

            OnRegenerateTiles();
        }

        private void GenerateTilesTheme()
        {
            // Clears the previous theme tiles but keeps the random tile, which lives in the same
            // holder. Unity's Destroy takes effect at the end of the frame.
            foreach (Transform trans in themeHolder)
            {
                if (trans != randomThemeTile.transform)
                {
                    Destroy(trans.gameObject);
                }
            }

            Theme[] themes = ThemeBuilder.instance.themes;

            themeTiles = new List<CharacterThemeMenuTile>();

            themeTiles.Add(randomThemeTile);

            // The random tile is always unlocked, so a press on it reaches SetTheme rather than
            // OpenPrompt.
            randomThemeTile.IsUnlocked = true;
            randomThemeTile.IsSelected = SelectRandomTheme;

            randomThemeTile.BG.color = ThemeBuilder.instance.getActiveTheme().levelCompleteColor;
            randomThemeTile.RowBG.color = alternateRowColors[0];


            int unlockCount = 0;

            // rowIndex counts grid columns from 1, and the random tile already takes column 1.
            // With constraintCount 3, the random tile and the first two themes share row colour 0.
            // The third theme wraps rowIndex from 4 to 1 and moves to colour 1.
            int rowIndex = 1;
            int alternateColorIndex = 0;

            for (int i = 0; i < themes.Length; i++)
            {

                rowIndex++;

                if (rowIndex > rowLayout.constraintCount)
                {
                    rowIndex -= rowLayout.constraintCount;
                    alternateColorIndex++;
                }

                Theme t = themes[i];


                GameObject tileObj = GameObject.Instantiate(themeTileObject, themeHolder);
                tileObj.transform.localPosition = Vector3.zero;
                tileObj.transform.localScale = Vector3.one;

                CharacterThemeMenuTile tile = tileObj.GetComponent<CharacterThemeMenuTile>();
                Color col = ThemeBuilder.instance.getActiveTheme().levelCompleteColor;
              
                if (tile.BG)
                    tile.BG.color = col;
                if (tile.RowBG)
                    tile.RowBG.color = alternateRowColors[alternateColorIndex % alternateRowColors.Length];
                if (tile.NewText)
                    tile.NewText.color = col;

                // Keeps the active theme's tint but takes the fill's own alpha, so unlocked
                // previews are filled at the prefab's transparency.
                col.a = tile.PreviewFill.color.a;

               
                tile.Theme = t;

                if (ThemeManager.Instance.UnlockData[t.ID].CharacterUnlocked || debugUnlock)
                {
                    unlockCount++;

                    // A tile is selected when its theme is the remembered selection, or when it is
                    // the active theme and random is off; the last matching tile becomes
                    // selectedThemeTile.
                    if (t == SelectedTheme || ((t == ThemeBuilder.instance.getActiveTheme()) && !SelectRandomTheme))
                    {
                        SelectedTheme = t;
                        selectedThemeTile = tile;
                        tile.IsSelected = true;
                    }
                    else
                    {
                        tile.IsSelected = false;
                    }
                    if (ThemeManager.Instance.UnlockData[t.ID].NewUnlock)
                            tile.IsNew = true;
                        else
                            tile.IsNew = false;
                    
                    if (tile.DropShadow)
                        tile.DropShadow.gameObject.SetActive(true);

                    tile.IsUnlocked = true;
                    tile.PreviewImage.sprite = t.preview;
                    tile.PreviewFill.color = col;
                    tile.PreviewFill.fillAmount = 1;

                }
                else
                {
                    tile.IsNew = false;
                    tile.IsSelected = false;
                    tile.IsUnlocked = false;
                    if (tile.DropShadow)
                        tile.DropShadow.gameObject.SetActive(false);
                    tile.PreviewImage.sprite = t.preview;
                    tile.PreviewImage.material = grayScaleUI;
                    tile.PreviewFill.color = lockFillColor;
                    tile.PreviewFill.fillAmount = 0;

                }

                themeTiles.Add(tile);
            }

            // The counter is written only while the theme tab is active, e.g. "3/10" for three
            // unlocked themes out of ten.
            if (activeTab == MenuTab.ThemeTab)
                characterCounter.text = unlockCount.ToString() + "/" + themes.Length.ToString();

            CheckThemeUnlockTab();
        }

        public void CheckThemeUnlockTab()
        {
            // Tiles without a Theme are skipped. The marker turns on at the first theme flagged
            // NewUnlock and off when none is, so it depends on themeTiles being filled first.
            if (tabNewThemeUnlocks)
            {
                foreach (CharacterThemeMenuTile tile in themeTiles)
                {
                    if (tile.Theme != null && ThemeManager.Instance.UnlockData[tile.Theme.ID].NewUnlock)
                    {
                        tabNewThemeUnlocks.gameObject.SetActive(true);
                        return;
                    }
                }
                tabNewThemeUnlocks.gameObject.SetActive(false);
            }

        }

        public void OnThemePress(Theme t)
        {

        }

        public void SetTheme(Theme t)
        {
            // Pressing the already selected theme confirms it: the main menu opens, this menu
            // closes and nothing is saved. A null theme never takes this path, so pressing the
            // random tile again re-selects it.
            if (SelectedTheme == t && t != null)
            {
                MainMenu.instance.Open();
                CloseMenu();
                return;
            }

            if (t == null)
            {
                SelectRandomTheme = true;
            }

            if (selectedThemeTile != null)
            {
                selectedThemeTile.IsSelected = false;
                selectedThemeTile = null;
            }

            SelectedTheme = t;
            VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.SelectionChange);

            // For a null t the search can only match a tile with no Theme, and randomThemeTile is
            // checked first.
            for (int i = 0; i < themeTiles.Count; i++)
            {
                if (t == themeTiles[i].Theme)
                {
                    themeTiles[i].IsNew = false;
                    themeTiles[i].IsSelected = true;
                    selectedThemeTile = themeTiles[i];

                    break;
                }
            }

            // Derived from the tile found rather than from t; if no tile matched,
            // selectedThemeTile is null and the flag is cleared.
            SelectRandomTheme = (selectedThemeTile == randomThemeTile);

            if (t != null)
                ThemeManager.Instance.UnlockData[t.ID].NewUnlock = false;

            // For random, the previously saved theme ID is left in place.
            if (SelectedTheme != null)
            {
                ES2.Save(SelectedTheme.ID, "SelectedTheme");
            }

            ES2.Save(SelectRandomTheme, "SelectRandomTheme");

            // Applied before the rebuild, because GenerateTilesTheme reads the active theme for
            // tile colours and selection.
            ThemeBuilder.instance.setTheme(t);
            CheckThemeUnlockTab();
            GenerateTilesTheme();
        }

        public void OpenPrompt(Theme t)
        { }
    }
}
