using UnityEngine;

public class AndroidHapticFeedbackManager : MonoBehaviour
{
    /// <summary>
    /// Static and created on the first call, so every instance shares one Java handle that is kept
    /// for the app's life.
    /// </summary>
    private static HapticFeedbackManager mHapticFeedbackManager;

    /// <summary>
    /// Triggers haptic feedback.
    /// Creates and initializes the HapticFeedbackManager if it's not already initialized.
    /// </summary>

    public static void HapticFeedback(VibrationManager.VibrationType type)
    {
        if (mHapticFeedbackManager == null)
        {
            mHapticFeedbackManager = new HapticFeedbackManager();
        }
        // Every type except Null plays the same VIRTUAL_KEY feedback, so strengths are not told
        // apart. Null still creates the manager.
        switch (type) {
            case VibrationManager.VibrationType.Null :
                break;
            case VibrationManager.VibrationType.Light:
            case VibrationManager.VibrationType.Medium:
            case VibrationManager.VibrationType.Heavy:
            case VibrationManager.VibrationType.Warning:
            case VibrationManager.VibrationType.Error:
            case VibrationManager.VibrationType.Success:
            case VibrationManager.VibrationType.SelectionChange:
                // The bool result is dropped. false means the view did not perform the feedback.
                _ = mHapticFeedbackManager.Execute((int)HapticFeedbackConstants.VIRTUAL_KEY);
                break;
        }
    }

    /// <summary>
    /// Represents Android haptic feedback constants, which indicate a haptic feedback type.
    /// </summary>
    public enum HapticFeedbackConstants
    {
        /// <summary>
        /// 1 is Android's HapticFeedbackConstants.VIRTUAL_KEY value.
        /// </summary>
        VIRTUAL_KEY = 1,
    }

    /// <summary>
    /// Class with Android haptic feedback logic.
    /// </summary>
    private class HapticFeedbackManager
    {
        private AndroidJavaObject UnityPlayer;

        /// <summary>
        /// Initializes the HapticFeedbackManager instance.
        /// </summary>
        public HapticFeedbackManager()
        {
            AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject mCurrentActivity = UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            // Reads the activity's mUnityPlayer field. performHapticFeedback is then called on
            // that view.
            UnityPlayer = mCurrentActivity.Get<AndroidJavaObject>("mUnityPlayer");
        }

        /// <summary>
        /// Triggers haptic feedback.
        /// </summary>
        public bool Execute(int feedbackType)
        {
            return UnityPlayer.Call<bool>("performHapticFeedback", feedbackType);
        }
    }
}
