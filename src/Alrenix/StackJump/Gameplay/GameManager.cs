using System;
using Alrenix.Framework.Events;
using Alrenix.Module.Character;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.LevelManager;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.UI;
using UnityEngine;

namespace Alrenix.StackJump.Gameplay
{
    /// <summary>
    /// Runs the game: reads the tap, starts endless runs and preset levels, ends them (saving the
    /// endless score) and starts the end chain. Other scripts reach it through the static instance.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;

        [Header("Run")]
        [HideInInspector]
        public bool gameStarted;
        [HideInInspector]
        public LevelSettings.GameMode gameMode;
        [Tooltip("Blocks an endless tower starts with")]
        public int levelNumber = 20;
        [Tooltip("Blocks kept ahead of the landing block in endless mode")]
        public int endlessLevelNumber = 10;
        [Tooltip("Seconds from DelayedGameStart to the next run")]
        public float delayedStartTime = 1f;
        [Tooltip("Time scale preset levels play at")]
        public float levelsTimeScale = 1f;

        [Header("Features")]
        public bool challengesEnabled;
        public bool enableThemeSelection;
        public bool enableFeverMode;
        public bool stopOnCollision = true;
        public float PerfectJumpPrecision = 0.48f;
        public float reviveResetTime = 3f;
        [HideInInspector]
        public float lastInterstitialTime;

        [Header("Currency")]
        public bool enableCurrency = true;
        public GameObject currencyObject;
        public float currencyVerticalOffset;
        public int currencyRangeMin = 5;
        public int currencyRangeMax = 10;

        bool levelsTimeScaleMode;
        int startLevelNumber;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            // Taps are ignored while paused (time scale 0) or while a menu lies over the game.
            if (!Input.GetMouseButtonDown(0) || Time.timeScale == 0 || OtherMenuOpen())
                return;

