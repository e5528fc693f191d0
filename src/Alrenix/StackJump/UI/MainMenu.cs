/*
 * Runs the main menu's open and close cycle. If a leveling run is still alive, Open hands straight
 * back to the game. Otherwise it shows the menu, replays its auto-play tweens, fills the score
 * labels from PlayerPrefs, reapplies the theme and shows at most one queued character unlock.
 * While the menu is open, a coroutine asks for a cross-promo every real second until one reports a
 * named game. Close plays the child tweens backwards and deactivates the object through DoClose,
 * which Open cancels if it comes first.
 */
using System.Collections;
using Alrenix.Framework;
using Alrenix.Framework.Events;
using Alrenix.Framework.Saving;
using Alrenix.Module.Character;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.LevelManager;
using Alrenix.StackJump.Themes;
using Voodoo.Sauce.Internal.CrossPromo.Models;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI {
	public class MainMenu : MonoBehaviour {

		public static MainMenu instance;

		public GameObject[] enableOnClose;
		public GameObject[] disableFirstTime;
		public Text HighScore;
		public Text LastScore;

		public Toggle audioToggle;

		bool hasStarted;
		/// <summary>
		/// True until the first Open finishes; that Open clears the unlock prompt queue instead of
		/// showing a prompt.
		/// </summary>
		bool firstOpen = true;

		/// <summary>
		/// Save key for challengeExpanded, written on destroy and read in Start.
		/// </summary>
		private static string MainMenu_ChallengesExpanded = "MainMenu_ChallengesExpanded";

		public bool isOpen;
		bool challengeExpanded;
		public DOTweenAnimation moveButtonAnimation;
		public DOTweenAnimation[] openMainMenuAnimations;

		public Button openLargeChallengesButton;
		public Button openSmallChallengesButton;
		public CanvasGroup canvasGroup;

		string stringYes;

		/// <summary>
		/// Toggle state for openMainMenuAnimations; Close resets it to false.
		/// </summary>
		bool openMainMenu;
		Coroutine crossPromoCoroutine;
		/// <summary>
		/// Ends the cross-promo retry loop once a success callback names a game.
		/// </summary>
		bool isShowingCrossPromo;

		private void Awake()
		{
			instance = this;

			GameEventManager.Instance.Subscribe(BackButton.OnBackButton, OnAndroidBackButton);
		}

		void OnAndroidBackButton(object sender, GameEventArgs args)
		{
			// Claims the back button at priority 0 only while the menu is open.
			if(isOpen)
            {
				BackButton.SetPriority(0, OnAndroidBackButtonConfirmed);
			}
		}

		void OnAndroidBackButtonConfirmed(object sender, GameEventArgs args)
        {
			if (isOpen)
			{
				string title = I2.Loc.LocalizationManager.GetTermTranslation("Quit Stack Jump");
				string body = I2.Loc.LocalizationManager.GetTermTranslation("Are you sure you want to stop playing Stack Jump");
				string[] buttons = new string[2] { stringYes = I2.Loc.LocalizationManager.GetTermTranslation("Yes"), I2.Loc.LocalizationManager.GetTermTranslation("No") };
			}
		}

		private void OnQuitRequest(string answer)
		{
			if (answer == stringYes)
				Application.Quit();
		}

		public void SetChallengeExpanded(bool expanded)
		{
			challengeExpanded = expanded;
		}

		/// <summary>
		/// Loads the saved state, then runs the first Open, which clears any queued unlock prompts.
		/// </summary>
		void Start() {
			Load();
			Open();
			hasStarted = true;
		}

		void OnDestroy() {
			Save();
		}

		void Load()
        {
			// Without a save, challengeExpanded keeps its default of false.
			if (SaveManager.Exists(MainMenu_ChallengesExpanded))
				challengeExpanded = SaveManager.Load<bool>(MainMenu_ChallengesExpanded);
		}

		void Save()
        {
			SaveManager.Save(challengeExpanded, MainMenu_ChallengesExpanded);
		}

		public void SetChallengesExpanded(bool expanded)
		{
			challengeExpanded = expanded;
		}

		public void Open() {
			// When a run is still alive, the menu is skipped: the game restarts after a delay and
			// the progress bar refreshes.
			if (LevelingManager.Instance && LevelingManager.Instance.IsLevelingActive && LevelingManager.Instance.IsStillAlive)
			{
				GameManager.instance.DelayedGameStart();
				LevelingManager.Instance.UpdateProgressBar();
				return;
			}

			// Cancels a DoClose still pending from a recent Close, so a quick reopen is not
			// switched off, and turns raycasts back on.
			CancelClose();
			if (CurrencyPanel.instance)
				CurrencyPanel.instance.Show();
			GameEventManager.Instance.Notify("OnMenuOpened", new GameEventArgs(0));
			LevelingManager.Instance.HidePanel();

			isOpen = true;
			base.gameObject.SetActive(true);
			// Retries in real seconds, regardless of timeScale; Close stops it.
			crossPromoCoroutine = StartCoroutine(_COShowCrossPromo());
			Camera.main.GetComponent<CameraFollow>().StartAnimationFromCurrentPosition("toMainMenu");

			AudioController.Instance.PlaySound("menuSwoosh");

			// Only tweens marked auto-play are restarted.
			DOTweenAnimation[] doTweens = GetComponentsInChildren<DOTweenAnimation>();
			foreach (DOTweenAnimation dotween in doTweens) {
				if (dotween.autoPlay)
					dotween.DORestart();
			}

			// These objects are hidden while the menu shows; DoClose reactivates them only if a
			// game has started.
			foreach (GameObject go in enableOnClose) {
				go.SetActive(false);
			}
			HighScore.text = PlayerPrefs.GetInt("PPHighScore", 0).ToString();

			if (LastScore)
				LastScore.text = PlayerPrefs.GetInt("PPScore", 0).ToString();

			bool characterMenuOpen = CharacterMenu.instance.IsOpen();
			// The theme and character refresh are skipped while the character menu is open, so
			// that menu keeps its own display.
			if (!characterMenuOpen) {
				//this is a hack because theme - which turns gameobjects on/off can break on tilt options tutorial because beginning level tilts level
				if (GameManager.instance.enableThemeSelection && CharacterThemeMenu.instance.SelectedTheme != null)
				{
					ThemeBuilder.instance.setTheme(CharacterThemeMenu.instance.SelectedTheme);
					ThemeBuilder.instance.handleTheme(true, false);
				}
				else
				{
					ThemeBuilder.instance.handleTheme(true, true);
				}
				if (CharacterSelect.instance)
					CharacterSelect.instance.RefreshCharacter();
			}
			// Unlocks are recomputed on every open. After the first open, one queued unlock is
			// taken per open: the theme prompt shows if it also unlocks a theme, otherwise the
			// character prompt.
			Framework.Utility.Singleton<CharacterManager>.Instance.UnlockCharactersBasedOnUnlockRequirements();
			if (CharacterUnlockPopup.instance) {
				if (firstOpen) {
					CharacterUnlockPopup.instance.ClearPromptQueue();
				} else {
					CharacterItem character = CharacterUnlockPopup.instance.GetNextUnlockedPrompt();
					if (character != null) {
						bool wasUnlocked = Framework.Utility.Singleton<Themes.ThemeManager>.Instance.UnlockThemeFromCharacter(character);
						if (!wasUnlocked)
							CharacterUnlockPopup.instance.OpenPrompt(character);
						else {
							CharacterUnlockPopup.themeInstance.OpenPrompt(character);
						}
					}
				}

			}

			firstOpen = false;
		}

		IEnumerator _COShowCrossPromo()
		{
			// A failure callback keeps the loop going; a success with a non-empty game name ends
			// it.
			while (!isShowingCrossPromo)
			{
				VoodooSauce.ShowCrossPromo(ShowCrossPromoSuccess, ShowCrossPromoFailure);
				yield return new WaitForSecondsRealtime(1);
			}	
		}

		void ShowCrossPromoSuccess(AssetModel am)
		{
			if (am != null && am.game != null)
			{
				if (!string.IsNullOrEmpty(am.game.name))
				{
					Debug.Log("ShowCrossPromo success - with game name " + am.game.name);
					isShowingCrossPromo = true;
				}
			}
		}

		void ShowCrossPromoFailure()
		{
			isShowingCrossPromo = false;
		}

		public void Close() {
			GameEventManager.Instance.Notify("OnMenuClosed", new GameEventArgs(0));
			// Raycasts stay blocked until DoClose runs after the longest child tween duration.
			canvasGroup.blocksRaycasts = false;

			openMainMenu = false;

			float time = 0f;
			DOTweenAnimation[] doTweens = GetComponentsInChildren<DOTweenAnimation>();
			foreach (DOTweenAnimation dotween in doTweens) {
				time = Mathf.Max(time, dotween.duration);
				dotween.DOPlayBackwards();
			}
			Invoke("DoClose", time);
			if (crossPromoCoroutine != null)
				StopCoroutine(crossPromoCoroutine);
			isShowingCrossPromo = false;
			VoodooSauce.HideCrossPromo();
		}

		void DoClose() {
			isOpen = false;
			base.gameObject.SetActive(false);
			canvasGroup.blocksRaycasts = true;

			if (GameManager.instance.gameStarted) {
				foreach (GameObject go in enableOnClose) {
					go.SetActive(true);
				}
			}
		}

		void CancelClose() {
			CancelInvoke("DoClose");
			canvasGroup.blocksRaycasts = true;
		}

		public void DeleteSaves() {
			// Also clears the score keys that Open reads, and stops any further SaveManager
			// writes.
			PlayerPrefs.DeleteAll();
			SaveManager.DeleteAndStopSaving();
		}

		/// <summary>
		/// Restarts the animations to open. To close, it completes them first, so a half-played
		/// open reverses from its end.
		/// </summary>
		public void OpenCloseMainMenu()
		{
			if (openMainMenu == false)
			{
				foreach(DOTweenAnimation anim in openMainMenuAnimations)
				{
					anim.DORestart();
				}
			}
			else
			{
				foreach (DOTweenAnimation anim in openMainMenuAnimations)
				{
					anim.DOComplete();
					anim.DOPlayBackwards();
				}
			}

			openMainMenu = !openMainMenu;
		}

		public void OpenCharacterMenu()
		{
			AdsManagerInfo.Instance.AddInsertScreenAds(() =>
			{
			});
			// Opens the theme-based character menu when theme selection is enabled, otherwise the
			// plain one.
			if (GameManager.instance.enableThemeSelection)
				CharacterThemeMenu.instance.OpenMenu();
			else
				CharacterMenu.instance.OpenMenu();
		}

	}
}
