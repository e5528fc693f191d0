/*
 * Plays the on sound when a toggle reports true and the off sound when it reports false, both
 * through AudioController.
 */
using UnityEngine;

namespace Alrenix.Framework
{
    public class AudioToggleTrigger : MonoBehaviour
    {
        public string onAudioToTrigger = "ToggleOn", offAudioToTrigger = "ToggleOff";

        public void PlaySound(bool isOn)
        {
            AudioController.Play(isOn ? onAudioToTrigger : offAudioToTrigger);
        }
    }
}
