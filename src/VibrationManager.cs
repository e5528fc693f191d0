/*
 * Holds one on/off flag for haptic feedback and passes Vibrate calls to
 * AndroidHapticFeedbackManager only when both that flag and useAndroidVibrationForTesting are set.
 * Start hides the button and clears the flag when testing is off, ToggleActive flips it, and
 * OnDestroy stores it in PlayerPrefs.
 */
using Alrenix.Framework.Utility;
using UnityEngine;
using UnityEngine.UI;

public class VibrationManager : Singleton<VibrationManager>
{
    public GameObject vibrationButton;
    public Toggle vibrationToggle;

    public bool useAndroidVibrationForTesting;

    const string vibrationActivatedSaveKey = "vibrationActivatedSaveKey";

    private bool vibrationsActive = true;

    private void Start()
    {
        if (!useAndroidVibrationForTesting)
        {
            vibrationButton.SetActive(false);
            vibrationsActive = false;
        }
    }

    public void ToggleActive()
    {
        vibrationsActive = !vibrationsActive;
        // Shows the toggle's graphic to match the new state; turning on gives one heavy pulse as
        // feedback.
        vibrationToggle.graphic.gameObject.SetActive(vibrationsActive);

        if(vibrationsActive)
            Vibrate(VibrationType.Heavy);
    }
    private void OnDestroy()
    {
        PlayerPrefs.SetInt(vibrationActivatedSaveKey, vibrationsActive ? 0 : 1);
    }

    public void Vibrate(VibrationType type)
    {
        if (vibrationsActive && useAndroidVibrationForTesting)
        {
            AndroidHapticFeedbackManager.HapticFeedback(type);
        }
    }

    public enum VibrationType
    {
        Null = 0,
        Light = 1,
        Medium = 2,
        Heavy = 3,
        Warning = 4,
        Error = 5,
        Success = 6,
        SelectionChange = 7
    }
}
