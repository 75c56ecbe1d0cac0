using System;
using System.IO;
using System.Linq;
using StandIn;

// The example's start in this process, stepped, on a test's own folder (its data, prefs.txt and a log).
public class ExampleRun : IDisposable
{
	readonly string _cwd = Directory.GetCurrentDirectory();
	protected readonly string _dir = Directory.CreateTempSubdirectory().FullName;
	protected StringWriter _log = new StringWriter();

	public virtual void Dispose()
	{
		Engine.Reset();
		Directory.SetCurrentDirectory(_cwd);
		Directory.Delete(_dir, true);
	}

	// Program.Setup with the mode and settings given (client by default), then its first scene for these seconds.
	protected void Start(float seconds, params string[] settings)
	{
		Engine.Reset();
		Program.Setup(new[] { "--data", _dir, "--prefs", Path.Combine(_dir, "prefs.txt") }.Concat(settings).ToArray());
		Engine.Output = _log = new StringWriter();
		Engine.Start();
		Engine.StepSeconds(seconds);
	}

	// Typed commands, applied at the start of the next frame.
	protected static void Do(params string[] commands)
	{
		foreach (string line in commands) Engine.Command(line);
		Engine.Step(2);
	}
}
