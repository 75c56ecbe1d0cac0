/*
 * Forwards every 2D trigger entry to the black hole it serves.
 */
using UnityEngine;

public class DOAgarBlackHoleTrigger : MonoBehaviour
{
	[SerializeField]
	DOAgarBlackHole _bh;
	
	
	void OnTriggerEnter2D( Collider2D other )
	{
		_bh.OnTarget( other );
	}
}
