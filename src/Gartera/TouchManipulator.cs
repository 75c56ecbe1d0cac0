/*
 * Manipulator driven by touch. Any active touch counts as pressed, and the first touch supplies
 * the position. Multi-touch therefore acts as a single press that lasts until every finger is
 * lifted.
 */
using UnityEngine;

namespace Gartera {
public class TouchManipulator : Manipulator {	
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
		// GetTouch(0) is read only when a touch exists. Otherwise the position is zero.
		if (Input.touchCount == 0) return Vector3.zero;
		return new Vector3(
			Input.GetTouch(0).position.x,
			Input.GetTouch(0).position.y);
	}
		
	protected override bool _IsPressed() {
		return Input.touchCount > 0;
	}
	
	protected override void _OnPress() {
	}
	
	protected override void _OnRelease() {
	}
	
	/// <summary>
	/// With no touch this returns (0,0), which in GUI space is the top-left corner and is not
	/// flipped.
	/// </summary>
	public static Vector2 GetGUIPosition() {
		if (Input.touchCount == 0) return Vector2.zero;
		return new Vector2(
			Input.GetTouch(0).position.x,
			Screen.height-Input.GetTouch(0).position.y);
	}
}

}
