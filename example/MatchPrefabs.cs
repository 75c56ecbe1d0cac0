// The `ffa` scene's prefabs built in code, registered by the names by which the network stand-in instantiates them on peers.
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Bonus = DOAgarBonuses.Bonus;

public static class MatchPrefabs
{
	/// <summary>
	/// BuildCircle reads ShotBall, BuildPlayer reads CircleAdapter and Circle, and Board reads Row.
	/// Register assigns each of these before the CreatePrefab call that uses it, and a field read
	/// before its assignment is still null.
	/// </summary>
	public static GameObject Row, Food, ShotBall, Saw, BonusItem, Bomb, Pizza, BonusSaw, BlackHole, ServerController,
		CircleAdapter, Circle, Player;

	public static void Register()
	{
		// A bare Text that serves as the row template for both leaderboards; Board passes it as
		// _textPrefab.
		Row = Engine.CreatePrefab("TopRow", go => go.AddComponent<Text>());
		// Through Shaped, the scale and z are set after the children exist. Saw ends at scale 1
		// and local z -3, and BlackHole ends at scale 4 and z 1.
		Food = Engine.CreatePrefab("Food", Shaped(BuildFood, 0.3f));
		ShotBall = Engine.CreatePrefab("ShotBall", BuildShotBall);
		Saw = Engine.CreatePrefab("Saw", Shaped(BuildSaw, 1, -3));
		BonusItem = Engine.CreatePrefab("Bonus", Shaped(BuildBonus, 0.8f));
		Bomb = Engine.CreatePrefab("Bomb", BuildBomb);
		Pizza = Engine.CreatePrefab("Pizza", BuildPizza);
		BonusSaw = Engine.CreatePrefab("BonusSaw", Shaped(BuildBonusSaw, 0.8f, -3));
		BlackHole = Engine.CreatePrefab("BlackHole", Shaped(BuildBlackHole, 4, 1));
		ServerController = Engine.CreatePrefab("ServerController", BuildServerController);
		// The adapter is just a network view plus the adapter code, which holds that view as _net.
		CircleAdapter = Engine.CreatePrefab("CircleAdapter", go =>
			go.AddComponent<DOAgarPlayerCircleAdapter>().Set("_net", go.AddComponent<NetworkView>()));
		Circle = Engine.CreatePrefab("Circle", BuildCircle);
		Player = Engine.CreatePrefab("Player", BuildPlayer);
	}

	/// <summary>
	/// Resources.Load returns null when nothing loads from that path, so a missing icon leaves the
	/// image with no sprite instead of failing here.
	/// </summary>
	public static Sprite Icon(string name) { return Resources.Load<Sprite>("Match/" + name); }

	#region Parts
	/// <summary>
	/// A child holding only a SpriteRenderer. Passing active false is how the bomb and pizza faces
	/// start hidden.
	/// </summary>
	static SpriteRenderer Face(GameObject parent, string name = "Face", bool active = true)
	{
		return Inspector.Node(name, parent, active).AddComponent<SpriteRenderer>();
	}

	// A child sensor: a trigger circle collider on the given layer.
	static GameObject Sensor(GameObject parent, int layer, float radius = 0.5f, bool active = true)
	{
		// The layer is set on the child only, so the root keeps its own layer. The radius is in
		// local units and scales with the root, so Food's default 0.5 under scale 0.3 becomes 0.15
		// in the world.
		GameObject go = Inspector.Node("Trigger", parent, active);
		go.layer = layer;
		CircleCollider2D c = go.AddComponent<CircleCollider2D>();
		c.isTrigger = true;
		c.radius = radius;
		return go;
	}

	// The root's scale and depth, set once its children are in place (they keep scale 1 under it).
	static System.Action<GameObject> Shaped(System.Action<GameObject> build, float scale, float z = 0)
	{
		return go =>
		{
			build(go);
			go.transform.localScale = new Vector3(scale, scale, 1);
			go.transform.localPosition = new Vector3(0, 0, z);
		};
	}

