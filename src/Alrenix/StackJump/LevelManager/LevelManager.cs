/*
 * Saves which preset levels are done and counts them for each category and across all categories.
 * Category and level ids are indexes into levelSettings.LevelCategories and each category's Levels
 * array. Every count reads the saved keys again on each call. Callers need instance, which is set
 * in Awake.
 */
using UnityEngine;

namespace Alrenix.StackJump.LevelManager
{
    /// <summary>
    /// Holds the level settings and the level being played, and keeps which levels are done in
    /// PlayerPrefs (key "Level_{category}_{level}").
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        /// <summary>
        /// Set only in Awake; if there are several instances, the last one to wake is kept.
        /// </summary>
        public static LevelManager instance;

        public LevelSettings levelSettings;
        public int ActiveCategoryID;
        public int ActiveLevelID;

        void Awake()
        {
            instance = this;
        }

        static string Key(int categoryID, int levelID)
        {
            return "Level_" + categoryID + "_" + levelID;
        }

        public bool GetLevelCompleted(int categoryID, int levelID)
        {
            // A missing key reads as 0, so a level that was never saved counts as not done.
            return PlayerPrefs.GetInt(Key(categoryID, levelID), 0) == 1;
        }

        public void SetLevelCompleted(int categoryID, int levelID)
        {
            // Setting it again keeps the value 1, so a category's completed count never exceeds
            // its level count.
            PlayerPrefs.SetInt(Key(categoryID, levelID), 1);
        }

        public int CategoryGetLevelCount(int categoryID)
        {
            return levelSettings.LevelCategories[categoryID].Levels.Length;
        }

        public int CategoryGetLevelCompletedCount(int categoryID)
        {
            int count = 0;
            // Levels are numbered from 0, so a category with 3 levels reads keys ending _0, _1 and
            // _2.
            for (int i = 0; i < CategoryGetLevelCount(categoryID); i++)
            {
                if (GetLevelCompleted(categoryID, i))
                    count++;
            }
            return count;
        }

        public bool CategoryGetComplete(int categoryID)
        {
            // A category with no levels counts as complete, since 0 equals 0.
            return CategoryGetLevelCompletedCount(categoryID) == CategoryGetLevelCount(categoryID);
        }

        public int TotalGetLevelCount()
        {
            int count = 0;
            for (int i = 0; i < levelSettings.LevelCategories.Length; i++)
                count += CategoryGetLevelCount(i);
            return count;
        }

        public int TotalGetLevelCompletedCount()
        {
            int count = 0;
            for (int i = 0; i < levelSettings.LevelCategories.Length; i++)
                count += CategoryGetLevelCompletedCount(i);
            return count;
        }
    }
}
