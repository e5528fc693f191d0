// Stand-in for ClockStone's AudioController (the audio device): each play and stop goes to Log and to
// Debug.Log ("Audio: play X"); it keeps a pitch per audio id (raised by PitchStep on each play, back to 1 on
// ResetPitch), category volumes and the mute flag. Log, pitches, volumes and mute are cleared on Engine.OnReset.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    // "play X" / "stop X", in order.
    public static readonly List<string> Log = new List<string>();
    // Current pitch per audio id; an id not listed plays at 1.
    public static readonly Dictionary<string, float> Pitch = new Dictionary<string, float>();
    // Setting: how much each play of an audio id raises its pitch (none when not listed).
    public static readonly Dictionary<string, float> PitchStep = new Dictionary<string, float>();
    public static readonly Dictionary<string, float> CategoryVolume = new Dictionary<string, float>();
    public static bool Muted { get; private set; }

    static AudioController()
    {
        Engine.OnReset += () =>
        {
            Log.Clear();
            Pitch.Clear();
            CategoryVolume.Clear();
            Muted = false;
        };
    }

    public static void Play(string audioID)
    {
        float pitch = Pitch.TryGetValue(audioID, out float p) ? p : 1f;
        Log.Add("play " + audioID);
        Debug.Log("Audio: play " + audioID + (pitch != 1f ? " pitch " + pitch.ToString("0.00") : "") + (Muted ? " (muted)" : ""));
        if (PitchStep.TryGetValue(audioID, out float step))
            Pitch[audioID] = Mathf.Min(pitch + step, 3f);
    }

    public static void Stop(string audioID)
    {
        Log.Add("stop " + audioID);
        Debug.Log("Audio: stop " + audioID);
    }

    public static void ResetPitch(string audioID)
    {
        Pitch.Remove(audioID);
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        CategoryVolume[name] = volume;
    }

    public static void MuteSound(bool mute)
    {
        Muted = mute;
    }

    public void PlaySound(string audioID)
    {
        Play(audioID);
    }
}
