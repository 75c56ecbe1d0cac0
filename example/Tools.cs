// The game's developer tools, placed by the `--tools a,b,...` setting under a root `Tools` of the scene being built.
using System.Linq;
using StandIn;
using UnityEngine;

public static class Tools
{
	static GameObject _root;

	static bool On(string tool) { return Settings.Get("tools", "").Split(',').Contains(tool); }

	static GameObject Add(string name, float width = 0, float height = 0)
	{
		if (_root == null) _root = Inspector.Node("Tools");
		return width > 0 ? Inspector.Ui(name, _root, width, height) : Inspector.Node(name, _root);
	}

	// Each scene's build ends here: the tools asked for that belong to that scene.
	public static void Place()
	{
		_root = null;
		string scene = Application.loadedLevelName;
		if (On("fps")) Add("FPS").AddComponent<DOTestFPS>();
		// Both boxes ticked: its first Update writes config.txt and gameservers.txt in the working directory.
		if (scene == "app" && On("menutest")) Add("MenuTest").AddComponent<DOAgarMenuTest>().Set("saveparameters", true).Set("savecnfg", true);
		// On the kept app object, which stays active in every scene: it joins the room that the main server
		// gives and leaves it again on every menu load, counting both.
		if (scene == "app" && On("roomtest"))
			Engine.Find("App").AddComponent<RoomConnectionsTest>().testServer =
				new DOAgarGameServerParameters("Test", "127.0.0.1", Settings.GetInt("main-port", 25000), DOAgarGameServerParameters.Type.FFA);
		if (scene == "ffa" && On("back")) Add("Back").AddComponent<LoadSceneByBack>().Set("sceneName", "menu");
		if (scene != "menu") return;
		GameObject message = Engine.Find("ServerMessage");
		if (On("testscript"))
		{
			// A sprite slider and a square builder of the menu's skin cells, then "Test" sent to them and to the message window.
			GameObject slider = Add("TestSlider", 400, 80);
			GameObject items = Inspector.Ui("Items", slider, 400, 80);
			MenuScene.Cells(items);
			items.AddComponent<DOUISpriteSliderConnection>();
			slider.AddComponent<DOUISpriteSlider>().Set("_items", items).Set("testSprite", Resources.Load<Sprite>("Skins/Flags/flag_1"));
			GameObject builder = Add("TestBuilder", 400, 80);
			MenuScene.Cells(builder).Set("_initOnAwake", true);
			GameObject test = Add("TestScript");
			foreach (var (target, param) in new[] { (message, "Test message"), (slider, "3"), (builder, "3") })
				test.AddComponent<DOTestScript>().Set("_where", DOTestScript.Where.START).Set("_gobj", target).Set("_param", param);
		}
		if (On("sendname"))
			Add("SendName").AddComponent<SendObjectName>().target = new Gartera.ObjectEvent { target = message, method = "ShowMessage" };
		if (On("key"))
		{
			FunctionByKey key = Add("Key").AddComponent<FunctionByKey>();
			key.code = KeyCode.C;
			key.target = new Gartera.ObjectEvent { target = message, method = "ClosMessage" };
		}
		if (On("manipulator"))
		{
			// The filter reads Camera.main in Awake; presses toggle the Grid check box, releases the Mass one.
			if (Camera.main == null)
			{
				GameObject camera = Add("Camera");
				camera.tag = "MainCamera";
				camera.AddComponent<Camera>();
			}
			GameObject filter = Add("Filter");
			filter.AddComponent<Gartera.ManipulatorFilter>()
				.Set("_OnPressObject", Engine.Find("Menu/Grid")).Set("_OnPress", "OnClick")
				.Set("_OnReleaseObject", Engine.Find("Menu/Mass")).Set("_OnRelease", "OnClick");
			Add("Manipulator").AddComponent<Gartera.ManipulatorAdapter>()
				.Set("OnPressObject", filter).Set("OnPress", "OnPress").Set("OnReleaseObject", filter).Set("OnRelease", "OnRelease");
		}
	}
}
