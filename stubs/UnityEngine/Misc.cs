// Stand-in for Unity's Animator (states played are recorded), ParticleSystem (plays for its duration, with
// the systems below it), AudioSource (values kept; a played clip runs for its length in unscaled time),
// AudioClip and CanvasGroup (values kept).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] readonly List<string> played = new List<string>();

        public float speed { get; set; } = 1f;
        // The states asked for by Play, oldest first.
        public IReadOnlyList<string> playedStates { get { return played; } }

        public void Play(string stateName, int layer, float normalizedTime) { played.Add(stateName); }
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] double playedAt = double.NegativeInfinity;

        // Unity's default for a new system, in seconds.
        public float duration { get; } = 5f;
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);
        public bool isPlaying { get { return Time.timeD < playedAt + duration; } }

        public void Play()
        {
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                ps.playedAt = Time.timeD;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;
        [NonSerialized] float startTime;
        [NonSerialized] bool seek;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        // The play position in seconds.
        public float time
        {
            get { return playing ? startTime + (float)(Time.unscaledTimeD - startedAt) * pitch : startTime; }
            set
            {
                startTime = value;
                startedAt = Time.unscaledTimeD;
                seek = true;
            }
        }

        public bool isPlaying { get { return playing && clip != null && time < clip.length; } }

        // From the position last set, else from the start.
        public void Play()
        {
            playing = true;
            if (!seek)
                startTime = 0f;
            seek = false;
            startedAt = Time.unscaledTimeD;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
