/*
 * A timed bomb for a player's circle: Initialize takes the owner's ID and colour, schedules Boom
 * after _detonationTime and runs a visible countdown. Boom, reached from the timer or from the
 * bomb trigger, damages each player circle within the radius according to distance, then removes
 * the bomb. In networked play the colour and countdown go to other peers by RPC, and a bomb owned
 * by another peer moves to the Enemy layer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DOAgarBomb : MonoBehaviour
{
	[SerializeField]
	SpriteRenderer _face;
	[SerializeField]
	NetworkView _net;
	public NetworkView net
	{ get { return _net; } }
	[SerializeField]
	DOAgarBombRadius _radius;
	[SerializeField]
	float _power = 4;
	public float power
	{ get { return _power; } }
	[SerializeField]
	float _detonationTime = 20;
	[SerializeField]
	float _minDamage = 1.0f;
	
	
	string _playerID;
	public string playerID
	{ get { return _playerID; } }
	
	bool _isBoom;

	[SerializeField]
	Text _timerText;

	[SerializeField]
	float _alpha;

	[SerializeField]
	bool _test;
	public bool test
	{ get { return _test; } }

	void Awake()
	{
		if( !_net.isMine && !_test ){
			gameObject.layer = LayerMask.NameToLayer( "Enemy" );
		}
	}

	
	public void Initialize( DOAgarPlayerCircle _circle )
	{
		_ServerInitialize( _circle );
		// _test has just been copied from the circle in _ServerInitialize, so the circle's mode
		// decides whether the colour is sent.
		if( !_test ){
			SendColor();
		}
	}

	void _ServerInitialize( DOAgarPlayerCircle _circle )
	{
		_playerID = _circle.playerID;
		_test = _circle.test;
		_face.color = _circle.playerController.playerData.config.color;
		_face.color = Gartera.YColor.SetAlpha( _face.color, _alpha );
		_face.gameObject.SetActive( true );

		_radius.SetColor( _face.color );

		Invoke( "Boom", _detonationTime );
		StartCoroutine( IEBoomTimer(_detonationTime) );
	}
	
	IEnumerator IEBoomTimer( float time )
	{
		float lasttime = time;

		while( time > 0 )
		{
			time -= Time.deltaTime;
			_SetTimerRPC( time );
			

			// The text updates locally every frame, but peers get it at most once per second; from
			// 20, sends happen at about 19, 18 and so on.
			if( !test && (lasttime - time) >= 1.0f ){
				lasttime = time;
				_SendTimer( time );
			}
			yield return null;
		}
	}


	void _SendTimer( float time )
	{
		_net.RPC( "_SetTimerRPC", RPCMode.Others, time );
	}


	[RPC]
	void _SetTimerRPC( float val )
	{
		// Rounds to whole seconds, so 19.6 shows as 20.
		_timerText.text = val.ToString( "0" );
	}
	
	
	public void Boom()
	{
		// Guard so that when both the timer and the trigger fire, the bomb detonates once.
		if( _isBoom ){ return; }
		_isBoom = true;
		
		int mineLayer = 1 << LayerMask.NameToLayer( "Mine" );
		int enemyLayer = 1 << LayerMask.NameToLayer( "OtherPlayer" );
		int layer = mineLayer | enemyLayer;
		
		Collider2D[] cols = Physics2D.OverlapCircleAll( transform.position, _radius.radius, layer );
		for( int i = 0; i < cols.Length; i++ )
		{
			_BoomCircle( cols[i].gameObject.GetComponent<DOAgarPlayerCircle>() );
		}
		
		DestroyBomb();
	}
	
	void _BoomCircle( DOAgarPlayerCircle circle )
	{
		if( circle == null ){ return; }
		
		Vector3 dir = circle.transform.position - transform.position;
		dir.z = 0.0f;

		// The distance over the diameter; with power 4, radius 1 and distance 1: 3 × 0.5 + 1 = 2.5.
		float damage = (_power - 1.0f) * (1.0f - dir.magnitude / ( 2.0f * _radius.radius )) + 1.0f;
		// Floored at _minDamage; before that the damage falls linearly from _power at the centre
		// to 1 at twice the radius.
		damage = Mathf.Max( damage, _minDamage );

		circle.Boom( damage, -0.1f );
	}
	
	void SendColor()
	{
		Vector3 vcolor = new Vector3( _face.color.r, _face.color.g, _face.color.b );
		// The colour travels as an RGB Vector3 plus a float alpha and is rebuilt in SetColorRPC;
		// buffering lets later joiners see it.
		_net.RPC( "SetColorRPC", RPCMode.OthersBuffered, vcolor, _face.color.a );
	}
	
	[RPC]
	void SetColorRPC( Vector3 __color, float __alpha )
	{
		_face.color = new Color( __color.x, __color.y, __color.z, __alpha );
		_face.gameObject.SetActive( true );
		_radius.SetColor( _face.color );
	}
	
	
	public void DestroyBomb()
	{
		if( !test ){
			Network.RemoveRPCs( _net.viewID );
			Network.Destroy( gameObject );
		}else{
			Destroy( gameObject );
		}
	}

	public bool IsMine()
	{
		// True in test mode, or when the stored owner ID equals the local player's string form.
		return test || _playerID == Network.player.ToString();
	}
}
