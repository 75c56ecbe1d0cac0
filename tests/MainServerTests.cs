using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;

// Jobs 4, 5 and 9 across processes: the example's main server as its own process, and this process as the
// client (the example's `client` start stepped here): Play connects, sends the version, takes the answer.
public class MainServerTests : ExampleRun
{
	readonly int _port = ExampleProcess.FreePort();

	void WriteRooms(params (int port, int max, int cur)[] rooms)
	{
		var list = new DOAgarGameServerParametersList();
		foreach (var r in rooms)
			list.list.Add(new DOAgarGameServerParameters("room", "127.0.0.1", r.port, DOAgarGameServerParameters.Type.TEAM) { maxConnections = r.max, curConnections = r.cur });
		Gartera.Yxml.SaveXml(Path.Combine(_dir, "gameservers.txt"), list);
	}

	// The main server on this test's port and rooms file, listening; then the client in the menu.
	ExampleProcess Start(params string[] serverSettings)
	{
		var config = new DOAgarMainServerConfig { port = _port, maxConnections = 4, serversFile = "gameservers.txt" };
		Gartera.Yxml.SaveXml(Path.Combine(_dir, "config.txt"), config);
		var server = new ExampleProcess("main-server", _dir, serverSettings);
		server.WaitFor("server listening");
		Start(0.3f, "client", "--main-port", _port.ToString());
		return server;
	}

	// Presses Play and steps the client until its connection to the main server has ended; its log meanwhile.
	string Play()
	{
		int from = _log.ToString().Length;
		Engine.Command("click Menu/Play");
		var clock = Stopwatch.StartNew();
		string log;
		while (!(log = _log.ToString().Substring(from)).Contains("Network: disconnected") && !log.Contains("Network: On"))
		{
			Assert.True(clock.Elapsed.TotalSeconds < 15, "no answer from the main server:\n" + _log);
			Engine.Step();
			Thread.Sleep(10);
		}
		return _log.ToString().Substring(from);
	}

	static bool Shown(string path) { return Engine.Find(path).activeInHierarchy; }

	[Fact]
	public void PlayGetsARoomFromTheMainServerAndStartsTheGameWithIt()
	{
		WriteRooms((26001, 8, 0));
		using ExampleProcess server = Start();
		string log = Play();
		Assert.Contains("_RecieveRoom: 127.0.0.1:26001", log);
		Assert.False(Network.isClient);
		DOAgarGameServerParameters room = DOAgarApp.i.serverParameters;
		Assert.Equal(("127.0.0.1", 26001, DOAgarGameServerParameters.Type.TEAM), (room.ip, room.port, room.type));
		Assert.Contains("Load level: FFA", log);
		server.WaitFor("player 1 disconnected");
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ARefusedVersionShowsTheUpdateObjectWhoseButtonOpensGooglePlay()
	{
		WriteRooms((26001, 8, 0));
		using ExampleProcess server = Start("--max-version", "V2_0_0");
		string log = Play();
		Assert.True(Shown("Menu/Update"));
		Assert.False(Shown("Menu/OK"));
		Assert.DoesNotContain("_RecieveRoom", log);
		Engine.Command("click Menu/Update/Open");
		Engine.Step();
		Assert.Contains("OpenURL: https://play.google.com/", _log.ToString());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AMainServerWhoseRoomsAreAllFullClosesTheAcceptedClientsConnectionAndLaterGivesTheFirstFreeRoomByPort()
	{
		WriteRooms((26001, 2, 2), (26002, 1, 1));
		using ExampleProcess server = Start();
		string full = Play();
		Assert.True(Shown("Menu/OK"));
		Assert.False(Shown("Menu/Update"));
		Assert.Contains("Network: OnDisconnectedFromServer Disconnected", full);
		Assert.DoesNotContain("_RecieveRoom", full);
		Assert.False(Network.isClient);
		server.WaitFor("player 1 disconnected");

		// The rooms file is read again within 5 s: the first room by port with a free place is given.
		WriteRooms((26003, 1, 0), (26001, 2, 2), (26002, 3, 2));
		string answer = full;
		for (var clock = Stopwatch.StartNew(); !answer.Contains("_RecieveRoom") && clock.Elapsed.TotalSeconds < 12; ) answer = Play();
		Assert.Contains("_RecieveRoom: 127.0.0.1:26002", answer);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ARoomsFileThatFailsToLoadOnAReloadKeepsTheRoomsReadBefore()
	{
		WriteRooms((26001, 8, 0));
		Gartera.Yxml.SaveXml(Path.Combine(_dir, "config.txt"), new DOAgarMainServerConfig { port = _port, maxConnections = 4, serversFile = "gameservers.txt" });
		Start(0.3f, "main-server");
		// Cut short, as when it is read while being written.
		string rooms = Path.Combine(_dir, "gameservers.txt");
		File.WriteAllText(rooms, File.ReadAllText(rooms).Substring(0, 100));
		Engine.StepSeconds(5.1f);
		var sorted = (SortedDictionary<int, DOAgarGameServerParameters>)Fields.Get(DOAgarMainServer.i, "_sortedServers");
		Assert.Equal(26001, Assert.Single(sorted.Values).port);
		Assert.Contains("Servers file not read", _log.ToString());
	}
}
