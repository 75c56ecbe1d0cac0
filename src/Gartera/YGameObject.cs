/*
 * Destroys a GameObject at the end of the frame, or at once when test is true.
 */
using UnityEngine;

namespace Gartera {	
public class YGameObject {
	public static void Destroy(GameObject gobj, bool test = false) {
		if (test) {
			GameObject.DestroyImmediate(gobj);
		} else {
			GameObject.Destroy(gobj);
		}
	}
}
}
