/*
 * Detects player circles entering a saw's trigger, on the server or in test mode only. It tells a
 * circle to be sawed when it outweighs the saw by more than the yum threshold.
 */
using UnityEngine;

public class DOAgarSawTrigger : MonoBehaviour 
{
	[SerializeField]
	private DOAgarSaw			_saw;

	public DOAgarSaw saw
	{
		get
		{
			return _saw;
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		// Other triggers are ignored, so only solid colliders count.
		if ((!_saw.test && !Network.isServer) || other.isTrigger)
			return;

		if (other.gameObject.tag=="PlayerCircle")
			HandlePlayerCircle (other.gameObject.GetComponent<DOAgarPlayerCircle> ());
	}

	private void HandlePlayerBall (DOAgarBall ball)
	{
		if (ball==null)
			return;

		_saw.Yum (ball.weight,ball.transform.position);
		DOAgarGameField.i.ballsGenerator.DestroyBall (ball.gameObject);
	}

	private void HandlePlayerCircle (DOAgarPlayerCircle circle)
	{
		if (circle==null)
			return;

		// With yumThreshold 0.08, a saw weighing 1000 cuts only circles heavier than 1080.
		if ((circle.weight/_saw.weight)>(DOAgarGameConfig.i.yumThreshold+1))
			SawCircle (circle);
	}

	private void SawCircle (DOAgarPlayerCircle circle)
	{
		circle.SawOnServer (_saw.net.viewID,DOAgarSaw.Mode.SAW);
	}
}
