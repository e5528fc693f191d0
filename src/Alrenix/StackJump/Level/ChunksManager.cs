using Alrenix.StackJump.Gameplay;
using Alrenix.Framework.Events;
using System.Collections.Generic;
using Alrenix.StackJump.LevelManager;
using Alrenix.Framework.Utility;
using Alrenix.StackJump.Themes;
using LevelData = Alrenix.StackJump.LevelManager.LevelData;
using UnityEngine;
using UnityEngine.UI;
using Alrenix.NativeSupport;
using System;

namespace Alrenix.StackJump.Level
{
    /// <summary>
    /// Singleton that builds the tower for one run, times each block's arrival, extends it in
    /// endless mode and tracks score, landed count and the bounds of landed blocks.
    /// </summary>
    public class ChunksManager : MonoBehaviour
    {
        public static ChunksManager instance;
        public Transform chunksContainer;
        public float timescaleIncrease;

        public float platformStartDistance = 20;
        private int currentPlatformDirection = 1;
        private float lastDirection = -1;

        private int _score;
        public Text scoreCounter;

        [Header("Stack Speeds")]
        public float lowSpeed; // Lowest speed stacks can have
        public float highSpeed; // Heighest speed stacks can have
        [Header("Stack Intervals")]
        public float lowInterval; // Gap between stacks (seconds) 
        public float highInterval;
        [Header("Stack Clusters")]
        public int lowClusterSize;
        public int highClusterSize;

        private int levelNumber;
        private float gameStartedTime;
        private float gameTime;

        [HideInInspector]
        public float currentPlatformY;

        private int theme;

        private int[] order;

        private int totalOrderCount;

        private Bounds currentPlatformsBounds;

        [HideInInspector]
        public int currentPlatformsCount;

        public int highScore;
        public float averageScore;
        public int todayScore;
        public int previousScore;

        public float landHeight;
        public AnimationCurve blockFlashCurve;
        public float blockFlashDuration = 0.5f;

        List<GameObject> currentPlatforms;
        private int nextCoin;

        public LevelData levelData;

        void Awake()
        {
            // Set in Awake so other scripts can reach this through instance from their Start or
            // later; a second ChunksManager would replace the first.
            instance = this;

            highScore = PlayerPrefs.GetInt("PPHighScore", 0);
            averageScore = PlayerPrefs.GetFloat("PPAverageScore", 0);
            todayScore = PlayerPrefs.GetInt("PPTodayScore", 0);
            previousScore = PlayerPrefs.GetInt("PPScore", 0);
        }

        void Start()
        {
            // Range is exclusive of its int max, so the +1 makes currencyRangeMax itself a
            // possible gap between coins.
            nextCoin = UnityEngine.Random.Range(GameManager.instance.currencyRangeMin, GameManager.instance.currencyRangeMax + 1);
        }

        public int Score
        {
            get { return _score; }

            set
            {
                _score = value;
                // Before the run starts the label only updates for a zero value, so a reset still
                // clears it while other writes stay silent.
                if(GameManager.instance.gameStarted||value==0){
                    scoreCounter.text = _score.ToString() + "";
                }
            }
        }

        // Temp variables to keep count for spawning/calculating gameplay stacks.
        private float globalNextInterval,
                        globalCurrentHitTime,
                        globalLastDelay;

        private List<float> speedValues,
                            intervalValues,
                            directionValues;

        private List<PlatformValues> pValuesList = null;

        int towerSize = 0;

