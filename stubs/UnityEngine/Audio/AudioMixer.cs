// Stand-in for Unity's UnityEngine.Audio.AudioMixer and AudioMixerGroup: a mixer keeps its exposed
// float parameters by name and knows its groups. The host makes them: new AudioMixer(), then
// new AudioMixerGroup(mixer, "Music"), and sets the authored levels with SetFloat.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        internal readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        // False for a parameter never set, as Unity answers for one the mixer does not expose.
        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.FindAll(g => g.name.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        readonly AudioMixer mixer;

        public AudioMixerGroup(AudioMixer mixer, string name)
        {
            this.mixer = mixer;
            this.name = name;
            mixer.groups.Add(this);
        }

        public AudioMixer audioMixer { get { return mixer; } }
    }
}
