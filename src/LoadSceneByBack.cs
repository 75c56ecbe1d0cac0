using UnityEngine;

public class LoadSceneByBack : MonoBehaviour {
	public string sceneName;

	private bool _isBack = false;

	/// <summary>
	/// Escape, the Android back key, requests sceneName. Read every frame, as a key-down lasts one frame.
	/// </summary>
	void _ReadBack () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			_isBack = true;
		}
	}

	void Update() {
		_ReadBack();
		if (_isBack) {
			Application.LoadLevel(sceneName);
		}
	}
}
