/*
 * Stores the mute choice in PlayerPrefs under PPMuteAudio and fades AudioController category
 * volumes between a soft and a full level. Awake puts the instance in a static field, and Start
 * applies the stored mute state, which also sets the main menu's audio toggle.
 */
using System.Collections;
using System.Collections.Generic;
using Alrenix.StackJump.UI;
using UnityEngine;
using UnityEngine.Audio;

public class AudioVolumizer : MonoBehaviour {
    public static AudioVolumizer instance;
    public float musicFadeInTime = 0.5f, musicFadeOutTime = 0.5f, musicSoftVolume = 0.4f, musicFullVolume = 1;

    void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start() {
        if(PlayerPrefs.GetInt("PPMuteAudio") == 1)
            Mute(true);
        else
            Mute(false);
    }

    public void SetVolumeLow(string categoryName) {
        AudioController.SetCategoryVolume(categoryName, musicSoftVolume);
    }
   
    public void DecreaseVolume(string categoryName) {
        StartCoroutine(SetVolume(musicFullVolume, musicSoftVolume, categoryName, musicFadeInTime));
    }

    public void IncreaseVolume(string categoryName) {
        StartCoroutine(SetVolume(musicSoftVolume, musicFullVolume, categoryName, musicFadeOutTime));
    }

	/// <summary>
	/// Linear fade with a step about every 0.01 seconds. From 1 to 0.4 over 0.5 seconds, the volume
	/// at 0.25 seconds is 1 + (-0.6 × 0.5) = 0.7. The last call sets the value to exactly the
	/// target, because the loop can stop short of it or pass it.
	/// </summary>
	IEnumerator SetVolume (float from, float to, string categoryName, float duration){
		float curDuration = 0;
		float dif = to - from;
		while(curDuration < duration){
			curDuration += Time.deltaTime;

			float curValue = curDuration / duration;
	
			float newVolume = from + dif * curValue;
	
			AudioController.SetCategoryVolume(categoryName, newVolume);
			yield return new WaitForSeconds(0.01f);
		}
		AudioController.SetCategoryVolume(categoryName, to);
	}
    
    /// <summary>
    /// Here true means sound on: it stores 0 and calls MuteSound(false), the opposite of what Mute
    /// does with the same argument.
    /// </summary>
    public void MuteAudio(bool mute) {
        PlayerPrefs.SetInt("PPMuteAudio", mute ? 0 : 1);
        AudioController.MuteSound(!mute);
    }

    public void Mute(bool mute) {
        PlayerPrefs.SetInt("PPMuteAudio", mute ? 1 : 0);
        AudioController.MuteSound(mute);
        MainMenu.instance.audioToggle.isOn = !mute;
    }

    /// <summary>
    /// Any stored value other than 1, including a missing key that reads as 0, counts as unmuted,
    /// so the toggle mutes.
    /// </summary>
    public void ToggleMute() {
        Mute(PlayerPrefs.GetInt("PPMuteAudio") != 1);
    }
}
