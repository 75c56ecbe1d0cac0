/*
 * Acts as the lobby server that hands each accepted client a game room. StartServer loads
 * config.txt, reads the room list and rereads it every five seconds, then opens the network
 * server. A connecting client sends its version by RPC; if the app accepts it, the server replies
 * with the first room that has space, or closes the connection when none has. Two counters track
 * total connections handed a room and current connections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DO;
using DO.doComparer;

public class DOAgarMainServer : MonoBehaviour {

    private const string _cnfgfile = "config.txt";
    private DOAgarMainServerConfig _cnfg;

    private NetworkView _netview;

    private static DOAgarMainServer _instance;
    public static DOAgarMainServer i {
        get { return _instance; }
    }

    /// <summary>
    /// Rooms are keyed by port in the order set by doIntegerGreaterComp, and _GetFirstRoom walks
    /// them in that order.
    /// </summary>
    private SortedDictionary<int, DOAgarGameServerParameters> _sortedServers = new SortedDictionary<int, DOAgarGameServerParameters>(new doIntegerGreaterComp());
    private DOAgarGameServerParametersList _servers = new DOAgarGameServerParametersList();

    private Queue<NetworkPlayer> _playersQ = new Queue<NetworkPlayer>();

    private void Awake() {
        _instance = this;
        _netview = GetComponent<NetworkView>();
    }

    public void StartServer() {
        InvokeRepeating("SaveLog", 1f, 1f);

        Debug.Log("Start server");
        _Initialize();
    }

    private string _serverLogPath = "serverLog.txt";

    private void Update() {
        if(_playersQ.Count != 0) {
                _SendRoomToPlayer(_playersQ.Dequeue());
        } 
    }

    // player managment

    private void OnPlayerConnected(NetworkPlayer player) {
    }

    private void _AddPlayer(NetworkPlayer player) {
        _playersQ.Enqueue(player);
    }

    /// <summary>
    /// Does nothing unless the scene named app is loaded. The counters rise before the room check,
    /// so a rejected player is still counted.
    /// </summary>
    private void _SendRoomToPlayer(NetworkPlayer player) {
        if (Application.loadedLevelName != "app") return;

        connectionNumber++;
        curNumber++;

        DOAgarGameServerParameters _room = _GetRoom();
        
        if(_room == null) {
            // With no room free the player is dropped, and a disconnection notification is sent to
            // it.
            Network.CloseConnection(player, true);
            return;
        }
        
        _netview.RPC("_RecieveRoom", player, _room.ip, _room.port, (int)_room.type);
    }

    public void OnPlayerDisconnected(NetworkPlayer player) {
        curNumber--;
        Network.RemoveRPCs(player);
    }

    private DOAgarGameServerParameters _GetRoom() {
        return _GetFirstRoom();
    }

    /// <summary>
    /// Returns the first room in key order whose curConnections is below maxConnections, so a room
    /// at 10 of 10 is skipped; it returns null for an empty or fully occupied list.
    /// </summary>
    private DOAgarGameServerParameters _GetFirstRoom() {
        foreach (KeyValuePair<int, DOAgarGameServerParameters> kvp in _sortedServers) {
            if(kvp.Value.curConnections < kvp.Value.maxConnections) {
                return kvp.Value;
            }
        }

        return null;
    }

    private DOAgarGameServerParameters _GetRandomRoom() {
        return _servers.list[Random.Range(0, _servers.list.Count)];
    }

    public int connectionNumber { get; private set;}
    public int curNumber { get; private set; }

    public void SaveLog() {
    }

    private DOAgarMainServerConfig _LoadConfig(string path) {
        return Gartera.Yxml.LoadXml<DOAgarMainServerConfig>(path);
    }

    private void _SaveConfig(string path, DOAgarMainServerConfig config) {
        Gartera.Yxml.SaveXml<DOAgarMainServerConfig>(path, config);
    }

    /// <summary>
    /// The config must load first, since the port, connection limit and room list file all come
    /// from it; the list is read once before the server opens and then again every 5 seconds.
    /// </summary>
    private void _Initialize() {
        _cnfg = _LoadConfig(_cnfgfile);

        _UpdateServerList();
        InvokeRepeating("_UpdateServerList", 0.1f, 5f);

        // NAT is used only when the machine has no public address.
        Network.InitializeServer(_cnfg.maxConnections, _cnfg.port, !Network.HavePublicAddress());

    }

    private DOAgarGameServerParametersList _LoadGameServers(string path) {
        return Gartera.Yxml.LoadXml<DOAgarGameServerParametersList>(path);
    }

    private void _SaveGameServers(string path, DOAgarGameServerParametersList servers) {
        Gartera.Yxml.SaveXml<DOAgarGameServerParametersList>(path, servers);
    }

    private void _UpdateServerList() {
        // Read into new lists first, so a file that fails to load keeps the rooms read before.
        try {
            SortedDictionary<int, DOAgarGameServerParameters> _newSortedServers = new SortedDictionary<int, DOAgarGameServerParameters>(new doIntegerGreaterComp());

            DOAgarGameServerParametersList _newServers = _LoadGameServers(_cnfg.serversFile);

            foreach (DOAgarGameServerParameters _server in _newServers.list) {
                // Two rooms with the same port make Add throw; that lands in the catch, and the
                // previous lists are kept.
                _newSortedServers.Add(_server.port, _server);
            }

            _servers = _newServers;
            _sortedServers = _newSortedServers;
        }
        catch (System.Exception e) {
            Debug.Log("Servers file not read: " + e.Message);
        }
    }


    //VER
    [RPC]
    private void _CheckClientVersionRPC(int version, NetworkMessageInfo info) {
        // A rejected client gets only the reply; an accepted one is also sent a room at once.
        bool _isValid = DOAgarApp.i.version.CheckVersion(version);
        _netview.RPC("_OnVersionCheckedRPC", info.sender, _isValid);

        if (_isValid) _SendRoomToPlayer(info.sender);
    }
}
