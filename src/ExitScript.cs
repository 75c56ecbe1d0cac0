/*
 * Quits the application on the frame the Escape key is first pressed.
 */
using UnityEngine;

public class ExitScript : MonoBehaviour {

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
