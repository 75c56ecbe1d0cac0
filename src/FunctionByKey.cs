using UnityEngine;


public class FunctionByKey : MonoBehaviour {
	public Gartera.ObjectEvent target;
	public KeyCode code;
	
	private bool _isKey = false;

	/// <summary>
	/// The key seen in a fixed step is held until Update calls target once.
	/// </summary>
	void FixedUpdate() {
		if (Input.GetKeyDown(code)) {
			_isKey = true;
		}
	}
	
	void Update () {
		if (_isKey) {
			target.Call(code);
			_isKey = false;
		}
	}
}
