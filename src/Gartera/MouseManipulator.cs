/*
 * Manipulator driven by the mouse. Holding the left button counts as pressed, and the mouse
 * position is the current position.
 */
using UnityEngine;

namespace Gartera {

public class MouseManipulator : Manipulator {
	public enum Button {
		LEFT	= 0,
		RIGHT	= 1,
		MIDDLE	= 2,
	}

	void FixedUpdate() {
		_FixedUpdate();
	}

	void Update () {
		_Update();
	}

	protected override void _FixedUpdate() {
		base._FixedUpdate();
	}
	
	protected override void _Update() {
		base._Update();
	}
	
	protected override Vector3 _GetCurPosition() {
		return Input.mousePosition;
	}
	
	protected override bool _IsPressed() {
		// Returns true every frame the button is held. Manipulator derives the press and release
		// edges from this.
		return Input.GetMouseButton((int)Button.LEFT);
	}
	
	protected override void _OnPress() {
	}
	
	protected override void _OnRelease() {
	}
	
	/// <summary>
	/// Returns the current mouse position with y flipped to the GUI's top-left origin.
	/// </summary>
	public static Vector2 GetGUIPosition() {
		return new Vector2(
			Input.mousePosition.x,
			Screen.height-Input.mousePosition.y);
	}
}

}
