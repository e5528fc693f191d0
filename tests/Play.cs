using System;
using System.IO;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Builds the example's scene over a fresh data folder and plays commands through the host,
	/// as the player does.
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
			return new Host(dataDir, seed);
		}

		public static string Run(Host host, params string[] commands)
		{
			StringWriter output = new StringWriter();
			foreach (string command in commands)
				host.Execute(command, output);
			return output.ToString();
		}
	}
}
