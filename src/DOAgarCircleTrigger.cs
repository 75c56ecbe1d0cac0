/*
 * Resolves contact between two player circles on each physics step. Circles of the same player
 * merge on that player's machine when the other is on the OtherPlayer layer. Circles of different
 * players outside a shared team are compared on the server or in test mode, and the heavier one
 * eats the lighter only when it is clearly larger.
 */
using UnityEngine;

public class DOAgarCircleTrigger : MonoBehaviour
{
	
	[SerializeField] private DOAgarPlayerCircle _circle;
	
	public NetworkPlayer player
	{ get { return _circle.player; } }
	
	public string playerID
	{ get { return _circle.playerID; } }
	
	public DOAgarPlayerCircle circle { get { return this._circle; } }
	
	private void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.tag == "PlayerCircle")
		{
			var otherCircle = other.gameObject.GetComponent<DOAgarPlayerCircle>();
			if (IsHalf(otherCircle))
			{
				var isOnePlayer = IsOnePlayer(otherCircle);
				var isTeam = IsTeam(otherCircle);
				if (_circle.IsMine() && isOnePlayer)
				{
					Union(otherCircle);
				}
				else
				if (_circle.test || Network.isServer)
				{
					if (!isOnePlayer && !isTeam)
					{
                        CompareWeight(_circle, otherCircle);
					}
				}
			}
		}
	}
	private void OnTriggerStay2D(Collider2D other)
	{
		// Repeating the check while the circles overlap lets an eat happen once the weights change
		// enough, not only at first contact.
		OnTriggerEnter2D(other);
	}
	
	private bool IsTeam(DOAgarPlayerCircle other)
	{
		if (!DOAgarTeam.i.isMode) return false;
		return other.playerController.playerData.config.team == this._circle.playerController.playerData.config.team;
	}
	
	private bool IsHalf (DOAgarPlayerCircle other)
	{
		return true;
	}
	
	private bool IsOnePlayer (DOAgarPlayerCircle other)
	{
		return other.playerID == this._circle.playerID;
	}
	
	private void CompareWeight (DOAgarPlayerCircle mine, DOAgarPlayerCircle other)
	{
		if (mine.isDestroyed || other.isDestroyed)
			return;
		
		if (mine.weight  > other.weight)
		{
			// The eat needs a weight ratio of at least yumThreshold + 1. With a threshold of 0.25,
			// weights 10 and 7 give 1.43, so the heavier circle eats; weights 10 and 9 give 1.11,
			// so nothing happens.
			if (mine.weight / other.weight < DOAgarGameConfig.i.yumThreshold + 1)
				return;
			mine.ServerYumPlayer(other.weight);
			other.CallDestroy();
		}
		else
		{
			if (other.weight / mine.weight < DOAgarGameConfig.i.yumThreshold + 1)
				return;
			other.ServerYumPlayer(mine.weight);
			mine.CallDestroy();
		}
	}
	
	private void Union (DOAgarPlayerCircle _other)
	{
		if (_other.gameObject.layer == LayerMask.NameToLayer("OtherPlayer"))
		{
			_circle.Union(_other);	
		}
	}
}
