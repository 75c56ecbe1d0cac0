// Stand-in for UnityEngine's NetworkView: view IDs (with the registry behind NetworkView.Find) and RPC calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class NetworkView : Behaviour
	{
		internal static readonly Dictionary<NetworkViewID, NetworkView> registry = new Dictionary<NetworkViewID, NetworkView>();
		NetworkViewID _viewID;

		// Inspector setting: the owner sends the observed component's state to the other peers (here a
		// Transform's position, rotation and scale, when changed; nothing else is observed).
		public Component observed;

		internal NetworkView() { }

		public NetworkViewID viewID
		{
			get { return _viewID; }
			set
			{
				if (registry.TryGetValue(_viewID, out NetworkView old) && ReferenceEquals(old, this)) registry.Remove(_viewID);
				_viewID = value;
				if (value != NetworkViewID.unassigned && !destroyed) registry[value] = this;
			}
		}

		// Every view is ours while not connected.
		public bool isMine { get { return !Network.connected || _viewID.owner == Network.player; } }

		public static NetworkView Find(NetworkViewID viewID)
		{
			return registry.TryGetValue(viewID, out NetworkView v) && v != null ? v : null;
		}

		public void RPC(string name, RPCMode mode, params object[] args) { Transport.Rpc(this, name, (int)mode, default(NetworkPlayer), args); }
		public void RPC(string name, NetworkPlayer target, params object[] args) { Transport.Rpc(this, name, -1, target, args); }

		// The views of an object tree, depth-first in component order (how Network.Instantiate hands out IDs).
		internal static List<NetworkView> InTree(GameObject go, List<NetworkView> list = null)
		{
			list = list ?? new List<NetworkView>();
			foreach (Component c in go.components)
				if (c is NetworkView v) list.Add(v);
			foreach (Transform child in go.transform.children) InTree(child.gameObject, list);
			return list;
		}
	}
}
