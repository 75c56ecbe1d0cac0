/*
 * Saw obstacle whose weight sets its physics mass and its scale. Initialize picks a random weight
 * between the config's saw bounds and, outside test mode, sends it to other peers as a buffered
 * RPC so late joiners apply it too. Physics and the trigger run only on the server or in test
 * mode. Yum pushes the saw away from a hit point, and YumFull converts a shot's weight and sends
 * that push to the server.
 */
using UnityEngine;

public class DOAgarSaw : MonoBehaviour 
{
	public enum Mode
	{
		NONE,
		SAW,
		BONUSSAW
	}

	[SerializeField]
	private bool						_test;

	[SerializeField]
	private NetworkView					_net;

	[SerializeField]
	private DOAgarSawTrigger			_trigger;

	[SerializeField]
	private SpriteRenderer				_face;

	[SerializeField]
	private float						_sizePeriod;

	[SerializeField]
	private Rigidbody2D					_rb;

	[SerializeField]
	private CircleCollider2D			_collider;

	[SerializeField]
	private float						_weight;

	[SerializeField]
	private float						_yumCoef=0.35f;

	[SerializeField]
	private float						_maxDirectionCoef=15f;

	[SerializeField]
	private float						_movementCoef=3f;

	[SerializeField]
	private float						_fullYumCoef=2f;

	public bool test
	{
		get
		{
			return _test;
		}
	}

	public float weight
	{
		get
		{
			return _weight;
		}
	}

	public NetworkView net
	{
		get
		{
			return _net;
		}
	}

	public float yumCoef
	{
		get
		{
			return _yumCoef;
		}
	}

	void Start ()
	{
		// Clients outside test mode only display the saw, while the server simulates it.
		if (!Network.isServer && !test)
		{
			_trigger.gameObject.SetActive(false);
			_rb.simulated=false;
			Destroy (_collider);
		}
	}

	public void Initialize (bool __test)
	{
		_test=__test;
		// Offline the saw is found by its view ID too (DOAgarPlayerCircle.SawRPC).
		if (_test)
			_net.viewID=Network.AllocateViewID ();
		_SetWeightOwner(_RandomWeight ());
	}

	public void Yum (float __weight,Vector3 position)
	{
		Vector3 dir=transform.position-position;
		dir.z=0;
		dir=dir.normalized;
		// Push strength is the weight ratio times _movementCoef, capped at _maxDirectionCoef. For
		// example, weight 100 against a saw of 1000 with a coefficient of 3 gives 0.3.
		dir*=Mathf.Min (_maxDirectionCoef,__weight/_weight*_movementCoef);
		Gartera.YDebug.Logmode("Saw Dir : "+__weight/_weight*_movementCoef);
		_rb.velocity+=new Vector2 (dir.x,dir.y);
	}

	[RPC]
	void _YumRPC (float __weight,Vector3 position)
	{
		Yum (__weight,position);
	}

	public void YumFull (float __weight,Vector3 position)
	{
		// With shootMass 0.3, _yumCoef 0.35 and _fullYumCoef 2, a weight of 100 becomes about
		// 171.4.
		float value=__weight*(DOAgarGameConfig.i.shootMass/_yumCoef)*_fullYumCoef;

		if (test)
			_YumRPC (value,position);
		else
			_net.RPC ("_YumRPC",RPCMode.Server,value,position);
	}

	private float _RandomWeight ()
	{
		return Random.Range (DOAgarGameConfig.i.minSawWeight,DOAgarGameConfig.i.maxSawWeight);
	}

	private void _SetWeight (float __weight)
	{
		_weight=__weight;
		// Mass is the weight in thousands, so 600 gives 0.6.
		_rb.mass=__weight/1000f;
		_UpdateSize ();
	}

	private void _UpdateSize ()
	{
		// Scale grows with the square root of weight, so a weight of 900 gives 30/_sizePeriod.
		float size=Mathf.Sqrt (_weight)/_sizePeriod;
		transform.localScale=new Vector3 (size,size,transform.localScale.z);
	}

	private void _SetWeightOwner(float __weight)
	{
		_SetWeight(__weight);
		_SendWeightToClients();
	}

	private void _SendWeightToClients ()
	{
		if (!_test)
			_net.RPC ("_ReciveWeightRPC",RPCMode.OthersBuffered,_weight);
	}

	[RPC]
	void _ReciveWeightRPC (float __weight)
	{
		_SetWeight(__weight);
	}
}
