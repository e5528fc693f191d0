/*
 * Controls the player character of a stack-jumping game. Jump, called from outside, lifts the body
 * along a curve and drops it back. OnCollisionEnter then sorts each contact into a ground landing,
 * a clean landing on a platform top, or a hit on a platform side or fireball. Clean landings feed
 * the perfect-streak logic, which compares each platform's Y rotation with the previous one, moves
 * through PerfectJumpSequences, adds score and can start fever mode. Failed landings pass through
 * onCollisionFailure to Death, which either ends the game or, once per endless run, freezes it and
 * waits for revive events. Small static pools reuse the streak particle and bonus-text objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alrenix.StackJump;
using Alrenix.Framework.Events;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.Level;
using Alrenix.StackJump.UI;
using Alrenix.StackJump.LevelManager;
using Alrenix.StackJump.FX;
using Alrenix.Framework.Utility;
using System.Linq;
using DG.Tweening;

namespace Alrenix.StackJump.Gameplay
{
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Per-tier settings of a perfect streak. JumpCount controls how many landings stay on this
        /// tier before HandlePerfectJump moves on, Score is added for each scoring landing, and
        /// Animation returns newAnimation as the particle prefab.
        /// </summary>
        [System.Serializable]
		public struct PerfectJumpSequence
        {
            public int JumpCount;
            public int Score;
            public GameObject oldAnimation;
            public GameObject newAnimation;
            public GameObject Animation
            {
                get { return newAnimation; }
            }
        }


        /// <summary>
        /// Size of the sideways push that Death applies at the contact point when the player is
        /// knocked off a platform.
        /// </summary>
        public float collisionForce = 1500f;
        public float eyeMaxAngle = 40f;
        public float eyeTransitionTime = 1f;
        public float jumpTransitionTime = 1f;
        /// <summary>
        /// Seconds that a jump requested in the air through runTimer stays queued before
        /// ignoreImmediateJump drops it.
        /// </summary>
        public float jumpQueueTimeout = 0.2f;
        /// <summary>
        /// Height offset that jump lerps toward, scaled by jumpAnimationCurve. The body is snapped
        /// back to its start height once the curve ends.
        /// </summary>
        public float jumpDelta = 1.3f;
        [System.NonSerialized]
        public float perfectLenience = 0.48f;//px
        private int perfectJumpStreakToVibrate = 11; // from 12th perfect jump onwards we use stronger Vibration
        /// <summary>
        /// OnEnable sets this to the last enabled Player, and Jump reads its Animator through it.
        /// </summary>
        public static Player Instance;
        public GameObject[] eyes;
        public AnimationCurve eyeAnimationCurve;
        public AnimationCurve jumpAnimationCurve;
        Rigidbody rb;
        [System.NonSerialized]
        public bool canUpdate;
        /// <summary>
        /// Jump clears this through forbidJumping, and every collision sets it again. The jump
        /// coroutine waits on it before running a queued jump.
        /// </summary>
        private bool iCanJump = true;
        WaitForSeconds jumpDelay = new WaitForSeconds(0.3f);
        /// <summary>
        /// handleEyes sets this from the platform direction, or to 0, which returns the eyes to
        /// their rest position.
        /// </summary>
        int lookDirection = 1;
        Animator _animator;
        /// <summary>
        /// Lazy cache: the Animator is looked up on first use and then reused.
        /// </summary>
        Animator animator {
            get {
                if(_animator == null)
                {
                    return _animator = GetComponent<Animator>();
                }

                return _animator;
            }
        }
        Collider c;
        IEnumerator changeEyeDirCoor;
        IEnumerator jumpCoor;
        bool immediateJump;
        CameraFollow cameraFollow;
        /// <summary>
        /// Rest x of each eye, recorded in OnEnable. changeEyeDirection offsets the eyes from these
        /// values, so they never drift.
        /// </summary>
        float[] eyesPositions;
        /// <summary>
        /// Elapsed time of the current jump. It is set above 0 when a jump starts and advanced each
        /// fixed step. A handled landing resets it to 0. OnCollisionEnter reads it to reject
        /// contacts in the first half of a jump, and jumpRotate stops once it is back to 0.
        /// </summary>
        float jumpTimer;

        /// <summary>
        /// Effects parented to the player, such as fireball flames, which StartGame destroys.
        /// </summary>
        List<GameObject> activeEffects;

        [System.NonSerialized]
        public int jumpCount;
        [System.NonSerialized]
        public int perfectJumpCount;
        [System.NonSerialized]
        public int currencyCount;
        [SerializeField]
        public List<PerfectJumpSequence> PerfectJumpSequences;
        public bool IsWaitingBeforeRevive()
        {
            return waitingBeforeRevive;
        }

        public bool IsWaitingAfterRevive()
        {
            return waitingAfterRevive;
        }

        /// <summary>
        /// Platforms of the current perfect streak, in landing order. All of them flash on each
        /// scoring landing, and the last entry lets HandlePerfectJump ignore a second contact with
        /// the same platform.
        /// </summary>
        public List<Platform> Platforms;

        public GameObject PerfectJumpBonusText;

        public GameObject FeverModeEffect;

        /// <summary>
        /// Y rotation of the platform from the last streak landing.
        /// </summary>
        float PerfectLastJumpX;
        /// <summary>
        /// PerfectJumpCounter counts landings on the current tier, PerfectJumpActiveSequence
        /// indexes PerfectJumpSequences, and PerfectJumpTotal counts the whole streak including its
        /// starting landing. All three are cleared together on a broken streak, death, revive and
        /// StartGame.
        /// </summary>
        int PerfectJumpCounter;
        int PerfectJumpActiveSequence;
        public int PerfectJumpTotal;
        bool enableFeverMode;
        GameObject feverModeObject;
        bool disableForce;
        /// <summary>
        /// The collision that caused the last death. The revive code reads its platform for
        /// position and eye direction.
        /// </summary>
        Collision deathContact;
        bool reviveUsed;
        /// <summary>
        /// True from a successful revive until ReviveAfterDelay. While it is set, both collision
        /// handlers ignore landings.
        /// </summary>
        bool waitingAfterRevive;
        /// <summary>
        /// Set while the game is frozen awaiting a revive answer. Jump does nothing while this is
        /// true.
        /// </summary>
        bool waitingBeforeRevive;
        /// <summary>
        /// Recorded in Start. A successful revive moves the player back here before lifting it onto
        /// the death platform.
        /// </summary>
        Vector3 startPosition;
        Quaternion startRotation;

        /// <summary>
        /// Resets counters, streak, fever, revive and physics state for a new run. The velocity is
        /// zeroed after the body is made non-kinematic, so no motion from the previous run carries
        /// over.
        /// </summary>
        public void StartGame()
        {
            jumpCount = 0;
            perfectJumpCount = 0;
            currencyCount = 0;
            PerfectJumpCounterUI.instance.Hide();
            PerfectJumpCounter = 0;
            PerfectJumpActiveSequence = 0;
            PerfectJumpTotal = 0;
            if (enableFeverMode)
                DisableFeverMode();
            AudioController.ResetPitch("Perfect");
            reviveUsed = false;
            canUpdate = true;
            rb.isKinematic = false;
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            cameraFollow = Camera.main.GetComponent<CameraFollow>();
            // Invoke calls handleEyeOnStart by name after 0.2 s, which aims the eyes at platform
            // 0.
            Invoke("handleEyeOnStart", 0.2f);
            perfectLenience = GameManager.instance.PerfectJumpPrecision;

            // Clears the trails so no streak is drawn from where the previous run ended.
            TrailRenderer[] trails = GetComponentsInChildren<TrailRenderer>();
            for (int i = 0; i < trails.Length; i++)
                trails[i].Clear();

            foreach (var item in activeEffects)
            {
                // Effects already destroyed elsewhere test false here and are skipped. The list is
                // emptied afterwards either way.
                if (item)
                    Destroy(item);
            }
            activeEffects.Clear();
        }

        void handleEyeOnStart()
        {
            handleEyes(0);
        }

		/// <summary>
		/// Prewarms the pools by creating the particle object and both alternating bonus texts at
		/// 99999 on every axis, far from play, so later perfect landings reuse them.
		/// PerfectJumpSequences needs at least one entry.
		/// </summary>
		void Awake()
		{
            activeEffects = new List<GameObject>();
            
            var anim = InstantiatePool(PerfectJumpSequences[0].Animation , new Vector3(99999,99999,99999), Quaternion.identity);
			anim.GetComponent<PerfectJumpParticles>().PlayParticles(0);

			var bonus = InstantiatePoolAlternate(PerfectJumpBonusText, new Vector3(99999,99999,99999), Quaternion.identity);
            bonus.GetComponent<TextMesh>().text = "+" + (0);
            
            var bonus2 = InstantiatePoolAlternate(PerfectJumpBonusText, new Vector3(99999,99999,99999), Quaternion.identity);
            bonus2.GetComponent<TextMesh>().text = "+" + (0);
		}

        /// <summary>
        /// Caches components and the eyes' rest x. A null eye keeps 0 and is skipped later.
        /// Platforms is replaced with an empty list each time the player is enabled.
        /// </summary>
        public void OnEnable()
        {
            Instance = this;
            rb = GetComponent<Rigidbody>();
            c = GetComponent<Collider>();
            eyesPositions = new float[eyes.Length];
            for (int i = 0; i < eyes.Length; i++)
            {
                if (eyes[i] != null)
                    eyesPositions[i] = eyes[i].transform.localPosition.x;
            }

            Platforms = new List<Platform>();
        }

        /// <summary>
        /// Slides up to two eyes from their current x to rest x minus 0.06 times lookDirection. For
        /// example, rest 0.1 with lookDirection 1 targets 0.04, and lookDirection 0 returns to 0.1.
        /// The slide follows eyeAnimationCurve over eyeTransitionTime.
        /// </summary>
        IEnumerator changeEyeDirection()
        {
            if (eyes.Length == 0) yield break;
            

            float timer = 0;
            GameObject eye1 = eyes[0];
            GameObject eye2 = null;
            if (eyes.Length>1)
                eye2 = eyes[1];

            Vector3 pos = Vector2.zero;
            float startPosition = 0;
            float targetPosition = 0;
            if (eye1 != null)
            {
                pos = eye1.transform.localPosition;
                startPosition = pos.x;
                targetPosition = eyesPositions[0] + 0.06f * lookDirection * -1;
            }

            Vector3 pos2 = Vector2.zero;
            float startPosition2 = 0;
            float targetPosition2 = 0;
            if (eye2 != null)
            {
                pos2 = eye2.transform.localPosition;
                startPosition2 = pos2.x;
                targetPosition2 = eyesPositions[1] + 0.06f * lookDirection * -1;
            }

            

            // Advances by unscaled time, so Time.timeScale does not slow or stop the slide.
            while (timer < eyeTransitionTime)
            {
                float currentAnimationProgress = eyeAnimationCurve.Evaluate(timer / eyeTransitionTime);
                if (eye1 != null)
                {
                    pos.x = Mathf.Lerp(startPosition, targetPosition, currentAnimationProgress);
                    eye1.transform.localPosition = pos;
                }
                if (eye2 != null)
                {
                    pos2.x = Mathf.Lerp(startPosition2, targetPosition2, currentAnimationProgress);
                    eye2.transform.localPosition = pos2;
                }

                timer += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Sorts each contact in order: ignored while not updating, then a ground landing, then a
        /// platform contact that fails or succeeds. A queued jump fires only after a ground landing
        /// or a successful platform landing.
        /// </summary>
        void OnCollisionEnter(Collision col)
        {
            // After death or DisablePlayer, contacts only re-enable jumping.
            if (!canUpdate)
            {
                iCanJump = true;
                return;
            }
            // A contact in the first half of a jump counts as failed. With jumpTransitionTime 1,
            // any jumpTimer in (0, 0.5] fails.
            bool retryJump = jumpTimer > 0 && jumpTimer <= jumpTransitionTime * 0.5f;
            Debug.Log("Landed with jumpTimer at " + jumpTimer + " / " + jumpTransitionTime);
            
            bool didHitFireball = false;
            if (col.transform.GetComponent<Platform>() 
                && col.transform.GetComponent<Platform>().isFireball) 
            {
                didHitFireball = true;
            }
            // A contact whose root object's name contains "Environment" counts as ground. It stops
            // all motion and does no scoring.
            if (col.transform.root.name.Contains("Environment"))//landed on the ground?
            {
                
                AudioController.Play("CharacterLand");
                jumpTimer = 0;
                iCanJump = true;
                Debug.LogFormat("immediateJump {0}", immediateJump);
                rb.velocity = Vector3.zero;
                rb.angularVelocity = Vector3.zero;
                if (immediateJump)
                {
                    immediateJump = false;
                    Jump();
                }
                return;
            }

            bool failedImpact = false;

            // The player must be more than 0.85 above the platform's pivot. With the platform at y
            // 2, a player at y 2.85 or lower has struck its side.
            if (transform.position.y <= col.transform.position.y + 0.85f)//we hit the platform wall
            {
                failedImpact = true;
            }

            failedImpact |= retryJump;
            failedImpact |= didHitFireball;
            

            // Stops the rise so the coroutine's next MovePosition cannot override the landing.
            if (jumpCoor != null)
                StopCoroutine(jumpCoor);
            if (failedImpact)
            {
                onCollisionFailure(col, false);
            }
            else
            {
                onCollisionSuccess(col);
            }

            // Flames are parented to the player and kept in activeEffects so StartGame can remove
            // them.
            if(didHitFireball)
            {
                activeEffects.Add(Instantiate(LevelManager.LevelManager.instance.levelSettings.fireParticles, transform));
            }

            iCanJump = true;
            if (!failedImpact && immediateJump)
            {
                immediateJump = false;
                Jump();

            }
        }

        /// <summary>
        /// Subscribed to both the unsuccessful and refused revive events. It ends the game and
        /// clears the streak platforms.
        /// </summary>
        void ReviveUnsuccesful(object sender, GameEventArgs args)
        {
            LevelingManager.Instance.IsStillAlive = false;
            Platforms.Clear();
            GameManager.instance.GameOver(true);
        }

        /// <summary>
        /// Restores play after an accepted revive. It clears the streak and fever, resets the
        /// camera, then places the player on top of the platform it died on. That platform is moved
        /// to its final position, and a grace period begins during which collisions are ignored.
        /// </summary>
        void ReviveSuccesful(object sender, GameEventArgs args)
        {
            canUpdate = true;
            reviveUsed = true;
            PerfectJumpActiveSequence = 0;
            PerfectJumpCounter = 0;
            PerfectJumpTotal = 0;
            if (enableFeverMode)
                DisableFeverMode();

            AudioController.ResetPitch("Perfect");

            cameraFollow.ResetCameraRevive();

            // Locks horizontal position and rotation with gravity off, undoing Death's release of
            // the body.
            rb.constraints = RigidbodyConstraints.FreezePositionX |
                            RigidbodyConstraints.FreezePositionZ |
                            RigidbodyConstraints.FreezeRotation;

            rb.useGravity = false;
            transform.position = startPosition;
            transform.rotation = startRotation;
            // Places the player a full collider height above the platform's pivot. A platform at y
            // 5 with extents.y 0.2 puts the player at y 5.4.
            if (deathContact.gameObject.GetComponent<Collider>() != null) {
                transform.position = new Vector3(transform.position.x, deathContact.transform.position.y + deathContact.gameObject.GetComponent<Collider>().bounds.extents.y * 2, transform.position.z);
            }

            var platform = deathContact.gameObject.GetComponent<Platform>();
            platform.MoveToFinalPosition();

            waitingAfterRevive = true;
            waitingBeforeRevive = false;
            // The eyes are aimed almost at once. After GameManager.reviveResetTime,
            // ReviveAfterDelay ends the grace period and unfreezes the game.
            Invoke("ReviveAfterMiniDelay", 0.01f);
            Invoke("ReviveAfterDelay", GameManager.instance.reviveResetTime);
            
        }

        void ReviveAfterMiniDelay()
        {
            handleEyes(deathContact.gameObject.GetComponent<Platform>().idx);
        }
		void ReviveAfterDelay()
		{
			waitingAfterRevive = false;
			handleEyes(deathContact.gameObject.GetComponent<Platform>().idx);
            Platforms.Clear();
            GameManager.instance.SetFrozen(false);
		}
        /// <summary>
        /// Ignored during the post-revive grace period. The contact and force flag are stored for
        /// Death and the revive code.
        /// </summary>
        void onCollisionFailure(Collision col, bool disableForce = false)
        {
            if (!waitingAfterRevive)
            {
                this.disableForce = disableForce;
                
                deathContact = col;
                // Only one revive per run, and only in endless mode. Otherwise the game ends at
                // once.
                if (!reviveUsed && GameManager.instance.isEndless())//try revive
                {
                    waitingBeforeRevive = true;
                    canUpdate = false;
                    GameManager.instance.SetFrozen(true);
                    Death(false);
                }
                else
                {
                    Death(true);
                }
            }
        }
        /// <summary>
        /// Stops updates and either ends the game or starts the revive camera move. It then frees
        /// the rigidbody so gravity and a push knock the player away, clears the streak and fever,
        /// and plays the death sounds.
        /// </summary>
        void Death(bool reset)
        {
            Debug.LogFormat("<color=red> {0}</color>", "CONTACT");
            canUpdate = false;
            
            if (reset)
            {
                if (LevelingManager.Instance)
                {
                    LevelingManager.Instance.IsStillAlive = false;
                }
                GameManager.instance.GameOver();
            }
            else
            {
                VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.Heavy);
                Camera.main.GetComponent<CameraFollow>().moveOutRevive(ChunksManager.instance.calculateContainerBoundsEndless());
            }
            if (rb != null)
            {
                rb.constraints = RigidbodyConstraints.None;
                rb.useGravity = true;
            }

            // A platform hit pushes the player sideways by collisionForce in the platform's
            // direction. Otherwise, or when disableForce is set, it pushes forward by 300. Both
            // apply at the first contact point.
            var platform = deathContact.gameObject.GetComponent<Platform>();
            if (platform && !disableForce)
            {
                float dir = platform.GetDirection();
                if (rb != null)
                {
                    rb.AddForceAtPosition(Vector3.left * collisionForce * dir, deathContact.contacts[0].point);
                }

            }
            else
            {
                if (rb != null) {
                    rb.AddForceAtPosition(Vector3.forward * 300f, deathContact.contacts[0].point);
                }
            }

            PerfectJumpCounterUI.instance.Hide();
            PerfectJumpCounter = 0;
            PerfectJumpActiveSequence = 0;
            PerfectJumpTotal = 0;
            if (enableFeverMode)
                DisableFeverMode();
            AudioController.ResetPitch("Perfect");

            // During a revive wait the streak platforms are kept. ReviveAfterDelay or
            // ReviveUnsuccesful clears them later.
            if (reset)
                Platforms.Clear();

            AudioController.Play("CharacterDeath");
            AudioController.Play(ThemeBuilder.ThemeString("theme{X}Death"));
        }

        /// <summary>
        /// Handles a clean landing on a platform top. It scores the perfect streak where the mode
        /// allows, settles the body, notifies the platform, turns the eyes and raises the camera.
        /// </summary>
        void onCollisionSuccess(Collision col)
        {
            if (waitingAfterRevive)
                return;

            Platform platform = col.gameObject.GetComponent<Platform>();
            // Sets the platform's targetX to where it was when the player landed.
            platform.targetX = platform.transform.position.x;    
                
            // Perfect landings are scored in Endless mode, and in PerfectJumps mode only after the
            // game has started.
            if (GameManager.instance.gameMode == LevelSettings.GameMode.Endless ||
                (GameManager.instance.gameMode == LevelSettings.GameMode.PerfectJumps && GameManager.instance.gameStarted)) 
            {
                perfectJump = HandlePerfectJump(platform);

                // In PerfectJumps mode, a landing that is not perfect fails. disableForce true
                // makes Death use the forward push.
                if(!perfectJump && GameManager.instance.gameMode == LevelSettings.GameMode.PerfectJumps)
                {
                    onCollisionFailure(col, true);
                    return;
                }
            }

            Debug.LogFormat("<color=green> {0}</color>", "NO CONTACT");
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            jumpTimer = 0;

            // Vibration runs only here, so it depends on stopOnCollision too.
            if (platform && GameManager.instance.stopOnCollision)
            {
                platform.onPlayerJumped();
                HandleJumpVibration();
            }

            // The eyes turn toward the next platform's direction. On the last platform, -1 centres
            // them.
            if (!ChunksManager.instance.isLastPlatform(platform.idx))
                handleEyes(platform.idx);
            else
                handleEyes(-1);
            cameraFollow.goUp();

            AudioController.Play("CharacterLand");
        }

        /// <summary>
        /// Picks the vibration strength from the streak count shown on screen. perfectJump holds
        /// whatever the last HandlePerfectJump call returned.
        /// </summary>
        private void HandleJumpVibration()
        {
            if (!GameManager.instance.gameStarted)
                return;

            if (perfectJump)
            {
                // PerfectJumpTotal 12 gives 11 and a heavy vibration. A total of 2 to 11 gives a
                // medium one, and 1 gives a light one.
                int shownStreak = PerfectJumpTotal - 1;
                if (shownStreak >= perfectJumpStreakToVibrate)
                {
                    VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.Heavy);
                }
                else if (shownStreak > 0)
                {
                    VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.Medium);
                }
                else
                {
                    VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.Light);
                }

            }
            else
            {
                VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.Light);
            }
        }

        /// <summary>
        /// Decides whether a landing keeps the perfect streak. A landing whose platform Y rotation
        /// differs from the last by less than perfectLenience extends it, and any other landing
        /// starts a new streak from this platform. Scoring landings add score, show effects and
        /// notify listeners. Returns true for perfect landings, and also for the first landing of a
        /// fresh streak.
        /// </summary>
        private bool HandlePerfectJump(Platform platform)
        {
            bool perfectJump = false;
            // A repeated contact with the streak's latest platform is not scored and leaves the
            // streak untouched.
            if (Platforms.Count > 0 && platform == Platforms[Platforms.Count - 1])
                return false;
            // diff is the absolute change in Y rotation since the last streak landing.
            float currentJumpX = platform.transform.localEulerAngles.y;

            float diff = Mathf.Abs(platform.GetDirection() > 0f ? currentJumpX - PerfectLastJumpX : PerfectLastJumpX - currentJumpX);
            
            // No streak is active, so this landing only starts one and the lenience check does not
            // apply.
            bool first = PerfectJumpActiveSequence == 0 && PerfectJumpCounter == 0;
            // The streak breaks. This landing becomes the start of a new streak but still returns
            // false.
            if(!first && diff >= perfectLenience)
            {
                PerfectJumpCounterUI.instance.Hide();
                PerfectJumpCounter = 0;
                PerfectJumpActiveSequence = 0;
                PerfectJumpTotal = 0;
                
                Platforms.Clear();

                first = true;
                perfectJump = false;
                AudioController.ResetPitch("Perfect");
            }
            else
            {
                perfectJump = true;
            }
            

            if (first || diff < perfectLenience)
            {
                int lastSequence = PerfectJumpActiveSequence;
                
                PerfectJumpCounter++;
                PerfectJumpTotal++;
                PerfectLastJumpX = currentJumpX;

                var sequence = PerfectJumpSequences[PerfectJumpActiveSequence];

                // Tier 0 advances once the counter exceeds JumpCount, and later tiers advance once
                // they reach it. With JumpCount 3 that is the 4th landing on tier 0 and the 3rd on
                // later tiers. The last tier never advances.
                if (PerfectJumpCounter > sequence.JumpCount || PerfectJumpCounter >= sequence.JumpCount && PerfectJumpActiveSequence > 0)
                {
                    if (PerfectJumpActiveSequence < PerfectJumpSequences.Count - 1)
                        PerfectJumpActiveSequence++;
                    PerfectJumpCounter = 0;
                }

                // sequence was read before the active sequence advanced, so score and fever use the
                // sequence this landing belongs to. Fever starts when that score equals the last
                // sequence's score.
                var sequenceScore = sequence.Score;
                var finalSequence = PerfectJumpSequences[PerfectJumpSequences.Count - 1];
                if(sequenceScore == finalSequence.Score && !enableFeverMode)
                {
                    EnableFeverMode();
                }

                // The platform is added even on a starting landing, so it flashes with the rest
                // later.
                Platforms.Add(platform);
                // The starting landing is not scored, so the UI shows PerfectJumpTotal minus 1.
                // Three aligned landings in a row show 2 and add the score twice.
                if (!first)
                {
                    // The cheer plays once the shown count reaches 5.
                    if (PerfectJumpTotal - 1 == 5)
                    {
                        AudioController.Play(ThemeBuilder.ThemeString("theme{X}Cheer"));
                    }
                    PerfectJumpCounterUI.instance.Show(PerfectJumpTotal - 1);

                    if(GameManager.instance.isEndless())
                        SingletonClass<GameEventManager>.Instance.Notify("OnScoreIncrease", new GameEventArgs(sequence.Score));

                    // Only sequence.Score is added here. The bonus text below also adds
                    // LevelingManager's PerfectJumpScore, but only in what it shows.
                    ChunksManager.instance.Score += sequence.Score;
                    if (sequence.Animation != null)
                    {
                        var obj = InstantiatePool(sequence.Animation, new Vector3(0, platform.transform.position.y + 0.5f, transform.position.z - 0.65f), Quaternion.identity);
                        // Particles play with the tier index from before this landing advanced it.
                        obj.GetComponent<PerfectJumpParticles>().PlayParticles(lastSequence);

                        if (GameManager.instance.gameMode != LevelSettings.GameMode.PerfectJumps)
                        {
                            var bonus = InstantiatePoolAlternate(PerfectJumpBonusText, new Vector3(0, platform.transform.position.y + 0.5f, transform.position.z - 0.65f), Quaternion.identity);
                            bonus.GetComponent<TextMesh>().text = "+" + (sequence.Score + LevelingManager.Instance.PerfectJumpScore);
                        }
                    }
                    perfectJumpCount++;


                    SingletonClass<GameEventManager>.Instance.Notify("OnPerfectJump", new GameEventArgs(1));

                    AudioController.Play("Perfect");
                
                    foreach (var item in Platforms)
                    {
                        item.Flash();
                    }
                }
            }

            // Any landing that is not perfect ends fever mode.
            if (!perfectJump && enableFeverMode)
                DisableFeverMode();

            return perfectJump;
        }

        /// <summary>
        /// Only when GameManager allows fever: replaces any earlier effect with a new one parented
        /// at the player's origin and sets the flag.
        /// </summary>
        void EnableFeverMode()
        {
            if (GameManager.instance.enableFeverMode)
            {
                if(feverModeObject != null)
                {
                    Destroy(feverModeObject);
                }

                feverModeObject = Instantiate(FeverModeEffect, transform);
                
                feverModeObject.transform.localPosition = Vector3.zero;
                enableFeverMode = true;
                
            }
        }

        /// <summary>
        /// Clears the flag and destroys the effect if one exists.
        /// </summary>
        public void DisableFeverMode()
        {
            enableFeverMode = false;
            if (feverModeObject != null)
            {
                Destroy(feverModeObject);
            }
        }

        /// <summary>
        /// Static, so the pool is shared by every Player and outlives a single instance.
        /// </summary>
        static GameObject poolInstance;

        /// <summary>
        /// The first call instantiates the prefab and schedules no hide. Later calls move and
        /// reactivate the same object, ignore the prefab argument, and reschedule hiding for 3 s
        /// from now.
        /// </summary>
        GameObject InstantiatePool(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            if(poolInstance == null)
                return poolInstance = Instantiate(prefab, pos, rot);
            else
            {
                poolInstance.transform.position = pos;
                poolInstance.transform.rotation = rot;
                poolInstance.SetActive(true);
                CancelInvoke("DisablePoolOverTime");
                Invoke("DisablePoolOverTime", 3f);
                return poolInstance;
            }
        }

        void DisablePoolOverTime()
        {
            poolInstance.SetActive(false);
        }

        static GameObject poolInstance1;
        static GameObject poolInstance2;

        int lastID = -1;

        /// <summary>
        /// Alternates between two shared objects so two bonus texts can be visible at once. Each
        /// reuse rewinds and restarts its DOTween animations and hides the object 1.5 s later. Any
        /// earlier hide timer is cancelled first.
        /// </summary>
        GameObject InstantiatePoolAlternate(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            // lastID starts at -1, so calls go to slot 0, 1, 0, 1 and so on. Awake's two calls
            // create both slots.
            if(lastID == 0)
            {
                lastID = 1;
            }
            else
            {
                lastID = 0;
            }

            if(lastID == 0)
            {
                if(poolInstance1 == null)
                {
                    return poolInstance1 = Instantiate(prefab, pos, rot);
                }
                else
                {
                    // Rewinds tweens targeting the object before moving it, so they don't snap it
                    // back afterwards.
                    DG.Tweening.DOTween.Rewind(poolInstance1);
                    poolInstance1.transform.position = pos;
                    poolInstance1.transform.rotation = rot;
                    poolInstance1.SetActive(true);

                    var components = poolInstance1.GetComponents<DOTweenAnimation>();
                    foreach(var comp in components)
                    {
                        comp.DORestart(true);
                    }
                    
                    CancelInvoke("DisablePool1OverTime");
                    Invoke("DisablePool1OverTime", 1.5f);
                    return poolInstance1;
                }
            }
            else
            {
                if(poolInstance2 == null)
                {
                    return poolInstance2 = Instantiate(prefab, pos, rot);
                }
                else
                {
                    DG.Tweening.DOTween.Rewind(poolInstance2);
                    poolInstance2.transform.position = pos;
                    poolInstance2.transform.rotation = rot;
                    poolInstance2.SetActive(true);
                    
                    var components = poolInstance2.GetComponents<DOTweenAnimation>();
                    foreach(var comp in components)
                    {
                        comp.DORestart(true);
                    }

                    CancelInvoke("DisablePool2OverTime");
                    Invoke("DisablePool2OverTime", 1.5f);
                    return poolInstance2;
                }
            }

            
        }

        void DisablePool1OverTime()
        {
            poolInstance1.SetActive(false);
        }

        void DisablePool2OverTime()
        {
            poolInstance2.SetActive(false);
        }

        /// <summary>
        /// Sets lookDirection from the platform at idx (-1 gives 0, and reverse flips the sign). It
        /// then restarts the eye coroutine, so only one slide runs at a time.
        /// </summary>
        void handleEyes(int idx, bool reverse = false)
        {
            if (idx == -1)
                lookDirection = 0;
            else
            {
                lookDirection = ChunksManager.instance.getPlatformDirection(idx);
            }
            if (reverse)
                lookDirection *= -1;

            if (changeEyeDirCoor != null)
                StopCoroutine(changeEyeDirCoor);
            changeEyeDirCoor = changeEyeDirection();
            StartCoroutine(changeEyeDirCoor);

        }

        /// <summary>
        /// Stops collision handling and clears the streak platforms.
        /// </summary>
        public void DisablePlayer()
		{
			canUpdate = false;
            Platforms.Clear();
		}

        public void forbidJumping()
        {
            iCanJump = false;
        }

        public bool canJump()
        {
            return iCanJump;
        }

        bool perfectJump;
        /// <summary>
        /// Does nothing while a revive is pending. It blocks further jumps until a collision,
        /// restarts the Jump animation at speed 1, replaces any running jump coroutine, plays
        /// sounds, counts the jump and raises OnJump.
        /// </summary>
        public void Jump()
        {            
            
            if (!waitingBeforeRevive)
            {
                forbidJumping();

                float speed = 1f;

                // Goes through the static Instance, so it reaches this object's Animator only
                // while this is the last enabled Player.
                Instance.GetComponent<Animator>().speed = speed;
                animator.Play("Jump", -1, 0f);
                
                if (jumpCoor != null)
                    StopCoroutine(jumpCoor);

                jumpCoor = jump(speed);
                StartCoroutine(jumpCoor);
                AudioController.Play("CharacterJump");
                AudioController.Play("Jump");
                jumpCount++;
                SingletonClass<GameEventManager>.Instance.Notify("OnJump", new GameEventArgs(1));
            }
        }

        /// <summary>
        /// Moves the body on physics steps from its start y toward start plus jumpDelta, shaped by
        /// jumpAnimationCurve. During fever it also spins the player.
        /// </summary>
        IEnumerator jump(float speed = 1f)
        {
            jumpTimer = 0.01f;
            if (enableFeverMode)
            {
                StartCoroutine(jumpRotate());
            }

			float timer = 0;
			Vector3 pos = rb.transform.position;
			float startPosition = pos.y;
			float targetPosition = startPosition + jumpDelta;

			while (timer < jumpTransitionTime)
			{
				float currentAnimationProgress = jumpAnimationCurve.Evaluate(timer / jumpTransitionTime);
				pos.y = Mathf.Lerp(startPosition, targetPosition, currentAnimationProgress);
				rb.MovePosition(pos);
				transform.position = pos;
                // jumpTimer mirrors the coroutine's elapsed time, which OnCollisionEnter reads.
                timer = jumpTimer = timer + Time.fixedDeltaTime * speed;
				yield return new WaitForFixedUpdate();
			}

            // Returns the body to its start height once the curve ends.
            Vector3 vec = rb.position;
            vec.y = startPosition;
            rb.MovePosition(vec);
            transform.position = vec;

            // Holds until a collision allows jumping again, then stops drift and runs a queued
            // jump.
            yield return new WaitUntil(() =>
                iCanJump
            );
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            if (immediateJump)
            {
                immediateJump = false;
                Jump();
            }
		}

        /// <summary>
        /// During fever, turns the player one full turn about Y over 0.9 × jumpTransitionTime, for
        /// example 400°/s when that time is 1 s. It stops early once a landing resets jumpTimer,
        /// then restores the starting rotation.
        /// </summary>
        IEnumerator jumpRotate()
        {
            Quaternion startRot = transform.rotation;
            
            float timer = 0;

            float jumpTime = jumpTransitionTime * 0.9f;

            while (timer < jumpTime && jumpTimer > 0)
            {
                
                transform.Rotate(Vector3.up, (Time.deltaTime * 360) / jumpTime);

                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            transform.rotation = startRot;
            yield return null;
        }

        /// <summary>
        /// Plays the Celebration state from its start.
        /// </summary>
        public void RunFinished()
        {
            animator.Play("Celebration", -1, 0f);
        }

        public void ResetAnimation()
        {
            animator.Play("Idle", -1, 0f);
        }

        private void ignoreImmediateJump()
        {
            immediateJump = false;
            Debug.Log("cancel jump immediate");
        }

        /// <summary>
        /// Queues a jump requested while airborne. The next qualifying landing runs it, unless
        /// jumpQueueTimeout passes first.
        /// </summary>
        public void runTimer()
        {
            immediateJump = true;
            Debug.Log("jump while in air");
            Invoke("ignoreImmediateJump", jumpQueueTimeout);
        }

		/// <summary>
		/// Subscribes the revive handlers and records the pose that a successful revive returns to.
		/// </summary>
		private void Start()
		{
			SingletonClass<GameEventManager>.Instance.Subscribe("OnReviveAccepted", ReviveSuccesful);
            SingletonClass<GameEventManager>.Instance.Subscribe("OnReviveUnsuccessful", ReviveUnsuccesful);
            SingletonClass<GameEventManager>.Instance.Subscribe("OnReviveRefused", ReviveUnsuccesful);
			startPosition = transform.position;
			startRotation = transform.rotation;
		}

		/// <summary>
		/// Removes the same three subscriptions so the event manager keeps no handlers of a
		/// destroyed player.
		/// </summary>
		private void OnDestroy()
		{
			SingletonClass<GameEventManager>.Instance.Unsubscribe("OnReviveAccepted", ReviveSuccesful);
            SingletonClass<GameEventManager>.Instance.Unsubscribe("OnReviveUnsuccessful", ReviveUnsuccesful);
            SingletonClass<GameEventManager>.Instance.Unsubscribe("OnReviveRefused", ReviveUnsuccesful);
		}
	}
}
