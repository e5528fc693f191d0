using System;
using System.IO;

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
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--data")
					data = args[i + 1];
				else if (args[i] == "--seed")
					seed = int.Parse(args[i + 1]);
				else
				{
					Console.Error.WriteLine("usage: Example --data DIR [--seed N] < commands.txt");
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
			return 0;
		}
	}
}