        void Update()
        {
            // Rendering and the game clock both stop while the game is paused or the run is waiting
            // before or after a revive, so those pauses add nothing to gameTime.
            if(!GameManager.instance.gameStarted || Time.timeScale == 0 || Player.Instance.IsWaitingBeforeRevive() || Player.Instance.IsWaitingAfterRevive())
            {
                return;
            }

            // Dividing by timeScale gives time that does not speed up with the rising timeScale;
            // at timeScale 2 a 0.016 deltaTime adds 0.008.
            gameTime += Time.deltaTime/Time.timeScale;

            // Destroyed blocks read as false and are skipped; blocks higher than
            // disableRenderingAbovePlayerY above the player are hidden.
            for (int i = 0;i<currentPlatforms.Count ;i++ ){
                if(currentPlatforms[i] && currentPlatforms[i].GetComponent<MeshRenderer>()){
                    Vector3 platformPosition = currentPlatforms[i].transform.position;
                    float y = platformPosition.y;
                    if( y > Player.Instance.transform.position.y + disableRenderingAbovePlayerY ){
                        currentPlatforms[i].GetComponent<MeshRenderer>().enabled=false;
                    }else{
                        currentPlatforms[i].GetComponent<MeshRenderer>().enabled=true;
                    }
                }
            }
        }

        public void InitValues(float _gameStartedTime)
        {
            // The argument is ignored, so every run's clock starts from zero.
            gameStartedTime = 0;
            gameTime = gameStartedTime;

            currentPlatformsBounds = new Bounds();
            currentPlatformsCount = 0;

            currentPlatformY = 0;
            landHeight = 0f;

            currentPlatforms = new List<GameObject>();

            // Reset so the first landing of the new run, at any height of zero or more, counts as
            // a new highest block.
            lastPlaced = -1;
            
            // Get level number
            levelNumber = GameManager.instance.levelNumber;
            // Get theme index
            theme = ThemeBuilder.instance.getTheme();
        }

        /// <summary>
        /// Returns a cluster of identical values, so consecutive blocks share one random speed or
        /// interval until the cluster is used up.
        /// </summary>
        List<float> createParamTable(float min, float max)
        {
            List<float> output = new List<float>();
            int clusterSize = getRandomClusterSize();
            float rangeValue = UnityEngine.Random.Range(min, max);
            for (int i = 0; i < clusterSize; i++)
            {
                output.Add( rangeValue );
            }
            return output;
        }

        List<float> createDirectionTable()
        {
            List<float> output = new List<float>();
            int clusterSize = getRandomClusterSize();
            // A direction cluster uses the current side and then flips it, so clusters alternate
            // sides; with sizes 2 and 3 this gives -1,-1,1,1,1.
            float currentDirection = lastDirection;
            for (int i = 0; i < clusterSize; i++)
            {
                output.Add( currentDirection );
            }
            if (lastDirection == -1)
            {
                lastDirection = 1;
            }
            else
            {
                lastDirection = -1;
            }
            return output;
        }

        int getRandomClusterSize()
        {
            // The int overload excludes its max, so the +1 lets highClusterSize itself be chosen.
            return UnityEngine.Random.Range(lowClusterSize, highClusterSize+1);
        }

