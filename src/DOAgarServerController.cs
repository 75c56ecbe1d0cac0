/*
 * Server-side supervisor. When enabled on the server, it initializes player sync, the balls
 * generator, bhManager and the bonus generator, then schedules periodic connection checks and
 * memory cleanup. On clients it just hides its camera. On the server, Update moves this object
 * with the input axes as a free camera, and the connection check destroys player objects whose
 * playerID no longer matches any connected player.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOAgarServerController : MonoBehaviour 
{
	public float speed;
	public GameObject playerCamera;
	private static DOAgarServerController _instance;

	[SerializeField]
	private float									freeMemPeriod=60;

	private Dictionary<string, DOAgarPlayerController>			_players=new Dictionary<string, DOAgarPlayerController>();

	public static DOAgarServerController i
	{
		get
		{
			return _instance;
		}
	}

	void Awake ()
	{
		_instance=this;
	}

	public void AddPlayer (NetworkPlayer netplayer,DOAgarPlayerController playerController)
	{
	}

	public DOAgarPlayerController GetPlayer (string key)
	{
		// Throws KeyNotFoundException for an unknown key.
		return _players[key];
	}

	void OnEnable ()
	{
		if (!Network.isServer)
		{
			playerCamera.SetActive(false);
		}
		else
		{
			DOAgarFFA.i.playersSync.Initialize ();
			DOAgarGameField.i.ballsGenerator.gameObject.SetActive (true);
			DOAgarGameField.i.bhManager.Initialize ();
			DOAgarGameField.i.bonusGenerator.Initialize ();
			// Connections are first checked after one second, then every 15 seconds.
			InvokeRepeating ("_CheckConnections",1,15);
			InvokeRepeating("_FreeMomory",freeMemPeriod,freeMemPeriod);
		}
	}

	private void _FreeMomory ()
	{
		_CallGC();
		Resources.UnloadUnusedAssets();
		_CallGC();
	}

	private int GetMem <T>() 
	{
		int mem=0;

		// FindObjectsOfTypeAll also returns inactive objects and loaded assets, so the sum covers
		// more than the visible scene.
		var objects=Resources.FindObjectsOfTypeAll(typeof(T));
		for (int i=0; i<objects.Length; i++)
			mem+=Profiler.GetRuntimeMemorySize(objects[i]);
		return mem;
	}

	private void _LogMemory()
	{
		Debug.Log("TotalAllocatedMemory: " + Profiler.GetTotalAllocatedMemory());
		Debug.Log("TotalReservedMemory: " + Profiler.GetTotalReservedMemory());
		Debug.Log("TotalUnusedReservedMemory: " + Profiler.GetTotalUnusedReservedMemory());
		Debug.Log("MonoHeapSize: " + Profiler.GetMonoHeapSize());
		Debug.Log("MonoUsedSize: " + Profiler.GetMonoUsedSize());
		Debug.Log("GAME OBJECTS MEM: " + GetMem<GameObject>());
	}

	private void _CallGC()
	{
		// Optimized mode lets the runtime skip the collection if it judges it not worthwhile.
		// Pending finalizers are then awaited.
		System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Optimized);
       	System.GC.WaitForPendingFinalizers();
	}

	private void _CheckConnections ()
	{
		var connections=new List<string>();
		foreach (NetworkPlayer player in Network.connections)
			connections.Add (player.ToString ());

		GameObject playersObject=DOAgarFFA.i.playersObject;
		for (int i=0,k=playersObject.transform.childCount; i<k; i++)
		{
			DOAgarPlayerController controller=playersObject.transform.GetChild (i).GetComponent<DOAgarPlayerController> ();
			// playerID must match the NetworkPlayer.ToString form for a live player to be kept.
			if (!connections.Contains (controller.playerID))
				Network.Destroy (controller.gameObject);
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(!Network.isServer)
		{
			return;
		}
		// Input is scaled by deltaTime, so speed is in units per second.
		float moveVertical = Input.GetAxis ("Vertical")*Time.deltaTime*speed;
		float moveHorizontal = Input.GetAxis("Horizontal")*Time.deltaTime*speed;

		transform.Translate(new Vector3(moveHorizontal, moveVertical, 0));
	}
}
