/*
 * Receives server messages by RPC and shows them through DOAgarServerMessage. It also answers a
 * sender's question about whether any message has arrived.
 */
using UnityEngine;

public class DOAgarServerMessageAdapter : MonoBehaviour {
    [SerializeField] private NetworkView _net;

    public static bool isMessReceived {get; private set;}

    [RPC]
    private void _ServerMessageRPC(string mess, bool show,  NetworkMessageInfo info) {
        // After a first message, later ones show only when show is true; e.g. two messages with
        // show false display just the first.
        if (isMessReceived && !show) return;
        isMessReceived = true;
        Debug.Log("Server Message");
        DOAgarServerMessage.i.ShowMessage(mess);
    }

    //RECIEVE STATUS
    [RPC]
    private void _IsMessRecievedRPC(NetworkMessageInfo info) {
        _net.RPC("_MessRecieveStatusRPC", info.sender, isMessReceived);
    }

    [RPC]
    private void _MessRecieveStatusRPC(bool isReceived) {

    }
}
