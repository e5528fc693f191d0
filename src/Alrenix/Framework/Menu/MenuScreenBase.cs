using System.Collections;
using UnityEngine;

namespace Alrenix.Framework.Menu
{
    /// <summary>
    /// A menu screen: OpenMenu shows it and calls OnMenuOpen, CloseMenu hides it once its
    /// transition has run. isAnimating is true during either transition (real time, so a paused
    /// game does not hold it). A screen not open when it starts (DoStart) is hidden.
    /// </summary>
    public class MenuScreenBase : MonoBehaviour
    {
        [Tooltip("Whether the screen is open; set it for a screen that starts open.")]
        public bool isOpen;
        public bool isAnimating;
        [Tooltip("Seconds the open and close transitions take.")]
        public float transitionTime = 0.3f;

        Coroutine transition;

        protected void DoStart()
        {
            if (MenuScreenManager.Instance != null)
                MenuScreenManager.Instance.AddMenuScreen(this);
            if (!isOpen)
            {
                isAnimating = false;
                gameObject.SetActive(false);
            }
        }

        public void OpenMenu()
        {
            isOpen = true;
            gameObject.SetActive(true);
            StartTransition(false);
            OnMenuOpen();
        }

        protected virtual void OnMenuOpen()
        {
        }

        public virtual void CloseMenu()
        {
            isOpen = false;
            if (!gameObject.activeInHierarchy)
            {
                isAnimating = false;
                gameObject.SetActive(false);
                return;
            }
            StartTransition(true);
        }

        void StartTransition(bool closing)
        {
            if (transition != null)
                StopCoroutine(transition);
            isAnimating = true;
            transition = StartCoroutine(Transition(closing));
        }

        IEnumerator Transition(bool closing)
        {
            yield return new WaitForSecondsRealtime(transitionTime);
            isAnimating = false;
            transition = null;
            if (closing)
                gameObject.SetActive(false);
        }
    }
}
