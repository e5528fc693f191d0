/*
 * Moves the camera with the player as platforms stack up, and pulls it back to frame the finished
 * stack. goUp starts a coroutine that raises and tilts the camera based on the platform count.
 * moveOut and moveOutRevive stop that coroutine and run a zoom-out that also pushes the fog
 * outwards, and movingOut blocks new climbs while the zoom runs. The revive variant first stores
 * the current pose and fog so that ResetCameraRevive can return to them, and it raises the revive
 * request event when done. resetDistance returns to the pose and fog captured in Start.
 */
using System.Collections;
using Alrenix.StackJump.Level;
using Alrenix.Framework;
using DG.Tweening;
using UnityEngine;

namespace Alrenix.StackJump.Gameplay
{
    /// <summary>
    /// Camera Follow - class that controllers the camera path following the player character.
    /// </summary>
    public class CameraFollow : MonoBehaviour
    {
        public static CameraFollow instance;
        /// <summary>
        /// Added to every computed zoom-out target.
        /// </summary>
        public Vector3 offset = new Vector3(0, 0f, -12.806f);
        public AnimationCurve cameraMoveUpCurve;
        public float cameraMoveUpTime;

        public AnimationCurve finalMoveOutCurve;
        public float finalMoveOutTime;

        public float maxXRotation = 10.0f;

        //max platform count diff to look for to reach max x rotation
        public float maxPlatformsForRotation = 20.0f;
        /// <summary>
        /// Platforms up to this count give no tilt. Tilt grows with each platform above it and
        /// reaches maxXRotation after another maxPlatformsForRotation platforms, which is 25 in all
        /// with the defaults.
        /// </summary>
        public int minimumPlatformsForRotation = 5;

        public float rotationDamping;
        float targetRotation = 0;

        Vector3 finalDistance = Vector3.zero;
        readonly Vector3 zero = Vector3.zero;

        private System.Collections.IEnumerator goUpCoroutine = null;

        private Vector3 startPos;
        private Quaternion startRot;
        private float startingZPos;

        float cameraFogStart;
        float cameraFogEnd;

        Vector3 revivePosition;
        Quaternion reviveRotation;

        public float reviveFogStart;
        public float reviveFogEnd;

        public bool movingOut;
        private int upRoutineID;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            startPos = transform.position;
            startRot = transform.rotation;
            float cameraZ = startPos.z;
            Vector3 playerPosition = Player.Instance.transform.position;
            // startingZPos is the camera's starting z distance from the player and serves as the
            // radius for the climb target. Player.Instance must exist when Start runs.
            startingZPos = Mathf.Abs(cameraZ - playerPosition.z);

            cameraFogStart = RenderSettings.fogStartDistance;
            cameraFogEnd = RenderSettings.fogEndDistance;
        }
        
        public void resetDistance()
        {
            //stop the previous up coroutine if it is still going
            if (goUpCoroutine != null) StopCoroutine(goUpCoroutine);
            finalDistance = zero;

            //reset target rotation to 0
            targetRotation = 0;

            transform.position = startPos;
            transform.rotation = startRot;

            // Fog goes back to the values read in Start.
            revertCameraChanges();

            GL.InvalidateState();
        }

        public void revertCameraChanges()
        {
            RenderSettings.fogStartDistance = cameraFogStart;
            RenderSettings.fogEndDistance = cameraFogEnd;
        }

        public void ResetCameraRevive()
        {
            transform.position = revivePosition;
            transform.rotation = reviveRotation;
            RenderSettings.fogStartDistance = reviveFogStart;
            RenderSettings.fogEndDistance = reviveFogEnd;
        }

