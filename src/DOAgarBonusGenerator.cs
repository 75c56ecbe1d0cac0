/*
 * Spawns bonuses at random field positions every _rate seconds while fewer than _maxNumber exist,
 * and gives each a type drawn with DOAgarBonuses probabilities; DestroyBonus frees a slot. Test
 * mode starts on Awake; otherwise Initialize must be called, and it does nothing unless _run is
 * set.
 */
using UnityEngine;
using Gartera;

public class DOAgarBonusGenerator : MonoBehaviour
{
	[SerializeField]
	bool _test;
	public bool test
	{ get { return _test; } }

	[SerializeField]
	bool _run;
	[SerializeField]
	float _rate;
	[SerializeField]
	GameObject _bonusPrefab;
	[SerializeField]
	int _maxNumber;
	[SerializeField]
	int _curNumber;
	
	
	void Awake()
	{
		_test = !( DOAgarApp.i != null && !DOAgarApp.i.isSingle );
		
		if( test ){ Initialize(); }
	}
	
	

	public void Initialize ()
	{
		if( !_run ){ return; }
		
		
		InvokeRepeating( "Generate", 0.5f, _rate );
	}
	
	public void Generate()
	{
		// With a maximum of 5 and 5 present this tick spawns nothing; after one DestroyBonus the
		// count is 4 and the next tick spawns.
		if( _curNumber >= _maxNumber ){ return; }
		_curNumber++;

		DOAgarBonus bonus = _CreateBonus( DOAgarGameField.i.ballsGenerator.GetRandomPosition(_bonusPrefab.transform.position.z) );
		DOAgarBonuses.Bonus type = YRandom.AbsProb<DOAgarBonuses.Bonus>( DOAgarBonuses.i.probability );
		bonus.Initialize( type );
		bonus.transform.parent = transform;
	}
	
	DOAgarBonus _CreateBonus( Vector3 pos )
	{
		GameObject gameobj = null;
		if( !test )
		{ gameobj = Network.Instantiate( _bonusPrefab, pos, Quaternion.identity, 0 ) as GameObject; }
		else
		{ gameobj = Instantiate( _bonusPrefab, pos, Quaternion.identity ) as GameObject; }
		
		return gameobj.GetComponent<DOAgarBonus>();
	}
	

	public void DestroyBonus( DOAgarBonus bonus )
	{
		_curNumber--;

		if( test )
		{
			Destroy( bonus.gameObject );
		}
		else
		{
			Network.RemoveRPCs( bonus.net.viewID );
			Network.Destroy( bonus.gameObject );
		}
	}
}
