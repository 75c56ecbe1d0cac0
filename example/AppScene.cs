// The `app` scene built in code: the app with its config, saved data, ads, Google Play and version check, the network object and the message window, all kept.
using System.Collections.Generic;
using StandIn;
using UnityEngine;

public static class AppScene
{
	/// <summary>
	/// Build is private, so registering it under the name "app" is the only way code outside this
	/// class reaches it.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("app", Build);
	}

	static void Build()
	{
		// One NetworkView on this node is shared: the main client and the message adapter both get
		// it as _net, and the server code sits beside them on the same node.
		GameObject net = Inspector.Node("NET");
		net.AddComponent<DontDestroyOnLoad>();
		NetworkView view = net.AddComponent<NetworkView>();
		net.AddComponent<DOAgarMainClient>().Set("_net", view);
		net.AddComponent<DOAgarMainServer>();
		net.AddComponent<DOAgarServerMessageAdapter>().Set("_net", view);

		GameObject message = Inspector.Ui("ServerMessage", null, 800, 480);
		message.AddComponent<DontDestroyOnLoad>();
		DOAgarServerMessage messageCode = message.AddComponent<DOAgarServerMessage>();
		// The window starts inactive. Its Close button calls ClosMessage on the message code by
		// that string, so the string must keep the method's exact spelling.
		GameObject window = Inspector.Ui("Window", message, 400, 200, false);
		messageCode.Set("_window", window).Set("_textui", Inspector.Label("Text", window));
		Inspector.Button("Close", window, messageCode, "ClosMessage");

		GameObject app = Inspector.Node("App");
		app.AddComponent<DontDestroyOnLoad>();
		DOAgarConfig config = app.AddComponent<DOAgarConfig>();
		config.playerConfig.name = "Player";
		config.playerConfig.isLeftController = config.playerConfig.showMass = config.playerConfig.showNet = true;
		config.playerConfig.showName = config.playerConfig.showTop = true;
		int mainPort = Settings.GetInt("main-port", 25000);
		config.servers = new List<DOAgarGameServerParameters>
		{
			new DOAgarGameServerParameters("Main 127.0.0.1", "127.0.0.1", mainPort, DOAgarGameServerParameters.Type.FFA),
			new DOAgarGameServerParameters("Main localhost", "localhost", mainPort, DOAgarGameServerParameters.Type.FFA),
		};

		// These defaults match the player config set above: every show flag on, left control on
		// and the nickname "Player".
		DOAgarLocalData data = app.AddComponent<DOAgarLocalData>()
			.Set("_showNet", true).Set("_showMass", true).Set("_showName", true).Set("_showTop", true)
			.Set("_leftcontrol", true).Set("_nickname", "Player");
		DOAgarAdmob admob = app.AddComponent<DOAgarAdmob>().Set("_period", 3);
		var board = new Gartera.GoogleLeaderboard { name = "BestScore", id = "BestScore" };
		Gartera.GoogleLeaderboards boards = app.AddComponent<Gartera.GoogleLeaderboards>()
			.Set("_leaderboards", new[] { board });
		DOAgarGooglePlay google = app.AddComponent<DOAgarGooglePlay>().Set("_leaderboards", boards);
		// Enum.Parse is case-sensitive and throws ArgumentException when min-version or
		// max-version names no EAppVersion member, so a bad setting stops Build here, before
		// DOAgarApp is added.
		DOAgarVersion version = app.AddComponent<DOAgarVersion>()
			.Set("_minVersion", System.Enum.Parse<EAppVersion>(Settings.Get("min-version", "V1_0_0")))
			.Set("_maxVersion", System.Enum.Parse<EAppVersion>(Settings.Get("max-version", "NEW_VER")));

		// Mode picks the start: "main-server" sets _startServer, "room" sets _startRoom, and any
		// other mode leaves both false. Room() runs in every mode, so its settings are parsed even
		// when no room starts.
		app.AddComponent<DOAgarApp>()
			.Set("_config", config).Set("_localData", data).Set("_admob", admob).Set("_google", google)
			.Set("_version", version).Set("_NETobject", net).Set("_startServer", Settings.Mode == "main-server")
			.Set("_startRoom", Settings.Mode == "room").Set("_serverParameters", Room());
		Tools.Place();
	}

	// The room a `room` start serves: `--type FFA|TEAM`, and `--port`, `--max`, `--name` defaulting to the
	// room of that type in gameservers.txt (FFA 1 on 25001, TEAM 1 on 25002, maximum 10).
	static DOAgarGameServerParameters Room()
	{
		var type = System.Enum.Parse<DOAgarGameServerParameters.Type>(Settings.Get("type", "FFA"));
		bool team = type == DOAgarGameServerParameters.Type.TEAM;
		return new DOAgarGameServerParameters(Settings.Get("name", team ? "TEAM 1" : "FFA 1"), "127.0.0.1",
			Settings.GetInt("port", team ? 25002 : 25001), type) { maxConnections = Settings.GetInt("max", 10) };
	}
}
