/*
 * Declares an empty component with no fields or behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.StackJump.UI
{
    public class PauseButton : MonoBehaviour
    {
       
    }
}
