using System;
using System.IO;
using System.Reflection;
using Alrenix.Framework.Events;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Level;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Builds the example's scene over a fresh data folder and plays commands through the host,
    /// as the player does; the jumps are timed by watching the next block come round.
    /// </summary>
    public static class Play
    {
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "stackjump-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Host Start(string dataDir, int seed = 1)
        {
            // A game process starts once; each test here starts another game in the same process:
            // the last game's objects go first, then the game's own statics start over.
            Engine.Reset(dataDir, seed);
            typeof(SingletonClass<GameEventManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(SaveManager).GetField("stopSaving", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            return new Host(dataDir, seed);
        }

        /// <summary>
        /// Starts over a data folder that already holds the given saved numbers, as a player who
        /// got there has them.
        /// </summary>
        public static Host StartWith(string dataDir, params (string key, int value)[] saved)
        {
            Engine.Reset(dataDir, 1);
            foreach ((string key, int value) in saved)
                PlayerPrefs.SetInt(key, value);
            return Start(dataDir);
        }

        public static string Run(Host host, params string[] commands)
        {
            StringWriter output = new StringWriter();
            foreach (string command in commands)
                host.Execute(command, output);
            return output.ToString();
        }

        /// <summary>
        /// Degrees the next block (the one at the height of the player's feet) still has to swing
        /// before it stands in front of the player.
        /// </summary>
        static float Remaining()
        {
            int height = Mathf.RoundToInt(Player.Instance.transform.position.y);
            foreach (Transform block in ChunksManager.instance.chunksContainer)
            {
                if (Mathf.RoundToInt(block.localPosition.y) == height && !block.GetComponent<Platform>().isFireball)
                    return Mathf.Abs(180 - block.localEulerAngles.y);
            }
            throw new InvalidOperationException("no block at height " + height);
        }

        /// <summary>
        /// Waits until the next block is `lead` of a jump from arriving, then taps. A lead of about
        /// half a jump lands after the block has stopped (a perfect landing), a longer one lands on
        /// the moving block, and a short one hits its side.
        /// </summary>
        public static void TapAhead(Host host, float lead)
        {
            float before = Remaining();
            for (int frame = 0; frame < 2000; frame++)
            {
                Engine.Step();
                float now = Remaining();
                float speed = (before - now) / Engine.FrameStep;
                before = now;
                float jump = Player.Instance.jumpTransitionTime / Time.timeScale;
                if (speed > 0 && now / speed <= lead * jump)
                {
                    Run(host, "tap");
                    return;
                }
            }
            throw new InvalidOperationException("no block came round");
        }

        /// <summary>
        /// Lands on the next blocks, alternately on a block that has stopped and on one still
        /// swinging in, so that no two landings line up (none is perfect).
        /// </summary>
        public static void Land(Host host, int blocks)
        {
            for (int i = 0; i < blocks; i++)
                Jump(host, i % 2 == 0 ? 0.55f : 0.75f);
        }

        /// <summary>
        /// Taps for the next block and plays until the player has landed on it or the run ended.
        /// </summary>
        public static void Jump(Host host, float lead = 0.55f)
        {
            int landed = ChunksManager.instance.currentPlatformsCount;
            TapAhead(host, lead);
            for (int frame = 0; frame < 200 && Player.Instance.canUpdate && ChunksManager.instance.currentPlatformsCount == landed; frame++)
                Engine.Step();
        }
    }
}
