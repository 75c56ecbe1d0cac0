using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 6, 10, 11-21 over the network: the example's main server and a room server as processes, a client
// process (Bob), and this process as the client Alice (the menu's Play, stepped here).
public class RoomTests : ExampleRun
{
	readonly int _mainPort = ExampleProcess.FreePort(), _roomPort = ExampleProcess.FreePort();
	readonly List<ExampleProcess> _processes = new List<ExampleProcess>();

	public override void Dispose()
	{
		foreach (ExampleProcess p in _processes) p.Dispose();
		base.Dispose();
	}

	ExampleProcess Run(string mode, params string[] settings)
	{
		var p = new ExampleProcess(mode, _dir, settings);
		_processes.Add(p);
		return p;
	}

	// The main server, whose rooms file lists this test's room, and the room server (`room` mode) with
	// its black hole and bonuses held off (as Match holds them off in-process): both up.
	ExampleProcess Servers(string type, int max)
	{
		Gartera.Yxml.SaveXml(Path.Combine(_dir, "config.txt"), new DOAgarMainServerConfig { port = _mainPort, maxConnections = 8, serversFile = "rooms.txt" });
		var rooms = new DOAgarGameServerParametersList();
		rooms.list.Add(new DOAgarGameServerParameters("room", "127.0.0.1", _roomPort, Enum.Parse<DOAgarGameServerParameters.Type>(type)) { maxConnections = 8 });
		Gartera.Yxml.SaveXml(Path.Combine(_dir, "rooms.txt"), rooms);
		ExampleProcess main = Run("main-server");
		ExampleProcess room = Run("room", "--port", _roomPort.ToString(), "--type", type, "--max", max.ToString());
		main.WaitFor("server listening");
		room.WaitFor("DOAgarPlayersSync Initialize");
		room.Type("send Field/BlackHoles CancelInvoke _BlackHoleAppear");
		room.Type("send Field/Bonuses CancelInvoke Generate");
		return room;
	}

	// Bob, a client process that presses Play and is confirmed by the room.
	ExampleProcess Bob(params string[] settings)
	{
		ExampleProcess bob = Run("client", settings.Concat(new[] { "--main-port", _mainPort.ToString() }).ToArray());
		bob.WaitFor("UpdateAvatar");
		bob.Type("type Menu/Name Bob");
		bob.Type("click Menu/Play");
		bob.WaitFor("_OnSuccessConnectionRPC");
		return bob;
	}

	// Alice, this process: the client start, its menu, Play.
	void Alice(params string[] settings)
	{
		Start(0.3f, settings.Concat(new[] { "client", "--main-port", _mainPort.ToString() }).ToArray());
		Engine.Command("type Menu/Name Alice");
		Engine.Command("click Menu/Play");
	}

	void StepUntil(Func<bool> done, string what, double seconds = 8)
	{
		for (var clock = Stopwatch.StartNew(); !done(); Thread.Sleep(10))
		{
			Assert.True(clock.Elapsed.TotalSeconds < seconds, "no " + what + " in:\n" + _log);
			Engine.Step();
		}
	}

	void StepFor(double seconds)
	{
		var clock = Stopwatch.StartNew();
		StepUntil(() => clock.Elapsed.TotalSeconds >= seconds, "time");
	}

	// Alice's confirmed circle here, once Bob's circle has come too.
	DOAgarPlayerCircle Joined()
	{
		StepUntil(() => Engine.Find("Players/Bob/Circles/Circle(Clone)") != null && Engine.Find("Players/Alice/Circles/Circle(Clone)") != null, "circles");
		return Engine.Find("Players/Alice/Circles/Circle(Clone)").GetComponent<DOAgarPlayerCircle>();
	}

	// The dump line of that object in a process, printed now; null when it is not there.
	static string Dump(ExampleProcess p, string path)
	{
		int from = p.Lines;
		p.Type("dump " + path);
		string line = p.WaitFor("^(" + Regex.Escape(path) + " |error: no object at " + Regex.Escape(path) + "$)", 10, from);
		return line.StartsWith("error") ? null : line;
	}

