/*
 * A pickup whose bonus type is set by Initialize. In networked play only the peer that owns it
 * keeps its trigger active, so pickups are handled in one place.
 */
using UnityEngine;

public class DOAgarBonus : MonoBehaviour
{
	[SerializeField]
	bool _test;
	public bool test
	{ get { return _test; } }

	[SerializeField]
	NetworkView _net;
	public NetworkView net
	{ get { return _net; } }
	
	
	[SerializeField]
	DOAgarBonuses.Bonus _type;
	public DOAgarBonuses.Bonus type
	{ get { return _type; } }

	[SerializeField]
	DOAgarBonusTrigger _trigger;

	
	void Awake()
	{
		_test = !( DOAgarApp.i != null && !DOAgarApp.i.isSingle );
		if( !_test && !_net.isMine ){
			_trigger.gameObject.SetActive( false );
		}
	}
	
	

	public void Initialize( DOAgarBonuses.Bonus __type )
	{
		_type = __type;
	}
}
