/*
 * Pulls every registered object toward itself each physics step and passes whatever enters its
 * trigger to onBlackHole subscribers. Initialize must run first: it parents the hole under the
 * manager, switches on the trigger and size animation and, in networked play, starts sending the
 * hole's scale to other peers.
 */
using UnityEngine;
using System.Collections.Generic;

public class DOAgarBlackHole : MonoBehaviour
{
	public delegate void OnBlackHole( Collider2D target );
	public event OnBlackHole onBlackHole;
	
	
	[SerializeField]
	bool _test;
	public bool test
	{ get { return _test; } }
	
	
	[SerializeField]
	NetworkView _net;
	public NetworkView net
	{ get { return _net; } }
	
	
	
	[SerializeField]
	float _power;
	[SerializeField]
	DOAgarBlackHoleTrigger _trigger;
	[SerializeField]
	GameObject _sizeAnim;
	[SerializeField]
	float _refreshRate = 10.0f;





	float _delta;
	List<GameObject> _targets = new List<GameObject>();

	public void ClientInitialize( DOAgarBlackHoleManager manager )
	{
		
	}
	
	
	public void Initialize( DOAgarBlackHoleManager manager )
	{
		_test = manager.test;
		transform.parent = manager.transform;
		_trigger.gameObject.SetActive( true );
		_sizeAnim.SetActive( true );

		if( !test ){
			// With the default rate of 10 the scale is sent every 0.1 s, first after 0.1 s.
			InvokeRepeating( "_SendSize", 0.1f, 1.0f / _refreshRate );
		}
	}

	public void UseGravityTo( GameObject __target )
	{
		_targets.Add( __target );
	}
	
	void FixedUpdate()
	{
		_delta = Time.fixedTime;

		// Loops over a copy so entries can be removed mid-loop; a destroyed GameObject tests false
		// in Unity, so such entries are dropped here.
		foreach( GameObject target in _targets.ToArray() )
		{
			if( !target ){
				_targets.Remove( target );
				continue;
			}

			_Gravitate( target );
		}
	}
	
	void _Gravitate( GameObject __target )
	{
		Vector3 p = transform.position - __target.transform.position;
		p.z = 0.0f;
		p *= _delta;
		__target.transform.Translate( Gartera.YMathf.AdaptVectorToPower(p, _power), Space.World );

	}
	
	
	public void OnTarget( Collider2D target )
	{
		if( onBlackHole != null ){
			onBlackHole( target );
		}
	}
	
	
	void _SendSize()
	{
		net.RPC( "_UpdateSizeRPC", RPCMode.Others, transform.localScale.x );
	}
	
	[RPC]
	void _UpdateSizeRPC( float r )
	{
		Vector3 scale = transform.localScale;
		// One received value sets both x and y, and z keeps its current value.
		scale.x = r; scale.y = r;
		transform.localScale = scale;
	}

}
