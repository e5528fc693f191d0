using System.Collections.Generic;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Utility;
using Alrenix.SjSkins;
using UnityEngine;

namespace Alrenix.Module.Character
{
    /// <summary>
    /// Owns the characters of the CharacterSettings asset: which are unlocked (saved per ID,
    /// defaults always), the saved buy cost, random unlocks for the machine and unlocks by stat.
    /// </summary>
    public class CharacterManager : Singleton<CharacterManager>
    {
        const string UnlockedKey = "CharacterUnlocked";
        const string BuyCostKey = "CharacterBuyCost";

        public CharacterSettings CharacterSettings;

        public Dictionary<int, UnlockStatus> UnlockData;

        int characterBuyCost;

        /// <summary>
        /// Saved on every change; the first value is the PriceItem's "StartPrice".
        /// </summary>
        public int CharacterBuyCost
        {
            get { return characterBuyCost; }
            set
            {
                characterBuyCost = value;
                SaveManager.Save(value, BuyCostKey);
            }
        }

        protected override void AwakeSingleton()
        {
            UnlockData = new Dictionary<int, UnlockStatus>();
            foreach (CharacterItem c in CharacterSettings.Characters)
            {
                string key = UnlockedKey + c.ID;
                UnlockData[c.ID] = new UnlockStatus();
                UnlockData[c.ID].CharacterUnlocked = CharacterSettings.UnlockAll || CharacterSettings.IsDefaultCharacter(c)
                    || (SaveManager.Exists(key) && SaveManager.Load<bool>(key));
            }
            characterBuyCost = SaveManager.Exists(BuyCostKey) ? SaveManager.Load<int>(BuyCostKey) : CharacterSettings.PriceItem.GetPrice("StartPrice");
        }

        /// <summary>
        /// Locked characters the machine may hand out: no stat requirement, not the like-to-unlock
        /// one, in a category included in the machine; category -1 means any.
        /// </summary>
        List<CharacterItem> GetRandomCandidates(int category)
        {
            List<CharacterItem> list = new List<CharacterItem>();
            foreach (CharacterItem c in CharacterSettings.Characters)
            {
                if (!UnlockData[c.ID].CharacterUnlocked && !c.UnlockRequirement && c != CharacterSettings.LikeToUnlockCharacter
                    && CharacterSettings.GetCategoryFromID(c.CategoryInt).IncludeInUnlockingMachine && (category < 0 || c.CategoryInt == category))
                {
                    list.Add(c);
                }
            }
            return list;
        }

        /// <summary>
        /// Characters the game can hand out at all: defaults, stat requirements and machine ones.
        /// </summary>
        bool IsUnlockable(CharacterItem c)
        {
            return c != CharacterSettings.LikeToUnlockCharacter && (CharacterSettings.IsDefaultCharacter(c) || c.UnlockRequirement
                || CharacterSettings.GetCategoryFromID(c.CategoryInt).IncludeInUnlockingMachine);
        }

        void Unlock(CharacterItem c, bool notify)
        {
            UnlockStatus status = UnlockData[c.ID];
            status.CharacterUnlocked = true;
            if (notify)
            {
                status.NewUnlock = true;
                status.NewUnlockNotice = true;
            }
            SaveManager.Save(true, UnlockedKey + c.ID);
        }

        public bool CanUnlockRandomCharacter()
        {
            return GetRandomCandidates(-1).Count > 0;
        }

        /// <summary>
        /// Unlocks one random candidate and runs the unlock machine on it; null when none is left.
        /// </summary>
        public CharacterItem UnlockRandomCharacter(int category, bool notify)
        {
            List<CharacterItem> candidates = GetRandomCandidates(category);
            if (candidates.Count == 0)
                return null;

            CharacterItem c = candidates[Random.Range(0, candidates.Count)];
            Unlock(c, notify);
            CharacterUnlockMachine.Instance.Play(candidates, c);
            return c;
        }

        public CharacterItem[] GetUnlockedCharacters()
        {
            return CharacterSettings.Characters.FindAll(c => UnlockData[c.ID].CharacterUnlocked).ToArray();
        }

        public int GetUnlockedCount(bool unlockableOnly)
        {
            return CharacterSettings.Characters.FindAll(c => UnlockData[c.ID].CharacterUnlocked && (!unlockableOnly || IsUnlockable(c))).Count;
        }

        public int GetUnlockableTotal(bool unlockableOnly)
        {
            return CharacterSettings.Characters.FindAll(c => !unlockableOnly || IsUnlockable(c)).Count;
        }

        /// <summary>
        /// Unlocks, with a notice for the unlock popup, every locked character whose requirement
        /// stat has reached its value.
        /// </summary>
        public void UnlockCharactersBasedOnUnlockRequirements()
        {
            foreach (CharacterItem c in CharacterSettings.Characters)
            {
                if (!UnlockData[c.ID].CharacterUnlocked && c.UnlockRequirement
                    && StatManager.Instance.GetStatValue(c.Statistic).GetValue<int>() >= c.Value)
                {
                    Unlock(c, true);
                }
            }
        }

        public class UnlockStatus
        {
            public bool CharacterUnlocked;
            public bool NewUnlock;
            public bool NewUnlockNotice;
        }
    }
}
