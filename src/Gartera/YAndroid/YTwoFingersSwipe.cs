using UnityEngine;
using System;

namespace Gartera.YAndroid {
/// <summary>
/// Two-finger pinch: while two touches are down, each frame raises the change of the distance
/// between them, times _coef, as a zoom step (fingers apart give a negative step, zooming in).
/// </summary>
public class YTwoFingersSwipe : MonoBehaviour {
	public event Action<float> onUpdate;

	[SerializeField] private float _coef = 0.01f;

	private float _lastDistance = -1;

	private void Update() {
		if (Input.touchCount < 2) {
			_lastDistance = -1;
			return;
		}

		float dx = Input.GetTouch(0).position.x - Input.GetTouch(1).position.x;
		float dy = Input.GetTouch(0).position.y - Input.GetTouch(1).position.y;
		float distance = Mathf.Sqrt(dx * dx + dy * dy);
		if (_lastDistance >= 0 && distance != _lastDistance && onUpdate != null) {
			onUpdate((_lastDistance - distance) * _coef);
		}
		_lastDistance = distance;
	}
}
}
