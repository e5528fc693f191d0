/*
 * Resets the pitch of the sound named audioID through AudioController and then plays it.
 */
using UnityEngine;

namespace Alrenix.Framework
{
    public class AudioPlayTrigger : MonoBehaviour
    {
        public string audioID;        

        public void PlaySound()
        {
            AudioController.ResetPitch(audioID);
            AudioController.Play(audioID);
        }
    }
}