        /**
         * Calculates when each stack will reach its hitbox position. Done once upon play to reduce game load (hopefully). 
         * Sets every variable of the respectful Platform script of each stack gameobject.
         */
        public void calculateJumpIntervals()
        {
            // Create the order of the towers based off the total amount of stacks to spawn (based off the current level).
            order = new int[levelNumber];
            // order holds one random theme block index per block, so its length equals levelNumber
            // and is later used as the tower height.
            int numOfStackObj = ThemeBuilder.instance.getActiveTheme().stackObjects.Length;
            for (int i = 0; i < levelNumber; i++)
            {
                order[i] = UnityEngine.Random.Range(0, numOfStackObj);
            }
            Shuffle(order);

            speedValues = createParamTable(lowSpeed, highSpeed);
            intervalValues = createParamTable(lowInterval, highInterval);
            directionValues = createDirectionTable();

            pValuesList = new List<PlatformValues>();

            // Y scale is a constant 20 distance from the size of the platform hitbox to where the stack spawns in.
            float yScale = 180;

            // Setups basic time offsets for stacks before the gameplay starts.
            float currentHitTime = 0;
            float nextInterval = 0;
            globalNextInterval = 0;
            globalLastDelay = 0;

            for (int i = 0; i < levelNumber; i++)
            {
                // Generates more speed/interval/direction values if it runs out before the stacks for the current level are fully spawned in.
                if (speedValues.Count == 0)
                {
                    speedValues = createParamTable(lowSpeed, highSpeed);
                }
                if (intervalValues.Count == 0)
                {
                    intervalValues = createParamTable(lowInterval, highInterval);
                }
                if (directionValues.Count == 0)
                {
                    directionValues = createDirectionTable();
                }

                // Grabs new stack and instantiates it at level from the random order generated.
                GameObject newStack;

                newStack = ThemeBuilder.instance.getActiveTheme().stackObjects[order[i]];
                if (newStack == null)
                {
                    Debug.LogError(string.Format("Failed to get platform - check your current theme's settings! (Theme: {0})", ThemeBuilder.instance.getActiveTheme().name));
                }
                float yOffset = 0;

                GameObject toAdd = Instantiate(newStack, chunksContainer);
                toAdd.transform.localPosition = Vector3.zero;
                Platform platformScript = toAdd.GetComponent<Platform>();
                // idx starts at 1, matching the landed count used by completionCheck.
                platformScript.idx = i+1;
                if (GameManager.instance.gameMode == LevelSettings.GameMode.Endless && GameManager.instance.CurrencyEnabled() )
                {
                    // Counts down once per block; when it reaches zero a coin is attached to this
                    // block and the countdown restarts at a new random gap.
                    nextCoin--;
                    if (nextCoin <= 0)
                    {
                        var obj = Instantiate<GameObject>(GameManager.instance.currencyObject, toAdd.transform);
                        obj.transform.localPosition = new Vector3(0, GameManager.instance.currencyVerticalOffset, 8.7F);
                        nextCoin = UnityEngine.Random.Range(GameManager.instance.currencyRangeMin, GameManager.instance.currencyRangeMax + 1);
                    }
                }

                currentPlatforms.Add(toAdd);

                // yOffset is always zero here, so distance is 180 for every block.
                float distance = yScale - yOffset * 0.5F;

                //Sets up platform data to send in platform script.
                PlatformValues data = new PlatformValues()
                {
                    Speed = speedValues[0],
                    Delay = intervalValues[0],
                    Direction = directionValues[0],
                    DelayAfterLevelStart = 0,
                    Distance = distance
                };

                // Remove picked, important for tempeoral placing
                speedValues.RemoveAt(0);
                intervalValues.RemoveAt(0);
                directionValues.RemoveAt(0);

                //// Sets offsets and remaining time values, not sure on variables yet...
                if (i == 0)
                {
                    data.DelayAfterLevelStart = 0;
                    // The first block sets the time reference: with speed 60 it arrives at 3, and
                    // the next block is due data.Delay seconds later.
                    float timeToTravel = distance / data.Speed;
                    data.TimeToTravel = timeToTravel;
                    currentHitTime = timeToTravel;
                    // This chained assignment overwrites timeToTravel with the delay; only
                    // nextInterval is used afterwards.
                    nextInterval = timeToTravel = data.Delay;
                    globalNextInterval = nextInterval;
                    globalCurrentHitTime = currentHitTime;
                    globalLastDelay = 0;
                }
                else
                {
                    float timeToTravel = distance / data.Speed;
                    data.TimeToTravel = timeToTravel;

                    float currentOffset = timeToTravel;

                    // Start delay is the target arrival time minus the travel time, so each block
                    // reaches its place exactly one interval after the previous one. With previous
                    // hit 3, interval 1 and travel 2, this block starts at 2.
                    data.DelayAfterLevelStart = currentHitTime + nextInterval - currentOffset;
                    currentHitTime += nextInterval;
                    nextInterval = timeToTravel = data.Delay;
                    // Kept in the global fields so AddPlatform2 can continue the same timeline in
                    // endless mode.
                    globalNextInterval = nextInterval;
                    globalCurrentHitTime = currentHitTime;
                    globalLastDelay = data.DelayAfterLevelStart;
                }
                pValuesList.Add(data);
                platformScript.initialize(data, gameStartedTime);
                incrementYPosition();
                towerSize++;
            }

            // Need to sort, because orders are not enough. It sorts by real timing
            pValuesList.Sort((p1, p2) =>
            {
                return p1.DelayAfterLevelStart.CompareTo(p2.DelayAfterLevelStart);
            });
        }

