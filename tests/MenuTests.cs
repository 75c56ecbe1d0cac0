/*
 * Starts the example client in-process through ExampleRun's Start, drives the menu with Do
 * commands and direct Find lookups, and checks the texts, toggles, saved preferences and log lines
 * that result. A second Start within a test runs on the same files, so it shows what the first run
 * saved. Most tests end by asserting that Engine.Exceptions is empty.
 */
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The app and menu jobs (1, 2, 3, 7, 8) through the example's `client` start, stepped in-process.
public class MenuTests : ExampleRun
{
	// A start of the client on this test's files (the main server port is one nothing listens on).
	void Start(float seconds = 0.3f) { Start(seconds, "client", "--main-port", "1"); }

	static GameObject Find(string path) { return Engine.Find(path); }
	static string TextAt(string path) { return Find(path).GetComponent<Text>().text; }

	[Fact]
	public void StartWritesTheDefaultsSignsInAndShowsTheMenuAfterATenthOfASecond()
	{
		// At 0.06 s the app scene is still loaded, but prefs.txt already holds IsFirstRun and the
		// Play Games sign-in has been logged. Another 0.1 s reaches the menu.
		Start(0.06f);
		Assert.Equal("app", Application.loadedLevelName);
		Assert.Contains("IsFirstRun", File.ReadAllText(Path.Combine(_dir, "prefs.txt")));
		Assert.Contains("PlayGamesPlatform: activated", _log.ToString());
		Engine.StepSeconds(0.1f);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal("Left", TextAt("Menu/Controls/Header/Closed/Text"));
		Assert.Equal("Main 127.0.0.1", TextAt("Menu/Servers/Header/Closed/Text"));
		Assert.True(Find("Menu/Grid/On").activeSelf);
		Assert.Equal("Player", Find("Menu/Name").GetComponent<InputField>().text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SettingsChangedAreSavedOnPlayAndShownOnTheNextStart()
	{
		Start();
		// Each Do argument is one command: pick Right in the controls list, toggle Mass, and type
		// a name that contains a space.
		Do("click Menu/Controls/List/Items/Right", "click Menu/Mass", "type Menu/Name Zed Q");
		// Both server rows are named MenuRow(Clone) (Instantiate's name): the second is reached by place.
		Find("Menu/Servers/List/Items").transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
		Do("click Menu/Play");
		// Play writes the choices into playerConfig of the app config.
		DOAgarPlayer.PlayerConfig config = DOAgarApp.i.config.playerConfig;
		Assert.False(config.isLeftController);
		Assert.False(config.showMass);
		Assert.Equal("Zed Q", config.name);

		// The second start on the same files shows the saved choices. Names stays at its default
		// On because it was never clicked.
		Start();
		Assert.Equal("Right", TextAt("Menu/Controls/Header/Closed/Text"));
		Assert.Equal("Main localhost", TextAt("Menu/Servers/Header/Closed/Text"));
		Assert.False(Find("Menu/Mass/On").activeSelf);
		Assert.True(Find("Menu/Names/On").activeSelf);
		Assert.Equal("Zed Q", Find("Menu/Name").GetComponent<InputField>().text);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AChosenSkinIsTheAvatarSavedOnPlayAndClearHidesIt()
	{
		Start();
		// Item_2 of the Smiles set gives the sprite smile_2, which is kept over a restart. Clear
		// then hides the avatar and sets the type to BEGIN.
		Do("click Menu/Skins/Smiles/Items/Item_2");
		Image avatar = Find("Menu/Avatar").GetComponent<Image>();
		Assert.True(avatar.enabled);
		Assert.Equal("smile_2", avatar.sprite.name);
		Do("click Menu/Play");

		Start();
		avatar = Find("Menu/Avatar").GetComponent<Image>();
		Assert.True(avatar.enabled);
		Assert.Equal("smile_2", avatar.sprite.name);
		Do("click Menu/Skins/Clear");
		Assert.False(avatar.enabled);
		Assert.Equal(DOAgarSkins.Type.BEGIN, DOAgarApp.i.config.playerConfig.avatarType);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheSingleGameButtonLoadsTheMatchInSingleMode()
	{
		Start();
		Do("click Menu/Single");
		Assert.Equal("ffa", Application.loadedLevelName);
		Assert.True(DOAgarApp.i.isSingle);
	}

	[Fact]
	public void TheMenuButtonsAndTheServerMessageReachTheirStandIns()
	{
		Start();
		// Each button's call shows up as a line in _log.
		Do("click Menu/Leaderboard", "click Menu/MoreGames", "click Menu/Facebook");
		string printed = _log.ToString();
		Assert.Contains("leaderboard BestScore shown", printed);
		Assert.Contains("Chartboost: more apps shown", printed);
		Assert.Contains("OpenURL: https://www.facebook.com/", printed);

		// The RPC goes to the NetworkView on NET with the text and true. The window opens with
		// that text, and Close hides it again.
		Engine.InvokeRpc(Find("NET").GetComponent<NetworkView>(), "_ServerMessageRPC", new object[] { "Servers restart soon", true }, default);
		Assert.True(Find("ServerMessage/Window").activeSelf);
		Assert.Equal("Servers restart soon", TextAt("ServerMessage/Window/Text"));
		Do("click ServerMessage/Window/Close");
		Assert.False(Find("ServerMessage/Window").activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EscapeQuitsOnlyBeforePlay()
	{
		Start();
		// After Play, Escape does not quit. On a fresh start with nothing else done, it does.
		Do("click Menu/Play", "key Escape");
		Assert.False(Engine.QuitRequested);

		Start();
		Do("key Escape");
		Assert.True(Engine.QuitRequested);
	}

	// The server list rests on it: a saved server number the list doesn't hold shows the first server.
	[Fact]
	public void AnUnknownItemNumberFallsBackToTheFirstItem()
	{
		Start();
		DOUIListBox servers = Find("Menu/Servers").GetComponent<DOUIListBox>();
		// Item 1 is the second server, localhost. Item 7 does not exist, so item 0 is chosen
		// again.
		servers.SetActiveItem(1);
		Assert.Equal("Main localhost", TextAt("Menu/Servers/Header/Closed/Text"));
		// Preselecting keeps the closed box closed; each row is in the list once.
		Assert.False(servers.active);
		Assert.Equal(2, Find("Menu/Controls/List/Items").GetComponent<DOUIListItemContainer>().items.Count);
		servers.SetActiveItem(7);
		Assert.Equal(0, servers.activeItem.number);
		Assert.Equal("Main 127.0.0.1", TextAt("Menu/Servers/Header/Closed/Text"));
	}
}
