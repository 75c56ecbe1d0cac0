/*
 * Eases the camera's orthographic size and local scale toward targets over _time seconds. Setting
 * a target records the current value as the start and restarts that channel's clock. Update lerps
 * both channels every frame.
 */
using UnityEngine;

public class DOAgarCameraZoomInterpolation : MonoBehaviour {
	[SerializeField] private Camera _camera;

	[SerializeField] private float _time;

	private float _targetZoom;
	private float _startZoom;

	public float targetZoom {
		get { return _targetZoom; }
		set { _SetZoom(value); }
	}

	private Vector3 _targetScale;
	private Vector3 _startScale;

	public Vector3 targetScale {
		get { return _targetScale; }
		set { _SetScale(value); }
	}

	private float _lastZoomTime;
	private float _lastScaleTime;

	// Until a target is set, the camera keeps its own size and scale.
	private void Awake() {
		// Start and target are equal here, so Update holds the current values until a setter runs.
		_startZoom = _targetZoom = _camera.orthographicSize;
		_startScale = _targetScale = _camera.gameObject.transform.localScale;
	}

	private void Update() {
		float zoomTime  = Time.time - _lastZoomTime;
		float scaleTime = Time.time - _lastScaleTime;

		// Mathf.Lerp clamps t to 0..1. With _time 0.5, the size is halfway there after 0.25 s and
		// stays on the target from 0.5 s on.
		_camera.orthographicSize = Mathf.Lerp(_startZoom, _targetZoom, zoomTime / _time);

		_camera.gameObject.transform.localScale = Vector3.Lerp(_startScale, _targetScale,
			scaleTime / _time);
	}

	private void _SetZoom(float __zoom) {
		// Starting from the live size means a retarget during a transition continues smoothly from
		// the current value and does not jump.
		_startZoom = _camera.orthographicSize;

		_targetZoom = __zoom;

		_lastZoomTime = Time.time;
	}

	private void _SetScale(Vector3 __scale) {
		_startScale = _camera.gameObject.transform.localScale;

		_targetScale = __scale;

		_lastScaleTime = Time.time;
	}
}
