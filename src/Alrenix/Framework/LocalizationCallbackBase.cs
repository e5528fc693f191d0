using Alrenix.Framework.Stats;
using UnityEngine;

namespace Alrenix.Framework
{
	/// <summary>
	/// Gives CallBackReplace the text that replaces a parameter in a translation: by default the
	/// current value of the stat named statName. Subclasses may give other text.
	/// </summary>
	public class LocalizationCallbackBase : MonoBehaviour
	{
		public string statName;

		public virtual string GetReplacedStat()
		{
			return StatManager.Instance.GetStatValue(statName).GetValue<int>().ToString();
		}
	}
}
