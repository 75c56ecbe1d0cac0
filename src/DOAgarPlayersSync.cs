/*
 * Carries circle positions between peers for every player under DOAgarFFA's players object. On the
 * server, Initialize starts a repeating send that pushes each player's circle x, y and view IDs to
 * all clients. Clients send their own player's circles to the server through
 * SendPlayerDataToServer. Receivers look players up by view ID, skip their own player and hand the
 * arrays to the controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOAgarPlayersSync : MonoBehaviour {

	#region Inspector
	[SerializeField] private NetworkView _net; 
	#endregion

	public void Initialize() {
		if (Network.isServer) {
			// Starts after 0.5 s and repeats every 1/_refreshRate s; the default of 15 gives a
			// send about every 0.067 s.
			InvokeRepeating("SendPlayersDataToClient", 0.5f, 1f/_refreshRate);
			Debug.Log("DOAgarPlayersSync Initialize");
		}
	}

	[SerializeField] private float _refreshRate = 15f;

	public void SendPlayersDataToClient() {
		GameObject _playersObject = DOAgarFFA.i.playersObject;
		int _playersNum = _playersObject.transform.childCount;
		if (_playersNum == 0) return;

		// Sync data leaves out players with no circles, as the loop below does, so j indexes only
		// players with circles while i also counts the skipped ones.
		PlayerSyncData[] _playerSyncData = _GetPlayersSyncData(_playersObject);

		List<NetworkViewID> _playersId = new List<NetworkViewID>();
		List<float[]> _playersX = new List<float[]>();
		List<float[]> _playersY = new List<float[]>();
		List<NetworkViewID[]> _playersIds = new List<NetworkViewID[]>();
		//send
		for (int i = 0, j = 0; i < _playersNum; i++) {
			DOAgarPlayerController _player = _playersObject.transform.GetChild(i).GetComponent<DOAgarPlayerController>();
			if (_player.circlesObject.transform.childCount == 0) continue;

			_playersId.Add(_player.net.viewID);
			_playersX.Add(_playerSyncData[j].x.ToArray());
			_playersY.Add(_playerSyncData[j].y.ToArray());
			_playersIds.Add(_playerSyncData[j].ids.ToArray());

			if (Network.isServer) {
				// Sends only while at least one client is connected.
				if(Network.connections.Length != 0) 
					_net.RPC("_UpdatePlayerCirclePositionsRPC", RPCMode.Others, _playersId[j], _playersX[j], _playersY[j], _playersIds[j]);
			}

			j++;
		}
	}

	private PlayerSyncData[] _GetPlayersSyncData(GameObject playersObject) {
		List<PlayerSyncData> _syncDatas = new List<PlayerSyncData>();

		int _playersNum = playersObject.transform.childCount;

		for (int i = 0; i < _playersNum; i++) {
			DOAgarPlayerController _player = playersObject.transform.GetChild(i).GetComponent<DOAgarPlayerController>();
			PlayerSyncData _playerData = _GetPlayerSyncData(_player);
			if (_playerData == null) continue;
			_syncDatas.Add(_playerData);
		}

		return _syncDatas.ToArray();
	}

	/// <summary>
	/// Three parallel lists: the circle at index k has position x[k], y[k] and view ID ids[k].
	/// </summary>
	public class PlayerSyncData {
		public List<float> x = new List<float>();
		public List<float> y = new List<float>();
		public List<NetworkViewID> ids = new List<NetworkViewID>();
	}

	private PlayerSyncData _GetPlayerSyncData(DOAgarPlayerController player) {
		GameObject _circles = player.circlesObject;
		int _circlesNum = _circles.transform.childCount;

		PlayerSyncData _data = new PlayerSyncData();

		// Returns null for a player with no circles, and callers skip it.
		if (_circlesNum == 0) return null;
		for (int i = 0; i < _circlesNum; i++) {
			DOAgarPlayerCircle _circle =
				_circles.transform.GetChild(i).GetComponent<DOAgarPlayerCircle>();
			_data.x.Add(_circle.transform.position.x);
			_data.y.Add(_circle.transform.position.y);
			_data.ids.Add(_circle.net.viewID);
		}

		return _data;
	}

    private float _lastTimeStamp = 0;
    private int _number = 0;

    [RPC]
    private void _UpdatePlayersDataRPC(NetworkViewID[] players, float[][] x, float[][] y, NetworkViewID[][] ids, NetworkMessageInfo info) {
		// A batch older than the last one applied is dropped, so late packets don't move circles
		// back.
		if ((float)info.timestamp < _lastTimeStamp) {
			return;
		}

		for (int i = 0; i < players.Length; i++) {
			_UpdatePlayerCirclePositionsRPC(players[i], x[i], y[i], ids[i], info);
		}

		_lastTimeStamp = (float)info.timestamp;
    }

	[RPC]
	private void _UpdatePlayerCirclePositionsRPC(NetworkViewID playerID, float[] x, float[] y, NetworkViewID[] ids, NetworkMessageInfo info) {
		DOAgarPlayerController _player = _GetPlayerByID(playerID);
		// The local player is skipped, so data sent back about it does not replace its own
		// positions.
		if (_player == null || _player.IsMine()) return;
		_player.UpdateCirclesPositionsRPC(x, y, ids, info);
	}

	/// <summary>
	/// Linear scan of the children by view ID; null when none matches.
	/// </summary>
	private DOAgarPlayerController _GetPlayerByID(NetworkViewID playerID) {
		GameObject _playersObject = DOAgarFFA.i.playersObject;
		int _playersNum = _playersObject.transform.childCount;

		for (int i = 0; i < _playersNum; i++) {
			DOAgarPlayerController _player = _playersObject.transform.GetChild(i).GetComponent<DOAgarPlayerController>();
			if (_player.net.viewID == playerID) {
				return _player;
			}
		}

		return null;
	}

	public void SendPlayerDataToServer(float[] x, float[] y, NetworkViewID[] ids, NetworkViewID playerID) {
		if (Network.isClient) {
			_net.RPC("UpdatePlayerDataRPC", RPCMode.Server, x, y, ids, playerID);
		}
	}

	[RPC]
	public void UpdatePlayerDataRPC(float[] x, float[] y, NetworkViewID[] ids, NetworkViewID playerID, NetworkMessageInfo info) {
		DOAgarPlayerController _player = _GetPlayerByID( playerID);
		if (_player == null) return;
		// Only the peer that owns the player's view ID may move it; messages from anyone else are
		// dropped.
		if (_player.net.viewID.owner != info.sender) return;
		_player.UpdateCirclesPositionsRPC(x, y, ids, info);
	}

}
