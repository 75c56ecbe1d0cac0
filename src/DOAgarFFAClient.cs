/*
 * Passes connection calls straight to DOAgarGameClient and only logs the error when connecting to
 * the server fails.
 */
using UnityEngine;

public class DOAgarFFAClient : DOAgarGameClient {

    private GameObject _player;

    public override void ConnectToServer(string ip, int port) {
        base.ConnectToServer(ip, port);
    }
    public override void OnConnectedToServer() {
        base.OnConnectedToServer();
    }

    public virtual void OnFailedToConnect(NetworkConnectionError error) {
        Debug.Log("Could not connect to server: " + error);
    }
}
