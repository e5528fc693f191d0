/*
 * Sets its label to the localized level-completed text each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

using Alrenix.StackJump.Themes;

namespace Alrenix.StackJump.UI {
	public class ScoreIndicatorText : MonoBehaviour {

		public Text t;

		void DelayCloseIndicatorText() {
			this.gameObject.SetActive(false);
		}

		void OnEnable() {
			t.text = Lang.Instance().getWord("LEVEL COMPLETED");
		}
	}
}
