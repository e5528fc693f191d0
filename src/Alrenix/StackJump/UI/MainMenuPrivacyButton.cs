/*
 * Shows the privacy button only when the SDK reports that GDPR applies, and opens the GDPR
 * settings on click.
 */
using Alrenix.Framework.Utility;
using UnityEngine;
using Voodoo.Sauce.Internal.Privacy;

namespace Alrenix.StackJump.UI
{
    public class MainMenuPrivacyButton : MonoBehaviour
    {
        System.Action onSettingsClosed;

        void Start()
        {
            VoodooSauce.RequestGdprApplicability(OnGdprResult);
        }

        void OnGdprResult(bool result)
        {
            gameObject.SetActive(result);
        }

        public void OpenPrivacySettings()
        {
            VoodooSauce.ShowGDPRSettings(onSettingsClosed);
        }
    }
}
