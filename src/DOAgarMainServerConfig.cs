/*
 * Main server settings: connection limit, listen port and the path of the room list file.
 */
using UnityEngine;

[System.Serializable]
public class DOAgarMainServerConfig {
    public int maxConnections;
    public int port;

    public string serversFile;
}
