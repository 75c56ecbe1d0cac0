/*
 * Marks a ball as a player ball and sizes it from its weight. Copies owned by other peers get no
 * physics simulation or collider.
 */
using UnityEngine;

public class DOAgarPlayerBall : MonoBehaviour {

	[SerializeField] private DOAgarBallTrigger _trigger;
	public DOAgarBallTrigger trigger { get { return this._trigger; } }
	
	[SerializeField] private DOAgarBall _ball;
	[SerializeField] private float _period;
	
	[SerializeField] private Rigidbody2D _rb;
	
	private void Awake()
	{
		if (!DOAgarGameField.i.ballsGenerator.test && !_trigger.net.isMine)
		{
			_rb.simulated = false;
			GetComponent<CircleCollider2D>().enabled = false;
		}
		_ball.isPlayerBall = true;
	}
	
	public void SetWeight(float __weight)
	{
		this._trigger.weight = __weight;
		var s = transform.localScale;
		// Scale grows with the square root of weight: weight 16 with _period 4 gives 0.7 + 4 / 4 =
		// 1.7.
		s.y = s.x = 0.7f + Mathf.Sqrt(__weight)/_period;
		transform.localScale = s;
	}
}
