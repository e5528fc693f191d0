/*
 * Runs a timed revive offer. OnMenuOpen loads the countdown and price from ReviveManager and plays
 * the opening tweens. Update then drains the countdown, shows it as the fill of the video and buy
 * buttons, and refuses on its own when the time runs out. Each way out (paying, refusing, or an ad
 * finishing or closing early) raises its own game event and asks ReviveManager to close the menu.
 * While an ad is showing, waitingForAdToFinish freezes the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Alrenix.Framework.Menu;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump;
using Alrenix.Module.Store;
using System;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Events;

namespace Alrenix.Module.Revive
{
    public class ReviveScreen : MenuScreenBase
    {
        /// <summary>
        /// Seconds after opening during which the video button ignores taps, counted in scaled time
        /// by Update.
        /// </summary>
        public float nonResponsiveTime = 0.5f;

        [SerializeField]
        private GameObject VideoButton;

        [SerializeField]
        private GameObject YesButton;

        public GameObject countdownAnimation;
        public Text YesButtonPrice;

        /// <summary>
        /// maxTime is the full countdown and time is the seconds left. Their ratio drives the
        /// button fill, so maxTime must stay above zero.
        /// </summary>
        private float maxTime = 1.0f;
        private float time;
        private float nonResponsiveTimer;
        public Text StatusText;
        public Text StatusBarText;
        public Slider StatusSlider;
        public bool menuIsOpen;
        /// <summary>
        /// Set while a rewarded ad is showing. It pauses the countdown and blocks further video
        /// taps until an ad result arrives.
        /// </summary>
        bool waitingForAdToFinish;

        bool responsive;

        void Start()
        {
            DoStart();
            GameEventManager.Instance.Subscribe("OnReviveAdWatched", OnAdWatched);
            GameEventManager.Instance.Subscribe("OnReviveAdClosedEarly", OnAdClosedEarly);
        }

        public override void CloseMenu()
        {
            // Input is cut off at once so that no button fires during the closing animation, which
            // runs until CloseLater.
            GetComponent<CanvasGroup>().interactable = false;
            GetComponent<CanvasGroup>().blocksRaycasts = false;

            DOTween.PlayBackwards("OpenReviveScreen");

            // With more than half a second left on the countdown, the screen-only tweens are
            // reversed too and the second opening step is paused.
            if (time > 0.5f)
            {
                DOTween.Pause("OpenReviveScreenStep2");
                DOTween.PlayBackwards("OpenReviveScreenOnly");
            }

            // The base close waits 0.6 s so the reversed tweens can play. Invoke finds CloseLater
            // by name, so renaming that method breaks this call.
            Invoke("CloseLater", 0.6f);
        }

        void EnableCountDownObject()
        {
            // The disable is scheduled before activation, so the countdown object hides itself
            // after GameManager's reviveResetTime seconds.
            Invoke("DisableCountDownObject", GameManager.instance.reviveResetTime);
            countdownAnimation.SetActive(true);
            var animators = countdownAnimation.GetComponentsInChildren<DOTweenAnimation>();
            foreach (var d in animators)
            {
                d.DOPlayForward();
            }
        }

        void DisableCountDownObject()
        {
            var animators = countdownAnimation.GetComponentsInChildren<DOTweenAnimation>();

            Debug.Log("DisableCountDownObject resseting animations:" + animators.Length);
            foreach (var d in animators)
            {
                // Rewinding every child tween puts it back at its start, so the next
                // EnableCountDownObject plays it from the beginning.
                d.DORewind();
            }
            countdownAnimation.SetActive(false);
        }

        void CloseLater()
        {
            base.CloseMenu();
        }

        protected override void OnMenuOpen()
        {
            base.OnMenuOpen();
            maxTime = time = ReviveManager.Instance.GetReviveTime();
            if (YesButtonPrice != null)
            {
                YesButtonPrice.text = ReviveManager.Instance.GetRevivePrice().ToString();
            }
            DOTween.Restart("OpenReviveScreen", includeDelay: true);
            DOTween.Restart("OpenReviveScreenOnly", includeDelay: true);
            AudioController.Play("secondChance");

            menuIsOpen = true;

            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            // The responsiveness delay restarts on each open, so taps during the entry animation
            // are ignored.
            nonResponsiveTimer = 0;
            responsive = false;
        }

        void Update()
        {
            if (menuIsOpen && !waitingForAdToFinish)
            {
                nonResponsiveTimer += Time.deltaTime;
                if (nonResponsiveTimer > nonResponsiveTime)
                {
                    responsive = true;
                }

                // The countdown uses unscaled time, so it keeps draining even when the time scale
                // is changed or is zero.
                time -= Time.unscaledDeltaTime;
                if (time < 0)
                {
                    time = 0;
                    // Refusing sets menuIsOpen to false, so this branch runs only once per
                    // opening.
                    OnClickRefuseRevive();
                }
                if (VideoButton != null && VideoButton.activeInHierarchy)
                {
                    // The fill is the share of time left: with a 5 s countdown and 2 s remaining
                    // it is 0.4.
                    VideoButton.GetComponentInChildren<Image>().fillAmount = time / maxTime;
                }

                if (YesButton != null && YesButton.activeInHierarchy)
                {
                    YesButton.GetComponentInChildren<Image>().fillAmount = time / maxTime;
                }
            }
        }

        void OnDestroy()
        {
            GameEventManager.Instance.Unsubscribe("OnReviveAdWatched", OnAdWatched);
            GameEventManager.Instance.Unsubscribe("OnReviveAdClosedEarly", OnAdClosedEarly);
        }

        public void OnClickAcceptRevive()
        {
            GameEventManager.Instance.Notify("OnPayEvent", new GameEventArgs(ReviveManager.Instance.GetRevivePrice()));
            GameEventManager.Instance.Notify("OnReviveAccepted", new GameEventArgs());
            ReviveManager.Instance.DoCloseReviveMenu();
            menuIsOpen = false;
        }

        public void OnClickRefuseRevive()
        {
            AdsManagerInfo.Instance.AddInsertScreenAds(() => { });
            GameEventManager.Instance.Notify("OnReviveRefused", new GameEventArgs());
            ReviveManager.Instance.DoCloseReviveMenu();
            menuIsOpen = false;
        }

        public void OnClickVideoButton()
        {
            // Taps are ignored while an ad is pending or before the non-responsive delay has
            // passed, which prevents a second ad request.
            if (!waitingForAdToFinish && responsive)
            {

                waitingForAdToFinish = true;

                GameEventManager.Instance.Notify("OnReviveAdRequestEvent", new GameEventArgs());
                GameManager.instance.lastInterstitialTime = Time.time;
                AudioController.Stop("secondChance");
                AdsManagerInfo.Instance.PlayAdsVideo(OnAdWatched);

            }
        }

        public void OnAdClosedEarly()
        {
            // The parameterless overloads forward to the event handlers with a null sender and
            // null args, which the handlers never read.
            OnAdClosedEarly(null, null);
        }

        public void OnAdClosedEarly(object sender, GameEventArgs args)
        {
            waitingForAdToFinish = false;

            GameEventManager.Instance.Notify("OnReviveUnsuccessful", new GameEventArgs());
            ReviveManager.Instance.DoCloseReviveMenu();
            menuIsOpen = false;
        }

        public void OnAdWatched()
        {
            OnAdWatched(null, null);
        }

        public void OnAdWatched(object sender, GameEventArgs args)
        {
            // A watched ad starts the countdown animation and then raises the same acceptance
            // event as paying, but without the pay event.
            EnableCountDownObject();
            waitingForAdToFinish = false;

            GameEventManager.Instance.Notify("OnReviveAccepted", new GameEventArgs());
            ReviveManager.Instance.DoCloseReviveMenu();
            menuIsOpen = false;

        }

        public void SetVideoButton(bool state)
        {
            VideoButton.SetActive(state);
        }

        public void SetStatus(CanDoRevive status)
        {
            // Only the Yes case checks StatusText for null. The high-score and challenge cases
            // need StatusText, StatusBarText and StatusSlider to be assigned.
            switch (status)
            {
                case CanDoRevive.Yes:
                    if (StatusText != null)
                    {
                        StatusText.text = "Revive";
                    }
                    break;
                case CanDoRevive.YesHighScore:
                    StatusText.text = "Almost new highscore";
                    int score = ReviveManager.Instance.CurrentScore;
                    int highscore = ReviveManager.Instance.HighScore;
                    StatusBarText.text = score.ToString() + "/" + highscore.ToString();
                    // The slider shows progress toward the target, clamped to 0..1. A score of 45
                    // against a high score of 50 gives 0.9, and a score above the high score stays
                    // at 1.
                    StatusSlider.value = Mathf.Clamp01((float)score / (float)highscore);
                    break;
                case CanDoRevive.YesChallenge:
                    StatusText.text = "Almost completed challenge";
                    int progress = ReviveManager.Instance.CurrentChallengeValue;
                    int required = ReviveManager.Instance.CurrentChallengeRequired;
                    StatusBarText.text = progress.ToString() + "/" + required.ToString();
                    StatusSlider.value = Mathf.Clamp01((float)progress / (float)required);
                    break;
            }
        }
    }

}
