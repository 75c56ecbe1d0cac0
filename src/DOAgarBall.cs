/*
 * Gives each food ball a random color on the peer that owns it and shares that color with every
 * peer through a buffered RPC. Copies owned by other peers lose their collider, move to the Enemy
 * layer at z = 1, and keep their sprite hidden until SetColorRPC arrives. When the test flags are
 * set, these remote-copy branches are skipped.
 */
using UnityEngine;

public class DOAgarBall : MonoBehaviour {

	[SerializeField] private SpriteRenderer _sprite;
	[SerializeField] private DOAgarBallTrigger _trigger;
	
	private NetworkView _netViewer;
	
	private bool _isPlayerBall = false;

	public float weight
	{
		get { return this._trigger.weight; }
	}
	public bool isPlayerBall
	{
		get { return _isPlayerBall; }
		set { _isPlayerBall = value; }
	}
	
	private void Awake()
	{
		_netViewer = GetComponent<NetworkView>();
		if (!_netViewer.isMine && !DOAgarGameField.i.ballsGenerator.test)
		{
			_trigger.DisableCollider();
			
			_trigger.gameObject.layer = LayerMask.NameToLayer("Enemy");
			gameObject.layer = LayerMask.NameToLayer("Enemy");
			transform.position = new Vector3(transform.position.x, transform.position.y, 1.0f);
		}
	}

	private void OnEnable()
	{
		if (!_netViewer.isMine && !DOAgarFFA.i.test)
		{
			_sprite.gameObject.SetActive(false);
		}
		else
		{
			_InitializeColor();
			
			if (!DOAgarFFA.i.test)
				SendColorRPC();
		}
	}
	
	private void _InitializeColor()
	{
		_sprite.color = new Color(
				UnityEngine.Random.Range(0.0f, 1.0f),
				UnityEngine.Random.Range(0.0f, 1.0f),
				UnityEngine.Random.Range(0.0f, 1.0f));
	}
	
	private void SendColorRPC()
	{
		var c = new Vector3 (
			this._sprite.color.r,
			this._sprite.color.g,
			this._sprite.color.b);
		// AllBuffered also replays the color to peers that connect later. The buffered call is
		// cleared with Network.RemoveRPCs when the generator destroys the ball.
		_netViewer.RPC( "SetColorRPC", RPCMode.AllBuffered, c );
	}
	[RPC] private void SetColorRPC( Vector3 __color )
	{
		this._sprite.color =  new Color (__color.x, __color.y, __color.z);
		this._sprite.gameObject.SetActive(true);
	}
}
