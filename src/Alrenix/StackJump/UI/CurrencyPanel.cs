/*
 * Shows and hides the currency panel's first child with a DOTween animation on the same object,
 * tracking the intended state in isActive. Hiding plays the tween backwards and deactivates the
 * child once it ends; showing cancels a pending hide.
 */
using UnityEngine;
using DG.Tweening;

namespace Alrenix.StackJump.UI
{
    public class CurrencyPanel : MonoBehaviour
    {
        public static CurrencyPanel instance;

        private GameObject _child;
        private DOTweenAnimation _animation;

        /// <summary>
        /// Starts true, so Show does nothing until Hide has run, unless currency is disabled.
        /// </summary>
        public bool isActive = true;

        GameObject child
        {
            get { return _child != null ? _child : _child = transform.GetChild(0).gameObject; }
        }

        DOTweenAnimation animation
        {
            get { return _animation != null ? _animation : _animation = GetComponent<DOTweenAnimation>(); }
        }

        void Awake()
        {
            instance = this;
        }

        public void Show()
        {
            if (!isActive && Alrenix.StackJump.Gameplay.GameManager.instance.CurrencyEnabled())
            {
                CancelInvoke("DoHide");
                isActive = true;
                child.SetActive(true);
                animation.DORestart();
            }
            else if(!Alrenix.StackJump.Gameplay.GameManager.instance.CurrencyEnabled())
            {
                // With currency disabled, the child is hidden at once and isActive is left
                // unchanged.
                DoHide();
            }
        }

        public void Hide()
        {
            if (isActive)
            {
                // The child is deactivated only after the tween's duration, so it stays visible
                // while animating out.
                Invoke("DoHide", animation.duration);
                isActive = false;
                animation.DOPlayBackwards();
            }
        }

        void DoHide()
        {
            child.SetActive(false);
        }
    }
}
