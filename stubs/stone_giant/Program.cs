// Stand-in for the demo that the launcher starts; the engine program is not rebuilt. It prints
// the arguments it got, the Path it inherited and the settings file in its bundle dir, then exits.
using System;
using System.IO;

namespace stone_giant
{
	static class Program
	{
		static void Main(string[] args)
		{
			Console.WriteLine("stone_giant stand-in, arguments: " + string.Join(" ", args));
			Console.WriteLine("Path: " + Environment.GetEnvironmentVariable("Path"));

			string bundle = "bundle";
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "-bundle-dir")
					bundle = args[i + 1];

			Console.WriteLine(File.ReadAllText(Path.Combine(bundle, "settings.ini")));
		}
	}
}
