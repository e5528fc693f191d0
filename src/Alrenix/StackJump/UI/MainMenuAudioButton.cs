/*
 * Shows or hides the checkmark to match the toggle value it receives.
 */
using UnityEngine;

namespace Alrenix.StackJump.UI
{
    public class MainMenuAudioButton : MonoBehaviour
    {
        public Transform checkmark;

        public void OnToggle(bool toggle)
        {
            checkmark.gameObject.SetActive(toggle);
        }
    }
}