        /**
         * Calls platform spawn method depending on if stack spawning type (for if there are stacks in the game with different spawn pattern).
         * Note: Only one type, AddPlatform2(), exists currently.
         */
        private void AddPlatform()
        {
            AddPlatform2();
        }

        /**
        * Creates a new platform to spawn at the end of the level. Update function used to instantiate this method is located at an invisible trigger before the player platform. 
         */
        private void AddPlatform2()
        {
            // Generates more speed/interval/direction values if it runs out before the stacks for the current level are fully spawned in.
            if (speedValues.Count == 0)
            {
                speedValues = createParamTable(lowSpeed, highSpeed);
            }
            if (intervalValues.Count == 0)
            {
                intervalValues = createParamTable(lowInterval, highInterval);
            }
            if (directionValues.Count == 0)
            {
                directionValues = createDirectionTable();
            }

            //Generates a new gameobject stack randomly.
            GameObject newStack = ThemeBuilder.instance.getRandomThemeBlock();

            float yOffset = 0;

            // Sets various values for stack spawning in...
            float yScale = 180;
            float currentHitTime = globalCurrentHitTime;
            float nextInterval = globalNextInterval;

            //Instantiates the generated gameobject stack with the global variables above.
            GameObject toAdd = Instantiate(newStack, chunksContainer);
            toAdd.transform.localPosition = Vector3.zero;
            Platform platformScript = toAdd.GetComponent<Platform>();
            // Grows order by one so its length keeps matching the tower height for
            // completionCheck; the contents are not used here.
            platformScript.idx = order.Length+1;
            order = new int[order.Length + 1];
            if (GameManager.instance.gameMode == LevelSettings.GameMode.Endless && GameManager.instance.CurrencyEnabled() )
            {
                nextCoin--;
                if (nextCoin <= 0)
                {
                    var obj = Instantiate<GameObject>(GameManager.instance.currencyObject, toAdd.transform);
                    obj.transform.localPosition = new Vector3(0, GameManager.instance.currencyVerticalOffset, 8.7F);
                    nextCoin = UnityEngine.Random.Range(GameManager.instance.currencyRangeMin, GameManager.instance.currencyRangeMax + 1);
                }
            }
            currentPlatforms.Add(toAdd);
            float distance = yScale - yOffset * 0.5F;

            //Sets up platform data to send in platform script.
            PlatformValues data = new PlatformValues()
            {
                Speed = speedValues[0] * Time.timeScale,
                Delay = intervalValues[0] / Time.timeScale,
                Direction = directionValues[0],
                DelayAfterLevelStart = 0,
                Distance = distance
            };

            // Remove picked, important for tempeoral placing
            speedValues.RemoveAt(0);
            intervalValues.RemoveAt(0);
            directionValues.RemoveAt(0);

            float timeToTravel = distance / data.Speed;
            data.TimeToTravel = timeToTravel;

            float currentOffset = timeToTravel;

            data.DelayAfterLevelStart = currentHitTime + nextInterval - currentOffset;
            currentHitTime += nextInterval;
            nextInterval = timeToTravel = data.Delay;
            globalNextInterval = nextInterval;
            globalCurrentHitTime = currentHitTime;
            globalLastDelay = data.DelayAfterLevelStart;

            pValuesList.Add(data);
            // Initialized with the elapsed run time, since the block is added mid-run rather than
            // at the start.
            platformScript.initialize(data, gameTime - gameStartedTime);
            incrementYPosition();
        }

