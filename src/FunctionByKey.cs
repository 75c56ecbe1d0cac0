using UnityEngine;


public class FunctionByKey : MonoBehaviour {
	public Gartera.ObjectEvent target;
	public KeyCode code;
	
	private bool _isKey = false;

	/// <summary>
	/// Read every frame, as a key-down lasts one frame; Update then calls target once.
	/// </summary>
	void _ReadKey() {
		if (Input.GetKeyDown(code)) {
			_isKey = true;
		}
	}
	
	void Update () {
		_ReadKey();
		if (_isKey) {
			target.Call(code);
			_isKey = false;
		}
	}
}
