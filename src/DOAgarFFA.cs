/*
 * Runs one game scene as a single-player test, a room host or a client, and owns the player
 * objects in it. Start picks the mode: test creates the local player at once, a host starts the
 * server, and a client connects and begins a start-delay countdown. CreateNewPlayer builds the
 * local player and sends a buffered RPC so every peer builds the same player; the server queues
 * these and initializes one per frame in Update. Leaving goes through DisconnectAndExit, which
 * waits for the countdown and the local player, disconnects, posts the score and returns to the
 * menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DOAgarFFA : MonoBehaviour {
    #region INSPECTOR
    /// <summary>
    /// Start overwrites this with the app's single-player flag when the app is initialized; when
    /// true, local Instantiate and unassigned view IDs replace all network calls.
    /// </summary>
    [SerializeField] private bool _test = false;

    //objects
    [SerializeField] private DOAgarFFAClient _client;
    [SerializeField] private DOAgarFFAServer _server;
    [SerializeField] private DOAgarGameField _field;
    [SerializeField] private DOAgarPlayersSync _playersSync;
    [SerializeField] private GameObject _playersObject;

    private NetworkView _netView; 
    #endregion

    public bool test {
        get { return _test;  }
    }

    public DOAgarGameField field {
        get { return _field; }
    }

    public GameObject playersObject {
        get { return _playersObject;  }
    }

    public DOAgarGameServerParameters.Type type {
        get { return _server.type;  }
    }

    public DOAgarPlayersSync playersSync {
        get { return _playersSync; }
    }

    /// <summary>
    /// Set in Awake, so it is null until a DOAgarFFA has woken and then points to the latest one.
    /// </summary>
    private static DOAgarFFA _instance = null;
    public static DOAgarFFA i {
        get { return _instance;  }
    }


    private void Awake() {
        _netView = GetComponent<NetworkView>();
        _instance = this;
    }

    private void Start() {
        if(DOAgarApp.isInitialize) {
            _test = DOAgarApp.i.isSingle;
        }

        if (test) {
            _isStartTimeOut = true;
            _field.ActivateGenerator(test);
            CreateNewPlayer();
            return;
        }

        // A host only starts the server here; a client connects below while WaitingForStart polls
        // for the connection to exist.
        if (DOAgarApp.i.startRoom) { _server.StartServer(DOAgarApp.i.serverParameters); return; }
        StartCoroutine(WaitingForStart());
        _client.ConnectToServer(DOAgarApp.i.serverParameters.ip, DOAgarApp.i.serverParameters.port);
    }

    #region PlayerPool
    [SerializeField] private GameObject _serverObject;

    [SerializeField] private GameObject _playerObject;
    private GameObject _playerController;

    public DOAgarPlayerController playerController {
        get { return _playerController == null ? null : _playerController.GetComponent<DOAgarPlayerController>();  } 
    }
    public GameObject playerObject {
        get { return _playerObject; }
    }

    public void CreateNewPlayer() {
        // generate netID
        NetworkViewID _netID = test ? NetworkViewID.unassigned : Network.AllocateViewID();
        // One ID is reserved for each of maxCirclePerPlayer circles up front, e.g. 16 gives 16
        // IDs, all sent along with the player.
        List<NetworkViewID> _netIDCircles = _GetNetID(DOAgarGameConfig.i.maxCirclePerPlayer);

        // Random colour from Gartera.YRandom with bounds 0 and 0.6; in team mode it is replaced by
        // the team's colour below.
        Vector3 _color = Gartera.YRandom.GetRandomVector3(0f, 0.6f);
        // A team is drawn even outside team mode and is stored with the player either way.
        int _team = DOAgarTeam.i.GetTeam();

        if (DOAgarApp.isInitialize && DOAgarApp.i.type == DOAgarGameServerParameters.Type.TEAM) {
            _color = Gartera.YConvert.ToVector3(DOAgarTeam.i.GetColor(_team));
        }

        // The local copy is built by calling the RPC method directly; on the server this only
        // queues it for Update.
        _playerController = _InstantiatePlayer(_netID, Network.player, _netIDCircles.ToArray(), _color, _team);

        if (!test) {
            // OthersBuffered keeps the call on the server so peers that join later also build this
            // player.
            _netView.RPC("_InstantiatePlayer", RPCMode.OthersBuffered, _netID, Network.player, _netIDCircles.ToArray(), _color, _team);
        }

        // for app manager
        if (DOAgarApp.isInitialize) {
            DOAgarApp.i.config.playerConfig.color = Gartera.YConvert.ToColor(_color);
            DOAgarApp.i.config.playerConfig.team = _team; 
        }
    }

    private List<NetworkViewID> _GetNetID(int num) {
        List<NetworkViewID> _id = new List<NetworkViewID>();
        for(int i = 0; i < num; i++) {
            _id.Add(test ? NetworkViewID.unassigned : Network.AllocateViewID());
        }
        return _id;
    }

    private Queue<PlayerStartInfo> _pcQ = new Queue<PlayerStartInfo>();
    /// <summary>
    /// Initializes at most one queued player per frame on the server, so players arriving together
    /// are spread over frames.
    /// </summary>
    void Update () {
        if(Network.isServer && _pcQ.Count != 0) {
            _InitializePlayer(_pcQ.Dequeue());
        }
	}

    [RPC]
    private GameObject _InstantiatePlayer(NetworkViewID netID, NetworkPlayer player, NetworkViewID[] circlesNetID, Vector3 color, int team) {
        DOAgarPlayerController _pc = CreatePlayer(GetPlayerConfig(player, color, team));
        _pc.net.viewID = netID;
        PlayerStartInfo _info = new PlayerStartInfo();
        _info.circlesNetID = circlesNetID;
        _info.netPlayer = player;
        _info.playerController = _pc;

        if (Network.isServer) {
            _pcQ.Enqueue(_info);
            return _pc.gameObject;
        }

        return _InitializePlayer(_info);    
    }

    /// <summary>
    /// Hands the controller its owner, the test flag and its circle IDs, then parents and records
    /// it.
    /// </summary>
    private GameObject _InitializePlayer(PlayerStartInfo info) {
        info.playerController.InitializePlayer(info.netPlayer, test, info.circlesNetID);
        AddPlayerController(info.netPlayer, info.playerController);
        return info.playerController.gameObject;
    }

    List<DOAgarPlayerController> _playersControllerstest = new List<DOAgarPlayerController>();

    public DOAgarPlayer.PlayerConfig GetPlayerConfig(NetworkPlayer player, Vector3 color, int team) {
        DOAgarPlayer.PlayerConfig _config = new DOAgarPlayer.PlayerConfig();
        _config.color = Gartera.YConvert.ToColor(color);
        _config.team = team;
        return _config;
    }

    /// <summary>
    /// The config is set before any caller gets the controller; the object always starts at the
    /// origin.
    /// </summary>
    public DOAgarPlayerController CreatePlayer(DOAgarPlayer.PlayerConfig config) {
        GameObject _playerGO = Instantiate(_playerObject, Vector3.zero, Quaternion.identity) as GameObject;
        _playerGO.GetComponent<DOAgarPlayer>().config = config;
        return _playerGO.GetComponent<DOAgarPlayerController>();
    }

    public GameObject CreateServerController() {
        GameObject _serverGO = Instantiate(_serverObject, _serverObject.transform.position, Quaternion.identity) as GameObject;
        _serverGO.name = "Server";
        return _serverGO;
    }

    public class PlayerStartInfo {
        public DOAgarPlayerController playerController;
        public NetworkPlayer netPlayer;
        public NetworkViewID[] circlesNetID;
    }

    /// <summary>
    /// Every player is parented under _playersObject, which DOAgarPlayersSync walks to find
    /// players. Only the server records it by the NetworkPlayer's string, and a second record for
    /// the same NetworkPlayer makes Dictionary.Add throw.
    /// </summary>
    public void AddPlayerController(NetworkPlayer player, DOAgarPlayerController __player) {
        __player.gameObject.transform.parent = _playersObject.transform;

        if (Network.isServer) {
            _playersControllers.Add(player.ToString(), __player);
        }
    }

    [SerializeField] private GameObject _gameOverObject;
    [SerializeField] private float _gameOverTime = 1f;
    #endregion

    /// <summary>
    /// WaitingForStart counts this down to zero, so afterwards it holds the time left, not the
    /// configured delay.
    /// </summary>
    [SerializeField] private float _startTime = 3f;
    private bool _isStartTimeOut = false;

    /// <summary>
    /// Waits until the client connection exists, then counts down with frame time; e.g. 3 seconds
    /// at 60 fps is about 180 frames before exit may proceed.
    /// </summary>
    private IEnumerator WaitingForStart() {
        while (!Network.isClient) {
            yield return null;
        }

        while(_startTime > 0) {
            _startTime -= Time.deltaTime;
            yield return null;
        }

        _isStartTimeOut = true;
    }

    public void OnEscape() {
        DisconnectAndExit();
    }

    /// <summary>
    /// Shows the game over object, then disconnects after _gameOverTime seconds, or at once when
    /// _invoke is false.
    /// </summary>
    public void DisconnectAndExit(bool _invoke = true) {
        _gameOverObject.SetActive(true);
        if (_invoke) Invoke("_CallDisconnecting", _gameOverTime);
        else _CallDisconnecting();

    }

    private void _CallDisconnecting() {
        StartCoroutine(IEDisconnecting());
    }

    private IEnumerator IEDisconnecting() {
        // Exit waits until the start flag is set (by the countdown or by test mode) and the local
        // player exists, because the score read next comes from that player.
        while (!_isStartTimeOut || i.playerController == null) {
            yield return null;
        }

        _DisconnectAndExit();
    }

    private void _DisconnectAndExit() {
        Disconnect();
        DOAgarApp _app = DOAgarApp.i;
        _app.admob.CheckAndShowInterstitial();
        // The posted value is the score cut to an int and capped: a score of 12345.7 with the
        // default cap of 10000 posts 10000.
        _app.google.UpdateLeaderboard("BestScore", Mathf.Min((int)_playerController.GetComponent<DOAgarPlayerController>().playerData.score, _maxGoogleRecord));
        StartCoroutine(IEWaitingForDisconnect());
    }

    [SerializeField] private int _maxGoogleRecord = 10000;

    /// <summary>
    /// The menu loads only after Network.isClient turns false, so the disconnect has completed
    /// first.
    /// </summary>
    private IEnumerator IEWaitingForDisconnect() {

        while (Network.isClient) {
            yield return null;
        }

		DOAgarApp.i.LoadLevel(DOAgarScene.Scene.MENU);
    }

    public void Disconnect() {
        // Allows 500 ms to notify connected peers before the connection closes.
        Network.Disconnect(500);
    }

    private Dictionary<string, DOAgarPlayerController> _playersControllers = new Dictionary<string, DOAgarPlayerController>();

    private void OnDisable() {
    }
    /// <summary>
    /// A full room is flagged as FULL_ROOM so the menu's error handler retries; any failure returns
    /// to the menu.
    /// </summary>
    private void OnFailedToConnect(NetworkConnectionError error) {
        if(error == NetworkConnectionError.TooManyConnectedPlayers) {
            DOAgarApp.i.error = EDOAgarAppError.FULL_ROOM;
        }

        DOAgarApp.i.LoadLevel(DOAgarScene.Scene.MENU);
    }

    #region UTIL&OVERRIDE
    /// <summary>
    /// Spawns with local Instantiate when __test is true, otherwise with Network.Instantiate in the
    /// given group so the object appears on every peer.
    /// </summary>
    public static GameObject CreateGO(GameObject pref, bool __test, Vector3 pos, Quaternion rot,  int group = 0) {
        GameObject _go = null;
        if (__test) {
            _go = Instantiate(pref, pos, rot) as GameObject;
        } else {
            _go = Network.Instantiate(pref, pos, rot, group) as GameObject;
        }

        return _go;
    }

    /// <summary>
    /// Pausing the app exits without the game-over delay.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        if (pause) {
            DisconnectAndExit(false);
        }
    }

    private void OnPlayerDisconnected(NetworkPlayer player) {
        RemovePlayerController(player);
    }

	[RPC]
	private void OnPlayerDisconnectedOnClientRPC(NetworkPlayer player) {
	}

    /// <summary>
    /// On the server, drops the player's buffered RPCs and network objects; then, on any peer,
    /// destroys the recorded controller and its object and removes the key. A player that was never
    /// recorded, which is every player on a client, is left untouched here.
    /// </summary>
    public void RemovePlayerController(NetworkPlayer player) {
        if (Network.isServer) {
            Network.RemoveRPCs(player);
            Network.DestroyPlayerObjects(player);
        }

        string _idPlayer = player.ToString();

        if (!_playersControllers.ContainsKey(_idPlayer)) return;

        if(_playersControllers[_idPlayer] != null) {
            Destroy(_playersControllers[_idPlayer]);
        }

        if(_playersControllers[_idPlayer].gameObject != null) {
            Destroy(_playersControllers[_idPlayer].gameObject);
        }

        _playersControllers.Remove(_idPlayer);

    } 
    #endregion

}