	/// <summary>
	/// go must have a RectTransform. On a plain node GetComponent returns null and setting
	/// anchoredPosition throws, so this is used only on nodes from Inspector.Ui or Button.
	/// </summary>
	static GameObject At(GameObject go, float x, float y)
	{
		go.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
		return go;
	}
	#endregion

	#region Field items
	static void BuildFood(GameObject go)
	{
		// The trigger code carries weight 10 and the root's network view. DOAgarBall on the root
		// links back to the sprite and that trigger code.
		GameObject trigger = Sensor(go, Layers.Trigger);
		DOAgarBallTrigger code = trigger.AddComponent<DOAgarBallTrigger>()
			.Set("_weight", 10f).Set("_ball", go).Set("_netView", go.AddComponent<NetworkView>());
		go.AddComponent<DOAgarBall>().Set("_sprite", Face(go, "Sprite")).Set("_trigger", code);
	}

	// The root's body and collider (Default) keep it inside the bounds; its trigger starts on PlayerBall
	// (its shooter passes it) and becomes SmallBall when it stops.
	static void BuildShotBall(GameObject go)
	{
		// Its view sends the server's flight and size to the clients.
		NetworkView view = go.AddComponent<NetworkView>();
		view.observed = go.transform;
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		go.AddComponent<CircleCollider2D>();
		Gartera.YRigidbodyTranslate translate = go.AddComponent<Gartera.YRigidbodyTranslate>();
		// The translate component drives the same body that DOAgarPlayerBall receives as _rb.
		translate.rb = rb;
		translate.time = 0.5f;
		GameObject trigger = Sensor(go, Layers.PlayerBall);
		DOAgarBallTrigger code = trigger.AddComponent<DOAgarBallTrigger>().Set("_ball", go).Set("_netView", view);
		// Both trigger components share one child; the player-ball one reaches the plain ball
		// trigger through ballTrigger.
		trigger.AddComponent<DOAgarPlayerBallTrigger>().Set("ballTrigger", code);
		DOAgarBall ball = go.AddComponent<DOAgarBall>().Set("_sprite", Face(go, "Sprite")).Set("_trigger", code);
		go.AddComponent<DOAgarPlayerBall>().Set("_trigger", code).Set("_ball", ball).Set("_period", 8f).Set("_rb", rb);
	}

	static void BuildSaw(GameObject go)
	{
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		CircleCollider2D body = go.AddComponent<CircleCollider2D>();
		DOAgarSaw saw = go.AddComponent<DOAgarSaw>();
		GameObject face = Face(go).gameObject;
		DOAgarSawAnimation anim = face.AddComponent<DOAgarSawAnimation>().Set("_riotationSpeed", 90f);
		face.AddComponent<DOAgarSawFace>().Set("_anim", anim).Set("_saw", saw);
		GameObject trigger = Sensor(go, Layers.Trigger);
		// The "Saw" tag must stay on the same object as DOAgarSawTrigger, because a shot ball
		// looks for that component on objects with this tag.
		trigger.tag = "Saw";
		// Its view sends where the server pushes it to the clients.
		NetworkView view = go.AddComponent<NetworkView>();
		view.observed = go.transform;
		saw.Set("_net", view).Set("_trigger", trigger.AddComponent<DOAgarSawTrigger>().Set("_saw", saw))
			.Set("_face", face.GetComponent<SpriteRenderer>()).Set("_sizePeriod", 10f).Set("_rb", rb).Set("_collider", body);
	}

	static void BuildBonus(GameObject go)
	{
		Face(go);
		// The bonus and its trigger code point at each other: the bonus is made first, then its
		// trigger gets it as _bonus.
		DOAgarBonus bonus = go.AddComponent<DOAgarBonus>().Set("_net", go.AddComponent<NetworkView>());
		bonus.Set("_trigger", Sensor(go, Layers.Trigger).AddComponent<DOAgarBonusTrigger>().Set("_bonus", bonus));
	}

