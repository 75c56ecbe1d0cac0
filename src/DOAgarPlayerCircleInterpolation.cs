/*
 * Smooths a remote player's circle between server states. Each new state defines a segment that
 * starts at the previous server position and ends past the new one, stretched by _extraCoef.
 * FixedUpdate lerps the target along that segment over interTime. The first _ignoreStartState
 * states snap the circle directly, and the component disables itself on the local player's own
 * circle unless test mode is on.
 */
using UnityEngine;

public class DOAgarPlayerCircleInterpolation : DOInterpolation {

	//DO_AGAR
	[SerializeField] private Transform _target;
	[SerializeField] bool _test;
	[SerializeField] private float _testSpeed = 1;
	[SerializeField] private int _ignoreStartState = 10;
	//DO_AGAR

	private Vector3 _startPos = Vector3.zero;
	private Vector3 _serverPos = Vector3.zero;

	private Vector3 _endPos = Vector3.zero;

	//DO_AGAR
	[SerializeField] private Vector3 _curPos;
	[SerializeField] private Vector3 _realPos;

	[SerializeField] private float _extraCoef = 1.5f;


	[SerializeField] private float _fullMovementLimit = 0.95f;

	private DOAgarPlayerCircle _circle;

	//DO_AGAR
	private bool _isMovement;

	private float _interpolationTime;


	/*DO_FPS_INDEPENDENT*/
	private float _startTime;

	private bool _isInterpolate;
	//DO_AGAR



	/*OO_FPS_FIX*/

	private float _startLerpSpeed;
	private float _endLerpSpeed;
	private float _lastLerpSpeed;

	private float _curLerpSpeedLerp;
	private float _lerpSpeedSpeed;

	private float _curLerp;

	private float _lastFixedTime;
	/*OO_FPS_FIX*/

	void Start() {
		//DO_AGAR
		if (_test) InvokeRepeating("upData", 0.1f, 1.0f / refreshRate);
		//DO_AGAR
	}

	/*DO_CREATE_NEW_STATE_METHOD*/
	void upData() {//test data creation
		// In test mode, this builds a fake state at the target's current position shifted by
		// _testSpeed on both axes, then queues it.
		DOCircleState state = new DOCircleState();

		state.serverPos = new Vector2(_target.position.x, _target.position.y);

		state.serverPos.x += _testSpeed;
		state.serverPos.y += _testSpeed;

		Add(state);
	}


	protected override void Awake() {
		//DO_AGAR
		_circle = GetComponent<DOAgarPlayerCircle>();
		//DO_AGAR
		base.Awake();

		/*OO_FPS_FIX*/
		_lastFixedTime = Time.fixedTime;
	}

	protected override void FixedUpdate() {
	/*DO_AGAR*/
		if (_circle.IsMine() && !_test) {
			// Disabling the component stops FixedUpdate for the local player's own circle.
			enabled = false;
			return;
		}

		base.FixedUpdate();

		if (_isInterpolate) {
			// Lerp clamps t, so after interTime the circle rests at _endPos until the next state
			// arrives.
			Vector3 newPos =
				Vector3.Lerp(_startPos, _endPos, (Time.time - _startTime) / interTime);

			_target.position = newPos;
			_curPos          = newPos;
		}
	/*DO_AGAR*/
	}

	/*DO_PREDICATE_METHOD*/
	public override void HandleNewState(DOInterpolationState.Data data) {			
		/*DO_CALCULATING*/
		Debug.Log("Movement: " + Vector3.Distance(_target.position, _serverPos));

		// Early states place the circle exactly and turn off lerping. The z value is kept so the
		// circle's depth does not change.
		if (_curStateID <= _ignoreStartState) {
			_isInterpolate = false;
			_serverPos = ((DOCircleState)data).serverPos;
			_serverPos.z = _target.position.z;
			_target.position = _serverPos;
			return;
		}

		_isInterpolate = true;

		// The segment starts from the last server position, not from where the circle is drawn, so
		// an unfinished lerp can jump.
		_startPos    = _serverPos;
		_serverPos   = _realPos = ((DOCircleState)data).serverPos;
			
		_serverPos.z = _target.position.z;

		_startTime = Time.time;//ВАЖНО, так как не Time.fixedTime

		// The end point overshoots the new position. For start (0,0), server (2,0) and _extraCoef
		// 1.5, the end is (3,0).
		Vector3 movementDistance =
			(_serverPos - _startPos) * _extraCoef;

		_endPos = _startPos + movementDistance;
	}

	private void _Interpolate() {
		_isInterpolate = true;
	}

}
