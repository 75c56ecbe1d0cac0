using UnityEngine;

public class DOAgarBonusTrigger : MonoBehaviour
{
	[SerializeField]
	DOAgarBonus _bonus;
	
	// Set at the first pickup, so circles entering in the same step don't pick it up again.
	bool _isPicked;
	
	void OnTriggerEnter2D( Collider2D other )
	{
		// The bonus is applied before it is destroyed, since HandleCircle reads its type.
		if( other.tag == "PlayerCircle" && !_isPicked )
		{
			_isPicked = true;
			HandleCircle( other.gameObject.GetComponent<DOAgarPlayerCircle>() );
			DOAgarGameField.i.bonusGenerator.DestroyBonus( _bonus );
		}
	}
	
	void HandleCircle( DOAgarPlayerCircle _circle )
	{
		_circle.PickupBonus( _bonus.type );
	}
}
