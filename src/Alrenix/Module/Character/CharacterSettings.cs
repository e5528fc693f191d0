/*
 * Editor-created asset holding the character list, the defaults, the like-to-unlock character,
 * categories, unlock order, progress and price settings, and a debug flag. Its helpers look up
 * characters by ID and categories by index, build name arrays in category order, and find the
 * lowest ID no character uses.
 */
using System.Collections.Generic;
using UnityEngine;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Inventory.Price;
using I2.Loc;
using System;

namespace Alrenix.Module.Character
{

    [System.Serializable]
    [CreateAssetMenu(fileName = "CharacterSettings1", menuName = "Alrenix Template/Character Settings")]
    public class CharacterSettings : ScriptableObject
    {
        public StatsData StatsData;

        [Header("List of characters")]
        public List<CharacterItem> Characters;

        [Header("Default Character")]
        public CharacterItem[] DefaultCharacters;

        public Sprite DefaultPreviewImage;
        public GameObject DefaultTrailParticles;
        public GameObject DefaultDeathParticles;

        [Header("Special Characters")]
        public CharacterItem LikeToUnlockCharacter;

        public Sprite HiddenCharacterPreview;

        public Color HiddenCharacterColor;

        [Header("CharacterCategories")]
        
		public CharacterCategory[] Categories;

        public int InitialFixedUnlockOrderCount;
        public int[] InitialFixedUnlockOrderInt;
        public string[] InitialFixedUnlockOrder;

        [Header("Progress")]
        public bool IncludeInProgress;
        public int ProgressSortPriority;

        [Header("Price")]

        public PriceItem PriceItem;

        [Header("Debug Flags")]
        public bool UnlockAll;

        /// <summary>
        /// A character's category number is the index of its entry in Categories.
        /// </summary>
        [Serializable]
        public struct CharacterCategory
        {
            public List<CharacterItem> Characters;
            public string Name;
            public Color Color;
            public Sprite Image;
			public bool HideLockedCharacters;
			public bool IncludeInUnlockingMachine;
			public string CategoryTermName;
		}

		/// <summary>
		/// Linear search that returns the first match and logs it, or null when no character has
		/// the ID.
		/// </summary>
		public CharacterItem GetCharacterFromID(int id)
        {
            for (int i = 0; i < Characters.Count; i++)
            {
                if (Characters[i].ID == id)
                {
                    Debug.Log("charid " + id + " name " + Characters[i].Name);

                    return Characters[i];
                }
            }

            return null;
        }

		/// <summary>
		/// Plain array index, not a search: an id outside Categories throws.
		/// </summary>
		public CharacterCategory GetCategoryFromID(int id)
		{
			return Categories[id];
		}

		public string[] GetCategoryNames()
		{
			string[] cat = new string[Categories.Length];

			for (int i = 0; i < Categories.Length; i++)
			{
				cat[i] = Categories[i].Name;
			}

			return cat;
		}

		public string[] GetCategoryTermNames()
		{
			string[] cat = new string[Categories.Length];

			for (int i = 0; i < Categories.Length; i++)
			{
				cat[i] = Categories[i].CategoryTermName;
			}

			return cat;
		}

		/// <summary>
		/// Same length and order as Categories, so an index picked from this list is a category
		/// number. Categories not in the unlocking machine get the "(Do not use)/" prefix.
		/// </summary>
		public string[] GetUnlockCategoryNames()
		{
			string[] cat = new string[Categories.Length];

			for (int i = 0; i < Categories.Length; i++)
			{
				if (Categories[i].IncludeInUnlockingMachine)
				{
					cat[i] = Categories[i].Name;
				}
                else
                {
					cat[i] = "(Do not use)/"+ Categories[i].Name;
				}
			}

			return cat;
		}

		/// <summary>
		/// Starts at 1 and restarts the scan from the first character each time the candidate is
		/// taken. For example, IDs 1, 2 and 4 yield 3. 0 is never returned.
		/// </summary>
		public int GetFreshID()
        {
            int id = 1;
            for (int i = 0; i < Characters.Count; i++)
            {
                if(Characters[i].ID == id)
                {
                    i = -1;
                    id++;
                }
            }

            return id;
        }

        /// <summary>
        /// Matches with ==; Array.Find yields null when none matches, so the result is false.
        /// </summary>
        public bool IsDefaultCharacter(CharacterItem c)
        {
            return Array.Find(DefaultCharacters, x => x == c) != null;
        }
    }
}