        public void calculateJumpIntervalsPreset(float timeScale = 1f)
        {
            // Create the order of the towers based off the total amount of stacks to spawn (based off the current level).
            int platformCount = levelData.platforms.Length;
            // Only the length of order is used here, as the tower height for completionCheck.
            order = new int[platformCount];

            List<PlatformValues> presetValuesList = new List<PlatformValues>();

            // Y scale is a constant 20 distance from the size of the platform hitbox to where the stack spawns in.
            float yScale = 180;

            // Setups basic time offsets for stacks before the gameplay starts.
            float currentHitTime = 0;
            float nextInterval = 0;

            for (int i = 0; i < platformCount; i++)
            {
                // Grabs new stack and instantiates it at level from the random order generated.
                GameObject newStack = null;

                // Fireball blocks are only used in fireball mode; other modes build every entry as
                // a normal block.
                if( GameManager.instance.gameMode == LevelSettings.GameMode.Fireball && levelData.platforms[i].property == LevelData.PlatformProperty.Fireball )
                {
                    newStack = LevelManager.LevelManager.instance.levelSettings.fireball;
                }else
                {
                    // Themes with direction blocks get one matching the preset side, otherwise a
                    // random block.
                    if (!ThemeBuilder.instance.HasDirectionBlocks ())
                    {
                        newStack = ThemeBuilder.instance.getRandomThemeBlock();
                    } else
                    {
                        newStack = ThemeBuilder.instance.getDirectionBlock(levelData.platforms[i].direction == LevelData.Direction.Left ? -1 : 1);
                    }
                }

                GameObject toAdd = Instantiate(newStack, chunksContainer);
                toAdd.transform.localPosition = Vector3.zero;
                Platform platformScript = toAdd.GetComponent<Platform>();
                platformScript.idx = i+1;


                if( GameManager.instance.gameMode == LevelSettings.GameMode.Fireball && levelData.platforms[i].property == LevelData.PlatformProperty.Fireball )
                {
                    platformScript.isFireball = true;
                    if( levelData.platforms[i].direction == LevelData.Direction.Right )
                    {
                        // Mirroring on x makes the fireball face right.
                        var sc = toAdd.transform.localScale;
                        sc.x *= -1;
                        toAdd.transform.localScale = sc;
                    }
                }

                if (GameManager.instance.gameMode == LevelSettings.GameMode.Endless && GameManager.instance.CurrencyEnabled() )
                {
                    nextCoin--;
                    if (nextCoin <= 0)
                    {
                        var obj = Instantiate<GameObject>(GameManager.instance.currencyObject, toAdd.transform);
                        obj.transform.localPosition = new Vector3(0, GameManager.instance.currencyVerticalOffset, 8.7F);
                        nextCoin = UnityEngine.Random.Range(GameManager.instance.currencyRangeMin, GameManager.instance.currencyRangeMax + 1);
                    }
                }

                currentPlatforms.Add(toAdd);

                float distance = yScale;

                //Sets up platform data to send in platform script.
                PlatformValues data = new PlatformValues()
                {
                    Speed = levelData.platforms[i].speed / timeScale,
                    Delay = i < platformCount -1 ? levelData.platforms[i + 1].interval : 0,
                    Direction = levelData.platforms[i].direction == LevelData.Direction.Left ? -1 : 1,
                    DelayAfterLevelStart = 0,
                    Distance = distance
                };

                //// Sets offsets and remaining time values, not sure on variables yet...
                if (i == 0)
                {
                    data.DelayAfterLevelStart = 0;
                    float timeToTravel = distance / data.Speed;
                    data.TimeToTravel = timeToTravel;
                    currentHitTime = timeToTravel;
                    nextInterval = data.Delay;
                }
                else
                {
                    float timeToTravel = distance / data.Speed;
                    data.TimeToTravel = timeToTravel;
                    float currentOffset = timeToTravel;
                    data.DelayAfterLevelStart = currentHitTime + nextInterval - currentOffset;
                    currentHitTime += nextInterval;
                    nextInterval = data.Delay;

                }
                presetValuesList.Add(data);
                platformScript.initialize(data, gameStartedTime);
                // Fireballs do not raise currentPlatformY, since they are not part of the stack.
                if (!platformScript.isFireball)
                {
                    incrementYPosition();
                }
            }
            // Need to sort, because orders are not enough. It sorts by real timing
            presetValuesList.Sort((p1, p2) =>
            {
                return p1.DelayAfterLevelStart.CompareTo(p2.DelayAfterLevelStart);
            });
            // An endless tower goes on past the preset: AddPlatform2 draws new values and continues
            // this timeline, its first block one preset interval after the last.
            pValuesList = presetValuesList;
            speedValues = new List<float>();
            intervalValues = new List<float>();
            directionValues = new List<float>();
            globalCurrentHitTime = currentHitTime;
            globalNextInterval = levelData.platforms[platformCount - 1].interval;
        }

      

