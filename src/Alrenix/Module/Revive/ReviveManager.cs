/*
 * Each revive request records the run's score, the saved high score and, when challenges are on,
 * the current challenge's progress and target in the public fields, and GetStatus picks the reason
 * from those numbers. A video request clears the acceptance flag and starts a real-time wait that
 * "OnReviveAccepted" must beat. Handlers are subscribed in Start, so events raised before then are
 * not heard.
 */
using System.Collections;
using Alrenix.Framework.Events;
using Alrenix.Framework.Stats;
using Alrenix.Framework.Utility;
using Alrenix.Module.Challenge;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using UnityEngine;

namespace Alrenix.Module.Revive
{
    /// <summary>
    /// Offers the revive: on "OnReviveRequestEvent" it builds the revive screen from
    /// reviveUIData's prefab (once) and opens it with the reason, the price and the countdown.
    /// A payment ("OnPayEvent") is spent from the TotalCurrency stat; a rewarded video that has
    /// not paid out within videoResultTimeout real seconds counts as closed early.
    /// </summary>
    public class ReviveManager : Singleton<ReviveManager>
    {
        public ReviveUIData reviveUIData;
        [Tooltip("Where the revive screen is built, e.g. the UI canvas")]
        public Transform screenParent;
        public float reviveTime = 5f;
        public int revivePrice = 50;
        [Tooltip("Share of the high score or challenge target from which the revive names it")]
        public float almostRatio = 0.75f;
        public float videoResultTimeout = 2f;

        [HideInInspector]
        public int CurrentScore;
        [HideInInspector]
        public int HighScore;
        [HideInInspector]
        public int CurrentChallengeValue;
        [HideInInspector]
        public int CurrentChallengeRequired;

        ReviveScreen screen;
        bool reviveAccepted;

        void Start()
        {
            GameEventManager.Instance.Subscribe("OnReviveRequestEvent", OnReviveRequest);
            GameEventManager.Instance.Subscribe("OnPayEvent", OnPay);
            GameEventManager.Instance.Subscribe("OnReviveAdRequestEvent", OnVideoRequest);
            GameEventManager.Instance.Subscribe("OnReviveAccepted", OnReviveAccepted);
        }

        public float GetReviveTime()
        {
            return reviveTime;
        }

        public int GetRevivePrice()
        {
            return revivePrice;
        }

        void OnReviveRequest(object sender, GameEventArgs args)
        {
            // The screen is built on the first request only and reused after that.
            if (screen == null)
                screen = Instantiate(reviveUIData.UIPrefab, screenParent).GetComponent<ReviveScreen>();

            CurrentScore = ChunksManager.instance.Score;
            HighScore = PlayerPrefs.GetInt("PPHighScore", 0);
            // Resetting to 0 makes the challenge check in GetStatus fail when challenges are off
            // or no real challenge is current, since 0 < 0 is false.
            CurrentChallengeValue = 0;
            CurrentChallengeRequired = 0;
            if (GameManager.instance.challengesEnabled)
            {
                // The "as" cast gives null for an EmptyChallengeModel, so finished challenges
                // leave the values at 0.
                ChallengeModel challenge = ChallengeManager.Instance.GetCurrentChallenge() as ChallengeModel;
                if (challenge != null)
                {
                    CurrentChallengeValue = challenge.GetProgress();
                    CurrentChallengeRequired = challenge.GetTarget();
                }
            }

            screen.OpenMenu();
            screen.SetVideoButton(true);
            // The pay button (the price text's parent) shows only when the price can be paid.
            screen.YesButtonPrice.transform.parent.gameObject.SetActive(StatManager.Instance.GetStatFromName("TotalCurrency").CanSpendCurrency(revivePrice));
            screen.SetStatus(GetStatus());
        }

        CanDoRevive GetStatus()
        {
            // The high score is checked first and wins over the challenge. With a high score of
            // 100 and a ratio of 0.75, scores from 75 to 99 give YesHighScore. With a high score
            // of 0 this never matches.
            if (CurrentScore < HighScore && CurrentScore >= HighScore * almostRatio)
                return CanDoRevive.YesHighScore;
            // With progress 8, a target of 10 and a ratio of 0.75, 8 is below 10 and at least 7.5,
            // so the reason is YesChallenge.
            if (CurrentChallengeValue < CurrentChallengeRequired && CurrentChallengeValue >= CurrentChallengeRequired * almostRatio)
                return CanDoRevive.YesChallenge;
            return CanDoRevive.Yes;
        }

        void OnPay(object sender, GameEventArgs args)
        {
            // The amount spent comes from the event's first argument, not from revivePrice.
            StatManager.Instance.GetStatFromName("TotalCurrency").TrySpendCurrency((int)args.GetArg(0));
        }

        void OnVideoRequest(object sender, GameEventArgs args)
        {
            // Clearing the flag keeps an acceptance from an earlier video from counting for this
            // one.
            reviveAccepted = false;
            StartCoroutine(WaitForVideo());
        }

        void OnReviveAccepted(object sender, GameEventArgs args)
        {
            reviveAccepted = true;
        }

        IEnumerator WaitForVideo()
        {
            yield return new WaitForSecondsRealtime(videoResultTimeout);
            // An acceptance that arrives after the timeout does not undo the early-close notice.
            if (!reviveAccepted)
                GameEventManager.Instance.Notify("OnReviveAdClosedEarly", new GameEventArgs());
        }

        public void DoCloseReviveMenu()
        {
            // Needs a screen built by an earlier revive request.
            screen.CloseMenu();
        }
    }
}
