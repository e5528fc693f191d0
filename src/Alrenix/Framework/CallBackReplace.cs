/*
 * Swaps each listed parameter in the current localized text for the value its callback object
 * returns.
 */
using I2.Loc;
using UnityEngine;

namespace Alrenix.Framework
{
    [RequireComponent(typeof(Localize))]
    public class CallBackReplace : MonoBehaviour
    {
        [System.Serializable]
        public struct ParameterReplace
        {
            public string parameter;
            public LocalizationCallbackBase replaceWith;
        }

        public ParameterReplace[] callbackList;

        /// <summary>
        /// Edits MainTranslation in place, one pair after another, so a later parameter also
        /// matches text inserted by an earlier replacement. An empty translation is left as it is.
        /// </summary>
        public void OnModifyLocalization()
        {
            if (!string.IsNullOrEmpty(Localize.MainTranslation))
            {
                for (int i = 0; i < callbackList.Length; i++)
                {
                    Localize.MainTranslation = Localize.MainTranslation.Replace(callbackList[i].parameter, callbackList[i].replaceWith.GetReplacedStat());
                }
            }
        }
    }
}
