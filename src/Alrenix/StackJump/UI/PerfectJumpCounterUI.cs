/*
 * Shows the perfect-jump streak count in endless mode only. The first show activates the panel and
 * plays its move-in tween, and later shows just restart the pulse tween. Hide plays the move-in
 * backwards and deactivates the panel after its duration.
 */
using Alrenix.StackJump.Gameplay;
using UnityEngine;
using UnityEngine.UI;

using Alrenix.StackJump.PlayerController;

using DG.Tweening;

namespace Alrenix.StackJump.UI {
	public class PerfectJumpCounterUI : MonoBehaviour {

		public static PerfectJumpCounterUI instance;
		public Transform content;
		public DOTweenAnimation anim;
		public DOTweenAnimation moveAnim;
		public Text text;

		void Awake() {
			instance = this;
		}

		public void Show(int count) {
			if (GameManager.instance.isEndless()) {
				text.text = count.ToString();
				if (content.gameObject.activeSelf) {
					anim.DORestart();
				} else {
					content.gameObject.SetActive(true);
					moveAnim.DORestart();
				}
			}
		}

		public void Hide() {
			Invoke("DoHide", moveAnim.duration);
			moveAnim.DOPlayBackwards();
		}

		void DoHide() {
			content.gameObject.SetActive(false);
		}

	}
}
