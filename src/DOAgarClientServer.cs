/*
 * Holds only the DataType enum, naming either no data or a server list.
 */
using UnityEngine;

public class DOAgarClientServer : MonoBehaviour {
    public enum DataType {
        NONE,
        SERVER_LIST
    }
}
