using System.Collections;
using Alrenix.StackJump.Gameplay;
using UnityEngine;

namespace Alrenix.StackJump.Level
{
    /// <summary>
    /// A block of the tower. Its pivot stands on the tower's axis at its height and the block
    /// reaches out from it along local z to where the player stands (yaw 180 puts it in front).
    /// It starts Distance degrees round to the side of Direction (behind the tower for 180) and
    /// swings into place at Speed degrees a second, setting off DelayAfterLevelStart seconds into
    /// the run's clock. The yaw it stops at is what perfect landings compare. A fireball keeps
    /// swinging through and out the other side.
    /// </summary>
    public class Platform : MonoBehaviour
    {
        const float PlacedYaw = 180f;

        public int idx;
        public bool isFireball;
        public float targetX;

        PlatformValues values;
        float clock;
        float height;
        float remaining;
        bool initialized;
        bool stopped;
        bool frozen;
        IEnumerator flashing;
        Color[] colors;

        /// <summary>
        /// gameStartedTime is the run's clock at this moment; values are on that clock.
        /// </summary>
        public void initialize(PlatformValues values, float gameStartedTime)
        {
            this.values = values;
            clock = gameStartedTime;
            height = ChunksManager.instance.currentPlatformY;
            initialized = true;
            stopped = false;
            Place();
        }

        void Update()
        {
            if (!initialized || stopped || frozen || !GameManager.instance.gameStarted || Time.timeScale <= 0)
                return;
            // The run's clock does not speed up with the time scale, as in ChunksManager.
            clock += Time.deltaTime / Time.timeScale;
            Place();
        }

        void Place()
        {
            float travelled = Mathf.Max(0, clock - values.DelayAfterLevelStart) * values.Speed;
            remaining = values.Distance - travelled;
            float end = isFireball ? -values.Distance : 0;
            if (remaining <= end)
            {
                remaining = end;
                stopped = true;
            }
            transform.localPosition = new Vector3(0, height, 0);
            transform.localEulerAngles = new Vector3(0, PlacedYaw - values.Direction * remaining, 0);
        }

        public float GetDirection()
        {
            return values.Direction;
        }

        /// <summary>
        /// The player landed on top: the block stops where it is and the landing counts.
        /// </summary>
        public void onPlayerJumped()
        {
            stopped = true;
            ChunksManager.instance.platformOnPlace(gameObject);
            if (ChunksManager.instance.completionCheck(idx))
                GameManager.instance.LevelCompleted();
        }

        public void MoveToFinalPosition()
        {
            clock = values.DelayAfterLevelStart + values.TimeToTravel;
            Place();
            stopped = true;
        }

        public bool IsDestinationReached()
        {
            return remaining <= 0;
        }

        public void GameOver()
        {
            stopped = true;
        }

        public void SetFrozen(bool frozen)
        {
            this.frozen = frozen;
        }

        /// <summary>
        /// Brightens the block's materials toward white along ChunksManager's blockFlashCurve.
        /// </summary>
        public void Flash()
        {
            if (flashing != null)
                StopCoroutine(flashing);
            flashing = DoFlash();
            StartCoroutine(flashing);
        }

        IEnumerator DoFlash()
        {
            // The colours are taken before the first flash, so a flash cut short by the next one
            // still returns to them.
            Material[] materials = GetComponent<Renderer>().materials;
            if (colors == null)
            {
                colors = new Color[materials.Length];
                for (int i = 0; i < materials.Length; i++)
                    colors[i] = materials[i].color;
            }

            float duration = ChunksManager.instance.blockFlashDuration;
            for (float timer = 0; timer < duration; timer += Time.deltaTime)
            {
                float amount = ChunksManager.instance.blockFlashCurve.Evaluate(timer / duration);
                for (int i = 0; i < materials.Length; i++)
                    materials[i].color = Color.Lerp(colors[i], Color.white, amount);
                yield return null;
            }
            for (int i = 0; i < materials.Length; i++)
                materials[i].color = colors[i];
            flashing = null;
        }
    }
}
