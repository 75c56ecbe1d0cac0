using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

// The built example run as its own process (`dotnet example.dll MODE --data DIR --prefs DIR/prefs.txt ...`):
// typed commands go to its standard input, its output lines are collected, Dispose kills it.
sealed class ExampleProcess : IDisposable
{
	readonly Process _process;
	readonly List<string> _lines = new List<string>();

	// settings: "--name", "value" pairs (e.g. "--main-port", "25000").
	public ExampleProcess(string mode, string dataDir, params string[] settings)
	{
		var info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "example.dll"), mode, "--data", dataDir, "--prefs", Path.Combine(dataDir, mode + "-prefs.txt") })
			info.ArgumentList.Add(arg);
		foreach (string s in settings) info.ArgumentList.Add(s);
		_process = new Process { StartInfo = info };
		_process.OutputDataReceived += (_, e) => Add(e.Data);
		_process.ErrorDataReceived += (_, e) => Add(e.Data);
		_process.Start();
		_process.BeginOutputReadLine();
		_process.BeginErrorReadLine();
		_process.StandardInput.AutoFlush = true;
	}

	void Add(string line)
	{
		if (line == null) return;
		lock (_lines)
		{
			_lines.Add(line);
			Monitor.PulseAll(_lines);
		}
	}

	// A typed command (click, dump, rpc, quit, ...).
	public void Type(string command) { _process.StandardInput.WriteLine(command); }

	public string Output { get { lock (_lines) return string.Join("\n", _lines); } }

	// How many output lines there are so far (a mark for WaitFor's `from`).
	public int Lines { get { lock (_lines) return _lines.Count; } }

	// The first output line (from line `from` on) matching the pattern (a regex), waiting for it; fails with the whole output.
	public string WaitFor(string pattern, double seconds = 20, int from = 0)
	{
		var regex = new Regex(pattern);
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		lock (_lines)
			for (int seen = from; ; )
			{
				for (; seen < _lines.Count; seen++)
					if (regex.IsMatch(_lines[seen])) return _lines[seen];
				TimeSpan left = end - DateTime.UtcNow;
				if (left <= TimeSpan.Zero) throw new TimeoutException("no line matching '" + pattern + "' in:\n" + string.Join("\n", _lines));
				Monitor.Wait(_lines, left);
			}
	}

	public void Dispose()
	{
		try { _process.Kill(true); _process.WaitForExit(5000); }
		catch (InvalidOperationException) { }
		_process.Dispose();
	}

	// A port nothing listens on now, for one test's servers.
	public static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
