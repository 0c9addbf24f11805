// The host: settings, the scene, frames at 60 a second and typed commands from standard input.
// Usage: Start [--data DIR] [--edit]   (GAME_DATA=DIR works too)
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("GAME_DATA");
		bool edit = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length)
				data = args[++i];
			else if (args[i] == "--edit")
				edit = true;
		}
		if (!string.IsNullOrEmpty(data))
		{
			Directory.CreateDirectory(data);
			Application.persistentDataPath = Path.GetFullPath(data);
		}
		EngineLoop.editMode = edit;

		Scene.Build(edit);
		Commands.Frames(6);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (!Commands.Run(line))
				return 0;
		}
		EngineLoop.Quit();
		return 0;
	}
}
