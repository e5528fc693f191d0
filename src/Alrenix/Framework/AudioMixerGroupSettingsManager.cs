/*
 * Collects the AudioMixerGroupSettings components as each registers itself and finds one by the
 * name of its mixer group.
 */
using System.Collections.Generic;
using Alrenix.Framework.Utility;
using UnityEngine;

namespace Alrenix.Framework
{
    public class AudioMixerGroupSettingsManager : Singleton<AudioMixerGroupSettingsManager>
    {
        [HideInInspector]
        public List<AudioMixerGroupSettings> mixerSettingsItems;

        public void AddMixerGroupSettings(AudioMixerGroupSettings setting)
        {
            // The list is created on the first registration, so it stays null until some settings
            // component adds itself.
            if (mixerSettingsItems == null)
            {
                mixerSettingsItems = new List<AudioMixerGroupSettings>();
            }
            mixerSettingsItems.Add(setting);
        }

        /// <summary>
        /// Matching is exact and case-sensitive. With duplicate names the first registered wins,
        /// and an unknown name logs an error and returns null.
        /// </summary>
        public AudioMixerGroupSettings GetMixerGroupSettings(string name)
        {
            for (int i = 0; i < mixerSettingsItems.Count; i++)
            {
                if (mixerSettingsItems[i].mixerGroup.name.Equals(name))
                {
                    return mixerSettingsItems[i];
                }
            }

            Debug.LogError("Mixer Group Settings '" + name + "' does not exist!");

            return null;
        }
    }
}