	// That object's dump line once it is there, or null once it is gone (what the process is sent meanwhile
	// may still be on its way); after 3 s, what it shows then.
	static string Seen(ExampleProcess p, string path, bool there = true)
	{
		string line = null;
		for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 3; Thread.Sleep(100))
			if (((line = Dump(p, path)) != null) == there) break;
		return line;
	}

	static Vector3 Pos(string dumpLine)
	{
		var m = Regex.Match(dumpLine, @"pos=\((-?[\d.]+), (-?[\d.]+)");
		return new Vector3(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), 0);
	}

	static float Dist(Vector3 a, Vector3 b) { return Vector3.Distance(new Vector3(a.x, a.y, 0), new Vector3(b.x, b.y, 0)); }

	// How far the point p is off the way from a to b.
	static float Off(Vector3 p, Vector3 a, Vector3 b)
	{
		float dx = b.x - a.x, dy = b.y - a.y, length2 = dx * dx + dy * dy;
		float t = length2 == 0 ? 0 : Math.Clamp(((p.x - a.x) * dx + (p.y - a.y) * dy) / length2, 0, 1);
		return Dist(p, new Vector3(a.x + dx * t, a.y + dy * t, 0));
	}

	const string AliceCircle = "Players/Alice/Circles/Circle(Clone)", BobCircle = "Players/Bob/Circles/Circle(Clone)";

	[Fact]
	public void AJoinedClientsCircleIsOnTheRoomAndTheOtherClientFollowsItsMovesAndItGoesEverywhereWhenItLeaves()
	{
		ExampleProcess room = Servers("FFA", 8);
		ExampleProcess bob = Bob();
		Alice();
		DOAgarPlayerCircle circle = Joined();
		Assert.Contains("layer=OtherPlayer", Seen(room, AliceCircle));
		Assert.Contains("layer=Enemy", Seen(bob, AliceCircle));

		// The room's camera moves with the axes typed there.
		Vector3 camera = Pos(Dump(room, "Server"));
		room.Type("axis 0 1");
		Thread.Sleep(500);
		room.Type("axis 0 0");
		Assert.True(Pos(Dump(room, "Server")).y > camera.y + 3, "the room's camera stays");

		// The room's saws and food are here; food eaten here was decided there. Wherever the room placed
		// Bob's circle, Alice keeps off it (one of them heavier would eat the other): the food whose way
		// from her passes it farthest, the room's copy going a fifth beyond (its extrapolation).
		Assert.Equal(3, Match.Roots("Saw(Clone)"));
		Vector3 bobAt = Pos(Dump(room, BobCircle)), from = circle.transform.position;
		GameObject food = Resources.FindObjectsOfTypeAll(typeof(DOAgarBall)).Cast<DOAgarBall>().Where(b => b.name == "Food(Clone)")
			.OrderBy(b => Off(bobAt, from, from + (b.transform.position - from) * 1.2f)).Last().gameObject;
		float weight = circle.weight;
		circle.transform.position = food.transform.position;
		StepUntil(() => food == null, "food eaten");
		Assert.True(circle.weight >= weight + 10, "weight " + circle.weight + _log + room.Output);

		// Moved here, toward the centre along the axis whose line passes Bob farther off: the room places it
		// where Alice says, Bob smooths it there.
		Vector3 start = circle.transform.position;
		if (Mathf.Abs(bobAt.y - start.y) > Mathf.Abs(bobAt.x - start.x))
			Engine.Command(start.x > 0 ? "axis -1 0" : "axis 1 0");
		else
			Engine.Command(start.y > 0 ? "axis 0 -1" : "axis 0 1");
		StepFor(0.6);
		Engine.Command("axis 0 0");
		StepFor(0.6);
		Vector3 at = circle.transform.position;
		Assert.True(Dist(start, at) > 2, "Alice did not move");
		Assert.True(Dist(at, Pos(Dump(room, AliceCircle))) < 0.3f, "the room has Alice elsewhere");
		Assert.True(Dist(at, Pos(Dump(bob, AliceCircle))) < 0.3f, "Bob has Alice elsewhere");

		// Escape: game over, Alice disconnects and is back in the menu; the room drops her player everywhere.
		Engine.Command("key Escape");
		StepUntil(() => Application.loadedLevelName == "menu", "menu");
		room.WaitFor("player 2 disconnected");
		Assert.Null(Seen(room, "Players/Alice", false));
		Assert.Null(Seen(bob, "Players/Alice", false));
		Assert.NotNull(Dump(bob, BobCircle));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ACircleClearlyHeavierThanAnotherPlayersEatsItOnTheRoomAndItsOwnerLosesIt()
	{
		ExampleProcess room = Servers("FFA", 8);
		ExampleProcess bob = Bob();
		Alice();
		DOAgarPlayerCircle circle = Joined();
		int bobMark = bob.Lines;
		circle.weight = 500;
		StepFor(0.5);
		circle.transform.position = Engine.Find(BobCircle).transform.position;
		StepUntil(() => _log.ToString().Contains("Yum player: "), "eating");
		Assert.True(circle.weight > 520, "weight " + circle.weight);
		room.WaitFor("ServerYumPlayer: ");
		// Bob lost his last circle: his game is over and he is back in the menu; the room and Alice lose his player.
		bob.WaitFor("Load level: MENU", 10, bobMark);
		room.WaitFor("player 1 disconnected");
		StepUntil(() => Engine.Find("Players/Bob") == null, "Bob gone");
		Assert.NotNull(Seen(room, AliceCircle));
		Assert.Empty(Engine.Exceptions);
	}

	// Both clients draw from the same seed, so they draw the same team (and the same start place).
	[Fact]
	public void InATeamRoomTeammatesDoNotEatEachOtherTakeTheTeamsColourAndTheBoardShowsTheTeamsShares()
	{
		ExampleProcess room = Servers("TEAM", 8);
		ExampleProcess bob = Bob("--seed", "1");
		Alice("--seed", "1");
		DOAgarPlayerCircle circle = Joined();
		DOAgarPlayerCircle other = Engine.Find(BobCircle).GetComponent<DOAgarPlayerCircle>();
		int team = Match.Player.playerData.config.team;
		Assert.Equal(team, other.playerController.playerData.config.team);
		DOAgarTeamConfig teams = DOAgarTeam.i.config;
		foreach (string path in new[] { AliceCircle, BobCircle })
		{
			Color shown = Engine.Find(path + "/Face").GetComponent<SpriteRenderer>().color, own = teams.teamsColors[team];
			Assert.True(Mathf.Abs(shown.r - own.r) + Mathf.Abs(shown.g - own.g) + Mathf.Abs(shown.b - own.b) < 0.07f, "not the team's colour");
		}

		circle.weight = 500;
		StepFor(0.5);
		circle.transform.position = other.transform.position;
		StepFor(2.5);
		Assert.DoesNotContain("Yum player", _log.ToString());
		Assert.DoesNotContain("ServerYumPlayer", room.Output);
		Assert.NotNull(Dump(room, BobCircle));
		Assert.NotNull(Dump(bob, BobCircle));
		Assert.Equal(teams.names[team] + " 100%", Engine.Find("Players/Alice/UI/Top/Team").transform.GetChild(0).GetComponent<Text>().text);
		Assert.Empty(Engine.Exceptions);
	}

	// The room opens its maximum plus two places (the game keeps two): with -1, Bob fills it.
	[Fact]
	public void AFullRoomSendsTheClientBackToTheMenuWithFullRoomAndItPressesPlayAgain()
	{
		Servers("FFA", -1);
		Bob();
		Alice();
		StepUntil(() => _log.ToString().Contains("OnFailedToConnect TooManyConnectedPlayers"), "refusal");
		StepUntil(() => Application.loadedLevelName == "menu", "menu");
		Assert.Equal(EDOAgarAppError.FULL_ROOM, DOAgarApp.i.error);
		int from = _log.ToString().Length;
		StepUntil(() => _log.ToString().Substring(from).Contains("_RecieveRoom"), "second Play");
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RoomConnectionsTestJoinsAndLeavesARoomCountingBoth()
	{
		Servers("FFA", 8);
		Start(0, "client", "--main-port", _mainPort.ToString(), "--tools", "roomtest");
		RoomConnectionsTest test = Engine.Find("App").GetComponent<RoomConnectionsTest>();
		StepUntil(() => test.connections == 1 && test.disconnections == 1, "a join and a leave", 15);
	}
}
