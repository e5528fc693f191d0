/*
 * Popup that shows how to unlock a locked character: OpenPrompt fills it from a CharacterItem and
 * plays the open animations, and ClosePrompt plays the back animations backwards and hides the
 * holder when they end. On Escape it bids priority 2 with BackButton to press its close button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using Alrenix.Module.Character;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Events;
using Alrenix.Framework.Stats;

namespace Alrenix.StackJump.UI
{
    public class ChallengePopup : MonoBehaviour
    {
        public static ChallengePopup instance;
        
        public Transform holder;

        public DOTweenAnimation[] animations;
        public DOTweenAnimation[] backAnimations;

        public Image previewImage;
        public Localize requirementText;
        public Text currValueText;

        public Button closeButton;

        void Awake()
        {
            instance = this;
            SingletonClass<GameEventManager>.Instance.Subscribe(BackButton.OnBackButton, OnAndroidBackButton);
        }

        void OnAndroidBackButton(object sender, GameEventArgs args)
        {
            // Only bids while the close button is visible, so a hidden popup does not take the
            // back press.
            if (closeButton.gameObject.activeInHierarchy)
            {
                BackButton.SetPriority(2, OnAndroidBackButtonConfirmed);
            }
        }

        void OnAndroidBackButtonConfirmed(object sender, GameEventArgs args)
        {
            closeButton.onClick.Invoke();
        }

        public void OpenPrompt(CharacterItem item)
        {
            holder.gameObject.SetActive(true);
            foreach(DOTweenAnimation animation in animations){
                animation.DORestart();
            }

            previewImage.sprite = item.GetPreviewLockedImage();
            previewImage.color = item.CharacterSettings.HiddenCharacterColor;

            item.SetUnlockDescription1(ref requirementText);

            // Progress such as 3/10 is shown only for requirement-based unlocks other than
            // TopScore; otherwise the line is empty.
            if (item.UnlockRequirement && item.Statistic != "TopScore")
                currValueText.text = StatManager.Instance.GetStatValue(item.Statistic).GetValue<int>().ToString() + "/" + item.Value;
            else
                currValueText.text = string.Empty;

        }

        public void ClosePrompt()
        {
            // Waits for the longest back animation, e.g. durations 0.3 and 0.5 close the holder
            // after 0.5 seconds.
            float time = 0;
            foreach(DOTweenAnimation animation in backAnimations){
                time = Mathf.Max(animation.duration, time);
                animation.DOPlayBackwards();
            }
            Invoke("DoClose", time);
        }

        void DoClose()
        {
            holder.gameObject.SetActive(false);
        }
    }
}
