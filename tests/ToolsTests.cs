/*
 * Runs the example in client or main-server mode with a chosen tools list, then drives it through
 * scripted commands passed to Do. Each test checks scene objects, log text or private fields, and
 * most end by asserting that no exceptions were recorded.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 22, the tools that ship in the code (RoomConnectionsTest aside), placed by the example's `--tools` setting,
// stepped in-process.
public class ToolsTests : ExampleRun
{
	/// <summary>
	/// The main port is always 1. The tools list is comma-separated, and the run lasts for the
	/// given seconds, 0.3 by default.
	/// </summary>
	void Start(string mode, string tools, float seconds = 0.3f) { Start(seconds, mode, "--main-port", "1", "--tools", tools); }

	/// <summary>
	/// Uses activeInHierarchy, so an object whose own flag is on but whose parent is inactive reads
	/// as hidden.
	/// </summary>
	static bool Shown(string path) { return Engine.Find(path).activeInHierarchy; }
	static string MessageText { get { return Engine.Find("ServerMessage/Window/Text").GetComponent<Text>().text; } }

	[Fact]
	public void TheMenuTestsFilesAreTheConfigAndRoomsAMainServerLoads()
	{
		// Order matters: the main-server run that follows is expected to load the config and rooms
		// this short client run wrote.
		Start("client", "menutest", 0.06f);
		Start("main-server", "");
		// DOAgarMenuTest writes port 0 and no connections, as the game's tool does.
		Assert.Contains("server listening on 127.0.0.1:0 (0 connections)", _log.ToString());
		var rooms = (DOAgarGameServerParametersList)Fields.Get(DOAgarMainServer.i, "_servers");
		DOAgarGameServerParameters room = Assert.Single(rooms.list);
		// Comparing tuples checks name, address, port and type in a single assertion.
		Assert.Equal(("gameserver1", "localhost", 54321, DOAgarGameServerParameters.Type.FFA), (room.name, room.ip, room.port, room.type));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheTestScriptsTestReachesTheMessageWindowASpriteSliderAndASquareBuilder()
	{
		Start("client", "testscript");
		Assert.True(Shown("ServerMessage/Window"));
		Assert.Equal("Test message", MessageText);
		Assert.Equal("flag_1", Engine.Find("Tools/TestSlider/Items/Item_3").GetComponent<Image>().sprite.name);
		// The ?. turns a missing element into null, so the assertion fails instead of throwing.
		Assert.Equal("flag_1", Engine.Find("Tools/TestSlider").GetComponent<DOUISpriteSlider>().GetElement(3)?.name);
		Assert.NotNull(Engine.Find("Tools/TestBuilder/Item_3"));
		Do("send Tools/TestBuilder Test 3");
		// After the send, the builder must hold exactly three children.
		Assert.Equal(3, Engine.Find("Tools/TestBuilder").transform.childCount);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SendObjectNameShowsItsNameAndFunctionByKeyClosesTheWindowOnItsKey()
	{
		Start("client", "sendname,key");
		Do("send Tools/SendName OnSend");
		Assert.True(Shown("ServerMessage/Window"));
		Assert.Equal("SendName", MessageText);
		// Pressing C must hide the window that the send opened.
		Do("key C");
		Assert.False(Shown("ServerMessage/Window"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AMousePressAndReleaseReachTheFiltersTargetsThroughTheManipulatorAdapter()
	{
		Start("client", "manipulator");
		// The point 400,240 lies inside the filter's screen box. A press lights only Mass/On, and
		// a release clears it, while Grid/On stays off throughout.
		Do("mouse 400 240 down");
		Assert.False(Shown("Menu/Grid/On"));
		Assert.True(Shown("Menu/Mass/On"));
		Do("mouse 400 240 up");
		Assert.False(Shown("Menu/Grid/On"));
		Assert.False(Shown("Menu/Mass/On"));
		// Outside the filter's screen box: nothing reaches the targets.
		Do("mouse 10 10 down");
		Do("mouse 10 10 up");
		Assert.False(Shown("Menu/Grid/On"));
		Assert.False(Shown("Menu/Mass/On"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void YastringePullsARotatedObjectOntoItsTarget()
	{
		Start("client", "");
		var follower = new GameObject("Follower").AddComponent<Gartera.Yastringe>();
		follower.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
		follower.target = new GameObject("Target").transform;
		follower.target.position = new Vector3(10, 0, 0);
		follower.speed = 5;
		follower.StartUnion();
		Engine.StepSeconds(2);
		// With a 90° turn about z, speed 5 and 2 seconds, the follower must end within 0.1 of (10,
		// 0).
		Assert.InRange(follower.transform.position.x, 9.9f, 10);
		Assert.InRange(follower.transform.position.y, -0.1f, 0.1f);
	}

	[Fact]
	public void EscapeInTheMatchLoadsTheBackToolsSceneAtOnce()
	{
		Start("client", "back");
		Do("click Menu/Single");
		Assert.Equal("ffa", Application.loadedLevelName);
		// The scene is checked right after the key, with no further stepping.
		Do("key Escape");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}
}
