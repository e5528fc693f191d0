using Alrenix.Framework.Stats;
using UnityEngine;

namespace Alrenix.Framework
{
    /// <summary>
    /// Gives CallBackReplace the text that replaces a parameter in a translation: the current
    /// value of the stat named statName.
    /// </summary>
    public class LocalizationCallbackBase : MonoBehaviour
    {
        public string statName;

        public string GetReplacedStat()
        {
            return StatManager.Instance.GetStatValue(statName).GetValue<int>().ToString();
        }
    }
}
