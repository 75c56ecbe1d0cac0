// The `menu` scene built in code: the main menu with its list boxes, check boxes, name field, buttons, avatar and skin sliders.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene
{
	const string RowPrefab = "MenuRow", CellPrefab = "SkinCell";
	static readonly string[] SkinNames = { "Flags", "Smiles" };
	static readonly DOAgarSkins.Type[] SkinTypes = { DOAgarSkins.Type.FLAGS, DOAgarSkins.Type.SMILES };

	public static void Register()
	{
		// A list box row (the server list's rows) and a skin slider cell.
		Engine.CreatePrefab(RowPrefab, go =>
		{
			go.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 30);
			go.AddComponent<DOUIListItem>().Set("_uiText", go.AddComponent<Text>()).Set("_button", go.AddComponent<Button>());
		});
		Engine.CreatePrefab(CellPrefab, go =>
		{
			var off = new Color(0.6f, 0.6f, 0.6f, 1);
			go.AddComponent<RectTransform>();
			go.AddComponent<Image>().color = off;
			go.AddComponent<DOUISpriteSliderItem>().Set("_activeColor", new Color(1, 1, 1, 1)).Set("_deactiveColor", off);
		});
		Engine.RegisterScene("menu", Build);
	}

	static void Build()
	{
		GameObject menu = Inspector.Ui("Menu", null, 800, 480);
		DOAgarMainMenu main = menu.AddComponent<DOAgarMainMenu>();
		ExitScript exit = menu.AddComponent<ExitScript>();
		menu.AddComponent<DOAgarErrorHandler>();

		InputField name = At(Inspector.Ui("Name", menu, 200, 30), 0, 180).AddComponent<InputField>();
		At(Inspector.Button("Play", menu, main, "StartGame").gameObject, 0, 140);

		GameObject update = At(Inspector.Ui("Update", menu, 300, 100, false), 0, 0);
		DOAgarUpdateVersion updateVersion = update.AddComponent<DOAgarUpdateVersion>()
			.Set("_googlePlayLink", "https://play.google.com/store/apps/details?id=com.example.circles");
		Inspector.Label("Text", update, "A new version is out");
		Inspector.Button("Open", update, updateVersion, "OpenGooglePlay");
		GameObject ok = Inspector.Label("OK", menu, "Version OK").gameObject;
		ok.SetActive(false);

		GameObject avatar = At(Inspector.Ui("Avatar", menu, 60, 60), 0, 80);
		DOAgarMenuAvatar menuAvatar = avatar.AddComponent<DOAgarMenuAvatar>().Set("_image", avatar.AddComponent<Image>());

		main.Set("_controllerList", ListBox("Controls", menu, -300, 180, "Left", "Right"))
			.Set("_serversList", ListBox("Servers", menu, 300, 180))
			.Set("_isNet", CheckBox("Grid", menu, -300, 60)).Set("_isMass", CheckBox("Mass", menu, -300, 20))
			.Set("_isNames", CheckBox("Names", menu, -300, -20)).Set("_isTop", CheckBox("Top", menu, -300, -60))
			.Set("_name", name).Set("_exit", exit).Set("_onVersionFailedObject", update).Set("_onVersionOKObject", ok)
			.Set("_avatar", menuAvatar);

		BuildSkins(menu);
		SkinSliders(menu, main);

		// DOAgarGUIMenu's handler is private: the button reaches it by SendMessage.
		GameObject single = At(Inspector.Ui("Single", menu), 300, 60);
		single.AddComponent<DOAgarGUIMenu>();
		single.AddComponent<Button>().onClick.AddPersistentCall(single, "_LoadSingleGame");
		At(Inspector.Button("Leaderboard", menu, main, "ShowLeaderBoard").gameObject, 300, 20);
		At(Inspector.Button("MoreGames", menu, main, "MoreGames").gameObject, 300, -20);
		GameObject facebook = At(Inspector.Ui("Facebook", menu), 300, -60);
		DOAgarFacebook link = facebook.AddComponent<DOAgarFacebook>().Set("_url", "https://www.facebook.com/example.circles");
		facebook.AddComponent<Button>().onClick.AddPersistentCall(link, "OpenFacebook");
		Tools.Place();
	}

	// The skins' sprite factory: DOAgarSkins over DOSkinsManager and a DOSpriteManager per skin type
	// (children Flags, Smiles reading Resources/Skins/Flags and Resources/Skins/Smiles). Any scene that
	// shows avatars builds one under `SkinSprites`; parent may be null (a root object).
	public static void BuildSkins(GameObject parent)
	{
		GameObject root = Inspector.Node("SkinSprites", parent);
		var sprites = new DOSpriteManager[SkinNames.Length];
		for (int i = 0; i < sprites.Length; i++)
			sprites[i] = Inspector.Node(SkinNames[i], root).AddComponent<DOSpriteManager>().Set("_resourcePath", "Skins/" + SkinNames[i]);
		DOSkinsManager manager = root.AddComponent<DOSkinsManager>()
			.Set("_spritesManagersConfig", Factory(new DOSkinsManager.DFactory(), SkinNames, sprites));
		root.AddComponent<DOAgarSkins>()
			.Set("_typeToStringConfig", Factory(new DOAgarSkins.DFactory(), SkinTypes, SkinNames)).Set("_manager", manager);
	}

	// The skin sliders under `Skins` (DOAgarSkinsInitializer, whose button updates the menu avatar), and Clear.
	static void SkinSliders(GameObject menu, DOAgarMainMenu main)
	{
		GameObject skins = At(Inspector.Ui("Skins", menu, 400, 200), 0, -120);
		DOAgarSkinsInitializer initializer = skins.AddComponent<DOAgarSkinsInitializer>();
		skins.GetComponent<Button>().onClick.AddPersistentCall(main, "UpdateAvatar");
		var sliders = new DOUISpriteSlider[SkinNames.Length];
		for (int i = 0; i < sliders.Length; i++) sliders[i] = SpriteSlider(SkinNames[i], skins, initializer, 40 - 80 * i);
		initializer.Set("_skinsConfig", Factory(new DOAgarSkinsInitializer.DFact(), SkinTypes, sliders));
		At(Inspector.Button("Clear", skins, initializer, "OnClear").gameObject, 250, 0);
	}

	// A slider (Button + click event) whose `Items` child lays its cells out; its clicks go to the initializer
	// with the slider's click event as the argument.
	static DOUISpriteSlider SpriteSlider(string name, GameObject parent, DOAgarSkinsInitializer initializer, float y)
	{
		GameObject go = At(Inspector.Ui(name, parent, 400, 80), 0, y);
		DOUISpriteSlider slider = go.AddComponent<DOUISpriteSlider>();
		GameObject items = Inspector.Ui("Items", go, 400, 80);
		Cells(items);
		items.AddComponent<DOUISpriteSliderConnection>();
		slider.Set("_items", items);
		go.GetComponent<Button>().onClick.AddPersistentCall(initializer, "OnElementClick", go.GetComponent<DOUISpriteSliderEvent>());
		return slider;
	}

	// A square builder of skin cells.
	public static DOUISquareBuilder Cells(GameObject go)
	{
		return go.AddComponent<DOUISquareBuilder>().Set("_itemPrefab", Engine.FindPrefab(CellPrefab))
			.Set("_itemSize", new Vector2(60, 60)).Set("_itemPadding", new Vector2(10, 10));
	}

	// A drop-down list box: `Header` (Open/Closed states, a click opens or closes) over `List`, whose `Items`
	// hold the given rows (numbered by place) and the ones added later from the row prefab.
	static DOUIListBox ListBox(string name, GameObject parent, float x, float y, params string[] rows)
	{
		GameObject root = At(Inspector.Ui(name, parent, 200, 30), x, y);
		DOUIListBox box = root.AddComponent<DOUIListBox>();

		GameObject headerObject = Inspector.Ui("Header", root, 200, 30);
		DOUIListBoxHeader header = headerObject.AddComponent<DOUIListBoxHeader>()
			.Set("_activeState", HeaderState("Open", headerObject, name)).Set("_deactiveState", HeaderState("Closed", headerObject, name));
		headerObject.AddComponent<Button>().onClick.AddPersistentCall(box, "OnClickListHeader", false);

		GameObject listObject = At(Inspector.Ui("List", root, 200, 0), 0, -30);
		DOUIList list = listObject.AddComponent<DOUIList>();
		GameObject items = Inspector.Ui("Items", listObject, 200, 0);
		DOUIListItemBuilder builder = items.AddComponent<DOUIListItemBuilder>().Set("_rt", items.GetComponent<RectTransform>());
		builder._height = 30;
		builder._itemPrefab = Engine.FindPrefab(RowPrefab);
		DOUIListItemContainer container = items.AddComponent<DOUIListItemContainer>().Set("_builder", builder).Set("_list", list);
		list.Set("_container", container).Set("_listBox", box).Set("_maxShowHeight", 120f).Set("_hideHeight", 0f).Set("_appearTime", 0.3f);
		box.Set("_container", container).Set("_listElements", new List<DOUIListBoxControl> { header, list })
			.Set("_listeners", new List<DOUIListBoxListener>());

		foreach (string row in rows)
		{
			GameObject item = Inspector.Ui(row, items, 200, 30);
			Text text = item.AddComponent<Text>();
			text.text = row;
			item.AddComponent<DOUIListItem>().Set("_uiText", text).Set("_button", item.AddComponent<Button>());
		}
		return box;
	}

	static DOUIListBoxHeaderState HeaderState(string name, GameObject header, string text)
	{
		GameObject go = Inspector.Ui(name, header, 200, 30);
		return go.AddComponent<DOUIListBoxHeaderState>().Set("_image", go.AddComponent<Image>()).Set("_uiText", Inspector.Label("Text", go, text));
	}

	// A check box: its button toggles it, its `On` image shows it set.
	static DOUICheckBox CheckBox(string name, GameObject parent, float x, float y)
	{
		GameObject go = At(Inspector.Ui(name, parent, 120, 30), x, y);
		go.AddComponent<Text>().text = name;
		DOUICheckBox box = go.AddComponent<DOUICheckBox>().Set("_activeImage", Inspector.Ui("On", go, 30, 30).AddComponent<Image>());
		go.AddComponent<Button>().onClick.AddPersistentCall(box, "OnClick");
		return box;
	}

	static F Factory<F, K, V>(F factory, K[] keys, V[] values) where F : DODictionaryFactory<K, V>
	{
		return factory.Set("_keys", keys).Set("_values", values);
	}

	static GameObject At(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}
}
