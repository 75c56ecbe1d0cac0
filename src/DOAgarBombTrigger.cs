/*
 * Sets off the bomb when a non-trigger collider tagged PlayerCircle enters, but only after a 0.2 s
 * arming delay and only on the server or in test mode. IsMineCircle is true only during that
 * delay, for the owner's circles, or for any circle in test mode.
 */
using UnityEngine;

public class DOAgarBombTrigger : MonoBehaviour
{
	[SerializeField]
	bool _activate;
	[SerializeField]
	DOAgarBomb _bomb;

	
	void Awake()
	{
		Invoke( "_Activate", 0.2f );
	}
	
	void _Activate()
	{
		_activate = true;
	}
	
	
	void OnTriggerEnter2D( Collider2D other )
	{
		if( ( !Network.isServer && !_bomb.test ) || other.gameObject.tag != "PlayerCircle" ){ return; }
		if( !_activate || other.isTrigger ){ return; }
		
		_bomb.Boom();
	}
	
	
	
	public bool IsMineCircle( DOAgarPlayerCircle circle )
	{
		if( _activate ){ return false; }
		return (_bomb.test || circle.playerID == _bomb.playerID );
	}
}