	static void BuildBomb(GameObject go)
	{
		DOAgarBomb bomb = go.AddComponent<DOAgarBomb>();
		// The Radius child draws the blast area with its own SpriteRenderer and holds radius 2.
		// The bomb's face starts inactive, and its timer is a label on the root.
		GameObject radius = Inspector.Node("Radius", go);
		DOAgarBombRadius area = radius.AddComponent<DOAgarBombRadius>()
			.Set("_bomb", bomb).Set("_radius", 2f).Set("_sprite", radius.AddComponent<SpriteRenderer>());
		Sensor(go, Layers.Trigger).AddComponent<DOAgarBombTrigger>().Set("_bomb", bomb);
		bomb.Set("_face", Face(go, "Face", false)).Set("_net", go.AddComponent<NetworkView>()).Set("_radius", area)
			.Set("_timerText", Inspector.Label("Timer", go)).Set("_alpha", 0.8f);
	}

	static void BuildPizza(GameObject go)
	{
		DOAgarPizza pizza = go.AddComponent<DOAgarPizza>();
		pizza.Set("_face", Face(go, "Face", false)).Set("_net", go.AddComponent<NetworkView>())
			.Set("_trigger", Sensor(go, Layers.Trigger).AddComponent<DOAgarPizzaTrigger>().Set("_pizza", pizza));
	}

	// Untagged: a shot ball looks for DOAgarSawTrigger on anything tagged "Saw".
	static void BuildBonusSaw(GameObject go)
	{
		DOAgarBonusSaw saw = go.AddComponent<DOAgarBonusSaw>();
		saw.Set("_net", go.AddComponent<NetworkView>())
			.Set("_face", Face(go).gameObject.AddComponent<DOAgarBonusSawFace>())
			.Set("_trigger", Sensor(go, Layers.Trigger).AddComponent<DOAgarBonusSawTrigger>().Set("_saw", saw));
	}

	// Its trigger (BlackHole layer, meets circle triggers) wakes up when the server's manager starts it; its
	// look is on from the start, as clients never start it.
	static void BuildBlackHole(GameObject go)
	{
		DOAgarBlackHole hole = go.AddComponent<DOAgarBlackHole>();
		GameObject look = Face(go, "Look").gameObject;
		// The sensor starts inactive. Its local radius of 0.15 under the root's scale of 4 gives
		// 0.6 in the world.
		hole.Set("_net", go.AddComponent<NetworkView>()).Set("_power", 0.03f).Set("_sizeAnim", look)
			.Set("_trigger", Sensor(go, Layers.BlackHole, 0.15f, false).AddComponent<DOAgarBlackHoleTrigger>().Set("_bh", hole));
	}

	static void BuildServerController(GameObject go)
	{
		GameObject cam = Inspector.Node("Camera", go);
		cam.tag = "MainCamera";
		// The camera is a child, so it moves with the controller. Its local z of -10 keeps it in
		// front of the items placed between z -3 (saws) and z 1 (black holes).
		cam.transform.localPosition = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>().orthographicSize = 25;
		go.AddComponent<DOAgarServerController>().Set("speed", 20f).Set("playerCamera", cam);
	}
	#endregion

