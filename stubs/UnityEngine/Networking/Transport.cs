// Stand-in for the legacy networking's transport: TCP on loopback, one process one peer; socket threads only queue bytes.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using StandIn;

namespace UnityEngine
{
	// What socket threads receive is handled by the frame loop's hook: it runs RPCs, relays them and buffers them.
	internal static class Transport
	{
		enum Ev { Frame, Accepted, Failed, Closed }

		// One end of a connection: a server's client, or a client's server.
		internal sealed class Peer
		{
			internal object session;
			internal TcpClient tcp;
			internal int player;
			internal bool open = true;

			// False when the peer was closed while connecting.
			internal bool Attach(TcpClient client)
			{
				lock (this)
				{
					tcp = client;
					if (!open) client.Dispose();
					return open;
				}
			}

			internal void Send(byte[] frame)
			{
				if (!open || tcp == null) return;
				try { tcp.GetStream().Write(frame, 0, frame.Length); }
				catch (Exception) { }
			}

			// Our side ends; the reader drains until the other side closes too (no reset loses data).
			internal void Close()
			{
				lock (this)
				{
					if (!open) return;
					open = false;
					try { tcp?.Client.Shutdown(SocketShutdown.Send); }
					catch (Exception) { }
				}
			}
		}

		static readonly ConcurrentQueue<(Peer peer, Ev ev, byte[] body)> _queue = new ConcurrentQueue<(Peer, Ev, byte[])>();
		// A new session on every start and stop: what older sockets queue is ignored.
		static object _session = new object();
		static TcpListener _listener;
		static Peer _server;
		static readonly List<Peer> _clients = new List<Peer>();
		static int _max, _lastPlayer;
		// The server's buffered calls (instantiates and buffered RPCs), in order, as sent.
		static readonly List<(Msg msg, byte[] frame)> _buffer = new List<(Msg, byte[])>();
		// State synchronization: what each observed view of ours sent last, and when the next round goes.
		static readonly Dictionary<NetworkViewID, string> _sentStates = new Dictionary<NetworkViewID, string>();
		static double _nextStates;

		internal static void Install()
		{
			Engine.AddFrameHook(Pump);
			Engine.RegisterCommand("rpc", RpcCommand);
		}

		// Drops every connection without messages (Engine.Reset).
		internal static void Stop()
		{
			_server?.Close();
			foreach (Peer p in _clients) p.Close();
			Down();
			_queue.Clear();
		}

		static void Down()
		{
			_session = new object();
			_listener?.Stop();
			_listener = null;
			_server = null;
			_clients.Clear();
			_buffer.Clear();
			_sentStates.Clear();
			Network._isServer = Network._isClient = false;
			Network._player = new NetworkPlayer(0);
		}

		#region Sockets (their own threads)
		static void Read(Peer peer)
		{
			try
			{
				NetworkStream s = peer.tcp.GetStream();
				var head = new byte[4];
				while (Fill(s, head))
				{
					var body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
					if (!Fill(s, body)) break;
					_queue.Enqueue((peer, Ev.Frame, body));
				}
			}
			catch (Exception) { }
			_queue.Enqueue((peer, Ev.Closed, null));
			peer.tcp.Dispose();
		}

		static bool Fill(NetworkStream s, byte[] buffer)
		{
			for (int at = 0, n; at < buffer.Length; at += n)
				if ((n = s.Read(buffer, at, buffer.Length - at)) == 0) return false;
			return true;
		}

		static void Start(Action run) { new Thread(() => run()) { IsBackground = true }.Start(); }
		#endregion

