/*
 * Pauses the game while its content is shown and routes the Android back button to its close
 * button. OpenMenu saves the current time scale and sets it to zero; CloseMenu hides the content
 * and restores the saved value.
 */
using UnityEngine;
using UnityEngine.UI;
using Alrenix.Framework.Utility;
using Alrenix.Framework.Events;

namespace Alrenix.StackJump.UI
{

    public class PauseMenu : MonoBehaviour
    {
        public static PauseMenu instance;

        public Transform content;
        public Button closeButton;

        /// <summary>
        /// Defaults to 1, so closing before any open resumes normal speed.
        /// </summary>
        float saveTimeScale = 1;

        void Awake()
        {
            instance = this;

            SingletonClass<GameEventManager>.Instance.Subscribe(BackButton.OnBackButton, OnAndroidBackButton);
        }

        void OnDestroy()
        {
            SingletonClass<GameEventManager>.Instance.Unsubscribe(BackButton.OnBackButton, OnAndroidBackButton);
        }


        void OnAndroidBackButton(System.Object sender, GameEventArgs args)
        {
            // Acts only while the close button is visible, and clicking it runs the button's own
            // listeners.
            if(closeButton.gameObject.activeInHierarchy)
                closeButton.onClick.Invoke();
        }

        public void OpenMenu()
        {
            saveTimeScale = Time.timeScale;
            Time.timeScale = 0;

            content.gameObject.SetActive(true);
        }


        public void CloseMenu()
        {
            content.gameObject.SetActive(false);
            Time.timeScale = saveTimeScale;
        }

    }
}