	#region Circle
	// Tag PlayerCircle, layer Mine, two solid colliders (the client's one switched on for its owner), a trigger
	// child that eats and merges, and a face with name, weight and avatar.
	static void BuildCircle(GameObject go)
	{
		go.tag = "PlayerCircle";
		go.layer = Layers.Mine;
		DOAgarPlayerCircle circle = go.AddComponent<DOAgarPlayerCircle>();
		NetworkView view = go.AddComponent<NetworkView>();
		go.AddComponent<Rigidbody2D>();
		CircleCollider2D server = go.AddComponent<CircleCollider2D>();
		CircleCollider2D client = go.AddComponent<CircleCollider2D>();
		client.enabled = false;
		// The interpolation works on the circle's own transform with a buffer of 10.
		DOAgarPlayerCircleInterpolation inter = go.AddComponent<DOAgarPlayerCircleInterpolation>()
			.Set("_target", go.transform).Set("_bufferSize", 10);
		DOAgarCircleTrigger trigger = Sensor(go, Layers.CircleTrigger, 0.3f).AddComponent<DOAgarCircleTrigger>().Set("_circle", circle);

		SpriteRenderer sprite = Face(go);
		// Info is a 1×1 UI node under the face, so name, weight and avatar follow the face. The
		// two labels and the avatar frame start inactive.
		GameObject info = Inspector.Ui("Info", sprite.gameObject, 1, 1);
		Text name = Inspector.Label("Name", info), weight = Inspector.Label("Weight", info);
		name.gameObject.SetActive(false);
		weight.gameObject.SetActive(false);
		DOAgarPlayerCircleFace face = info.AddComponent<DOAgarPlayerCircleFace>().Set("_circle", circle)
			.Set("_name", name).Set("_weight", weight).Set("_avatar", Inspector.Ui("Avatar", info, 1, 1).AddComponent<Image>())
			.Set("_onAvatarActive", Inspector.Node("AvatarFrame", info, false)).Set("_refreshRate", 4f);

		// _playerBallObject is the ShotBall prefab, so ShotBall must be created before this
		// builder reads it.
		circle.Set("_net", view).Set("_face", sprite).Set("_trigger", trigger).Set("_circleFace", face)
			.Set("_vectorControl", go.AddComponent<Gartera.YVectorControl>()).Set("_collider2D", server)
			.Set("_clientCollider2D", client).Set("_playerBallObject", ShotBall).Set("_inter", inter);
	}
	#endregion

	#region Player
	static void BuildPlayer(GameObject go)
	{
		DOAgarPlayerController pc = go.AddComponent<DOAgarPlayerController>();
		DOAgarPlayer data = go.AddComponent<DOAgarPlayer>();
		NetworkView view = go.AddComponent<NetworkView>();

		GameObject camObject = Inspector.Node("Camera", go);
		camObject.tag = "MainCamera";
		camObject.transform.localPosition = new Vector3(0, 0, -10);
		Camera cam = camObject.AddComponent<Camera>();
		DOAgarCameraZoomInterpolation zoom = camObject.AddComponent<DOAgarCameraZoomInterpolation>()
			.Set("_camera", cam).Set("_time", 0.5f);
		// The two-finger swiper sits on the camera object and is handed to the controller as
		// _swiper.
		var swiper = camObject.AddComponent<Gartera.YAndroid.YTwoFingersSwipe>();

		// The keys are Space to split, W to shoot and keypad plus or minus to zoom. The same
		// controller methods are wired to the on-screen buttons in BuildInterface.
		go.AddComponent<DOAgarWindPlayerAdapter>().Set("_controller", pc).Set("_splitKey", KeyCode.Space)
			.Set("_shootKey", KeyCode.W).Set("_zoomPlusKey", KeyCode.KeypadPlus).Set("_zoomMinusKey", KeyCode.KeypadMinus);

		// A second camera for the interface, which the UI keeps as _iCamera.
		GameObject iCamera = Inspector.Node("InterfaceCamera", go);
		iCamera.AddComponent<Camera>();
		DOAgarPlayerInterface ui = BuildInterface(go, pc, iCamera);
		go.AddComponent<DOAgarPlayerUpdateTop>().Set("_ui", ui).Set("_playerController", pc);

		pc.Set("_playerCamera", cam).Set("_net", view).Set("_playerData", data).Set("_ui", ui)
			.Set("_circleAdapterPrefab", CircleAdapter).Set("_circleAdaptersObject", Inspector.Node("Adapters", go))
			.Set("_circlesObject", Inspector.Node("Circles", go)).Set("_circlePrefab", Circle)
			.Set("_splitSizePeriodFree", 1f).Set("_splitSizePeriod", 1f).Set("_splitSizePeriodSq", 0f)
			.Set("_shootSizePeriod", 1f).Set("_swiper", swiper).Set("_cameraInter", zoom);
	}