        private void incrementYPosition()
        {
            currentPlatformY++;
        }

        private void removeOldRun()
        {
            Debug.Log("chunksContainer.childCount: " + chunksContainer.childCount);
            // Destroy takes effect at frame end, so childCount and indexes stay stable during this
            // loop.
            for (int i = 0; i < chunksContainer.childCount; i++)
            {
                Destroy(chunksContainer.GetChild(i).gameObject);
            }
        }

        public Bounds calculateContainerBounds()
        {
            Vector3 center = Vector3.zero;
            //This part is kind of confusing but it's just getting the center the container that's holding all the stacks to spawn in front of the player.
            foreach (Transform t in chunksContainer)
            {
                center += t.GetComponent<Renderer>().bounds.center;
            }
            // Averages the renderer centres; an empty container would divide by zero, and every
            // child needs a Renderer.
            center /= chunksContainer.childCount;

            //Sets up the bounds for calculating the center.
            Bounds bounds = new Bounds(center, Vector3.zero);
            foreach (Transform t in chunksContainer)
            {
                Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
                foreach (Renderer r in renderers)
                {
                    bounds.Encapsulate(r.bounds);
                }
            }

            return bounds;
        }
        public Bounds calculateContainerBoundsEndless(){
           // Assumes at least two children and the landed blocks stacked one unit apart above
           // child 1.
           Vector3 center = chunksContainer.GetChild (1).position;
           center = center + ((float) currentPlatformsCount) * Vector3.up * 0.5f;
           return new Bounds (center, Vector3.up * currentPlatformsCount);
        }

        public float lastPlaced = -1;
        public void platformOnPlace(GameObject platform)
        {
            // Only a landing higher than every earlier one scores and speeds up the game; lower
            // landings still count toward the bounds.
            if (platform.transform.localPosition.y > lastPlaced)
            {

				if (GameManager.instance.isEndless ())
				{
					
					// Endless default 1
					GameEventManager.Instance.Notify ("OnScoreIncrease", new GameEventArgs (LevelingManager.Instance.BaseScore));
					Score += LevelingManager.Instance.BaseScore;



				}
				lastPlaced = platform.transform.localPosition.y;
                // The game speeds up by timescaleIncrease on each new highest block.
                Time.timeScale += timescaleIncrease;
            }
            currentPlatformsCount++;
            currentPlatformsBounds.Encapsulate(platform.GetComponent<Renderer>().bounds);
        }

        public Bounds getCurrentBounds()
        {
            return currentPlatformsBounds;
        }

        public void setCurrentPlatformDirection(int platformValuesDirection)
        {
            currentPlatformDirection = platformValuesDirection;
        }

        public int getCurrentPlatformDirection()
        {
            // The next block to land is the child at the current landed count.
            return (int)chunksContainer.GetChild(currentPlatformsCount).GetComponent<Platform>().GetDirection();
        }


