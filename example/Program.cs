// The console start: the engine set up from the mode and `--name value` settings, the scenes registered, `app` run on typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

public static class Program
{
	public static int Main(string[] args)
	{
		Setup(args);
		if (!Engine.Start()) return 0;
		Engine.Run(Console.In);
		return 0;
	}

	// Everything but the loop: the tests call this, then step the engine themselves.
	public static void Setup(string[] args)
	{
		Settings.Parse(args);
		Directory.SetCurrentDirectory(Settings.Get("data", Settings.ExampleFolder));
		Engine.ResourcesPath = Path.Combine(Settings.ExampleFolder, "Resources");
		Engine.PlayerPrefsPath = Path.GetFullPath(Settings.Get("prefs", "playerprefs.txt"));
		if (Settings.Get("seed", null) != null) Engine.RandomSeed = Settings.GetInt("seed", 0);
		Layers.Setup();
		AppScene.Register();
		MenuScene.Register();
		MatchScene.Register();
	}
}

// The start mode and the `--name value` settings from the command line.
public static class Settings
{
	static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

	public static string Mode { get; private set; }

	public static void Parse(string[] args)
	{
		_values.Clear();
		Mode = "client";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i].StartsWith("--") && i + 1 < args.Length) _values[args[i].Substring(2)] = args[++i];
			else Mode = args[i];
		}
	}

	public static string Get(string name, string fallback) { return _values.TryGetValue(name, out string v) ? v : fallback; }
	public static int GetInt(string name, int fallback) { return int.Parse(Get(name, fallback.ToString())); }

	// The folder of example.csproj (its Resources and data files), found upward from the program.
	public static string ExampleFolder
	{
		get
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "example.csproj"))) return dir.FullName;
				if (File.Exists(Path.Combine(dir.FullName, "example", "example.csproj"))) return Path.Combine(dir.FullName, "example");
			}
			return Directory.GetCurrentDirectory();
		}
	}
}
