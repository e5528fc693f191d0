using UnityEngine;
using UnityEngine.UI;
using Alrenix.Framework.Events;

namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// Shows the current challenge's text and its progress as "progress/target" and a fill. It
    /// listens from Awake, so it hears the first challenge started by the manager's Start.
    /// </summary>
    public class ChallengeView : MonoBehaviour
    {
        public Text challengeText;
        public Text progressText;
        public Image progressFill;

        void Awake()
        {
            GameEventManager.Instance.Subscribe(ChallengeEvents.onChallengeCreatedEvent, OnChallengeCreated);
            GameEventManager.Instance.Subscribe(ChallengeEvents.onProgressChangedEvent, OnProgressChanged);
        }

        /// <summary>
        /// Args: index, iteration, dynamic value, progress, number, text.
        /// </summary>
        void OnChallengeCreated(object sender, GameEventArgs args)
        {
            challengeText.text = (string)args.GetArg(5);
        }

        /// <summary>
        /// Args: progress, target, whether it is the first report. A negative progress is the
        /// amount a failed run lost, so the view shows 0.
        /// </summary>
        void OnProgressChanged(object sender, GameEventArgs args)
        {
            int progress = Mathf.Max(0, (int)args.GetArg(0));
            int target = (int)args.GetArg(1);
            progressText.text = progress + "/" + target;
            progressFill.fillAmount = target > 0 ? Mathf.Clamp01((float)progress / target) : 0f;
        }

        public void SetAllChallengesComplete(string text)
        {
            challengeText.text = text;
            progressText.text = string.Empty;
            progressFill.fillAmount = 1f;
        }
    }
}
