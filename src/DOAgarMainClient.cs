/*
 * Connects to the lobby server, checks the app version there and takes the room it is given. After
 * connecting, Update sends the version once the client state is up, and the server answers with
 * the check and, if it passes, a room. The room is stored and the lobby connection dropped; once
 * Network.isClient is false, Update starts the game with that room.
 */
using UnityEngine;

public class DOAgarMainClient : MonoBehaviour {
    private static DOAgarMainClient _instance;
    public static DOAgarMainClient i {
        get { return _instance; }
    }

    [SerializeField] private NetworkView _net;

    private void Awake() {
        _instance = this;
    }

    private void Update() {
        // The game starts only after the lobby disconnect has finished, so the room connection is
        // never opened while still a lobby client.
        if(_room != null && !Network.isClient) {
            DOAgarApp.i.StartGame(_room);
            _room = null;
        }

        // The version is sent once, because the flag is cleared straight after.
        if(_connectedToServer && Network.isClient && _room == null) {
            _SendVersion();            
            _connectedToServer = false;
        }
    }

    // Server
    public void ConnectToMainServer(string ip, int port) {
        Network.Connect(ip, port);
    }

    private void OnConnectedToServer() {
        Debug.Log("Server Joined");

        _connectedToServer = true;
    }


    private DOAgarGameServerParameters _room;

    [RPC]
    private void _RecieveRoom(string ip, int port, int type) {
        Debug.Log("_RecieveRoom: " + ip + ":" + port);
        DOAgarGameServerParameters room = new DOAgarGameServerParameters();
        room.ip = ip;
        room.port = port;
        room.type = (DOAgarGameServerParameters.Type)type;
        _room = room;
        // Leaving the lobby lets Update start the game with the stored room.
        Network.Disconnect();
    }

    private void OnDisconnectedFromServer(NetworkDisconnection res) {
    }

    private bool _connectedToServer;

    private void _SendVersion() {
        Debug.Log("Version!");
        _net.RPC("_CheckClientVersionRPC", RPCMode.Server, (int)DOAgarVersion.curVersion);
    }

    [RPC]
    private void _OnVersionCheckedRPC(bool isValid) {
        if (!isValid) _OnVersionCheckFailed();
        else _OnVersionCheckOK();
    }

    /// <summary>
    /// A rejected version disconnects and reports VER_FAILED to the menu if one is present.
    /// </summary>
    private void _OnVersionCheckFailed() {
        Network.Disconnect();
        if (DOAgarMainMenu.i != null) DOAgarMainMenu.i.OnFailedConnection(EConnectionCode.VER_FAILED);
    }

    private void _OnVersionCheckOK() {
        if (DOAgarMainMenu.i != null) DOAgarMainMenu.i.OnSuccessConnection(EConnectionCode.OK); 
    }
}
