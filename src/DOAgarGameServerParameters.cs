/*
 * Describes one game room: its name, address, port, mode, and maximum and current connections,
 * filled either field by field or through the four-value constructor.
 */
using UnityEngine;

[System.Serializable]
public class DOAgarGameServerParameters {
    public enum Type {
        NONE,
        FFA,
        TEAM
    }

    public string name;
    public string ip;
    public int port;
    public Type type;

    public int maxConnections, curConnections;

    public DOAgarGameServerParameters() {
    }

    public DOAgarGameServerParameters(string __name, string __ip, int __port, Type __type) {
        name = __name;
        ip = __ip;
        port = __port;
        type = __type;
    }

    /// <summary>
    /// Packs name, ip, port and type as an int, in that order; the connection counts are left out.
    /// </summary>
    public object[] GetParameters() {
        return new object[] { name, ip, port, (int)type};
    }
}