        IEnumerator moveOut(float time)
        {
            movingOut = true;

            float TimeMod = GameManager.instance.GetTimeMod();
            Vector3 startingPosition = transform.position;
            Quaternion startingRotation = transform.rotation;
            // deltaZ is how far the camera moves back, and the fog band shifts by the same amount
            // so the visible range moves with the camera. A camera at z -12 moving to -40 gives a
            // deltaZ of 28, so a fog start of 10 becomes 38.
            float deltaZ = transform.position.z - finalDistance.z;

            float fogStartTarget = cameraFogStart + deltaZ;
            float fogEndTarget = cameraFogEnd + deltaZ;

            Debug.LogFormat("fogStart {0} fogEnd {1} deltaZ {2}", cameraFogStart, cameraFogEnd, deltaZ);
            float timer = 0;
            while (timer < time)
            {
                float delta = finalMoveOutCurve.Evaluate(timer / time);
                transform.position = Vector3.Lerp(startingPosition, finalDistance, delta);
                transform.rotation = Quaternion.Lerp(startingRotation, Quaternion.identity, delta);

                // Fog blends from the values read in Start, not from the fog in effect when the
                // zoom began.
                RenderSettings.fogStartDistance = Mathf.Lerp(cameraFogStart, fogStartTarget, delta);
                RenderSettings.fogEndDistance = Mathf.Lerp(cameraFogEnd, fogEndTarget, delta);

                // GameManager's time modifier is read once at the start, so the zoom lasts time
                // divided by that modifier: a time of 1 with a modifier of 2 takes 0.5 s.
                timer += Time.deltaTime * TimeMod;
                yield return null;
            }

            RenderSettings.fogStartDistance = fogStartTarget;
            RenderSettings.fogEndDistance = fogEndTarget;

            // The loop ends before the curve reaches its final sample, so the pose and fog are
            // pinned to their targets afterwards.
            transform.position = finalDistance;
            transform.rotation = Quaternion.identity;

            movingOut = false;

            GameManager.instance.unhideButton();
        }

        IEnumerator moveOutRevive(float time)
        {
            movingOut = true;
            float TimeMod = GameManager.instance.GetTimeMod();

            Vector3 startingPosition = transform.position;
            Quaternion startingRotation = transform.rotation;

            // These are saved before any movement, so ResetCameraRevive restores the pose and fog
            // from just before the zoom.
            revivePosition = transform.position;
            reviveRotation = transform.rotation;

            reviveFogStart = RenderSettings.fogStartDistance;
            reviveFogEnd = RenderSettings.fogEndDistance;

            float deltaZ = transform.position.z - finalDistance.z;

            float fogStartTarget = cameraFogStart + deltaZ;
            float fogEndTarget = cameraFogEnd + deltaZ;

            Debug.LogFormat("fogStart {0} fogEnd {1} deltaZ {2}", cameraFogStart, cameraFogEnd, deltaZ);

            float timer = 0;
            while (timer < time)
            {
                float delta = finalMoveOutCurve.Evaluate(timer / time);
                transform.position = Vector3.Lerp(startingPosition, finalDistance, delta);
                transform.rotation = Quaternion.Lerp(startingRotation, Quaternion.identity, delta);

                RenderSettings.fogStartDistance = Mathf.Lerp(cameraFogStart, fogStartTarget, delta);
                RenderSettings.fogEndDistance = Mathf.Lerp(cameraFogEnd, fogEndTarget, delta);

                timer += Time.deltaTime * TimeMod;
                yield return null;
            }

            RenderSettings.fogStartDistance = fogStartTarget;
            RenderSettings.fogEndDistance = fogEndTarget;

            transform.position = finalDistance;
            transform.rotation = Quaternion.identity;

            movingOut = false;

            // The revive request is raised only after the zoom finishes.
            Framework.Events.GameEventManager.Instance.Notify("OnReviveRequestEvent", new Framework.Events.GameEventArgs());

        }

        public void goUp()
        {
            if (!movingOut)
            {
                // upRoutineID goes up on every start. Older coroutines compare their id against it
                // and leave their loop even if StopCoroutine did not reach them.
                if (goUpCoroutine != null) StopCoroutine(goUpCoroutine);
                //generate new coroutine id, used to stop a previously started coroutine
                goUpCoroutine = goUpCoor(++upRoutineID);
                StartCoroutine(goUpCoroutine);
            }
        }

