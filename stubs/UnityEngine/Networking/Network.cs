// Stand-in for UnityEngine's legacy networking API: its types and connection state (the work is done by Transport).
using System;
using StandIn;

namespace UnityEngine
{
	public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

	public enum NetworkConnectionError
	{
		NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18, CreateSocketOrThreadFailure = -2,
		AlreadyConnectedToAnotherServer = -1,
	}

	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public struct NetworkPlayer
	{
		internal readonly int index;
		internal NetworkPlayer(int index) { this.index = index; }

		public static bool operator ==(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.index == rhs.index; }
		public static bool operator !=(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.index != rhs.index; }
		public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkViewID
	{
		// id 0 is unassigned; scene views carry their scene's number, allocated ones their owner.
		internal readonly int id;
		internal readonly int ownerIndex;
		internal readonly bool scene;

		internal NetworkViewID(int id, int ownerIndex, bool scene) { this.id = id; this.ownerIndex = ownerIndex; this.scene = scene; }

		// Unique per scene (by registration number) and build order.
		internal static NetworkViewID Scene(int sceneIndex, int order) { return new NetworkViewID((sceneIndex + 1) * 100000 + order, 0, true); }

		public static NetworkViewID unassigned { get { return default(NetworkViewID); } }
		public NetworkPlayer owner { get { return new NetworkPlayer(ownerIndex); } }

		public static bool operator ==(NetworkViewID lhs, NetworkViewID rhs) { return lhs.Equals(rhs); }
		public static bool operator !=(NetworkViewID lhs, NetworkViewID rhs) { return !lhs.Equals(rhs); }
		public override bool Equals(object o) { return o is NetworkViewID v && v.id == id && v.ownerIndex == ownerIndex && v.scene == scene; }
		public override int GetHashCode() { return HashCode.Combine(id, ownerIndex, scene); }

		public override string ToString()
		{
			if (id == 0) return "Unassigned";
			return scene ? "SceneID: " + id : "AllocatedID: " + id + " (owner " + ownerIndex + ")";
		}
	}

	public struct NetworkMessageInfo
	{
		readonly NetworkPlayer _sender;
		readonly double _timestamp;

		internal NetworkMessageInfo(NetworkPlayer sender, double timestamp) { _sender = sender; _timestamp = timestamp; }

		public NetworkPlayer sender { get { return _sender; } }
		public double timestamp { get { return _timestamp; } }
	}

	// OnSerializeNetworkView's stream: never made here, as state synchronization observes Transforms only.
	public sealed class BitStream
	{
		BitStream() { }

		public bool isWriting { get { return false; } }
		public void Serialize(ref int value) { }
	}

	public static class Network
	{
		// Connection state; only the transport changes it. Not connected: every view is ours, player 0.
		internal static bool _isServer, _isClient;
		internal static NetworkPlayer _player;
		static int _lastViewID;

		internal static bool connected { get { return _isServer || _isClient; } }

		internal static void Reset()
		{
			Transport.Stop();
			_lastViewID = 0;
			NetworkView.registry.Clear();
			Transport.Install();
		}

		public static bool isServer { get { return _isServer; } }
		public static bool isClient { get { return _isClient; } }
		public static NetworkPlayer player { get { return _player; } }
		public static NetworkPlayer[] connections { get { return Transport.Connections(); } }

		// Seconds on a clock shared by every process of this machine.
		public static double time { get { return (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds; } }

		// Unique across peers: the ID carries its owner.
		public static NetworkViewID AllocateViewID() { return new NetworkViewID(++_lastViewID, _player.index, false); }

		// A copy here whose views get IDs allocated here (before Awake); connected, every peer makes it too, by prefab name.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Cloner.Instantiate(prefab, (position, rotation), go =>
			{
				foreach (NetworkView v in NetworkView.InTree(go)) v.viewID = AllocateViewID();
				if (connected) Transport.Instantiated(prefab.name, go, position, rotation);
			});
		}

		public static void Destroy(GameObject gameObject)
		{
			NetworkView view = gameObject != null ? gameObject.GetComponent<NetworkView>() : null;
			if (view != null && view.viewID != NetworkViewID.unassigned) Destroy(view.viewID);
			else Object.Destroy(gameObject);
		}

		public static void Destroy(NetworkViewID viewID) { Transport.Destroy(viewID, null); }

		public static void RemoveRPCs(NetworkPlayer playerID) { Transport.RemoveRPCs(playerID); }
		public static void RemoveRPCs(NetworkViewID viewID) { Transport.RemoveRPCs(viewID); }
		public static void DestroyPlayerObjects(NetworkPlayer playerID) { Transport.DestroyPlayerObjects(playerID.index, null); }

		public static NetworkConnectionError Connect(string IP, int remotePort) { return Transport.Connect(IP, remotePort); }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			// The useNat argument is ignored here, whereas Unity uses NAT punchthrough when it is
			// true.
			return Transport.InitializeServer(connections, listenPort);
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { Transport.CloseConnection(target, sendDisconnectionNotification); }
		public static void Disconnect() { Transport.Disconnect(); }
		/// <summary>
		/// The timeout is ignored here, whereas Unity waits up to that many milliseconds for
		/// disconnection notices to be sent.
		/// </summary>
		public static void Disconnect(int timeout) { Transport.Disconnect(); }
		/// <summary>
		/// This always gives false here, whereas Unity reports whether the machine has a public IP
		/// address.
		/// </summary>
		public static bool HavePublicAddress() { return false; }
	}
}
