/*
 * Base component whose five animate methods do nothing, so subclasses override only the ones they
 * support and callers can trigger any subclass through this type.
 */
using UnityEngine;

namespace Alrenix.Framework
{
    public class AlrenixAnimation : MonoBehaviour
    {
        public virtual void DoAnimate()
        {

        }

        public virtual void DoAnimateBackwards()
        {

        }

        public virtual void DoAnimateWithoutDelay()
        {

        }

        public virtual void DoAnimateBackwardsWithoutDelay()
        {

        }

        public virtual void DoAnimateBackwardsWithNewDelay(float delay)
        {

        }
    }
}
