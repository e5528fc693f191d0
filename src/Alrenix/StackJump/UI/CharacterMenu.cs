using Alrenix.Framework.Events;
using Alrenix.Framework.Stats;
using Alrenix.Module.Character;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Themes;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    /// <summary>
    /// The character grid menu: a random tile, then one tile per character in rows of
    /// rowLayout.constraintCount with alternating row colours. The selection itself is
    /// CharacterSelect's (saved under the same keys). CharacterThemeMenu, built on it, sets
    /// instance, hooks the back button and adds the theme grid.
    /// </summary>
    public class CharacterMenu : MonoBehaviour
    {
        public static CharacterMenu instance;

        public ScrollRect scroll;
        public GridLayoutGroup rowLayout;
        public Color[] alternateRowColors;
        public Color lockFillColor;
        public Text characterCounter;
        public bool debugUnlock;

        [Header("Character grid")]
        public Transform characterHolder;
        public GameObject characterTileObject;
        public CharacterThemeMenuTile randomCharacterTile;

        bool isOpen;

        /// <summary>
        /// Starts closed; the grids are built when the menu opens.
        /// </summary>
        protected void Init()
        {
            isOpen = false;
            gameObject.SetActive(false);
        }

        protected void OnAndroidBackButton(object sender, GameEventArgs args)
        {
            // Priority 1, as the level menu: above the main menu, below the popups.
            if (isOpen)
                BackButton.SetPriority(1, OnAndroidBackButtonConfirmed);
        }

        void OnAndroidBackButtonConfirmed(object sender, GameEventArgs args)
        {
            if (isOpen)
            {
                MainMenu.instance.Open();
                CloseMenu();
            }
        }

        public CharacterItem GetSelectedCharacter()
        {
            return CharacterSelect.instance.GetSelectedCharacter();
        }

        public CharacterItem GetRandomCharacter()
        {
            return CharacterSelect.instance.GetRandomCharacter();
        }

        public bool IsOpen()
        {
            return isOpen;
        }

        public void OpenMenu()
        {
            OpenMenuStandard();
        }

        public void OpenMenuStandard()
        {
            isOpen = true;
            gameObject.SetActive(true);
            if (MainMenu.instance.isOpen)
                MainMenu.instance.Close();
            AudioController.Instance.PlaySound("menuSwoosh");
            GenerateTiles();
        }

        public void CloseMenu()
        {
            isOpen = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Rebuilds the character grid; the random tile inside characterHolder is kept and reused.
        /// </summary>
        protected void GenerateTiles()
        {
            foreach (Transform trans in characterHolder)
            {
                if (trans != randomCharacterTile.transform)
                    Destroy(trans.gameObject);
            }

            CharacterSelect select = CharacterSelect.instance;
            Color col = ThemeBuilder.instance.getActiveTheme().levelCompleteColor;
            randomCharacterTile.IsUnlocked = true;
            randomCharacterTile.IsSelected = select.SelectRandomCharacter;
            randomCharacterTile.BG.color = col;
            randomCharacterTile.RowBG.color = alternateRowColors[0];
            SetPressAction(randomCharacterTile, null);

            // The random tile fills the first cell of the first row.
            int rowIndex = 1;
            int alternateColorIndex = 0;

            foreach (CharacterItem c in CharacterManager.Instance.CharacterSettings.Characters)
            {
                rowIndex++;
                if (rowIndex > rowLayout.constraintCount)
                {
                    rowIndex -= rowLayout.constraintCount;
                    alternateColorIndex++;
                }

                GameObject tileObj = Instantiate(characterTileObject, characterHolder);
                tileObj.SetActive(true);
                tileObj.name = c.Name;
                tileObj.transform.localPosition = Vector3.zero;
                tileObj.transform.localScale = Vector3.one;

                CharacterThemeMenuTile tile = tileObj.GetComponent<CharacterThemeMenuTile>();
                tile.BG.color = col;
                tile.RowBG.color = alternateRowColors[alternateColorIndex % alternateRowColors.Length];

                CharacterManager.UnlockStatus status = CharacterManager.Instance.UnlockData[c.ID];
                if (status.CharacterUnlocked || debugUnlock)
                {
                    tile.IsUnlocked = true;
                    tile.IsSelected = !select.SelectRandomCharacter && c == select.SelectedCharacter;
                    tile.IsNew = status.NewUnlock;
                    tile.PreviewImage.sprite = c.GetPreviewImage();
                    Color fill = col;
                    fill.a = tile.PreviewFill.color.a;
                    tile.PreviewFill.color = fill;
                    tile.PreviewFill.fillAmount = 1;
                }
                else
                {
                    tile.IsUnlocked = false;
                    tile.IsSelected = false;
                    tile.IsNew = false;
                    tile.PreviewImage.sprite = c.GetPreviewLockedImage();
                    tile.PreviewImage.color = c.CharacterSettings.HiddenCharacterColor;
                    tile.PreviewFill.color = lockFillColor;
                    // A locked tile fills up with the progress towards its requirement.
                    tile.PreviewFill.fillAmount = c.UnlockRequirement
                        ? Mathf.Clamp01(StatManager.Instance.GetStatValue(c.Statistic).GetValue<int>() / (float)c.Value) : 0;
                }
                SetPressAction(tile, c);
            }

            characterCounter.text = select.GetUnlockRateText();
        }

        /// <summary>
        /// Replaces the tile button's listeners (the copy must not share the template's event).
        /// </summary>
        void SetPressAction(CharacterThemeMenuTile tile, CharacterItem c)
        {
            Button button = tile.GetComponent<Button>();
            button.onClick = new Button.ButtonClickedEvent();
            button.onClick.AddListener(() => PressCharacter(c));
        }

        /// <summary>
        /// Scrolls the content the tabs just rebuilt back to its start.
        /// </summary>
        protected void OnRegenerateTiles()
        {
            scroll.velocity = Vector2.zero;
            scroll.content.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// A null character is the random tile. A locked character shows its requirement popup;
        /// pressing the character already selected closes the menu.
        /// </summary>
        void PressCharacter(CharacterItem c)
        {
            CharacterSelect select = CharacterSelect.instance;
            if (c != null && !CharacterManager.Instance.UnlockData[c.ID].CharacterUnlocked && !debugUnlock)
            {
                if (c.UnlockRequirement)
                    ChallengePopup.instance.OpenPrompt(c);
                return;
            }
            if (c != null && c == select.SelectedCharacter && !select.SelectRandomCharacter)
            {
                MainMenu.instance.Open();
                CloseMenu();
                return;
            }

            select.SelectRandomCharacter = c == null;
            if (c != null)
            {
                select.SelectedCharacter = c;
                CharacterManager.Instance.UnlockData[c.ID].NewUnlock = false;
            }
            ES2.Save(select.SelectedCharacter.ID, "SelectedCharacter");
            ES2.Save(select.SelectRandomCharacter, "SelectedCharacterRandom");

            // With theme selection on, the theme is chosen on its own tab.
            ThemeBuilder.instance.handleTheme(true, !GameManager.instance.enableThemeSelection, c);
            GenerateTiles();
        }
    }
}