        public int getPlatformDirection(int idx)
        {
            return recursiveGetPlatformDirection(idx);
        }

        /**
        * Quick workaround if a filler is used a stack that currently doesn't hold a destination property like a piece of wood, it'll skip to the next chunk to return its platform property.
        **/
        public int recursiveGetPlatformDirection(int idx)
        {
            // Past the end of the tower it returns 0, meaning no direction.
            if(chunksContainer.childCount <= idx)
            {
                return 0;
            }
            int direction = (int)chunksContainer.GetChild(idx).GetComponent<Platform>().GetDirection();
            if (direction == 0)
            {
                return recursiveGetPlatformDirection(idx + 1);
            }else
            {
                return direction;
            }
        }

        public bool isLastPlatform(int platformIdx)
        {
            return chunksContainer.childCount == platformIdx;
        }

        #region HELPER_FUNCTIONS
        void Shuffle(int[] a)
        {
            // Loops through array
            for (int i = a.Length - 1; i > 0; i--)
            {
                // Randomize a number between 0 and i (so that the range decreases each time)
                int rnd = UnityEngine.Random.Range(0, i);

                // Save the value of the current i, otherwise it'll overright when we swap the values
                int temp = a[i];

                // Swap the new and old values
                a[i] = a[rnd];
                a[rnd] = temp;
            }
            return;
        }

        #endregion

        public float disableRenderingAbovePlayerY = 3;

		public void GameOver()
		{
            for(int i = 0; i < currentPlatforms.Count; i++)
            {
                if (currentPlatforms[i])
                {
                    Platform p = currentPlatforms[i].GetComponent<Platform>();
                    p.GameOver();
                }
                
            }
		}

		public void SetFrozen(bool frozen)
		{
            for (int i = 0; i < currentPlatforms.Count; i++)
            {
                // Destroyed blocks are skipped, as in GameOver.
                if (!currentPlatforms[i])
                    continue;
                Platform p = currentPlatforms[i].GetComponent<Platform>();
                p.SetFrozen( frozen );
                
            }
		}

		public void Revive()
		{
			// Only the first block that has not reached its place is moved into it.
			foreach (GameObject o in currentPlatforms) {
				if (o && !o.GetComponent<Platform> ().IsDestinationReached ()) {
					o.GetComponent<Platform> ().MoveToFinalPosition ();
					break;
				}
			}
		}

        private List<int> _maxSlices = new List<int>();
        public void DoReset()
        {
            removeOldRun();
        }

        public void StartGame()
        {
            removeOldRun();

            // Either spawn in the default towers or use the preset level data...
            if(levelData==null) {
                calculateJumpIntervals();
            }else{
                calculateJumpIntervalsPreset(GameManager.instance.GetTimeScaleMode());
                // Cleared so the next run builds a random tower unless new level data is set.
                levelData = null;
            }
            lastPlaced = -1;
            // Score is kept across runs while leveling is still active and the player is alive.
            if (!LevelingManager.Instance || !LevelingManager.Instance.IsLevelingActive || !LevelingManager.Instance.IsStillAlive)
            {
                Score = 0;
            }

        }

        public bool completionCheck(int idx)
        {
            // Stores the landed block index as the height reached.
            landHeight = idx;

			if (LevelingManager.Instance)
				LevelingManager.Instance.LevelProgress (idx);


            if (LevelingManager.Instance && LevelingManager.Instance.IsLevelingActive && GameManager.instance.gameMode == LevelSettings.GameMode.Endless)
            {
                return idx >= LevelingManager.Instance.GetAmountOfStacks();
            }

            // In endless mode blocks are added until at least endlessLevelNumber remain above the
            // landing block.
            while ( order.Length - idx < GameManager.instance.endlessLevelNumber  && GameManager.instance.gameMode == LevelSettings.GameMode.Endless)
            {
                AddPlatform();
            }

            // The run is complete when the landing block is the last in order.
            return idx.Equals(order.Length);
        }

    }
}
