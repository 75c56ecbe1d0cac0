/*
 * Loops connections for testing: on each menu load it waits for menu init and connects to
 * testServer; on each ffa load it waits to become a client, counts the connection and calls
 * DisconnectAndExit.
 */
using UnityEngine;
using System.Collections;
using Gartera;

public class RoomConnectionsTest : MonoBehaviour{
	public enum ETestStage{
		NONE, MENU, FFA
	}

	public DOAgarGameServerParameters testServer;
	public bool fullConnect;
	public int connections;
	public int disconnections;
	private ETestStage _stage = ETestStage.NONE;

	private void Awake(){
		this.connections = 0;
		// Starting at -1 means the first menu load brings this to 0, so only later menu loads are
		// counted.
		this.disconnections = -1;
	}

	private void Update(){
		if(this._stage != ETestStage.NONE){
			this.HandleStage(_stage);
		}

		// Clearing the stage every frame makes each level load trigger its handler once.
		this._stage = ETestStage.NONE;
	}

	private void OnLevelWasLoaded(int level){
		if(Application.loadedLevelName == "menu"){
			this._stage = ETestStage.MENU;
		}else if(Application.loadedLevelName == "ffa"){
			this._stage = ETestStage.FFA;
		}
	}

	private void HandleStage(ETestStage __stage){
		switch(__stage){
		case ETestStage.MENU:
			this.OnMenu();
			break;
		case ETestStage.FFA:
			this.OnFFA();
			break;
		}
	}

	private void OnMenu(){
		this.disconnections++;
		
		this.StartCoroutine(this.IEWaitingForMenuInit());
	}

	private IEnumerator IEWaitingForMenuInit(){
		// Connecting waits until the menu reports itself initialised.
		while(!DOAgarMainMenu.i.isInit){
			yield return null;
		}

		
		DOAgarMainClient.i.ConnectToMainServer(this.testServer.ip, this.testServer.port);
	}

	private void OnFFA(){
		this.StartCoroutine(this.IEWaitingForConnect());
	}

	private IEnumerator IEWaitingForConnect(){
		// Both branches wait the same way, polling each frame until Network.isClient is true.
		if(this.fullConnect){
			while(!Network.isClient){
				yield return null;
			}
		}else{
			while(!Network.isClient){
				yield return null;
			}
		}

		this.connections++;
		
		DOAgarFFA.i.DisconnectAndExit(false);
	}
}
