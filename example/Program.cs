using System;
using UnityEngine;

// The start: does the engine's part (loads the game's scenes on the stand-in and runs frames), reading
// commands (see Commands.cs) from standard input until its end or "quit". PlayerPrefs go to the folder
// given as the first argument, else to the stand-in's default folder.
static class Program
{
	static void Main(string[] args)
	{
		EngineHost.Reset();
		if (args.Length > 0) Application.persistentDataPath = args[0];
		GameStart.Build();
		string line;
		while ((line = Console.ReadLine()) != null && Commands.Execute(line, Console.Out))
		{
		}
		// Quitting unloads the scene as Unity does: OnDisable and OnDestroy run (StatsManager saves).
		EngineHost.Reset();
	}
}
