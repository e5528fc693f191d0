/*
 * Holds the view parts of one theme tile and keeps their visibility in step with three flags:
 * selected, new and unlocked. A press goes to the menu singleton, where an unlocked tile changes
 * the theme and a locked one opens a prompt.
 */
using Alrenix.StackJump.Themes;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    public class CharacterThemeMenuTile : MonoBehaviour
    {

        public Transform NewMark;
        public Transform SelectedMark;
        public Transform DropShadow;
        public Image RowBG;
        public Image BG;
        public Image PreviewImage;
        public Image PreviewFill;
        public Image InfoIcon;
        public Text NewText;
        public Theme Theme;

        private bool _isSelected;
        private bool _isNew;
        private bool _isUnlocked;

        public bool IsSelected
        {
            get { return _isSelected; }
            // SelectedMark is required here, while NewMark and InfoIcon are optional.
            set
            {
                _isSelected = value;
                SelectedMark.gameObject.SetActive(value);
            }
        }

        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                _isNew = value;
                if (NewMark != null)
                {
                    NewMark.gameObject.SetActive(value);
                }
            }
        }

        public bool IsUnlocked
        {
            get { return _isUnlocked; }
            set
            {
                _isUnlocked = value;
                // The info icon shows only on locked tiles.
                if (InfoIcon != null)
                    InfoIcon.gameObject.SetActive(!value);
            }
        }

        public void OnPress()
        {
            AdsManagerInfo.Instance.AddInsertScreenAds(() =>
            {

            });

            CharacterThemeMenu.instance.OnThemePress(Theme);


            // The menu marks the random tile unlocked, so its press reaches SetTheme. A locked
            // tile with no Theme does nothing further.
            if (IsUnlocked)
            {

                CharacterThemeMenu.instance.SetTheme(Theme);
            }
            else if (Theme != null)
            {

                CharacterThemeMenu.instance.OpenPrompt(Theme);
            }

        }
    }
}
