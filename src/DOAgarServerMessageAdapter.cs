using UnityEngine;

public class DOAgarServerMessageAdapter : MonoBehaviour {
    [SerializeField] private NetworkView _net;

    public static bool isMessRecieved {get; private set;}

    [RPC]
    private void _ServerMessageRPC(string mess, bool show,  NetworkMessageInfo info) {
        if (isMessRecieved && !show) return;
        isMessRecieved = true;
        Debug.Log("Server Message");
        DOAgarServerMessage.i.ShowMessage(mess);
    }

    //RECIEVE STATUS
    [RPC]
    private void _IsMessRecievedRPC(NetworkMessageInfo info) {
        _net.RPC("_MessRecieveStatusRPC", info.sender, isMessRecieved);
    }

    [RPC]
    private void _MessRecieveStatusRPC(bool isrecieved) {

    }
}
