/*
 * Menu component whose handler starts a single-player game through the app singleton.
 */
using UnityEngine;

public class DOAgarGUIMenu : MonoBehaviour {
	private void _LoadSingleGame() {
		DOAgarApp.i.StartSingleGame();
	}
}
