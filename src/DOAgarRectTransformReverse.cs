/*
 * Mirrors a list of RectTransforms horizontally by negating their x scale, so each Reverse call
 * toggles them. Rects come from the Inspector or from AddRect.
 */
using System.Collections.Generic;
using UnityEngine;

public class DOAgarRectTransformReverse : MonoBehaviour {

	[SerializeField] private List<RectTransform> _rtForReverse = new List<RectTransform>();

	public void Reverse() {
		for (int i = 0; i < _rtForReverse.Count; i++) {
			RectTransform rt = _rtForReverse[i];

			rt.localScale =
			new Vector3(-rt.localScale.x, rt.localScale.y, rt.localScale.z);
		}
	}

	public void AddRect(RectTransform rt) {
		// A rect added after Reverse stays unmirrored until the next Reverse call.
		_rtForReverse.Add(rt);
	}

}
