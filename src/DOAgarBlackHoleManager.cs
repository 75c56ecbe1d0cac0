/*
 * Runs the black-hole cycle as a singleton: a hole appears at a random field position, pulls the
 * local player's circles and swallows those it touches, then shrinks near its end and is
 * destroyed. The heaviest swallowed circle is then shot out and the next hole is scheduled. Test
 * mode uses local Instantiate and Destroy, while networked play network-instantiates the hole and
 * tells clients by buffered RPC.
 */
using UnityEngine;
using System.Collections;

public class DOAgarBlackHoleManager : MonoBehaviour
{
	[SerializeField]
	bool _test;
	public bool test
	{ get { return _test; } }

	[SerializeField]
	bool _run;
	
	

	static DOAgarBlackHoleManager _instance;
	public static DOAgarBlackHoleManager i
	{ get { return _instance; } }
	
	
	public bool isbh
	{ get { return _isbh; } }
	
	
	[SerializeField]
	GameObject _players;
	[SerializeField]
	GameObject _bhPrefab;
	[SerializeField]
	NetworkView _net;
	DOAgarBlackHole _blackHole;
	bool _isbh;
	
	DOAgarPlayerCircle _bestCircle;
	

	[SerializeField]
	float _blackHoleAppearTime = 10.0f;
	[SerializeField]
	float _blackHoleLifeTime = 20.0f;
	[SerializeField]
	float _blackHoleDisappearTime = 1.0f;
	
	[SerializeField]
	float _shootPower = 10.0f;
	[SerializeField]
	float _shootTime = 2.0f;
	
	
	void Awake()
	{
		_test = !( DOAgarApp.i != null && !DOAgarApp.i.isSingle );
		_instance = this;

		// Test mode starts at once; otherwise Initialize must be called separately, and it does
		// nothing unless _run is set.
		if( _test ){ Initialize(); }
	}

	

	public void Initialize ()
	{
		if( !_run ){ return; }


		_ServerInitialize();
	}
	
	void _ServerInitialize()
	{
		Invoke( "_BlackHoleAppear", _blackHoleAppearTime );
	}
	
	
	
	void _BlackHoleAppear()
	{
		// With the defaults 10, 20 and 1 the hole appears at 10 s, starts shrinking at 29 s, is
		// destroyed at 30 s, and the next one appears at 40 s.
		Invoke( "_BlackHoleDisappear", _blackHoleLifeTime );
		
		_InstantiateBH();
		_ActivateBH();
		
		StartCoroutine( IEDisappearance(_blackHoleLifeTime - _blackHoleDisappearTime) );
		
		_isbh = true;
		
		_bestCircle = null;
	}
	
	void _BlackHoleDisappear()
	{
		_isbh = false;
		if( Network.isServer ){
			// Drops the buffered _OtherInitializeRPC so players joining later aren't told of a
			// hole that no longer exists.
			Network.RemoveRPCs( _net.viewID );
		}
		
		// Runs before the destroy step and uses _bestCircle, which is cleared only when the next
		// hole appears.
		_CallShootCircle();
		_BlackHoleDestroy();

		Invoke( "_BlackHoleAppear", _blackHoleAppearTime );
	}
	
	
	IEnumerator IEDisappearance( float time )
	{
		yield return new WaitForSeconds( time );
		
		// Chosen so x reaches zero in _blackHoleDisappearTime; for example, scale 3 over 1 s
		// shrinks by 3 per second, and the loop stops once _isbh is cleared.
		float _shrinkSpeed = _blackHole.transform.localScale.x / _blackHoleDisappearTime;
		Vector2 _size = _blackHole.transform.localScale;
		
		while( _isbh )
		{
			_size.x -= _shrinkSpeed * Time.deltaTime;
			_size.y -= _shrinkSpeed * Time.deltaTime;
			
			_blackHole.transform.localScale = _size;
			
			yield return null;
		}
	}
	

	
	void _InstantiateBH()
	{
		_blackHole = _CreateBlackHole( DOAgarGameField.i.ballsGenerator.GetRandomPosition(_bhPrefab.transform.position.z) );
		_blackHole.onBlackHole += OnBlackHoleTarget;
		_blackHole.Initialize( this );
	}
	
	DOAgarBlackHole _CreateBlackHole( Vector3 pos )
	{
		GameObject gameobj = null;
		if( test )
		{ gameobj = Instantiate( _bhPrefab, pos, Quaternion.identity ) as GameObject; }
		else
		{ gameobj = Network.Instantiate( _bhPrefab, pos, Quaternion.identity, 0 ) as GameObject; }
		
		return gameobj.GetComponent<DOAgarBlackHole>();
	}