	// The on-screen interface: controls (shown once initialised), active bonus, score, union time, the
	// waiting dots and the leaderboards.
	static DOAgarPlayerInterface BuildInterface(GameObject player, DOAgarPlayerController pc, GameObject iCamera)
	{
		// The root is 800×480, so positions from its centre stay inside ±400 and ±240. The score
		// at (-300, 220) and the zoom buttons at x 360 fall within that.
		GameObject root = Inspector.Ui("UI", player, 800, 480);
		root.AddComponent<Canvas>();
		DOAgarAdaptCanvas adapter = root.AddComponent<DOAgarAdaptCanvas>();
		DOAgarPlayerInterface ui = root.AddComponent<DOAgarPlayerInterface>();

		GameObject controls = Inspector.Ui("Controls", root, 800, 480, false);
		CNJoystick left = At(Inspector.Ui("LeftJoystick", controls, 120, 120), -300, -150).AddComponent<CNJoystick>();
		// The right joystick starts inactive while the left one is active.
		CNJoystick right = At(Inspector.Ui("RightJoystick", controls, 120, 120, false), 300, -150).AddComponent<CNJoystick>();
		GameObject shoots = At(Inspector.Ui("ShootButtons", controls, 200, 80), 280, -170);
		CanvasGroup group = shoots.AddComponent<CanvasGroup>();
		At(Inspector.Button("Split", shoots, pc, "SplitCircles").gameObject, -50, 0);
		At(Inspector.Button("Shoot", shoots, pc, "Shoot").gameObject, 50, 0);
		At(Inspector.Button("ZoomPlus", controls, pc, "PlusCamera").gameObject, 360, 200);
		At(Inspector.Button("ZoomMinus", controls, pc, "MinusCamera").gameObject, 360, 160);

		// There are three slots, one per row of the table below. Index i ties a button, its image
		// entry and its timer entry to the same bonus, so the arrays and the table must keep the
		// same length.
		var images = new DOAgarPlayerInterface.ImageAndBonus[3];
		var timers = new DOAgarPlayerInterface.TimerAndBonus[3];
		(string name, string method, Bonus bonus)[] buttons =
			{ ("Bomb", "DelayBomb", Bonus.BOMB), ("Saw", "UseSaw", Bonus.SAW), ("Pizza", "UsePizza", Bonus.PIZZA) };
		for (int i = 0; i < buttons.Length; i++)
		{
			Button button = Inspector.Button(buttons[i].name, controls, pc, buttons[i].method);
			// The buttons stack at x 360 from y 100 downward in steps of 60: Bomb at 100, Saw at
			// 40, Pizza at -20. That is below the zoom buttons at 200 and 160.
			At(button.gameObject, 360, 100 - 60 * i);
			Image image = button.gameObject.AddComponent<Image>();
			// The icon name is the button name in lower case, so "Bomb" loads Match/bomb.
			image.sprite = Icon(buttons[i].name.ToLowerInvariant());
			images[i] = new DOAgarPlayerInterface.ImageAndBonus { bonus = buttons[i].bonus, image = image };
			// The timer fills, then its finish button gives a charge back through RefreshBonus.
			GameObject timer = Inspector.Ui("Timer", button.gameObject, 50, 50);
			DOAgarBonusToInt bonus = timer.AddComponent<DOAgarBonusToInt>();
			bonus.bonus = buttons[i].bonus;
			Button finish = timer.AddComponent<Button>();
			// The call passes the DOAgarBonusToInt that holds this slot's bonus, so each finish
			// button refreshes its own bonus.
			finish.onClick.AddPersistentCall(pc, "RefreshBonus", bonus);
			DOUIImageTimer code = timer.AddComponent<DOUIImageTimer>()
				.Set("_image", timer.AddComponent<Image>()).Set("_finish", finish).Set("_startTime", 20f);
			timers[i] = new DOAgarPlayerInterface.TimerAndBonus { bonus = buttons[i].bonus, timer = code };
		}

		GameObject active = At(Inspector.Ui("ActiveBonus", root, 60, 60), 0, 200);
		Image activeImage = active.AddComponent<Image>();
		// An alpha of 0 makes the active-bonus image invisible until its color is changed.
		activeImage.color = new Color(1, 1, 1, 0);
		DOAgarPIShowActiveBonus show = active.AddComponent<DOAgarPIShowActiveBonus>().Set("_image", activeImage)
			.Set("_inspImages", new[] { Shown(Bonus.BOMB, "bomb"), Shown(Bonus.SAW, "saw"), Shown(Bonus.SPEED, "speed"), Shown(Bonus.PIZZA, "pizza") });
		// The fade runs over time 2 from 1 to 0. Its listener chain is fade, then relay, then
		// show, and show also holds the fade as _disappearanceTimer.
		DOValueTimerListener relay = active.AddComponent<DOValueTimerListener>();
		relay.listeners = new System.Collections.Generic.List<MonoBehaviour> { show };
		DOValueTimer fade = active.AddComponent<DOValueTimer>();
		fade.time = 2; fade.beginValue = 1; fade.endValue = 0;
		fade.listeners = new System.Collections.Generic.List<DOValueTimerListener> { relay };
		show.Set("_disappearanceTimer", fade);

		Text score = At(Inspector.Ui("Score", root, 200, 30), -300, 220).AddComponent<Text>();
		GameObject union = At(Inspector.Ui("Union", root, 200, 30, false), 0, 160);
		Text unionTime = Inspector.Label("Time", union);
		// The waiting dots: off until the player's code shows them (its own player only), driven by that code.
		GameObject sync = At(Inspector.Ui("Sync", root, 300, 40, false), 0, 0);
		Text dots = sync.AddComponent<Text>();
		DOWaitingDots waiting = sync.AddComponent<DOWaitingDots>();
		waiting.textUI = dots;
		waiting.startAtLoad = false;

		// Both boards start inactive because Board passes false, and the control holds both of
		// them.
		GameObject top = At(Inspector.Ui("Top", root, 200, 150), 290, 150);
		DOagarLeaderboardControl control = top.AddComponent<DOagarLeaderboardControl>();
		DOAgarLeaderboard ffa = Board("FFA", top), team = Board("Team", top);
		control.Set("_canvasAdapter", adapter).Set("_ui", ui).Set("_ffaLb", ffa).Set("_teamLb", team);

		// The _reverse entries come from the DOAgarRectTransformReverse that Board adds to each
		// board, so Board must keep adding it, or these entries are null.
		ui.Set("_images", images).Set("_timers", timers).Set("_controllerObject", controls).Set("_leftJoystick", left)
			.Set("_rightJoystick", right).Set("_iCamera", iCamera).Set("_canvasAdapter", adapter).Set("_activeBonus", show)
			.Set("_rtForReverse", new[] { score.transform as RectTransform, unionTime.transform as RectTransform, dots.transform as RectTransform })
			.Set("_reverse", new[] { ffa.GetComponent<DOAgarRectTransformReverse>(), team.GetComponent<DOAgarRectTransformReverse>() })
			.Set("_shootButtonsCanvasGroup", group).Set("_scoreui", score).Set("_unionObject", union).Set("_unionValueUI", unionTime)
			.Set("_syncUI", sync).Set("_waitingDots", waiting).Set("_lbcontrol", control);
		return ui;
	}

	/// <summary>
	/// The table includes SPEED, which has no button, so there are four active-bonus icons against
	/// three button slots.
	/// </summary>
	static DOAgarPIShowActiveBonus.SpriteAndBonus Shown(Bonus bonus, string sprite)
	{
		return new DOAgarPIShowActiveBonus.SpriteAndBonus { bonus = bonus, sprite = Icon(sprite) };
	}

	static DOAgarLeaderboard Board(string name, GameObject parent)
	{
		// Each board is 200×150, the same size as its Top parent, and carries its own reverse
		// component.
		GameObject go = Inspector.Ui(name, parent, 200, 150, false);
		return go.AddComponent<DOAgarLeaderboard>().Set("_textPrefab", Row).Set("_reverse", go.AddComponent<DOAgarRectTransformReverse>());
	}
	#endregion
}
