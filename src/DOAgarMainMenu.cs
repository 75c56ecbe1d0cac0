/*
 * Main menu that copies player settings between the UI widgets, the app's saved local data and the
 * runtime player config, then connects to the chosen server. Start fills the server list from the
 * config, loads saved values into the widgets and shows the current avatar, and only then sets
 * isInit. StartGame writes the widgets back to both saved data and the config before connecting,
 * so both hold what the player picked. The connection callbacks show a version-OK object or a
 * version-failed object, depending on the code received.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DOAgarMainMenu : MonoBehaviour {
	private static DOAgarMainMenu _instance;

	[SerializeField] private DOUIListBox _controllerList;
	[SerializeField] private DOUICheckBox _isNet;
	[SerializeField] private DOUICheckBox _isMass;
	[SerializeField] private DOUICheckBox _isNames;
	[SerializeField] private DOUICheckBox _isTop;
	[SerializeField] private InputField _name;
	[SerializeField] private DOUIListBox _serversList;
	[SerializeField] private ExitScript _exit;
	[SerializeField] private GameObject _onVersionFailedObject;
	[SerializeField] private GameObject _onVersionOKObject;
	[SerializeField] private DOAgarMenuAvatar _avatar;

	public static DOAgarMainMenu i {
		get { return _instance; }
	}

	/// <summary>
	/// Stays false until Start has filled every widget, so other code can check it before it reads
	/// the menu.
	/// </summary>
	public bool isInit {
		get; private set;
	}

	private void Awake() {
		isInit = false;
		// Later menu instances replace this static reference.
		_instance = this;
	}

	private void Start() {
		_InitializeServerList();
		_LocalDataToMenu();
		UpdateAvatar();
		isInit = true;
	}

	/// <summary>
	/// Each item's number is its index in config.servers, and StartGame uses that number to look
	/// the server up again.
	/// </summary>
	private void _InitializeServerList() {
		List<DOAgarGameServerParameters> servers = DOAgarApp.i.config.servers;
		for(int i = 0; i < servers.Count; ++i) {
			_serversList.container.AddItem(servers[i].name, i);
		}
	}

	public void StartGame() {
		_MenuToLocalData();
		_MenuToConfig();

		// The active item's number indexes config.servers directly, so the list must still hold
		// the items added in _InitializeServerList.
		DOAgarGameServerParameters server = DOAgarApp.i.config.servers[_serversList.activeItem.number];
		DOAgarMainClient.i.ConnectToMainServer(server.ip, server.port);
		_exit.enabled = false;
	}

	private void _MenuToConfig() {
		// Controller item 0 means the left-hand controller, and any other item means right.
		DOAgarApp.i.config.playerConfig.isLeftController = _controllerList.activeItem.number == 0;
		DOAgarApp.i.config.playerConfig.showNet = _isNet.isActive;
		DOAgarApp.i.config.playerConfig.showMass = _isMass.isActive;
		DOAgarApp.i.config.playerConfig.showName = _isNames.isActive;
		DOAgarApp.i.config.playerConfig.name = _name.text;
		DOAgarApp.i.config.playerConfig.showTop = _isTop.isActive;
	}

	private void _LocalDataToMenu() {
		// Reverse of the mapping in _MenuToConfig: leftcontrol true selects item 0 and false
		// selects item 1.
		_controllerList.SetActiveItem(DOAgarApp.i.data.leftcontrol ? 0 : 1);
		_serversList.SetActiveItem(DOAgarApp.i.data.server);
		_isNet.isActive = DOAgarApp.i.data.showNet;
		_isMass.isActive = DOAgarApp.i.data.showMass;
		_isNames.isActive = DOAgarApp.i.data.showName;
		_name.text = DOAgarApp.i.data.nickname;
		_isTop.isActive = DOAgarApp.i.data.showTop;
	}

	private void _MenuToLocalData() {
		DOAgarApp.i.data.leftcontrol = _controllerList.activeItem.number == 0;
		DOAgarApp.i.data.server = _serversList.activeItem.number;
		DOAgarApp.i.data.showNet = _isNet.isActive;
		DOAgarApp.i.data.showMass = _isMass.isActive;
		DOAgarApp.i.data.showName = _isNames.isActive;
		DOAgarApp.i.data.nickname = _name.text;
		DOAgarApp.i.data.showTop = _isTop.isActive;
		// SaveToData runs after the menu values are written into data and before data.Save
		// persists them.
		DOAgarApp.i.SaveToData();
		DOAgarApp.i.data.Save();
	}

	public void MoreGames() {
		DOAgarApp.i.admob.MoreGames();
		Debug.Log("More apps");
	}

	public void ShowLeaderBoard() {
		DOAgarApp.i.google.ShowLeaderboard("BestScore");
	}

	public void OnSuccessConnection(EConnectionCode code) {
		if(code == EConnectionCode.OK) {
			_onVersionOKObject.SetActive(true);
		}
	}

	public void OnFailedConnection(EConnectionCode code) {
		if(code == EConnectionCode.VER_FAILED) {
			_onVersionFailedObject.SetActive(true);
		}
	}

	public void UpdateAvatar() {
		DOAgarPlayer.PlayerConfig config = DOAgarApp.i.config.playerConfig;
		Debug.Log("UpdateAvatar: " + config.avatarType + " " + config.avatarNum);

		// A type at or outside the BEGIN..END bounds means no avatar and hides the image. Clearing
		// the choice in the skin initializer sets BEGIN for exactly this case.
		if(config.avatarType <= DOAgarSkins.Type.BEGIN || config.avatarType >= DOAgarSkins.Type.END) {
			_avatar.SetAvatar(null);
		} else {
			_avatar.SetAvatar(DOAgarSkins.i.GetSprite(config.avatarType, config.avatarNum));
		}
	}
}
