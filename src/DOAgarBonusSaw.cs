/*
 * Runs a bonus saw that circles a player's circle for a limited time. On the server, Initialize
 * starts visibility polling and a destroy check, and sends the owning client an RPC that makes it
 * call Initialize too. The owner, or any peer in test mode, then moves the saw in Update, streams
 * its position to other peers, and ends it after DOAgarBonuses.i.sawTime seconds. Destruction goes
 * through _DestroySawRPC, which acts only once per saw.
 */
using UnityEngine;
using Gartera;

public class DOAgarBonusSaw : MonoBehaviour {

	[SerializeField] private bool _test;
	
	[SerializeField] private NetworkView _net;
	[SerializeField] private DOAgarBonusSawFace _face;
	[SerializeField] private DOAgarBonusSawTrigger _trigger;
	[SerializeField] private float _refreshRate = 30;
	
	private bool _isInit = false;
	private DOAgarPlayerCircle _parentCircle;
	/// <summary>
	/// IsMine compares this with Network.player.ToString(); the initial value holds until
	/// _Initialize copies the circle's player ID.
	/// </summary>
	private string _playerID = "-1";
	
	[SerializeField] private float _angleSpeed = 45;
	[SerializeField] private float _additionalDistance = 0.1f;
	[SerializeField] private float _additionalCoef = 1.2f;
	
	private float _angle = 0.0f;
	private float _distance = 0.0f;
	
	private bool _isDestroyed = false;
	
	public bool test {
		get { return _test; }
	}
	
	public string playerID {
		get { return this._playerID; }
	}
	
	public NetworkView net {
		get { return _net; }
	}
	
	public void Initialize(DOAgarPlayerCircle _circle)
	{
		_Initialize(_circle);
		
		if (_test || Network.isServer)
		{
			InvokeRepeating("_UpdateVisibility", 0.5f, 0.5f);
			// This check starts two seconds after the timed destroy, then runs every second to see
			// whether the parent circle has gone.
			InvokeRepeating("_CheckForDestroy", DOAgarBonuses.i.sawTime + 2, 1.0f);
			
			
			if (Network.isServer)
				_net.RPC("_ClientInitalizeRPC", _circle.player, _circle.net.viewID);
		}
		
		if (IsMine() || _test)
		{
			_isInit = true;
			
			_InitializePosition(_circle);
		
			Invoke("_CallDestroyRPC", DOAgarBonuses.i.sawTime);
			
			if (!_test)
				InvokeRepeating("_SendPosition", .1f, 1.0f / _refreshRate);
		}
	}
	private void _Initialize(DOAgarPlayerCircle _circle)
	{
		this._test = _circle.test;
		this._playerID = _circle.playerID;
		this._parentCircle = _circle;
		transform.parent = _circle.playerController.transform;
	}
	
	[RPC] private void _ClientInitalizeRPC (NetworkViewID circleID)
	{
		Initialize(NetworkView.Find(circleID).GetComponent<DOAgarPlayerCircle>());
	}
	
	private void _InitializePosition (DOAgarPlayerCircle _circle)
	{
		// This is the gap kept beyond the parent's scaled radius. Each frame _UpdatePosition adds
		// _parentCircle.Radius() * _additionalCoef, so the orbit widens as the circle grows.
		_distance = transform.localScale.x + _additionalDistance;
	}
	
	private void FixedUpdate()
	{
		// At the default 45 degrees per second, one orbit takes 8 s.
		this._angle += _angleSpeed * Time.fixedDeltaTime;
	}
	
	private void Update()
	{
		if ((!_test && !IsMine()) || !_isInit)
			return;
		
		if (_parentCircle == null || _parentCircle.gameObject == null)
		{
			_CallDestroyRPC();
			return;
		}
		
		_UpdatePosition();
	}
	
	private void _UpdatePosition()
	{
		var d = _distance + _parentCircle.Radius() * _additionalCoef;
		
		var pPos = this.transform.localPosition;
		// Sine on x and cosine on y put angle 0 directly above the circle, and a growing angle
		// moves the saw clockwise: at 90 degrees it sits d to the right.
		pPos.x = Mathf.Sin(_angle * Mathf.Deg2Rad) * d  + this._parentCircle.transform.position.x;
		pPos.y = Mathf.Cos(_angle * Mathf.Deg2Rad) * d  + this._parentCircle.transform.position.y;
		
		transform.localPosition = pPos;
	}
	
	private void _UpdateVisibility()
	{
		if (_isDestroyed)
			return;
			
		var visible = this._parentCircle.isActive;
		_SetVisibilityRPC(visible);
		
		if (!_test)
			_net.RPC("_SetVisibilityRPC", RPCMode.Others, visible);
	}
	
	[RPC] private void _SetVisibilityRPC(bool _visible)
	{
		this._trigger.gameObject.SetActive(_visible);
		this._face.gameObject.SetActive(_visible);
	}
	
	private void _CheckForDestroy()
	{
		if (this._parentCircle == null || this._parentCircle.gameObject == null ||_isDestroyed)
		{
			CancelInvoke("_CheckForDestroy");
			YDebug.Logmode("Saw _CheckForDestroy");
			if (!_isDestroyed)
				_DestroySawRPC();
		}
	}
	
	private void _CallDestroyRPC() {
		if (_test)
			_DestroySawRPC();
		else
		_net.RPC("_DestroySawRPC", RPCMode.All);
	}
	
	[RPC] private void _DestroySawRPC()
	{
		if (_isDestroyed)
			return;
		
		_isDestroyed = true;
		YDebug.Logmode("Saw _DestroySawRPC");
		
		if (this.test)
		Destroy(gameObject);
		else
		{
			Network.RemoveRPCs(this._net.viewID);
			Network.Destroy(gameObject);
		}
	}
	
	private void OnDisable()
	{
		if (Network.isServer)
			Network.RemoveRPCs(this._net.viewID);
	}
	
	public bool IsMine()
	{
		return playerID == Network.player.ToString();
	}
	
	public bool IsOneTeam(DOAgarPlayerCircle circle)
	{
		return this._parentCircle.playerController.playerData.config.team == circle.playerController.playerData.config.team;
	}
	
	private void _SendPosition()
	{
		if (_isDestroyed)
			return;
		var pos =  transform.position;
		this._net.RPC("_UpdatePositionRPC", RPCMode.Others, pos.x, pos.y);
	}
	
	[RPC] private void _UpdatePositionRPC(float x, float y)
	{
		var pos = this.transform.position;
		pos.x = x;
		pos.y = y;
		this.transform.position = pos; 
	}
}
