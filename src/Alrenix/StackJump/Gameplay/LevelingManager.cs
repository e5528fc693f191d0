using Alrenix.Framework.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.Gameplay
{
    /// <summary>
    /// Leveling mode: while active, an endless run is played as levels of GetAmountOfStacks()
    /// blocks, each level one run, with a progress bar; the next level starts while the player is
    /// still alive. Also holds the score of a block and the shown perfect-jump bonus.
    /// </summary>
    public class LevelingManager : Singleton<LevelingManager>
    {
        public bool IsLevelingActive;
        [HideInInspector]
        public bool IsStillAlive;
        public int BaseScore = 1;
        public int PerfectJumpScore;

        [Header("Levels")]
        public int firstLevelStacks = 10;
        public int stacksIncreasePerLevel = 2;

        [Header("Progress panel")]
        public GameObject panel;
        public Image progressBar;
        public Text levelText;

        int level = 1;

        public int GetAmountOfStacks()
        {
            return firstLevelStacks + (level - 1) * stacksIncreasePerLevel;
        }

        public void StartLeveling()
        {
            level = 1;
            UpdateProgressBar();
        }

        public void CompleteLevel()
        {
            level++;
        }

        public void LevelProgress(int idx)
        {
            if (!IsLevelingActive || !GameManager.instance.isEndless())
                return;
            panel.SetActive(true);
            progressBar.fillAmount = Mathf.Clamp01(idx / (float)GetAmountOfStacks());
        }

        /// <summary>
        /// Shows the panel for the level about to be played, with an empty bar.
        /// </summary>
        public void UpdateProgressBar()
        {
            if (!IsLevelingActive)
                return;
            panel.SetActive(true);
            levelText.text = level.ToString();
            progressBar.fillAmount = 0;
        }

        public void HidePanel()
        {
            panel.SetActive(false);
        }
    }
}
