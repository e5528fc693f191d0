/*
 * Destroys its object once the timer, counted down by scaled frame time, falls below zero.
 */
using UnityEngine;

namespace Alrenix.StackJump.Utility
{
    public class SelfDestruct : MonoBehaviour
    {
        public float SDTimer = 5.0f;
    
        void Update ()
        {
            SDTimer -= Time.deltaTime;
            if(SDTimer < 0)
                Destroy(gameObject);
        }   
   }
}
