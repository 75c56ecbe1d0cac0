/*
 * Spawns food balls and saws at random points inside a rectangle taken from the _area transform,
 * on the server or locally in test mode. OnEnable computes the bounds on every peer, then, if _run
 * is set, places the saws and the starting balls. Update then keeps one timer coroutine alive that
 * adds a ball every _time4NewBall seconds. _ballsCount tracks spawned non-player balls against
 * _maxBallsCount, and DestroyBall lowers it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DOAgarBallsGenerator : MonoBehaviour {

	public bool test = false;
    [SerializeField] private bool _run = false;

	[SerializeField] private int _startCount;
	[SerializeField] private float _time4NewBall;
	[SerializeField] private GameObject _ball;
	[SerializeField] private Transform _area;
	[SerializeField] private GameObject _balls;
	
	[SerializeField] private int _maxBallsCount;
	
	[System.Serializable]
	public struct QBounds
	{
		public float left;
		public float top;
		public float right;
		public float bottom;
	}
	
	[SerializeField] private QBounds _bounds;
	public QBounds bounds { get { return this._bounds; } }
	
	[SerializeField] private int _ballsCount;
	
	private NetworkView _netView;
	
	private bool _isGenerate;
	
	[SerializeField] private int _numberOfSaws;
	[SerializeField] private GameObject _sawPrefab;
	[SerializeField] private GameObject _sawsObject;
	
	private void Awake () {
		
		_netView = GetComponent<NetworkView>();
		
		
	}
	
	private void OnEnable()
	{
        // Bounds are filled before the server check, so GetRandomPosition also works on clients.
        _InitBounds();

        if (!(this.test || Network.isServer)||!_run)
			return;
			
		_GenerateSaws(_numberOfSaws);
		
		_GenerateStartBalls();
	}
	
	private void _GenerateStartBalls()
	{
		for (int i = 0; i < _startCount; i++)
		{
			_Generate();
		}
	}

	private void _InitBounds()
	{
		// The area is treated as centered on its position, with its scale as full size: at (0, 0)
		// with scale (20, 10) this gives left -10, right 10, bottom -5 and top 5.
		_bounds.left    = _area.position.x - _area.localScale.x / 2;
		_bounds.right   = _area.position.x + _area.localScale.x / 2;
		_bounds.bottom  = _area.position.y - _area.localScale.y / 2;
		_bounds.top     = _area.position.y + _area.localScale.y / 2;
	}
	
	private void _Generate()
	{
		// At the cap nothing is spawned, but the timer keeps running, so spawning resumes once a
		// ball is destroyed.
		if (_ballsCount >= _maxBallsCount)
			return;
		
		_ballsCount++;
		_CreateBall();
	}
	
	private GameObject _CreateBall()
	{
		Vector3 position = new Vector3(UnityEngine.Random.Range(_bounds.left, _bounds.right), UnityEngine.Random.Range(_bounds.bottom, _bounds.top), this._ball.transform.position.z);
		
		GameObject result = null;
		
		if (!this.test)
		{result = Network.Instantiate(_ball, position, Quaternion.identity, 0) as GameObject;}
		else
		{result = Instantiate(_ball, position, Quaternion.identity) as GameObject;}
		
		result.transform.parent = _balls.transform;
		
		return result;
	}
	
	public void DestroyBall(GameObject __ball)
	{
		if (!this.test)
		{
			// Clears the ball's buffered RPCs, such as its color, so peers joining later do not
			// replay them for a removed object.
			Network.RemoveRPCs(__ball.GetComponent<NetworkView>().viewID);
			Network.Destroy(__ball);
		}
		else
		{ Destroy(__ball); }
		
		// Player balls are never counted by _Generate, so only ordinary balls lower the count.
		if (__ball.GetComponent<DOAgarPlayerBall>() == null)
			_ballsCount--;
	}
	
	private void Update()
	{
		// _isGenerate stays true while a Generating coroutine waits, so only one timer runs at a
		// time.
		if ((this.test || Network.isServer) && !_isGenerate && this._run)
		{
			_isGenerate = true;
			StartCoroutine(Generating(_time4NewBall));
		}
	}
	
	private IEnumerator Generating(float time)
	{
		yield return new WaitForSeconds(time);
		
		_Generate();
		
		_isGenerate = false;
	}
	
	public Vector3 GetRandomPosition(float z = 0)
	{
		return new Vector3(UnityEngine.Random.Range(_bounds.left, _bounds.right), UnityEngine.Random.Range(_bounds.bottom, _bounds.top), z);
	}
	
	
	private void _GenerateSaws(int number)
	{
		for (int i = 0; i < number; i++)
		{
			_GenerateSaw();
		}
	}
	
	private void _GenerateSaw()
	{
		var newSaw = _CreateSaw(GetRandomPosition(-3));
		newSaw.Initialize(this.test);
		
		newSaw.transform.parent = this._sawsObject.transform;
	}
	
	private DOAgarSaw _CreateSaw(Vector3 position)
	{
		GameObject result = null;
		
		if (this.test)
		{result = Instantiate(_sawPrefab, position, Quaternion.identity) as GameObject;}
		else
		{result = Network.Instantiate(_sawPrefab, position, Quaternion.identity, 0) as GameObject;}
		
		return result.GetComponent<DOAgarSaw>();
	}
}
