/*
 * On the server or in test mode, reports a hit for a player circle's solid collider touching a
 * bonus saw. It skips teammates of the saw's player and, unless _activate is set, circles that
 * IsMineCircle matches.
 */
using UnityEngine;

public class DOAgarBonusSawTrigger : MonoBehaviour
{
	[SerializeField] private bool _activate;
	[SerializeField] private DOAgarBonusSaw _saw;
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!_saw.test && !Network.isServer ||other.gameObject.tag != "PlayerCircle" || other.isTrigger)
			return;
		
		var circle = other.gameObject.GetComponent<DOAgarPlayerCircle>();
		if (!IsMineCircle(circle) && !_saw.IsOneTeam(circle))
		circle.SawOnServer(_saw.net.viewID, DOAgarSaw.Mode.BONUSSAW);
	}
	
	private bool IsMineCircle(DOAgarPlayerCircle circle)
	{
		if (_activate)
			return false;
		return _saw.test || circle.playerID == _saw.playerID;
	}
}
