/*
 * Tracks which themes are unlocked, keyed by theme ID, and keeps that in step with characters. On
 * Start, when theme selection is enabled, SetDefaultUnlocks builds the table from default themes,
 * saved flags and UnlockAllThemes, then SetCharacterBasedUnlocks unlocks the theme of every
 * unlocked character. Unlocks are saved under "ThemeUnlocked" plus the ID, which SetDefaultUnlocks
 * reads back on the next load. The table is built from ThemeBuilder.instance.themes, so
 * ThemeBuilder must have passed its Awake.
 */
using System.Collections.Generic;
using System.Linq;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Saving;
using Alrenix.Module.Character;

using UnityEngine;
using Alrenix.StackJump.Gameplay;

namespace Alrenix.StackJump.Themes
{
    public class ThemeManager : Singleton<ThemeManager>
    {
        #region PublicVars

        public bool UnlockAllThemes;

        public Theme[] DefaultThemes;
        
        public Dictionary<int, UnlockStatus> UnlockData;

        #endregion

        private void Start()
        {
            if (GameManager.instance.enableThemeSelection)
            {
                SetDefaultUnlocks();
                SetCharacterBasedUnlocks();
            }
        }


        public void SetDefaultUnlocks()
        {            
            // The table is built only once; a filled table is left untouched.
            if (UnlockData != null && UnlockData.Count != 0)
                return;
            
            UnlockData = new Dictionary<int, UnlockStatus>();
            for (int i = 0; i < ThemeBuilder.instance.themes.Length; i++)
            {
                UnlockData[ThemeBuilder.instance.themes[i].ID] = new UnlockStatus();

                if (IsDefaultTheme(ThemeBuilder.instance.themes[i]))
                {
                    UnlockData[ThemeBuilder.instance.themes[i].ID].CharacterUnlocked = true;
                }
                else if (SaveManager.Load<bool>("ThemeUnlocked" + ThemeBuilder.instance.themes[i].ID))
                {
                    UnlockData[ThemeBuilder.instance.themes[i].ID].CharacterUnlocked = true;
                }
                else
                {
                    // Neither default nor saved: the theme stays locked unless UnlockAllThemes is
                    // set.
                    UnlockData[ThemeBuilder.instance.themes[i].ID].CharacterUnlocked = UnlockAllThemes;
                }
            }
        }

        public void SetCharacterBasedUnlocks()
        {
            // A character's CategoryInt is used as the theme ID here.
            foreach (var character in CharacterManager.Instance.CharacterSettings.Characters)
            {
                if (CharacterManager.Instance.UnlockData[character.ID].CharacterUnlocked)
                {
                    if (UnlockThemeFromCharacter(character))
                    {
                        // For a theme just unlocked, the character's new-unlock flags replace the
                        // true values set by UnlockThemeWithID.
                        ThemeManager.Instance.UnlockData[character.CategoryInt].NewUnlock = CharacterManager.Instance.UnlockData[character.ID].NewUnlock;
                        ThemeManager.Instance.UnlockData[character.CategoryInt].NewUnlockNotice = CharacterManager.Instance.UnlockData[character.ID].NewUnlockNotice;
                    }
                }
            }
        }

        public void UnlockThemeWithID(int id)
        {
            var theme = GetThemeWithID(id);
            UnlockData[id].CharacterUnlocked = true;
            UnlockData[id].NewUnlock = true;
            UnlockData[id].NewUnlockNotice = true;
            // Persisting the flag lets SetDefaultUnlocks restore this unlock on the next load.
            SaveManager.Save(true, "ThemeUnlocked" + id);
        }

        /// <summary>
        /// Returns true only when it actually unlocks a theme; false when theme selection is off or
        /// the theme was already unlocked.
        /// </summary>
        public bool UnlockThemeFromCharacter(CharacterItem character)
        {
            if (!GameManager.instance.enableThemeSelection)
                return false;

            var theme_id = character.CategoryInt; 

            if (!UnlockedTheme(theme_id))
            {
                UnlockThemeWithID(theme_id);
                return true;
            }

            return false;
        }
        

        public bool UnlockedTheme(int id)
        {
            return this.UnlockData[id].CharacterUnlocked;
        }

        public Theme GetThemeWithID(int id)
        {
            return ThemeBuilder.instance.themes.FirstOrDefault(x => x.ID == id);
        }
        
        /// <summary>
        /// Matches by ID, whereas the overload below matches by reference.
        /// </summary>
        public bool IsDefaultTheme(int id)
        {
            return DefaultThemes.FirstOrDefault(x => x.ID == id) != null;
        }

        public bool IsDefaultTheme(Theme theme)
        {
            return DefaultThemes.FirstOrDefault(x => x == theme) != null;
        }

        /// <summary>
        /// Per-theme state; CharacterUnlocked serves as the theme's unlocked flag.
        /// </summary>
        public class UnlockStatus
        {
            public bool CharacterUnlocked;
            public bool NewUnlock;
            public bool NewUnlockNotice;
        }
    }
}
