// Stand-in for DOTween Pro's DOTweenAnimation component: one tween of its own transform (Move = localPosition
// to endValueV3, Scale = localScale to endValueV3) with id, delay, duration and ease; its tween targets the
// GameObject, so the static DOTween calls reach it by id or by GameObject. autoPlay plays it on Start.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public enum DOTweenAnimationType
    {
        None,
        Move,
        Scale
    }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public bool autoPlay = true;
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public AnimationCurve easeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public DOTweenAnimationType animationType;
        public float endValueFloat;
        public Vector3 endValueV3;

        [System.NonSerialized]
        AnimationTween tween;

        // The tween is made on first use and belongs to this component only (a copy made by Instantiate makes its own).
        AnimationTween Tw
        {
            get
            {
                if (tween == null || !ReferenceEquals(tween.owner, this))
                {
                    tween = new AnimationTween(this);
                    DOTween.Add(tween);
                }
                return tween;
            }
        }

        void Awake()
        {
            _ = Tw;
        }

        void Start()
        {
            if (autoPlay)
                Tw.PlayDirection(false);
        }

        void OnDestroy()
        {
            if (tween != null && ReferenceEquals(tween.owner, this))
                tween.Kill();
        }

        public void DOPlay()
        {
            Tw.Prepare();
            Tw.playing = true;
        }

        public void DOPlayForward() { Tw.PlayDirection(false); }

        public void DOPlayBackwards() { Tw.PlayDirection(true); }

        public void DOPause() { Tw.playing = false; }

        public void DORestart() { Tw.Restart(true, false); }

        public void DORestart(bool fromHere) { Tw.Restart(true, fromHere); }

        public void DORewind() { Tw.Rewind(); }

        public void DOComplete() { Tw.Complete(); }

        // Takes the current value as the new start, so a restart goes on from here.
        public void ReEvaluateRelativeTweenStart()
        {
            Tw.Startup();
            Tw.started = true;
        }

        sealed class AnimationTween : Tweener
        {
            internal readonly DOTweenAnimation owner;
            Vector3 startValue;
            Vector3 endValue;

            internal AnimationTween(DOTweenAnimation a)
            {
                owner = a;
                target = a.gameObject;
                autoKill = false;
                playing = false;
                prepared = false;
            }

            internal override object Id { get { return owner.id; } }

            internal override void Refresh()
            {
                duration = owner.duration;
                delay = owner.delay;
                ease = owner.easeType;
                curve = owner.easeCurve;
                endValue = owner.endValueV3;
            }

            internal override void Startup()
            {
                startValue = Read();
            }

            internal override void Apply(float t)
            {
                Vector3 v = startValue + (endValue - startValue) * t;
                if (owner.animationType == DOTweenAnimationType.Move)
                    owner.transform.localPosition = v;
                else if (owner.animationType == DOTweenAnimationType.Scale)
                    owner.transform.localScale = v;
            }

            Vector3 Read()
            {
                if (owner.animationType == DOTweenAnimationType.Move)
                    return owner.transform.localPosition;
                if (owner.animationType == DOTweenAnimationType.Scale)
                    return owner.transform.localScale;
                return Vector3.zero;
            }
        }
    }
}