            // The main menu taking input means no run is being played, so a tap starts one.
            if (MainMenu.instance.isOpen && MainMenu.instance.canvasGroup.blocksRaycasts)
            {
                StartEndless();
            }
            else if (gameStarted)
            {
                // A tap in the air is queued and jumps on landing.
                if (Player.Instance.canJump())
                    Player.Instance.Jump();
                else
                    Player.Instance.runTimer();
            }
        }

        bool OtherMenuOpen()
        {
            return CharacterMenu.instance.IsOpen() || CharacterSelect.instance.isOn
                || (LevelSelectMenu.instance.content.gameObject.activeSelf && LevelSelectMenu.instance.canvasGroup.blocksRaycasts);
        }

        void StartEndless()
        {
            gameMode = LevelSettings.GameMode.Endless;
            LevelingManager.Instance.IsStillAlive = true;
            if (LevelingManager.Instance.IsLevelingActive)
                LevelingManager.Instance.StartLeveling();
            MainMenu.instance.Close();
            Camera.main.GetComponent<CameraFollow>().StartAnimationFromCurrentPosition("toGameplay");
            StartRun();
        }

        /// <summary>
        /// Builds the tower and releases the player. A leveling tower holds at least the blocks of
        /// the current level, since a leveling run adds none.
        /// </summary>
        void StartRun()
        {
            // The configured height is taken at the first run, as levelNumber changes below.
            if (startLevelNumber == 0)
                startLevelNumber = levelNumber;
            levelNumber = startLevelNumber;
            if (isEndless() && LevelingManager.Instance.IsLevelingActive)
                levelNumber = Mathf.Max(startLevelNumber, LevelingManager.Instance.GetAmountOfStacks());

            UpdateTimeScale(!isEndless());
            ChunksManager.instance.InitValues(Time.time);
            ChunksManager.instance.StartGame();
            Player.Instance.StartGame();
            gameStarted = true;
            SplitTestManager.Instance.OnGameStarted();
        }

        /// <summary>
        /// The player left on top of the last tower is replaced by a fresh one at the start.
        /// </summary>
        void ResetPlayer()
        {
            ThemeBuilder.instance.setCharacter(ThemeBuilder.instance.currentChar);
        }

        public void GameStartLevel(LevelSettings.LevelCategory category, LevelData data)
        {
            gameMode = category.gameMode;
            ResetPlayer();
            ChunksManager.instance.levelData = data;
            StartRun();
        }

        /// <summary>
        /// The next leveling level: the camera moves back in and the run starts after
        /// delayedStartTime, keeping the score.
        /// </summary>
        public void DelayedGameStart()
        {
            ResetPlayer();
            Camera.main.GetComponent<CameraFollow>().StartAnimationFromCurrentPosition("toGameplay");
            Invoke("StartRun", delayedStartTime);
        }

        /// <summary>
        /// Called when the landing block completes the tower: a preset level is saved as done, a
        /// leveling level moves the level on.
        /// </summary>
        public void LevelCompleted()
        {
            if (!gameStarted)
                return;
            gameStarted = false;
            ChunksManager.instance.GameOver();
            Player.Instance.DisablePlayer();
            Player.Instance.RunFinished();
            if (isEndless())
            {
                LevelingManager.Instance.CompleteLevel();
            }
            else
            {
                LevelManager.LevelManager levels = LevelManager.LevelManager.instance;
                levels.SetLevelCompleted(levels.ActiveCategoryID, levels.ActiveLevelID);
            }
            Camera.main.GetComponent<CameraFollow>().moveOut(TowerBounds());
        }

        /// <summary>
        /// Ends the run. value is true when the revive offer was turned down: the camera is already
        /// out, so the end chain starts at once.
        /// </summary>
        public void GameOver(bool value = false)
        {
            if (!gameStarted)
                return;
            gameStarted = false;
            ChunksManager.instance.GameOver();
            int score = ChunksManager.instance.Score;
            if (isEndless())
                SaveScore(score);
            GameEventManager.Instance.Notify("OnDeath", new GameEventArgs(score));

            if (value)
                unhideButton();
            else
                Camera.main.GetComponent<CameraFollow>().moveOut(TowerBounds());
        }

        Bounds TowerBounds()
        {
            return isEndless() ? ChunksManager.instance.calculateContainerBoundsEndless() : ChunksManager.instance.calculateContainerBounds();
        }

        /// <summary>
        /// Last, best, average and today's best score, as ChunksManager and MainMenu read them.
        /// </summary>
        void SaveScore(int score)
        {
            ChunksManager chunks = ChunksManager.instance;

            chunks.previousScore = score;
            PlayerPrefs.SetInt("PPScore", score);

            chunks.highScore = Mathf.Max(score, PlayerPrefs.GetInt("PPHighScore", 0));
            PlayerPrefs.SetInt("PPHighScore", chunks.highScore);

            int games = PlayerPrefs.GetInt("PPGamesPlayed", 0) + 1;
            float average = PlayerPrefs.GetFloat("PPAverageScore", 0);
            chunks.averageScore = average + (score - average) / games;
            PlayerPrefs.SetInt("PPGamesPlayed", games);
            PlayerPrefs.SetFloat("PPAverageScore", chunks.averageScore);

            string today = DateTime.Now.ToString("yyyy-MM-dd");
            int todayBest = PlayerPrefs.GetString("PPTodayDate") == today ? PlayerPrefs.GetInt("PPTodayScore", 0) : 0;
            chunks.todayScore = Mathf.Max(score, todayBest);
            PlayerPrefs.SetInt("PPTodayScore", chunks.todayScore);
            PlayerPrefs.SetString("PPTodayDate", today);
        }

        /// <summary>
        /// Reached when the camera has pulled out: time returns to the mode's scale and the
        /// "OnGameEnd" handlers run in priority order.
        /// </summary>
        public void unhideButton()
        {
            UpdateTimeScale(!isEndless());
            GameEventManager.Instance.NotifyWithPriority("OnGameEnd", new GameEventArgs());
        }

        public void SetFrozen(bool frozen)
        {
            ChunksManager.instance.SetFrozen(frozen);
        }

        public bool isEndless()
        {
            return gameMode == LevelSettings.GameMode.Endless;
        }

        public bool CurrencyEnabled()
        {
            return enableCurrency;
        }

        /// <summary>
        /// Turns scaled time into real time, so camera moves last the same however fast the run got.
        /// </summary>
        public float GetTimeMod()
        {
            return Time.timeScale > 0 ? 1f / Time.timeScale : 1f;
        }

        public float GetTimeScaleMode()
        {
            return levelsTimeScaleMode ? levelsTimeScale : 1f;
        }

        /// <summary>
        /// Sets the time scale of preset levels (true) or of endless runs (false).
        /// </summary>
        public void UpdateTimeScale(bool value)
        {
            levelsTimeScaleMode = value;
            Time.timeScale = GetTimeScaleMode();
        }
    }
}
