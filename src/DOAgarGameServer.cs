/*
 * Hosts a game through Unity's legacy Network API and keys clients by the string form of their
 * NetworkPlayer. StartServer opens the server, and the engine then calls OnServerInitialized,
 * which asks the FFA mode for its server controller. OnPlayerConnected and OnPlayerDisconnected
 * keep a running total and a current count. Each DONetworkPlayer records the view IDs a client
 * owns so they can be destroyed together.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DOAgarGameServer : MonoBehaviour 
{
	private static DOAgarGameServer		_instance;

	[SerializeField]
	protected DOAgarGameServerParameters			_parameters;

	[SerializeField]
	protected int									_maxConnections;

	private string								_serverLogPath="serverLog.txt";

	protected Dictionary<string, DONetworkPlayer>			_clients=new Dictionary<string, DONetworkPlayer>();

	/// <summary>
	/// Per-client record whose dictionary serves as a set of owned view IDs; its int values are
	/// always 0.
	/// </summary>
	public class DONetworkPlayer
	{
		private NetworkPlayer									_player;
		private Dictionary<NetworkViewID, int>					_objects;

		public DONetworkPlayer (NetworkPlayer __player)
		{
			_player=__player;
			_objects=new Dictionary<NetworkViewID, int>();
		}

		public void AddObject (NetworkViewID netid)
		{
			// Dictionary.Add throws if the same view ID is added twice.
			_objects.Add(netid,0);
		}

		public void DestroyObjects ()
		{
			// Each object is removed inside its own try block, so one view that is already gone
			// does not stop the rest.
			foreach (KeyValuePair<NetworkViewID, int> pair in _objects)
				try
				{
					Network.RemoveRPCs(pair.Key);
					Network.Destroy(pair.Key);
				}
				catch (Exception ex)
				{
					Debug.Log("Object has been deleted: "+ex.Message+"View id: "+pair.Key);
				}
			Network.RemoveRPCs(player);
			Network.DestroyPlayerObjects(player);
		}

		public void ChangeID (NetworkViewID oldid,NetworkViewID newid)
		{
			_objects.Remove(oldid);
			// Add throws if newid is already recorded.
			_objects.Add(newid,0);
		}

		public NetworkPlayer player
		{
			get
			{
				return _player;
			}
		}
	}

	public static DOAgarGameServer i
	{
		get
		{
			return _instance;
		}
	}

	public int connectionNumber
	{
		get;
		private set;
	}

	public int curNumber
	{
		get;
		private set;
	}

	public Dictionary<string, DONetworkPlayer> clients
	{
		get
		{
			return _clients;
		}
	}

	public DOAgarGameServerParameters.Type type
	{
		get { return _parameters.type; }
	}

	void Awake ()
	{
		_instance=this;
	}

	public virtual void StartServer (DOAgarGameServerParameters parameters)
	{   
		_parameters=parameters;
		Debug.Log ("StartServer: "+_parameters.name+" "+_parameters.type+" "+_parameters.port);
		// Two slots beyond the configured limit are opened, and NAT punch-through is requested
		// only when there is no public address.
		Network.InitializeServer((_parameters.maxConnections+2), _parameters.port,!Network.HavePublicAddress());
		// SaveConfig runs every second, starting after a one-second delay.
		InvokeRepeating("SaveConfig",1f,1f);
	}

	public bool HasClient (string key)
	{
		return _clients.ContainsKey(key);
	}

	public void Add (NetworkPlayer player,NetworkViewID netID)
	{
		// Unknown players are ignored here, whereas ChangeID below throws KeyNotFoundException for
		// them.
		if (!_clients.ContainsKey(player.ToString()))
			return;

		_clients[player.ToString()].AddObject (netID);
	}

	public void ChangeID (NetworkPlayer player,NetworkViewID oldid,NetworkViewID newid)
	{
		_clients[player.ToString()].ChangeID (oldid,newid);
	}

	public virtual void OnServerInitialized ()
	{
		Debug.Log ("Server initialized and ready");
		DOAgarFFA.i.CreateServerController ();
	}

	public virtual void OnPlayerConnected (NetworkPlayer player)
	{
		connectionNumber++;
		curNumber++;
	}

	public virtual void OnPlayerDisconnected (NetworkPlayer player)
	{
		curNumber--;
	}

	public void SaveConfig ()
	{
	}
}
