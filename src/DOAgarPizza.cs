/*
 * Runs a pizza pickup dropped for a player circle. The owning peer, or test mode, colors it with
 * the player's color, shares that color through a buffered RPC, and removes it after _lifeTime
 * seconds unless a circle uses it first. Copies on other peers go to the Enemy layer with their
 * trigger switched off. UsePizza and DestroyPizza each act only once.
 */
using UnityEngine;
using Gartera;

public class DOAgarPizza : MonoBehaviour {

	[SerializeField] private SpriteRenderer _face;
	[SerializeField] private NetworkView _net;
	[SerializeField] private DOAgarPizzaTrigger _trigger;
	
	[SerializeField] private float _lifeTime = 20;
	[SerializeField] private float _faceAlpha = 1;
	
	private string _playerID;
	public string playerID { get { return this._playerID; } }
	
	public NetworkView net { get { return this._net; } }
	
	private bool _isUsed  = false;
	private bool _isDestroyed  = false;

    [SerializeField]
    private bool _test = false;
	
	private void Awake()
	{
		if (!(_net.isMine || _test)){
			gameObject.layer = LayerMask.NameToLayer("Enemy");
			_trigger.gameObject.SetActive(false);
		}
	}
	
	public void Initialize(DOAgarPlayerCircle _circle)
	{
		_ServerInitialize(_circle);
		
		if (!_test) SendColor();
	}
	
	private void _ServerInitialize(DOAgarPlayerCircle _circle)
	{
		this._playerID = _circle.playerID;
		this._test = _circle.test;
		
		this._face.color = _circle.playerController.playerData.config.color;
		this._face.color = YColor.SetAlpha(this._face.color, _faceAlpha);
		
		this._face.gameObject.SetActive(true);
		
		Invoke("DestroyPizza", this._lifeTime);
	}
	
	public void UsePizza(DOAgarPlayerCircle __circle)
	{
		if (_isUsed)
			return;
		
		_isUsed = true;
		
		// The circle's PizzaPRC applies the effect; _isUsed keeps a second overlapping circle from
		// getting it again.
		__circle.PizzaPRC();
		DestroyPizza();
	}
	  
	private void SendColor()
	{
		var c = new Vector3 (this._face.color.r, this._face.color.g, this._face.color.b);
		this._net.RPC( "SetColorRPC", RPCMode.AllBuffered, c, this._faceAlpha );
	}
	
	[RPC] private void SetColorRPC( Vector3 __color, float _alpha )
	{
		this._face.color =  new Color (__color.x, __color.y, __color.z, _alpha);
		this._face.gameObject.SetActive(true);
	}
	  
	public void DestroyPizza()
	{
		if (_isDestroyed)
			return;
		
		_isDestroyed = true;
		
		// Drops the pending lifetime call when the pizza is used early.
		CancelInvoke("DestroyPizza");
        if (!this.test)
        {
            // Clears the buffered color RPC before removing the object across the network.
            Network.RemoveRPCs(this._net.viewID);
            Network.Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
	}

    public bool test { get { return this._test; } }

    public bool IsMine() { return this._test||this._playerID == Network.player.ToString(); }
}
