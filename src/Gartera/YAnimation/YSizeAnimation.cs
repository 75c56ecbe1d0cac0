/*
 * Changes target's localScale along the chosen axis by speed units per second while animationOn is
 * true. A negative speed shrinks the scale.
 */
using UnityEngine;

namespace Gartera.YAnimation {
public class YSizeAnimation : MonoBehaviour {
	public Transform target;
	public enum Axis {
		X, Y, Z
	}
	public Axis axis;
	
	public bool animationOn = true;
	public float speed = 1.0f;
	
	public void Update() {
        if (!animationOn) {
            return;
        }

        _UpdateSize(speed * Time.deltaTime);
    }

    private void _UpdateSize(float dx) {
		// Only the selected component changes. Nothing clamps it, so it keeps changing in the same
		// direction.
		Vector3 vec = target.localScale;
		switch (axis) {
		case Axis.X: vec.x += dx; break;
		case Axis.Y: vec.y += dx; break;
		case Axis.Z: vec.z += dx; break;
		}

        target.localScale = vec;
    }
	
}

}
