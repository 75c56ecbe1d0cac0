using UnityEngine;

public class DOAgarBonusTrigger : MonoBehaviour
{
	[SerializeField]
	DOAgarBonus _bonus;
	
	void OnTriggerEnter2D( Collider2D other )
	{
		// The bonus is applied before it is destroyed, since HandleCircle reads its type.
		if( other.tag == "PlayerCircle" )
		{
			HandleCircle( other.gameObject.GetComponent<DOAgarPlayerCircle>() );
			DOAgarGameField.i.bonusGenerator.DestroyBonus( _bonus );
		}
	}
	
	void HandleCircle( DOAgarPlayerCircle _circle )
	{
		_circle.PickupBonus( _bonus.type );
	}
}
