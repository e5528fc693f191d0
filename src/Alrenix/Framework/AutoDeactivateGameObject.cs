/*
 * Deactivates its GameObject activateAfterSeconds after each enable, and disabling it sooner
 * cancels the pending call.
 */
using UnityEngine;

namespace Alrenix.Framework
{
    public class AutoDeactivateGameObject : MonoBehaviour
    {
        public float activateAfterSeconds;

        void OnEnable()
        {
            Invoke("Disable", activateAfterSeconds);
        }

        private void OnDisable()
        {
            CancelInvoke("Disable");
            // Disabling only this component deactivates the whole object as well.
            gameObject.SetActive(false);

        }

        void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
