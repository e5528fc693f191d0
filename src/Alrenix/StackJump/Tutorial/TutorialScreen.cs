/*
 * Pairs one tutorial overlay object with the button it makes the user press.
 */
using UnityEngine;
using UnityEngine.UI;
using Alrenix.StackJump.UI;

namespace Alrenix.StackJump.Tutorial
{
    public class TutorialScreen : MonoBehaviour
    {
        public GameObject screen;
        public Button tutorialButton;
    }
}
