/*
 * Shows one particle effect from a list by index and hides the rest.
 */
using UnityEngine;

namespace Alrenix.StackJump.FX
{
    public class PerfectJumpParticles : MonoBehaviour
    {
        public ParticleSystem[] particles;


        public void PlayParticles(int i)
        {
            // An index out of range is clamped to the nearest end, so 7 with four effects plays
            // the last one.
            i = Mathf.Clamp(i, 0, particles.Length - 1);

            for (var j = 0; j < particles.Length; j++)
            {
                if (i != j)
                {
                    particles[j].gameObject.SetActive(false);
                }
                else
                {
                    particles[j].gameObject.SetActive(true);
                }
            }

            particles[i].Play();
        }

    }
}