        /// <summary>
        /// Computes a target tilt and position once, then eases toward them each frame until
        /// cameraMoveUpTime passes, a zoom-out begins or a newer climb replaces it. With the
        /// default limits, 15 platforms gives a difference of 10 and 10/20 = 0.5, so the tilt is 5
        /// degrees. Fewer than 5 platforms clamps to 0.
        /// </summary>
        IEnumerator goUpCoor(int coid)
        {
            //adjust rotation according to platform number
            int platformsCountDiff = (ChunksManager.instance.currentPlatformsCount - minimumPlatformsForRotation);

            //limit how many platforms are used for rotation
            float tRot = maxXRotation * Mathf.Clamp01(platformsCountDiff / maxPlatformsForRotation);

            float objPositionY = Player.Instance.transform.position.y;
            float objPositionZ = Player.Instance.transform.position.z;

            float timer = 0;
            //adjust height according to angle
            float rad = (Mathf.Deg2Rad * (tRot - 90));
            // The target sits on a circle around the player, 12 units in y and startingZPos in z,
            // at an angle of tRot minus 90 degrees. At zero tilt it is startPos.y above the
            // player's height and startingZPos behind the player. A 5 degree tilt adds about 1.05
            // to the height.
            float y = startPos.y + Mathf.Cos(rad * 1) * 12f + objPositionY;
            float z = Mathf.Sin(rad) * (startingZPos) + objPositionZ;
            
            while (timer < cameraMoveUpTime && !movingOut && coid == upRoutineID)
            {
                float delta = cameraMoveUpCurve.Evaluate(timer / cameraMoveUpTime);

                var vec = transform.position;
                var sZ = vec.z;
                var sY = vec.y;
                // Each frame adds the absolute gap times the curve value to the current position.
                // With a non-negative curve value, y and z never decrease, and the step shrinks as
                // the camera nears the target.
                vec.y = sY + (Mathf.Abs(sY - y) * delta);
                vec.z = sZ + (Mathf.Abs(sZ - z) * delta);

                transform.position = vec;

                timer += Time.deltaTime;

                Quaternion targetRot = Quaternion.Euler(tRot, transform.eulerAngles.y, transform.eulerAngles.z);
                // Rotation eases toward the tilt separately from the curve, at a rate set by
                // rotationDamping.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * rotationDamping);

                yield return null;
            }
        }

        public void moveOut(Bounds containerBounds, float time = 0)
        {
            if (time == 0) time = finalMoveOutTime;
            // This is the distance at which the full height of the bounds fits the vertical field
            // of view: a height of 20 with a 60 degree field gives 10 / tan 30° ≈ 17.3. The target
            // height is the vertical centre of the bounds.
            float distance = (containerBounds.size.y * 0.5f) / Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float height = containerBounds.min.y + containerBounds.size.y * 0.5f;

            // When the distance is negative no zoom runs, and the button is shown at once, as the
            // coroutine would have done at its end.
            if (distance >= 0)
            {
                finalDistance = new Vector3(transform.position.x, height, (-distance)) + offset;

                //stop the upgoing coroutine if it is still going
                if (goUpCoroutine != null) StopCoroutine(goUpCoroutine);
                StartCoroutine(moveOut(time));
            }
            else
            {
                GameManager.instance.unhideButton();
            }

        }

        public void moveOutRevive(Bounds containerBounds, float time = 0)
        {
            if (time == 0) time = finalMoveOutTime;
            float distance = (containerBounds.size.y * 0.5f) / Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float height = containerBounds.min.y + containerBounds.size.y * 0.5f;

            if (distance >= 0)
            {
                finalDistance = new Vector3(transform.position.x, height, (-distance)) + offset;

                //stop the upgoing coroutine if it is still going
                if (goUpCoroutine != null) StopCoroutine(goUpCoroutine);
                StartCoroutine(moveOutRevive(time));
            }
            else
            {
                // Even without a zoom, the revive request is still raised so the revive flow
                // continues.
                Framework.Events.GameEventManager.Instance.Notify("OnReviveRequestEvent", new Framework.Events.GameEventArgs());
            }

        }


        public void StartAnimationFromCurrentPosition(string id)
        {
            var anims = GetComponents<DOTweenAnimation>();

            foreach (DOTweenAnimation anim in anims)
            {
                // Every tween on the object is paused. Only tweens with the given id have their
                // relative start read again from the current position, and then they are restarted
                // by id.
                anim.DOPause();

                if (anim.id == id)
                    anim.ReEvaluateRelativeTweenStart();
            }
            DOTween.Restart(id, true);
        }

        public void SetZPosForAnimation(float zpos, string id)
        {
            var anims = GetComponents<DOTweenAnimation>();

            foreach (DOTweenAnimation anim in anims)
            {
                // Only move tweens with this id get the new end z. Their other axes keep their
                // values.
                if (anim.id == id && anim.animationType == DG.Tweening.Core.DOTweenAnimationType.Move)
                {
                    anim.endValueV3.z = zpos;
                }
            }
        }

    }
}
