/*
 * Client-side connector that stores the server address and connects with Unity's legacy Network
 * API. Once connected, it clears the app error, enables ball generation and spawns the local
 * player.
 */
using UnityEngine;

public class DOAgarGameClient : MonoBehaviour 
{
	protected string						_serverIP;
	protected int							_serverPort;

	public virtual void ConnectToServer (string ip, int port)
	{
		_serverIP=ip;
		_serverPort=port;
		Network.Connect(ip, port);
	}

	public virtual void OnConnectedToServer()
	{
		Debug.Log ("Server Joined");
		DOAgarApp.i.error=EDOAgarAppError.NONE;
		DOAgarGameField.i.ballsGenerator.gameObject.SetActive(true);
		DOAgarFFA.i.CreateNewPlayer ();
	}
}
