/*
 * Base class that turns a polled pressed/not-pressed state into press and release events.
 * Subclasses supply _IsPressed and _GetCurPosition. FixedUpdate samples the state and latches
 * press and release edges. Update then fires onPress or onRelease and clears the latches. The
 * start position is captured at press time, and the current position is refreshed every Update
 * after the events fire.
 */
using UnityEngine;

namespace Gartera {
public class Manipulator : MonoBehaviour {
	
	public delegate void PressEvent(Manipulator m);
	
	public event PressEvent onPress;
	public event PressEvent onRelease;

	private bool _isPressed = false;
	private bool _isPress = false;
	private bool _isUnpress = false;

	private Vector3 _startPosition = Vector2.zero;
	protected Vector3 _curPosition = Vector2.zero;

	public Vector2 startPositionGUI {
		// Flips y into GUI space, whose origin is top-left. With Screen.height 800, an input y of
		// 200 becomes 600.
		get { return new Vector2(_startPosition.x, Screen.height-_startPosition.y); }
	}
	
	public Vector2 startPosition2 {
		get { return new Vector2(_startPosition.x, _startPosition.y); }
	}
	
	public Vector3 startPosition3{
		get { return _startPosition; }
	}

	public Vector2 curPositionGUI {
		get { return new Vector2(_curPosition.x, Screen.height-_curPosition.y); }
	}
	
	public Vector2 curPosition2 {
		get { return new Vector2(_curPosition.x, _curPosition.y); }
	}
	
	public Vector3 curPosition3 {
		get { return _curPosition; }
	}
	
	public bool isPressed {
		get { return _isPressed; }
	}

	void Start () {
		_isPressed = false;
		_isPress = false;
		_isUnpress = false;
	}
	
	void FixedUpdate() {
		_FixedUpdate();
	}

	void Update () {
		_Update();
	}
	
	protected virtual bool _IsPressed() { return false; }
	protected virtual void _OnPress() {}
	protected virtual void _OnRelease() {}
	protected virtual Vector3 _GetCurPosition() { return Vector3.zero; }	
	
	protected virtual void _Update() {
		if (_isPress) {
			OnPress();
		}
		if (_isUnpress) {
			OnRelease();
		}
		
		// This runs after the events, so release handlers still see last frame's position. For
		// touch, that is the last contact point, not the zero returned once touches end.
		_curPosition = _GetCurPosition();
		
		_isPress = false;
		_isUnpress = false;
	}

	protected virtual void _FixedUpdate() {
		// The edges are ORed with their pending values, so an edge stays set until the next Update
		// clears it, even if several FixedUpdates run in between.
		_isPress = (!_isPressed && _IsPressed()) || _isPress;
		_isUnpress = (_isPressed && !_IsPressed()) || _isUnpress;
		
		_isPressed = _IsPressed();
	}
	
	private void OnPress() {
		// This is set before the handlers run, so onPress listeners can already read the start
		// position.
		_startPosition = _GetCurPosition();
		if (onPress != null) {
			onPress(this);
		}
		_OnPress();
	}
	
	private void OnRelease() {
		if (onRelease != null) {
			onRelease(this);
		}
		_OnRelease();
	}

}

}
