using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using MovementEffects;
using Alrenix.Framework.Utility;

namespace Alrenix.Framework
{
    /// <summary>
    /// Keeps one on/off state per mixer group under the key "is&lt;group name&gt;On". It drives the
    /// exposed mixer parameter "&lt;group name&gt;Volume", so that parameter must exist under
    /// exactly that name.
    /// </summary>
    public class AudioMixerGroupSettings : MonoBehaviour
    {

        public AudioMixerGroup mixerGroup;

        [Header("Volume Settings On - Off")]
        public int valueVolumeOn;
        public int valueVolumeOff = -80;

        [Header("Transition")]
        public float fadeTransitionLength = 0.5f;

        [HideInInspector]
        public bool isOn = true;

        // Use this for initialization
        void Awake()
        {
            //Check if there is a bool stored in database that contains the On / Off state
            if (ES2.Exists("is" + mixerGroup.name + "On"))
            {
                isOn = ES2.Load<bool>("is" + mixerGroup.name + "On");
            }
            else
            {
                // On first run the default on state is saved, so later loads always find the key.
                ES2.Save(isOn, "is" + mixerGroup.name + "On");
            }

            //Get the start volume that was set in inspector / cached from last time
            float startVolume = 0;
            // Read before SetVolume below. Otherwise the on level could be taken after the off
            // value was written. Rounded to whole dB. A mixer still at the off level (the group
            // was off when the scene was reloaded) keeps the inspector's on level.
            mixerGroup.audioMixer.GetFloat(mixerGroup.name + "Volume", out startVolume);
            if (startVolume > valueVolumeOff)
                valueVolumeOn = Mathf.RoundToInt(startVolume);

            SetVolume(isOn);

            Singleton<AudioMixerGroupSettingsManager>.Instance.AddMixerGroupSettings(this);
        }

        public void ValueChanged(bool newValue)
        {
            isOn = newValue;
            ES2.Save(isOn, "is" + mixerGroup.name + "On");

            FadeVolume(isOn);
        }

        private void SetVolume(bool isOn)
        {
            // Sets the level at once with no fade, as used at startup.
            mixerGroup.audioMixer.SetFloat(mixerGroup.name + "Volume", isOn ? valueVolumeOn : valueVolumeOff);
        }

        private void FadeVolume(bool isOn)
        {
            float from = isOn ? valueVolumeOff : valueVolumeOn;
            float to = isOn ? valueVolumeOn : valueVolumeOff;

            // Each group tags its fade with its own name, so starting a fade stops only this
            // group's fade still running, and other groups' fades run on.
            Timing.KillCoroutines("VolumeFade" + mixerGroup.name);
            Timing.RunCoroutine(FadeMixerVolume(from, to, fadeTransitionLength, mixerGroup.name + "Volume", mixerGroup), Segment.Update, "VolumeFade" + mixerGroup.name);
        }


        IEnumerator<float> FadeMixerVolume(float from, float to, float duration, string volumeName, AudioMixerGroup mixer)
        {


            float curTime = 0;
            float difference = to - from;

            while (curTime < duration)
            {
                curTime += Time.deltaTime;

                // Example: off -80 to on 0 over 0.5 s. At 0.25 s this gives 0.5 × 80 = 40, and 40
                // + (-80) = -40 dB. The int cast truncates to whole dB.
                float currentVolume = (curTime / duration) * difference;

                float newVolume = (int)(currentVolume + from);

                // Keeps last-frame overshoot inside the range. This assumes valueVolumeOff is not
                // above valueVolumeOn.
                var clamped = Mathf.Clamp(newVolume, valueVolumeOff, valueVolumeOn);



                mixer.audioMixer.SetFloat(volumeName, clamped);

                yield return Timing.WaitForSeconds(0.01f);

            }
        }
    }
}
