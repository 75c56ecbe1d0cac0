using UnityEngine;

public class LoadSceneByBack : MonoBehaviour {
	public string sceneName;

	private bool _isBack = false;

	/// <summary>
	/// Escape, the Android back key, requests sceneName on the next Update.
	/// </summary>
	void FixedUpdate () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			_isBack = true;
		}
	}

	void Update() {
		if (_isBack) {
			Application.LoadLevel(sceneName);
		}
	}
}
