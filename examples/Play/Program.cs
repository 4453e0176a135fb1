// Starts the game as the engine would and plays it on commands read from standard input, one a line, echoed.
// Usage: dotnet run --project examples/Play [-- --prefs FILE] < examples/Play/session.txt
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "player.prefs";
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--prefs") prefs = args[i + 1];
		Player.Start(prefs);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			string output = Player.Do(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		if (!Host.QuitRequested) Application.Quit();
		return 0;
	}
}
