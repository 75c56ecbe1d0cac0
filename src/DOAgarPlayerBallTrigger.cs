/*
 * When a saw touches a player ball on its owning peer or in test mode, passes the ball's weight
 * and position to the saw's Yum and removes the ball, only once per ball.
 */
using UnityEngine;

public class DOAgarPlayerBallTrigger : MonoBehaviour {

	[SerializeField] private DOAgarBallTrigger ballTrigger;
	
	private void OnTriggerStay2D(Collider2D other)
	{
		if (ballTrigger.isdead)
			return;
		
		if (!DOAgarGameField.i.ballsGenerator.test && !ballTrigger.net.isMine)
		{
			return;
		}
		
		if (other.gameObject.tag == "Saw")
		{
			HandleSaw(other);
		}
	}
	
	private void HandleSaw(Collider2D other)
	{
		ballTrigger.isdead = true;
		var saw = other.GetComponent<DOAgarSawTrigger>().saw;
		saw.Yum(this.ballTrigger.weight, this.transform.position);
		ballTrigger.DestroyBall();
	}
}
