/*
 * Creates a child GameObject carrying a TouchManipulator on Android or a MouseManipulator
 * elsewhere. Each press or release is forwarded via SendMessage to a configured object and method
 * name, with the manipulator as the argument. The manipulator getter creates the child on first
 * use if Start has not done so yet. After the child has been destroyed, Unity's null comparison
 * makes the getter build a new one.
 */
using UnityEngine;

namespace Gartera {
public class ManipulatorAdapter : MonoBehaviour {
	public GameObject OnPressObject;
	public string OnPress;
	
	public GameObject OnReleaseObject;
	public string OnRelease;
	
	private Manipulator _manipulator;
	private GameObject _manipulatorGobj;
	
	public Manipulator manipulator {
		get {
			if (_manipulatorGobj == null) {
				Initialize();
			}
			return _manipulator;
		}
	}
	
	public void Initialize() {
		// This guard makes repeated calls from Start and the getter create only one child and one
		// pair of subscriptions.
		if (_manipulatorGobj != null) return;

		_manipulatorGobj = new GameObject("Manipulator");
		_manipulatorGobj.transform.parent = transform;

        if (Application.platform == RuntimePlatform.Android) {
        	_manipulator = _manipulatorGobj.AddComponent<TouchManipulator>();
        } else {
        	_manipulator = _manipulatorGobj.AddComponent<MouseManipulator>();
        }

        _manipulator.onPress   += _OnPress;
        _manipulator.onRelease += _OnRelease;
	}
	
	/// <summary>
	/// DestroyImmediate suits edit-mode use, while Destroy defers removal to the end of the frame.
	/// </summary>
	public void Clear(bool immediate=false) {
		if (immediate) {
			GameObject.DestroyImmediate(_manipulatorGobj);
		} else {
			GameObject.Destroy(_manipulatorGobj);
		}
	}
		
    private void _OnPress(Manipulator manipulator) {
        if (OnPressObject != null) {
    	    // OnPress is a method name. Nothing is sent if OnPressObject is unset.
    	    OnPressObject.SendMessage(OnPress, manipulator);
        }
    }
	
    private void _OnRelease(Manipulator manipulator) {
        if (OnReleaseObject != null) {
        	OnReleaseObject.SendMessage(OnRelease, manipulator);
        }
    }
	
	// Use this for initialization
	void Start () {
		Initialize();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void OnApplicationQuit() {
		if (_manipulatorGobj != null) {
			Clear();
		}
	}
}

}
