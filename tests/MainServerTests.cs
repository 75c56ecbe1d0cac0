using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

// Job 9 across processes: the example's main server as its own process, and this process as a client
// (the example's app scene stepped here: DOAgarMainClient connects, sends its version, takes the answer).
public class MainServerTests : IDisposable
{
	readonly string _dir = Directory.CreateTempSubdirectory().FullName;
	readonly string _cwd = Directory.GetCurrentDirectory();
	readonly StringWriter _log = new StringWriter();
	readonly int _port = ExampleProcess.FreePort();

	public void Dispose()
	{
		Engine.Reset();
		Directory.SetCurrentDirectory(_cwd);
		Directory.Delete(_dir, true);
	}

	void WriteFiles(params (int port, int max, int cur)[] rooms)
	{
		var config = new DOAgarMainServerConfig { port = _port, maxConnections = 4, serversFile = "gameservers.txt" };
		Gartera.Yxml.SaveXml(Path.Combine(_dir, "config.txt"), config);
		var list = new DOAgarGameServerParametersList();
		foreach (var r in rooms)
			list.list.Add(new DOAgarGameServerParameters("room", "127.0.0.1", r.port, DOAgarGameServerParameters.Type.FFA) { maxConnections = r.max, curConnections = r.cur });
		Gartera.Yxml.SaveXml(Path.Combine(_dir, "gameservers.txt"), list);
	}

	void StartClient()
	{
		Engine.Reset();
		Program.Setup(new[] { "client", "--data", _dir, "--prefs", Path.Combine(_dir, "client-prefs.txt") });
		Engine.Output = _log;
		Engine.Start();
	}

	// Connects to the main server and steps the client until the connection has ended; its log meanwhile.
	string Connect()
	{
		int from = _log.ToString().Length;
		DOAgarMainClient.i.ConenctToMainServer("127.0.0.1", _port);
		var clock = Stopwatch.StartNew();
		while (!_log.ToString().Substring(from).Contains("Network: disconnected") && !_log.ToString().Substring(from).Contains("Network: On"))
		{
			Assert.True(clock.Elapsed.TotalSeconds < 15, "no answer from the main server:\n" + _log);
			Engine.Step();
			Thread.Sleep(10);
		}
		return _log.ToString().Substring(from);
	}

	[Fact]
	public void AMainServerWhoseRoomsAreAllFullClosesTheClientsConnectionAndLaterGivesTheFirstFreeRoomByPort()
	{
		WriteFiles((26001, 2, 2), (26002, 1, 1));
		using var server = new ExampleProcess("main-server", _dir);
		server.WaitFor("server listening");
		StartClient();

		string full = Connect();
		Assert.Contains("Version!", full);
		Assert.Contains("Network: OnDisconnectedFromServer Disconnected", full);
		Assert.DoesNotContain("_RecieveRoom", full);
		Assert.False(Network.isClient);
		server.WaitFor("player 1 disconnected");

		// The rooms file is read again within 5 s: the first room by port with a free place is given.
		WriteFiles((26003, 1, 0), (26001, 2, 2), (26002, 3, 2));
		string answer = full;
		for (var clock = Stopwatch.StartNew(); !answer.Contains("_RecieveRoom") && clock.Elapsed.TotalSeconds < 12; ) answer = Connect();
		Assert.Contains("_RecieveRoom: 127.0.0.1:26002", answer);
		Assert.Empty(Engine.Exceptions);
	}
}
