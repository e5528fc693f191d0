/*
 * Shows the reveal popup for newly unlocked characters, optionally with their theme, and chains
 * popups until no unlock notice is left. One instance registers as themeInstance when theme
 * selection is enabled and includeTheme is set; any other registers as instance. OpenPrompt plays
 * the intro tweens and a coroutine that keeps the previews hidden for previewVisibleDelay seconds,
 * while lockPrompt blocks ClosePrompt. ClosePrompt reverses the tweens. DoClose then takes the
 * next pending notice, hands it to the matching popup and hides this one unless it was reused.
 */
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;
using Alrenix.Module.Character;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Themes;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    public class CharacterUnlockPopup : MonoBehaviour
    {
        public static CharacterUnlockPopup instance;
        public static CharacterUnlockPopup themeInstance;

        public bool includeTheme;
        public Transform holder;
        public DOTweenAnimation[] animations;
        public DOTweenAnimation[] backAnimations;
        public Localize unlockText;
        public Text qText;
        public Image previewImage;
        public Image themeImage;
        public ParticleSystem revealParticles;
        public ParticleSystem themeRevealParticles;
        public float previewVisibleDelay;
        public Button closeButton;

        /// <summary>
        /// The lock sprite and colour as placed on the preview image, captured in Awake before any
        /// prompt replaces them.
        /// </summary>
        Sprite lockSprite;
        Color lockColor;

        /// <summary>
        /// Set while a reveal or a close is running; ClosePrompt does nothing while it is set.
        /// </summary>
        bool lockPrompt;

        private void Awake()
        {
            lockSprite = previewImage.sprite;
            lockColor = previewImage.color;

            GameEventManager.Instance.Subscribe(BackButton.OnBackButton, OnAndroidBackButton);
        }

        void OnDestroy()
        {
            GameEventManager.Instance.Unsubscribe(BackButton.OnBackButton, OnAndroidBackButton);
        }

        void Start()
        {
            if (Alrenix.StackJump.Gameplay.GameManager.instance.enableThemeSelection && includeTheme)
            {
                themeInstance = this;
            }
            else
            {
                instance = this;
            }
        }

        void OnAndroidBackButton(object sender, GameEventArgs args)
        {
            // Claims the back button at priority 2 only while the close button is visible.
            if (closeButton.gameObject.activeInHierarchy)
                BackButton.SetPriority(2, OnAndroidBackButtonConfirmed);
        }


        void OnAndroidBackButtonConfirmed(object sender, GameEventArgs args)
        {
            if (closeButton.gameObject.activeInHierarchy)
            {
                // A close button scaled down to zero is treated as not yet usable.
                if (closeButton.transform.localScale.magnitude > 0)
                {
                    closeButton.onClick.Invoke();
                }
            }
        }

        /// <summary>
        /// Consumes the first pending notice in character list order, clearing its flag so each is
        /// shown once; returns null when none is left.
        /// </summary>
        public CharacterItem GetNextUnlockedPrompt()
        {
            CharacterSettings charSet = CharacterManager.Instance.CharacterSettings;
            for (int i = 0; i < charSet.Characters.Count; i++)
            {
                if (CharacterManager.Instance.UnlockData[charSet.Characters[i].ID].NewUnlockNotice)
                {
                    CharacterManager.Instance.UnlockData[charSet.Characters[i].ID].NewUnlockNotice = false;
                    return charSet.Characters[i];
                }
            }

            return null;
        }

        public void OpenPrompt(CharacterItem unlocked)
        {

            AdsManagerInfo.Instance.AddInsertScreenAds(() =>
            {

            });

            holder.gameObject.SetActive(true);
            foreach (DOTweenAnimation ani in animations)
            {
                if (ani != null)
                    ani.DORestart();
            }

            // The coroutine runs up to its first yield inside this call, so lockPrompt is already
            // set when OpenPrompt returns.
            StartCoroutine(PromptCoroutine(unlocked));
        }

        IEnumerator PromptCoroutine(CharacterItem item)
        {
            AudioController.Play("characterUnlocking");

            lockPrompt = true;




            previewImage.enabled = false;
            previewImage.color = Color.white;
            previewImage.sprite = item.GetPreviewImage();

            if (includeTheme)
            {
                themeImage.enabled = false;
                themeImage.color = Color.white;
                // The character's CategoryInt is used as the theme ID for the theme preview.
                themeImage.sprite = ThemeManager.Instance.GetThemeWithID(item.CategoryInt).preview;
                themeRevealParticles.Play();
            }

            item.SetUnlockDescription2(ref unlockText);
            revealParticles.Play();
            if (qText != null)
                qText.text = string.Empty;

            yield return new WaitForSeconds(previewVisibleDelay);

            previewImage.enabled = true;

            if (includeTheme)
            {
                themeImage.enabled = true;
            }
            lockPrompt = false;
        }

        public void ClosePrompt()
        {
            if (!lockPrompt)
            {
                // Waits for the longest reverse tween, e.g. durations 0.3 and 0.5 give 0.5
                // seconds; with no back animations the wait is 0.
                float maxWait = 0;
                foreach (DOTweenAnimation ani in backAnimations)
                {
                    maxWait = Mathf.Max(ani.duration, maxWait);
                    ani.DOPlayBackwards();
                }
                // Locked again so a second close while the tweens play does not close twice.
                lockPrompt = true;
                Invoke("DoClose", maxWait);
            }
        }

        void DoClose()
        {
            // lockPrompt stays set from ClosePrompt until the next prompt's coroutine clears it.
            CharacterItem nextItem = GetNextUnlockedPrompt();

            if (nextItem != null)
            {
                // A false result routes the item to the character-only popup, and true routes it
                // to the theme popup. If the chosen popup is this one, it has just reopened and
                // must stay visible, so the hide below is skipped.
                if (!ThemeManager.Instance.UnlockThemeFromCharacter(nextItem))
                {
                    instance.OpenPrompt(nextItem);
                    if (instance == this)
                    {
                        return;
                    }
                }
                else
                {
                    themeInstance.OpenPrompt(nextItem);
                    if (themeInstance == this)
                    {
                        return;
                    }
                }
            }
            holder.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears every character notice and, with theme selection on, every theme notice.
        /// GetNextUnlockedPrompt then returns null until a new character notice is set.
        /// </summary>
        public void ClearPromptQueue()
        {
            CharacterSettings charSet = CharacterManager.Instance.CharacterSettings;
            for (int i = 0; i < charSet.Characters.Count; i++)
            {
                CharacterManager.Instance.UnlockData[charSet.Characters[i].ID].NewUnlockNotice = false;
            }

            if (Alrenix.StackJump.Gameplay.GameManager.instance.enableThemeSelection)
            {
                Theme[] themes = ThemeBuilder.instance.themes;
                for (int x = 0; x < themes.Length; x++)
                {

                    ThemeManager.Instance.UnlockData[themes[x].ID].NewUnlockNotice = false;
                }
            }
        }
    }
}
