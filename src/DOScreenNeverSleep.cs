/*
 * Stops the device screen from dimming or sleeping once this component awakes.
 */
using UnityEngine;

public class DOScreenNeverSleep : MonoBehaviour {
	private void Awake() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}
