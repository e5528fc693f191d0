using System;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: builds the one scene, then plays the commands read from standard input,
    /// one a line, until the input ends or the game quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Path.GetTempPath(), "stackjump-data");
            int seed = 1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--seed" && i + 1 < args.Length)
                    seed = int.Parse(args[++i]);
                else if (args[i] == "--switch" && i + 1 < args.Length)
                    Scene.StartSwitchServer(args[++i]);
                else if (args[i] == "--gdpr")
                    VoodooSauce.GdprApplies = true;
                else if (args[i] == "--no-reward")
                    UnityEngine.AndroidBridge.AdResultFlag = "0";
                else if (args[i] == "--vibration")
                    Scene.AndroidVibration = true;
                else if (args[i] == "--leveling")
                    Scene.Leveling = true;
                else if (args[i] == "--event-log")
                    Scene.EventLog = true;
                else
                {
                    Console.Error.WriteLine("usage: Example [--data DIR] [--seed N] [--switch FILE] [--gdpr] [--no-reward] [--vibration] [--leveling] [--event-log] < commands.txt");
                    return 2;
                }
            }
            Host host = new Host(data, seed);
            string line;
            while (!host.Quit && (line = Console.In.ReadLine()) != null)
            {
                try
                {
                    host.Execute(line, Console.Out);
                }
                catch (ArgumentException e)
                {
                    Console.Error.WriteLine(e.Message);
                }
            }
            // Quitting destroys the scene, as Unity does, so the saves made in OnDestroy run.
            Engine.Reset(data, seed);
            Scene.StopSwitchServer();
            return 0;
        }
    }
}
