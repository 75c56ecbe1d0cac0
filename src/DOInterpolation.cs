/*
 * Buffers states and hands each one to HandleNewState once, when it becomes current. Add stamps
 * each state with an execute time slightly in the future and stores it in a fixed-size buffer that
 * drops the oldest state when full. It merges calls made less than 0.01 s apart. FixedUpdate picks
 * the first buffered state whose time is still ahead, or the last state if none is. When that
 * state has a new id, FixedUpdate sets interTime to the gap until the next state.
 */
using UnityEngine;

public class DOInterpolationState {
	public class Data {
	}

	public DOInterpolationState(float __executeTime, Data __data) { 
		executeTime = __executeTime; 
		data = __data; 
		// The static counter is shared by all states, so ids stay distinct across every
		// interpolator.
		id = _ID++;
	}

	public float executeTime	{ get; private set; }
	public Data   data			{ get; set; }
	public int    id			{ get; private set; }
  
    private static int _ID = 0;
}

public class DOInterpolation : MonoBehaviour {
	[SerializeField] protected int _bufferSize;
	[SerializeField] protected int _curStateIndex;
	[SerializeField] protected float _refreshRate = 15;
	[SerializeField] protected float _extraTime = 0.1f;
	[SerializeField] protected float _extraStates = 1;

	/// <summary>
	/// Starts at -1 so the first state, with id 0, always counts as new.
	/// </summary>
	[SerializeField] protected int _curStateID = -1;

	protected DOInterpolationState[] _states;
	protected int _statesNumber;
	protected float _refreshPeriod;
	private float _lastStateTime;

	public float interTime {
		get; private set;
	}

	public float deltaTime {
		get; private set;
	}

	public float refreshRate {
		get { return _refreshRate; }
	}

	public bool isInterpolate {
		get; private set;
	}

	virtual protected void Awake() {
		_states = new DOInterpolationState[_bufferSize];
		// For example, a rate of 15 gives a period of about 0.0667 s.
		_refreshPeriod = 1.0f / _refreshRate;
	}

	virtual protected void FixedUpdate() {
		if(_statesNumber == 0) { return; }
		isInterpolate = true;

		DOInterpolationState curState = null;
		
		for(int i = 0; i < _statesNumber; ++i){
			// When every state is already due, the newest one is held.
			if(_states[i].executeTime > Time.time || i == _statesNumber-1){
				curState = _states[i];
				_curStateIndex = i;
			    break;
			}
		}
		
		if(_curStateID != curState.id){
			// For the newest state there is no next state, so one period plus extra time is used,
			// e.g. 0.0667 + 0.1 ≈ 0.167 s.
			interTime = _refreshPeriod + _extraTime;
			
			if(_curStateIndex != _statesNumber - 1){
				interTime = _states[_curStateIndex+1].executeTime - _states[_curStateIndex].executeTime;
			}
			
			HandleNewState(curState.data);
		}
		
		_curStateID = curState.id;
	}
	
	public void Add(DOInterpolationState.Data __data) {
		// _GetState must run first: it sets deltaTime for the check below and resets
		// _lastStateTime even when the state gets merged.
		DOInterpolationState state = _GetState(__data);

		// Calls less than 0.01 s apart overwrite the last state's data instead of adding a new
		// one; the first state is always added.
		if(deltaTime <= 0.01f && _statesNumber != 0) {
			_states[_statesNumber-1].data = state.data;
			return;
		}

		if(_statesNumber != _states.Length) {
			_states[_statesNumber] = state;
			_statesNumber++;
			return;
		}

		// When full, the states shift left one slot, dropping index 0, the oldest.
		for(int i = 0; i < _states.Length-1; ++i) {
			_states[i] = _states[i+1];
		}
		
		_states[_states.Length-1] = state;
	}
	
	private DOInterpolationState _GetState(DOInterpolationState.Data __data) {
		deltaTime = Time.time - _lastStateTime;
        
		// With a 0.0667 s period and the previous call 0.02 s ago: 0.0467 + now + 1 × 0.0667 ≈ now
		// + 0.113 s. Calls a full period or more apart give now + 0.0667 s.
		float stateExecTime = Mathf.Max(_refreshPeriod - deltaTime, 0) + Time.time + _extraStates*_refreshPeriod;
		DOInterpolationState state = new DOInterpolationState(stateExecTime, __data);
        
		_lastStateTime = Time.time;
		return state;
	}

	virtual public void HandleNewState(DOInterpolationState.Data data) { }
}
