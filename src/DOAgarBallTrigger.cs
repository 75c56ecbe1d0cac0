/*
 * Detects a player circle touching a food ball, credits the ball's weight to that circle through
 * ServerYum, and removes the ball through the field's generator. Only the owning peer, or any peer
 * in test mode, handles contacts. OnSerializeNetworkView streams the owner's layer to the other
 * copies.
 */
using UnityEngine;

public class DOAgarBallTrigger : MonoBehaviour {

	[SerializeField] private float _weight;
	[SerializeField] private GameObject _ball;
	[SerializeField] private NetworkView _netView;
	
	private bool _isdead;
	
	private GameObject _target;
	
	public float weight {
		get { return _weight; }
		set { _weight = value; }
	}
	
	public GameObject ball {
		get { return _ball; }
	}
	
	public NetworkView net {
		get { return _netView; }
	}
	
	public bool isdead
	{
		get { return _isdead; }
		set { _isdead = value; }
	}
	
	private void Awake()
	{
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		// _isdead is set before the eat is reported, so a second overlapping circle in the same
		// frame cannot eat the same ball twice.
		if (_isdead)
			return;
		
		if (!DOAgarGameField.i.ballsGenerator.test && !_netView.isMine)
		{
			return;
		}
		
		if(other.gameObject.tag =="PlayerCircle")  {
			_HandlePlayer(other);
		}
	}
	
	private void _HandlePlayer (Collider2D other)
	{
		_isdead = true;
		_target = other.gameObject;
		_target.GetComponent<DOAgarPlayerCircle>().ServerYum(this._weight,_ball.GetComponent<DOAgarBall>().isPlayerBall);
		DestroyBall();
	}
	
	public void DisableCollider()
	{
		Destroy(GetComponent<CircleCollider2D>());
	}
	
	public void DestroyBall()
	{
		if (_ball != null)
		{
			DOAgarGameField.i.ballsGenerator.DestroyBall(_ball);
		}
	}
	
	private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		int myLayer = 0;
		if (stream.isWriting)
		{
			myLayer = gameObject.layer;
			stream.Serialize(ref myLayer );
		}
		else
		{
			stream.Serialize(ref myLayer );
			gameObject.layer = myLayer;
		}
	}
}
