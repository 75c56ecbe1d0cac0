/*
 * Forwards server start, initialization, and player connect and disconnect callbacks to
 * DOAgarGameServer unchanged, giving the game scene its own server component type.
 */
using UnityEngine;

public class DOAgarFFAServer : DOAgarGameServer {
    public override void StartServer(DOAgarGameServerParameters parameters) {
        base.StartServer(parameters);
    }
    public override void OnServerInitialized()   {
        base.OnServerInitialized();
    }
    public override void OnPlayerConnected(NetworkPlayer player) {
        base.OnPlayerConnected(player);
    }
    public override void OnPlayerDisconnected(NetworkPlayer player) {
        base.OnPlayerDisconnected(player);
    }
}
