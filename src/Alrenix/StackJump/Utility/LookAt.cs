/*
 * Every frame, turns each eye object so its forward axis points at the target's position.
 */
using UnityEngine;

namespace Alrenix.StackJump.Utility
{
    public class LookAt : MonoBehaviour
    {
        public GameObject[] eyes;

        public GameObject lookAtTarget;


        void Update()
        {
            foreach (GameObject eye in eyes)
            {
                eye.transform.LookAt(lookAtTarget.transform);
            }
        }
    }
}
