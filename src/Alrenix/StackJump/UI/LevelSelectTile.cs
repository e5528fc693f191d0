/*
 * Shows one level button in the level-select grid and launches its level. Init fixes the tile's
 * category and level and draws its state, OnEnable redraws it whenever the tile reappears, and
 * StartLevel closes the menu and then hands the level to the game manager after the menu's close
 * time.
 */
using UnityEngine;

using UnityEngine.UI;
using Alrenix.Framework.Events;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.LevelManager;
using DG.Tweening;

namespace Alrenix.StackJump.UI
{
    public class LevelSelectTile : MonoBehaviour
    {
        /// <summary>
        /// Completion state as last shown; a mismatch in OnEnable means the level was finished
        /// since then.
        /// </summary>
        private bool isComplete;
        private bool init = false;
        private LevelSettings.LevelCategory category;

        public int categoryID;
        public int levelID;
        public Text textID;
        public Image bg;
        public DOTweenAnimation checkmarkAnimation;
        

        public void StartLevel()
        {
            LevelSelectMenu.instance.OnLevelStart();

            if(CurrencyPanel.instance)
                CurrencyPanel.instance.Hide();

            Camera.main.GetComponent<CameraFollow>().StartAnimationFromCurrentPosition("toGameplay");

            // Invoke finds the method by name and waits in scaled time, so renaming
            // InvokeStartLevel or a zero time scale stops the level from starting.
            Invoke("InvokeStartLevel", LevelSelectMenu.instance.MenuCloseTime());
        }


        private void InvokeStartLevel()
        {
            LevelData data = category.Levels[levelID];

            LevelManager.LevelManager.instance.ActiveCategoryID = categoryID;
            LevelManager.LevelManager.instance.ActiveLevelID = levelID;

            GameManager.instance.GameStartLevel(category, data);
        }


        public void Init(int category, int level)
        {
            init = true;

            categoryID = category;
            levelID = level;

            // Level indices are zero-based, so level 0 is shown as 1.
            textID.text = (levelID + 1).ToString();

            
            isComplete = LevelManager.LevelManager.instance.GetLevelCompleted(categoryID, levelID);


            this.category = LevelManager.LevelManager.instance.levelSettings.LevelCategories[categoryID];

            // Unity runs OnEnable when an active prefab is instantiated, before Init has set any
            // fields, so the init guard skipped that call and it is run here instead.
            OnEnable();
        }

        public void OnEnable()
        {
            if (!init)
                return;


            if (LevelManager.LevelManager.instance.GetLevelCompleted(categoryID, levelID))
            {
                // Init set isComplete from this same check, so the first draw snaps the checkmark
                // to its end, and only a later enable after finishing plays it with the sound.
                if (!isComplete)
                {
                    isComplete = true;

                    PlayCheckmarkAnimation();
                    SingletonMonoBehaviour<AudioController>.Instance.PlaySound("levelCompleted");

                } else
                {
                    EndCheckmarkAnimation();
                }


                bg.color = category.Theme.levelCompleteColor;

            } else
            {
                bg.color = category.Theme.levelIncompleteColor;
            }
        }

        public void PlayCheckmarkAnimation()
        {
            checkmarkAnimation.DOPlay();
        }


        public void EndCheckmarkAnimation()
        {
            checkmarkAnimation.DOComplete();
        }
    }
}
