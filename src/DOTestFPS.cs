/*
 * Counts frames and logs the count every second after a 0.5 s delay, approximating frames per
 * second.
 */
using UnityEngine;

public class DOTestFPS : MonoBehaviour {
	int _frames;
	public bool debugmode = true;

	void Start () {
		InvokeRepeating("_ShowFPS", 0.5f, 1);
	}
    
	void Update () {
		_frames++;
	}
    
	void _ShowFPS () {
		if (Debug.isDebugBuild || debugmode) {
			Debug.Log("FPS: " + _frames);
		}
	    // The counter resets even when nothing is logged.
	    _frames = 0;
	}
}