		#region Starting and ending
		internal static NetworkConnectionError InitializeServer(int max, int port)
		{
			var listener = new TcpListener(IPAddress.Loopback, port);
			try { listener.Start(); }
			catch (SocketException e)
			{
				Engine.Print("Network.InitializeServer port " + port + ": " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			Down();
			object session = _session;
			_listener = listener;
			_max = max;
			_lastPlayer = 0;
			Network._isServer = true;
			Start(() =>
			{
				try
				{
					while (true)
					{
						var peer = new Peer { session = session, tcp = listener.AcceptTcpClient() };
						peer.tcp.NoDelay = true;
						_queue.Enqueue((peer, Ev.Accepted, null));
						Start(() => Read(peer));
					}
				}
				catch (Exception) { }
			});
			Engine.Print("Network: server listening on 127.0.0.1:" + port + " (" + max + " connections)");
			Engine.Broadcast("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		// Only this machine is called. The answer comes in a later frame (OnConnectedToServer or OnFailedToConnect).
		internal static NetworkConnectionError Connect(string ip, int port)
		{
			if (Network.connected || _server != null) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			IPAddress address = ip == "localhost" ? IPAddress.Loopback : IPAddress.TryParse(ip, out IPAddress a) && IPAddress.IsLoopback(a) ? a : null;
			if (address == null)
			{
				Engine.Print("Network.Connect " + ip + ": only this machine (127.0.0.1, localhost) is called");
				return NetworkConnectionError.ConnectionFailed;
			}
			Down();
			var peer = new Peer { session = _session };
			_server = peer;
			Start(() =>
			{
				var tcp = new TcpClient(address.AddressFamily) { NoDelay = true };
				try { tcp.Connect(address, port); }
				catch (Exception)
				{
					tcp.Dispose();
					_queue.Enqueue((peer, Ev.Failed, null));
					return;
				}
				if (peer.Attach(tcp)) Read(peer);
			});
			return NetworkConnectionError.NoError;
		}

		// Client: leaves the server. Server: tells every client and shuts down.
		internal static void Disconnect()
		{
			bool was = Network.connected;
			_server?.Close();
			foreach (Peer p in _clients)
			{
				p.Send(Wire.Encode(new Msg { kind = Kind.Close }));
				p.Close();
			}
			Down();
			if (!was) return;
			Engine.Print("Network: disconnected");
			Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		internal static void CloseConnection(NetworkPlayer player, bool notify)
		{
			Peer peer = _clients.FirstOrDefault(p => p.player == player.index);
			if (!Network._isServer || peer == null) return;
			if (notify) peer.Send(Wire.Encode(new Msg { kind = Kind.Close }));
			Drop(peer);
		}

		// The server's clients; a client's server (player 0).
		internal static NetworkPlayer[] Connections()
		{
			return Network._isClient ? new[] { new NetworkPlayer(0) } : _clients.Select(p => new NetworkPlayer(p.player)).ToArray();
		}

		// A client is gone (closed here or there): the server forgets it.
		static void Drop(Peer peer)
		{
			peer.Close();
			_clients.Remove(peer);
			Engine.Print("Network: player " + peer.player + " disconnected");
			Engine.Broadcast("OnPlayerDisconnected", new NetworkPlayer(peer.player));
		}

		// A client's connection ended: the message its scripts get.
		static void EndClient(string message, object argument)
		{
			_server?.Close();
			Down();
			Engine.Print("Network: " + message + " " + argument);
			Engine.Broadcast(message, argument);
		}
		#endregion

		#region The frame loop's side
		static void Pump()
		{
			while (_queue.TryDequeue(out var e))
			{
				if (e.peer.session != _session) { e.peer.Close(); continue; }
				try
				{
					if (Network._isServer) OnServer(e.peer, e.ev, e.body);
					else if (e.peer == _server) OnClient(e.peer, e.ev, e.body);
				}
				catch (Exception x) { Engine.Report(x); }
			}
			SendStates();
		}

		static void OnServer(Peer peer, Ev ev, byte[] body)
		{
			if (ev == Ev.Accepted)
			{
				if (_clients.Count >= _max)
				{
					Engine.Print("Network: refused a connection, " + _max + " players connected");
					peer.Send(Wire.Encode(new Msg { kind = Kind.Full }));
					peer.Close();
					return;
				}
				peer.player = ++_lastPlayer;
				_clients.Add(peer);
				peer.Send(Wire.Encode(new Msg { kind = Kind.Welcome, player = peer.player }));
				foreach (var b in _buffer) peer.Send(b.frame);
				_sentStates.Clear();
				Engine.Print("Network: player " + peer.player + " connected");
				Engine.Broadcast("OnPlayerConnected", new NetworkPlayer(peer.player));
				return;
			}
			if (!peer.open || !_clients.Contains(peer)) return;
			if (ev == Ev.Closed) { Drop(peer); return; }
			Msg m = Wire.Decode(body);
			switch (m.kind)
			{
				case Kind.Rpc: Route(m, Frame(body), peer); break;
				case Kind.State: SendAll(Frame(body), peer); ApplyState(m); break;
				case Kind.Instantiate: Instantiate(m, Frame(body), peer); break;
				case Kind.Destroy: Destroy(m.view, peer); break;
				case Kind.DestroyPlayer: DestroyPlayerObjects(m.player, peer); break;
				case Kind.RemoveView: RemoveRPCs(m.view); break;
				case Kind.RemovePlayer: RemoveRPCs(new NetworkPlayer(m.player)); break;
			}
		}

		static void OnClient(Peer peer, Ev ev, byte[] body)
		{
			if (!peer.open) return;
			if (ev == Ev.Failed) { EndClient("OnFailedToConnect", NetworkConnectionError.ConnectionFailed); return; }
			if (ev == Ev.Closed)
			{
				if (Network._isClient) EndClient("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
				else EndClient("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
				return;
			}
			Msg m = Wire.Decode(body);
			switch (m.kind)
			{
				case Kind.Welcome:
					Network._isClient = true;
					Network._player = new NetworkPlayer(m.player);
					Engine.Print("Network: connected as player " + m.player);
					Engine.Broadcast("OnConnectedToServer");
					break;
				case Kind.Full: EndClient("OnFailedToConnect", NetworkConnectionError.TooManyConnectedPlayers); break;
				case Kind.Close: EndClient("OnDisconnectedFromServer", NetworkDisconnection.Disconnected); break;
				case Kind.Rpc: Run(m); break;
				case Kind.State: ApplyState(m); break;
				case Kind.Instantiate: Engine.InstantiatePrefab(m.name, m.pos, m.rot, m.ids); break;
				case Kind.Destroy: Destroy(m.view, peer); break;
				case Kind.DestroyPlayer: DestroyPlayerObjects(m.player, peer); break;
			}
		}

		static byte[] Frame(byte[] body)
		{
			var frame = new byte[body.Length + 4];
			BinaryPrimitives.WriteInt32LittleEndian(frame, body.Length);
			body.CopyTo(frame, 4);
			return frame;
		}

		// To every client but one.
		static void SendAll(byte[] frame, Peer except)
		{
			foreach (Peer p in _clients.ToArray())
				if (p != except) p.Send(frame);
		}
		#endregion

		#region RPCs, instantiates, destroys
		// mode: an RPCMode, or -1 for the one target player.
		internal static void Rpc(NetworkView view, string name, int mode, NetworkPlayer target, object[] args)
		{
			if (!Network.connected)
			{
				Engine.Print("RPC " + name + " to " + (mode < 0 ? "player " + target : ((RPCMode)mode).ToString()) + " on " + view.name + ": not connected");
				return;
			}
			var m = new Msg { kind = Kind.Rpc, view = view.viewID, name = name, mode = mode, target = target.index, player = Network.player.index, time = Network.time, args = args ?? new object[0] };
			byte[] frame = Wire.Encode(m);
			if (Network._isServer) { Route(m, frame, null); return; }
			bool self = mode < 0 && target == Network.player;
			if (!self) _server.Send(frame);
			if (self || mode == (int)RPCMode.All || mode == (int)RPCMode.AllBuffered) Run(m);
		}

		// The server's part of a call from here (from null) or from a client: passes it on, keeps it when
		// buffered, then runs it here when the server is a target.
		static void Route(Msg m, byte[] frame, Peer from)
		{
			if (m.mode < 0)
			{
				if (m.target == 0) Run(m);
				else _clients.FirstOrDefault(p => p.player == m.target)?.Send(frame);
				return;
			}
			var mode = (RPCMode)m.mode;
			if (mode != RPCMode.Server) SendAll(frame, from);
			if (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered) _buffer.Add((m, frame));
			if (from != null || mode == RPCMode.Server || mode == RPCMode.All || mode == RPCMode.AllBuffered) Run(m);
		}

		static void Run(Msg m)
		{
			NetworkView view = NetworkView.Find(m.view);
			if (view == null) Engine.Print("View ID " + m.view + " not found during lookup for RPC " + m.name + ". Strange behaviour may occur");
			else Engine.InvokeRpc(view, m.name, m.args, new NetworkMessageInfo(new NetworkPlayer(m.player), m.time));
		}

		// Network.Instantiate made go here (its views have IDs, it is not awake yet): every peer makes it too.
		internal static void Instantiated(string prefab, GameObject go, Vector3 pos, Quaternion rot)
		{
			NetworkViewID[] ids = NetworkView.InTree(go).Select(v => v.viewID).ToArray();
			var m = new Msg { kind = Kind.Instantiate, name = prefab, player = Network.player.index, pos = pos, rot = rot, ids = ids, view = ids.FirstOrDefault() };
			byte[] frame = Wire.Encode(m);
			if (Network._isServer) Instantiate(m, frame, null, false);
			else _server.Send(frame);
		}

		// Server: passed on and buffered before it is made here (its Awake may send RPCs on it).
		static void Instantiate(Msg m, byte[] frame, Peer from, bool make = true)
		{
			SendAll(frame, from);
			_buffer.Add((m, frame));
			if (make) Engine.InstantiatePrefab(m.name, m.pos, m.rot, m.ids);
		}

		// The view's object goes here and on every peer, and its buffered calls with it. from: null when called here.
		internal static void Destroy(NetworkViewID id, Peer from)
		{
			NetworkView view = NetworkView.Find(id);
			var ids = view != null ? NetworkView.InTree(view.gameObject).Select(v => v.viewID).ToList() : new List<NetworkViewID> { id };
			if (view != null) Object.Destroy(view.gameObject);
			if (Network.connected) Spread(Wire.Encode(new Msg { kind = Kind.Destroy, view = id }), from, b => ids.Contains(b.msg.view));
		}

		internal static void DestroyPlayerObjects(int player, Peer from)
		{
			if (!Network.connected) return;
			foreach (NetworkView v in NetworkView.registry.Values.ToArray())
				if (!v.viewID.scene && v.viewID.ownerIndex == player) Object.Destroy(v.gameObject);
			Spread(Wire.Encode(new Msg { kind = Kind.DestroyPlayer, player = player }), from, b => !b.msg.view.scene && b.msg.view.ownerIndex == player);
		}

		// A destroy done here: the server drops the buffered calls it ends and passes it on; a client's own goes to the server.
		static void Spread(byte[] frame, Peer from, Predicate<(Msg msg, byte[] frame)> ended)
		{
			if (Network._isServer)
			{
				_buffer.RemoveAll(ended);
				SendAll(frame, from);
			}
			else if (from == null) _server.Send(frame);
		}

		// The server drops them; a client asks the server to.
		internal static void RemoveRPCs(NetworkViewID id)
		{
			if (Network._isServer) _buffer.RemoveAll(b => b.msg.view == id);
			else if (Network._isClient) _server.Send(Wire.Encode(new Msg { kind = Kind.RemoveView, view = id }));
		}

		internal static void RemoveRPCs(NetworkPlayer player)
		{
			if (Network._isServer) _buffer.RemoveAll(b => b.msg.player == player.index);
			else if (Network._isClient) _server.Send(Wire.Encode(new Msg { kind = Kind.RemovePlayer, player = player.index }));
		}
		#endregion

		#region State synchronization
		// 15 times a second, each active view of ours that observes a Transform sends its position, rotation and
		// scale when they changed: the server to every client, a client through the server.
		static void SendStates()
		{
			if (!Network.connected || Network.time < _nextStates) return;
			_nextStates = Network.time + 1.0 / 15;
			foreach (NetworkView v in NetworkView.registry.Values.ToArray())
			{
				if (v == null || !(v.observed is Transform t) || !v.isMine || !v.gameObject.activeInHierarchy) continue;
				byte[] frame = Wire.Encode(new Msg { kind = Kind.State, view = v.viewID, name = "", args = new object[] { t.position, t.rotation, t.localScale } });
				string key = Convert.ToBase64String(frame);
				if (_sentStates.TryGetValue(v.viewID, out string last) && last == key) continue;
				_sentStates[v.viewID] = key;
				if (Network._isServer) SendAll(frame, null);
				else _server.Send(frame);
			}
		}

		static void ApplyState(Msg m)
		{
			NetworkView v = NetworkView.Find(m.view);
			if (v == null || !(v.observed is Transform t) || v.isMine) return;
			t.position = (Vector3)m.args[0];
			t.rotation = (Quaternion)m.args[1];
			t.localScale = (Vector3)m.args[2];
		}
		#endregion

		#region The typed command
		// rpc PATH METHOD ARG...: an RPC to the others, buffered for later ones too, from the object at PATH;
		// arguments are int, float, true/false or string ("double quotes" for spaces).
		static void RpcCommand(string[] words)
		{
			List<object> parts = Regex.Matches(string.Join(" ", words), "\"([^\"]*)\"|(\\S+)")
				.Select(x => x.Groups[1].Success ? x.Groups[1].Value : Parse(x.Groups[2].Value)).ToList();
			if (parts.Count < 2) { Engine.Print("error: usage: rpc PATH METHOD ARG..."); return; }
			GameObject go = Engine.Find(parts[0].ToString());
			NetworkView view = go != null ? go.GetComponent<NetworkView>() : null;
			if (view == null) { Engine.Print("error: no NetworkView at " + parts[0]); return; }
			view.RPC(parts[1].ToString(), RPCMode.OthersBuffered, parts.Skip(2).ToArray());
		}

		static object Parse(string word)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (int.TryParse(word, NumberStyles.Integer, inv, out int i)) return i;
			if (float.TryParse(word, NumberStyles.Float, inv, out float f)) return f;
			if (word == "true" || word == "false") return word == "true";
			return word;
		}
		#endregion
	}
}
