// The `ffa` scene built in code: the match of the single game, of a room server and of its clients (prefabs in MatchPrefabs).
using StandIn;
using UnityEngine;
using Bonus = DOAgarBonuses.Bonus;

public static class MatchScene
{
	// The playing area: a square of this side centred on the origin.
	public const float FieldSize = 30;

	public static void Register()
	{
		MatchPrefabs.Register();
		Engine.RegisterScene("ffa", Build);
	}

	static void Build()
	{
		GameObject root = Inspector.Node("FFA");
		NetworkView view = root.AddComponent<NetworkView>();
		DOAgarFFAClient client = root.AddComponent<DOAgarFFAClient>();
		// The room's parameters come with DOAgarApp's start (the `room` mode's settings); the inspector's are blank.
		DOAgarFFAServer server = root.AddComponent<DOAgarFFAServer>().Set("_parameters", new DOAgarGameServerParameters());
		GameObject players = Inspector.Node("Players");
		GameObject sync = Inspector.Node("PlayersSync");
		DOAgarPlayersSync playersSync = sync.AddComponent<DOAgarPlayersSync>().Set("_net", sync.AddComponent<NetworkView>());
		GameObject gameOver = Inspector.Ui("GameOver", null, 800, 480, false);
		Inspector.Label("Text", gameOver, "Game over");

		DOAgarGameField field = BuildField();
		root.AddComponent<DOAgarFFA>().Set("_client", client).Set("_server", server).Set("_field", field)
			.Set("_playersSync", playersSync).Set("_playersObject", players).Set("_serverObject", MatchPrefabs.ServerController)
			.Set("_playerObject", MatchPrefabs.Player).Set("_gameOverObject", gameOver).Set("_gameOverTime", 1f).Set("_startTime", 3f);

		GameObject config = Inspector.Node("Config");
		// Above the decay threshold a circle loses 1% a second (the default 1 would take 20% every refresh).
		config.AddComponent<DOAgarGameConfig>().massDecrease = 0.01f;
		DOAgarBonuses bonuses = config.AddComponent<DOAgarBonuses>().Set("_inspectorProbs", new[]
			{ Prob(Bonus.BOMB, 1), Prob(Bonus.SAW, 1), Prob(Bonus.SPEED, 1), Prob(Bonus.PIZZA, 1) });
		bonuses.bombPrefab = MatchPrefabs.Bomb;
		bonuses.sawPrefab = MatchPrefabs.BonusSaw;
		bonuses.pizzaPrefab = MatchPrefabs.Pizza;
		DOAgarTeamConfig teams = config.AddComponent<DOAgarTeamConfig>();
		teams.teamsColors = new[] { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.8f, 0.3f) };
		teams.names = new[] { "Red", "Blue", "Green" };
		config.AddComponent<DOAgarTeam>().Set("_config", teams);

		FunctionByKey escape = Inspector.Node("Escape").AddComponent<FunctionByKey>();
		escape.code = KeyCode.Escape;
		escape.target = new Gartera.ObjectEvent { target = root, method = "OnEscape" };

		// Avatars for the circles' faces.
		MenuScene.BuildSkins(null);
		Tools.Place();
	}

	static DOAgarBonuses.BonusAndProb Prob(Bonus bonus, float prob)
	{
		return new DOAgarBonuses.BonusAndProb { bonus = bonus, prob = prob };
	}

	// The field: bounds on each side of the area, grid, food generator with saws (off until the match
	// starts it), black hole manager and bonus generator.
	static DOAgarGameField BuildField()
	{
		GameObject go = Inspector.Node("Field");
		GameObject area = Inspector.Node("Area", go);
		area.transform.localScale = new Vector3(FieldSize, FieldSize, 1);
		GameObject bounds = Inspector.Node("Bounds", go);
		float h = FieldSize / 2, t = 10;
		Bound(bounds, DOAgarFieldBound.Side.LEFT, new Vector2(-h, 0), new Vector2(-t / 2, 0), new Vector2(t, FieldSize + 2 * t));
		Bound(bounds, DOAgarFieldBound.Side.RIGHT, new Vector2(h, 0), new Vector2(t / 2, 0), new Vector2(t, FieldSize + 2 * t));
		Bound(bounds, DOAgarFieldBound.Side.TOP, new Vector2(0, h), new Vector2(0, t / 2), new Vector2(FieldSize + 2 * t, t));
		Bound(bounds, DOAgarFieldBound.Side.BOTTOM, new Vector2(0, -h), new Vector2(0, -t / 2), new Vector2(FieldSize + 2 * t, t));
		GameObject grid = Inspector.Node("Grid", go);
		grid.AddComponent<SpriteRenderer>();
		grid.transform.localScale = area.transform.localScale;
		GameObject food = Inspector.Node("Food", go);
		GameObject saws = Inspector.Node("Saws", go);

		GameObject generator = Inspector.Node("Generator", go, false);
		DOAgarBallsGenerator balls = generator.AddComponent<DOAgarBallsGenerator>().Set("_run", true).Set("_area", area.transform)
			.Set("_balls", food).Set("_ball", MatchPrefabs.Food).Set("_startCount", 120).Set("_maxBallsCount", 200)
			.Set("_time4NewBall", 0.25f).Set("_numberOfSaws", 3).Set("_sawPrefab", MatchPrefabs.Saw).Set("_sawsObject", saws);
		generator.AddComponent<NetworkView>();

		GameObject holes = Inspector.Node("BlackHoles", go);
		DOAgarBlackHoleManager bh = holes.AddComponent<DOAgarBlackHoleManager>().Set("_run", true)
			.Set("_bhPrefab", MatchPrefabs.BlackHole).Set("_net", holes.AddComponent<NetworkView>())
			.Set("_blackHoleAppearTime", 10f).Set("_blackHoleLifeTime", 20f).Set("_blackHoleDisappearTime", 1f)
			.Set("_shootPower", 10f).Set("_shootTime", 2f);

		GameObject bonusObject = Inspector.Node("Bonuses", go);
		DOAgarBonusGenerator bonus = bonusObject.AddComponent<DOAgarBonusGenerator>().Set("_run", true).Set("_rate", 4f)
			.Set("_bonusPrefab", MatchPrefabs.BonusItem).Set("_maxNumber", 5);

		return go.AddComponent<DOAgarGameField>().Set("_bounds", bounds).Set("_grid", grid).Set("_ballsGenerator", balls)
			.Set("_bhManager", bh).Set("_bonusGenerator", bonus);
	}

	// The bound object sits on the edge line; its trigger box lies outside the area.
	static void Bound(GameObject parent, DOAgarFieldBound.Side side, Vector2 position, Vector2 offset, Vector2 size)
	{
		GameObject go = Inspector.Node(side.ToString(), parent);
		go.transform.localPosition = position;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.offset = offset;
		box.size = size;
		go.AddComponent<DOAgarFieldBound>().Set("_side", side);
	}
}
