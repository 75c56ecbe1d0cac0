// The console start: sets the engine stand-in up, loads the `app` scene and runs the frame loop on typed commands.
using System;
using System.IO;
using StandIn;

public static class Program
{
	public static int Main(string[] args)
	{
		Engine.ResourcesPath = Path.Combine("example", "Resources");
		if (!Engine.Start()) return 0;
		Engine.Run(Console.In);
		return 0;
	}
}