	void _BlackHoleDestroy()
	{
		if( test )
		{
			Destroy( _blackHole.gameObject );
		}
		else
		{
			Network.RemoveRPCs( _net.viewID );
			Network.RemoveRPCs( _blackHole.net.viewID );
			Network.Destroy( _blackHole.gameObject );
		}
	}
	
	void _ActivateBH()
	{
		if( !test ){
			// Buffered so that clients joining while the hole exists activate it too.
			_net.RPC( "_OtherInitializeRPC", RPCMode.OthersBuffered, _blackHole.net.viewID );
		}else{
			_ActivateToPlayer( _blackHole );
		}
	}
	
	[RPC]
	void _OtherInitializeRPC( NetworkViewID netID )
	{
		StartCoroutine( IEWaitingForPlayer( netID ) );
	}
	
	IEnumerator IEWaitingForPlayer( NetworkViewID netID )
	{
		// Waits until the local player controller exists and has at least one circle to pull.
		while( DOAgarFFA.i.playerController == null || DOAgarFFA.i.playerController.circles.Length == 0 )
		{
			yield return null;
		}
		
		_ActivateToPlayer( NetworkView.Find( netID ).GetComponent<DOAgarBlackHole>() );
	}
	
	void _ActivateToPlayer( DOAgarBlackHole __bh )
	{
		_blackHole = __bh;
		if( !test ){
			_blackHole.ClientInitialize( this );
		}
		
		for( int i = 0; i < DOAgarFFA.i.playerController.circles.Length; ++i )
		{
			DOAgarPlayerCircle circle = DOAgarFFA.i.playerController.circles[i];
			_blackHole.UseGravityTo( circle.gameObject );
		}
	}
	
	
	public void AddGameObject( GameObject __target )
	{
		// A destroyed hole compares equal to null in Unity, so targets offered between holes are
		// skipped.
		if( _blackHole == null ){ return; }
		_blackHole.UseGravityTo( __target );
	}
	
	public void OnBlackHoleTarget( Collider2D target )
	{
		// Only colliders that carry a DOAgarCircleTrigger are player circles.
		DOAgarCircleTrigger trigger = target.gameObject.GetComponent<DOAgarCircleTrigger>();
		if( trigger == null ){ return; }
		_HandlePlayerCircle( trigger.circle );
	}

	
	/// <summary>
	/// Keeps one survivor, the heaviest swallowed circle. For example, with a best of weight 5, a
	/// circle of 8 entering destroys the 5 and hides the 8; a later circle of 3, or another 8, is
	/// destroyed, because ties keep the current best.
	/// </summary>
	void _HandlePlayerCircle( DOAgarPlayerCircle circle )
	{
		DOAgarPlayerCircle _circleToDestroy = circle;
		
		if( _bestCircle == null ){
			_bestCircle = circle;
			_HideCircle( _bestCircle );
		}else{
			if( circle.weight > _bestCircle.weight ){
				_circleToDestroy = _bestCircle;
				_bestCircle = circle;
				_HideCircle( _bestCircle );
			}
			
			_circleToDestroy.CallDestroy();
		}
	}
	
	void _HideCircle( DOAgarPlayerCircle circle )
	{
		circle.SetVisible( false );
	}
	
	void _CallShootCircle()
	{
		if( _bestCircle == null ){ return; }
		
		if( test ){
			_ShootCircle( _bestCircle );
		}else{
			_net.RPC( "_ShootCircleRPC", _bestCircle.player, _bestCircle.net.viewID );
		}
	}
	
	[RPC]
	void _ShootCircleRPC( NetworkViewID netID )
	{
		_ShootCircle( NetworkView.Find(netID).GetComponent<DOAgarPlayerCircle>() );
	}
	
	void _ShootCircle( DOAgarPlayerCircle circle )
	{
		if( circle == null ){ return; }
		
		// A random unit direction: 90° gives (sin, cos) = (1, 0), so with power 10 the push is
		// (10, 0, 0) for _shootTime seconds. The circle, hidden when swallowed, is shown again.
		float ang = Random.Range( 0.0f, 360.0f ) * Mathf.Deg2Rad;
		Vector3 vec = new Vector3( Mathf.Sin(ang), Mathf.Cos(ang), 0 );
		vec *= _shootPower;
		
		circle.SetVisible( true );
		circle.AddVariableVector( vec, _shootTime );
	}

	
	void _HandleBall( DOAgarBallTrigger ballTrigger )
	{
		ballTrigger.DestroyBall();
	}
}
