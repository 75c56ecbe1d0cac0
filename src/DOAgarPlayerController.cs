/*
 * Controls one player's circles in a networked agar-style game that uses Unity's legacy
 * NetworkView RPCs. InitializePlayer stores the NetworkPlayer and builds one circle adapter per
 * supplied view ID. The owning client then loads its config, UI and repeating timers and waits for
 * sync. On the server, a copy the server does not own RPCs the owner after one second, which
 * enables control and spawns the first circle. Owned circles are tracked in _circles, while every
 * circle, remote ones included, is parented under _circlesObject for lookups and smoothing.
 * Splitting, union timers, bonuses, camera zoom and the periodic weight and position broadcasts
 * all work on _circles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Gartera;
using Gartera.YAndroid;

public class DOAgarPlayerController : MonoBehaviour
{
    #region private
    /// <summary>
    /// When set, IsMine returns true, most RPC sends are skipped or replaced by direct calls, and
    /// the client completes its own handshake by invoking _OnSuccessConnectionRPC after one second.
    /// </summary>
    [SerializeField]
	private bool _test = false;
	[SerializeField]
	private Camera _playerCamera = null;
	[SerializeField]
	private NetworkView _net = null;
	[SerializeField]
	private CNJoystick _joystick = null;
	[SerializeField]
	private DOAgarPlayer _playerData = null;
	[SerializeField]
	private DOAgarPlayerInterface _ui = null;
	/// <summary>
	/// Becomes true only in _SyncOn. Update and _SendCirclesWeight do nothing until it is set.
	/// </summary>
	private bool _isSync = false;
	private bool _isControlled = false;
	/// <summary>
	/// _playerID is this value's ToString(). IsMine compares it with Network.player.ToString(), so
	/// it must be set before IsMine is called.
	/// </summary>
	private NetworkPlayer _player;
	private string _playerID;
	/// <summary>
	/// Starts as the first spawned circle, then _UpdateWeight replaces it with the heaviest valid
	/// circle. It can become null, and the bomb, saw and pizza actions then do nothing.
	/// </summary>
	private DOAgarPlayerCircle _mainCircle = null;

	// -----------------------------------
	#region Circle Adapters
	[SerializeField]
	private GameObject _circleAdapterPrefab = null;
	[SerializeField]
	private GameObject _circleAdaptersObject = null;
	/// <summary>
	/// Fixed pool with one adapter per NetworkViewID given at initialization. The number of circles
	/// that can exist at once cannot exceed this count.
	/// </summary>
	private List<DOAgarPlayerCircleAdapter> _adapters = new List<DOAgarPlayerCircleAdapter>();
	/// <summary>
	/// Index of the adapter chosen by the last _CreateNewCircle call, or -1 when none was empty.
	/// </summary>
	private int _curAdapter = 0;
	#endregion
	// -----------------------------------
	#region Circle
	[SerializeField]
	private GameObject _circlesObject = null;
	[SerializeField]
	private GameObject _circlePrefab = null;
	#endregion
	// -----------------------------------
	#region Split
	private List<DOAgarPlayerCircle> 	_circles 	= new List<DOAgarPlayerCircle>();
	/// <summary>
	/// Duration passed to AddVariableVector for split pushes and to FantomMode when a union starts.
	/// </summary>
	[SerializeField]
	private float _splitMovementTime 	= 1;
	/// <summary>
	/// The three split coefficients combine in _GetDirectionByMode as free + period·R +
	/// periodSq·R². With all three at 1 and R = 2, the power is 1 + 2 + 4 = 7.
	/// </summary>
	[SerializeField]
	private float _splitSizePeriodFree 	= 1; 	// Размер мах расстояния между кругами при split = const
	[SerializeField]
	private float _splitSizePeriod		= 1; 	// Размер мах расстояния между кругами при split ~ r
	[SerializeField]
	private float _splitSizePeriodSq	= 1; 	// Размер мах расстояния между кругами при split ~ r^2
	#endregion
	// ------------------------
	// ------------------------
	// Union
	private float _unionTime 		= 0;
	/// <summary>
	/// Stops a second IEUnion coroutine from starting. A later split only resets _unionTime, which
	/// extends the countdown already running.
	/// </summary>
	private bool _isUnion 			= false;
	/// <summary>
	/// Scales the split power in RADIUS mode; for example, a power of 7 becomes 7 × 0.7 = 4.9.
	/// </summary>
	[SerializeField]
	private float _RadiusSplitCoef 	= 0.7f;

	// -----------------------------------
	// Shoot
	[SerializeField]
	private float _shootSizePeriod 		= 0;
	/// <summary>
	/// Step size used by PlusCamera and MinusCamera.
	/// </summary>
	private float _dCameraZoom 			= 0.5f;
	/// <summary>
	/// Last non-zero joystick direction. SIMPLE splits, Shoot and NONE-mode splits read it, and it
	/// stays zero until the first input.
	/// </summary>
	private Vector2 _direction 			= Vector2.zero;
	/// <summary>
	/// Speed bonus currently applied. _CreateNewCircle hands it to each new circle, so circles
	/// spawned during a speed bonus also receive it.
	/// </summary>
	private float _addSpeed 			= 0;
	// -----------------------------------
	#region Camera
	[SerializeField]
	private float _startCameraSize	= 4;
	[SerializeField]
	private float _cameraSizePeriod	= 15;
	[SerializeField]
	private float _cameraZoom		= 2;
	#endregion
	// -----------------------------------

	#region Swiper
	[SerializeField]
	private YTwoFingersSwipe _swiper = null;
	#endregion

	// -----------------------------------

	[SerializeField]
	private DOAgarCameraZoomInterpolation _cameraInter = null;

	// --------------------
	private Dictionary<DOAgarBonuses.Bonus, int> _bonuses = new Dictionary<DOAgarBonuses.Bonus, int>() {
		{ DOAgarBonuses.Bonus.BOMB, 0 },
		{ DOAgarBonuses.Bonus.SAW, 0 },
		{ DOAgarBonuses.Bonus.PIZZA, 0 }
	};
	/// <summary>
	/// Holds SPEED, mapped to this GameObject, and SAW, mapped to the sawing circle's GameObject,
	/// while those bonuses are running.
	/// </summary>
	private Dictionary<DOAgarBonuses.Bonus, GameObject> _activeBonuses = new Dictionary<DOAgarBonuses.Bonus, GameObject>();

	/// <summary>
	/// Chance that a picked-up bonus is stored for later instead of being applied immediately.
	/// SPEED ignores this roll.
	/// </summary>
	[SerializeField]
	private float _pickupProbability = 0.5f;
    #endregion
    // -----------------------------------
    #region Public Properties
    public bool test
    {
        get { return this._test; }
    }
    public string playerID
    {
        get { return this._playerID; }
    }   
	public NetworkPlayer player
	{
		get { return this._player; }
	}
    public NetworkView net
    {
        get { return this._net; }
    }
    public Camera camera
    {
        get { return this._playerCamera; }
    }
    public DOAgarPlayer playerData
    {
        get { return this._playerData; }
    }
    public DOAgarPlayerCircle [] circles
    {
        // Returns a copy, so callers cannot change the internal list through it.
        get { return this._circles.ToArray(); }
    }
    public int circlesNumber
    {
        get { return this._circles.Count; }
    }
    public bool isSync
    {
        get { return this._isSync; }
    }
    public bool isControlled
    {
        get { return this._isControlled; }
        set { _isControlled = value; }
    }
    #endregion
    // -----------------------------------
    #region Initialize

    public void InitializePlayer(NetworkPlayer __player, bool __test, NetworkViewID[] circlesNetID)
	{
		// Must run before IsMine, because IsMine compares against the _playerID set here.
		_Initialize(__player, __test, circlesNetID);

		if (IsMine())
		{
			_ClientInitialize();
		}
		else
		{
			_OtherInitialize();
		}
	}

	private void _ClientInitialize()
	{
        // Runs before _ui.Initialize so the UI reads the app's isLeftController setting, not the
        // prefab's.
        _InitializeConfig();

        // Shows the waiting state and starts a 20-second timeout that ends the game unless _SyncOn
        // cancels it.
        _SyncOff();
		_ui.Initialize(this, _playerData.config.isLeftController);
		_joystick = _ui.joystick;
		// Swipe input passes a zoom delta straight into _UpdateCameraSize, which adds it to
		// _cameraZoom.
		_swiper.onUpdate += this._UpdateCameraSize;

		DOAgarGameField.i.SetActiveGrid(_playerData.config.showNet);

		_UpdateCircleWeights();
		// Repeating invokes are registered by method name. OnDestroy cancels them by the same
		// names.
		InvokeRepeating("_UpdateCircleWeights", 0.1f, DOAgarGameConfig.i.weightRefreshPeriod);

		_UpdatingCameraSize();
		InvokeRepeating("_UpdatingCameraSize", 0.25f, 0.5f);

        if (test) {
            // Stands in for the server's _SuccessSync call when running offline.
            Invoke("_OnSuccessConnectionRPC", 1);
        }
	}

    private void _InitializeConfig()
    {
        // Saves the color and team so they survive the whole config being replaced by the app's
        // player config.
        Color color = _playerData.config.color;
        int team = _playerData.config.team;
        if (DOAgarApp.isInitialize) {
            _playerData.config = DOAgarApp.i.config.playerConfig;
        }
        _playerData.config.color = color;
        _playerData.config.team = team;
    }

    [RPC]
    private void _SetNameRPC(string name)
    {
        gameObject.name = name;
        _playerData.config.name = name;
    }

	private void _OtherInitialize()
	{
		// The server only confirms the owner once the non-owned copy exists there, after a
		// one-second delay.
		if (Network.isServer)
		{
			Invoke("_SuccessSync", 1f);
		}
	}

	private void _Initialize(NetworkPlayer __player, bool __test, NetworkViewID[] circlesNetID)
	{
		_test = __test;
		YDebug.Logmode("Initialize " + __player.ToString());

		_InitializePlayerData(__player);
		_InitializeCircleAdapters(circlesNetID);
	}

	private void _InitializePlayerData(NetworkPlayer __player)
	{
		// Default name until _SetNameRPC or the app config supplies one.
		_playerData.config.name = "Player #" + __player.ToString();
		this._player = __player;
		this._playerID = this._player.ToString();
	}

	private void _InitializeCircleAdapters(NetworkViewID[] circlesNetID)
	{
		for (int i = 0; i < circlesNetID.Length; i ++)
		{
			this._InitializeCircleAdapter(circlesNetID[i]);
		}
	}

	private void _InitializeCircleAdapter(NetworkViewID netID)
	{
		// Instantiate
		GameObject adapter 				= Instantiate(_circleAdapterPrefab) as GameObject;
		// Adapters are kept in the same order as circlesNetID.
		adapter.transform.parent 		= _circleAdaptersObject.transform;
		// Initialize
		DOAgarPlayerCircleAdapter code 	= adapter.GetComponent<DOAgarPlayerCircleAdapter>();
		code.Initialize(this);
		// Binds the adapter's NetworkView to the ID supplied for this player.
		code.net.viewID					= netID;
		_adapters.Add(code);
	}

    private void _UpdateAvatar()
    {
        // Without an initialized app there is no avatar config, so the avatar stays as it is.
        if (!DOAgarApp.isInitialize) {
            return;
        }

        // Applies the avatar locally first, then sends it buffered to others, so players who join
        // later also receive it.
        _UpdateAvatarRPC((int)DOAgarApp.i.config.playerConfig.avatarType, DOAgarApp.i.config.playerConfig.avatarNum);
        _SendAvatar();
    }

    private void _SendAvatar()
    {
        if (!test)
        {
            _net.RPC("_UpdateAvatarRPC", RPCMode.OthersBuffered, (int)_playerData.config.avatarType, _playerData.config.avatarNum);
        }
    }

    [RPC]
    private void _UpdateAvatarRPC(int type, int number) {
        Debug.Log(string.Format("Name {0} type {1} num {2}", _playerData.config.name, (DOAgarSkins.Type)type, number));

        // The server keeps no avatar. Types at or past END, and numbers with no sprite, are
        // ignored.
        if (Network.isServer) {
            return;
        }

        if (type >= (int)DOAgarSkins.Type.END) {
            return;
        }

        Sprite icon = DOAgarSkins.i.GetSprite((DOAgarSkins.Type)type, number);
        if (icon == null) {
            return;
        }

        _playerData.config.avatarType = (DOAgarSkins.Type)type;
        _playerData.config.avatarNum = number;

        // Walks every child of _circlesObject, not just _circles, so remote circles are refreshed
        // too.
        for (int l = _circlesObject.transform.childCount, j = 0; j < l; j ++) {
            _circlesObject.transform.GetChild(j).GetComponent<DOAgarPlayerCircle>().face.UpdateAvatar(this);
        }
    }

	private void _SuccessSync()
	{
		// Sent only to the NetworkPlayer that owns this controller.
		_net.RPC("_OnSuccessConnectionRPC", player);
	}

	[RPC]
	private void _OnSuccessConnectionRPC()
	{
		YDebug.Logmode("_OnSuccessConnectionRPC");

		// Sync and control are enabled before the first circle is created, so Update can drive it
		// right away.
		_SyncOn();
        _isControlled = true;

        this._SetNameRPC(_playerData.config.name);

		if (!_test)
        {
            if (Network.isClient) {
                // Clients send positions every 1 / positionRefreshRate seconds; a rate of 10 gives
                // 0.1 s.
                InvokeRepeating("_SendCirclesPositions", 0.1f, 1f / DOAgarGameConfig.i.positionRefreshRate);
                _net.RPC("_SetNameRPC", RPCMode.OthersBuffered, _playerData.config.name);
            }
        }

		// Returns null if every adapter is occupied.
		_mainCircle = _CreateNewCircle(DOAgarFFA.i.field.GetStartPosition(), DOAgarGameConfig.i.startWeight);

        this._UpdateAvatar();

	}

	private void _SyncOn()
	{
		// Repeated calls do nothing, so the timeout is only cancelled once.
		if (_isSync) return;

		_ui.WaitingForSynchronization(false);
		_isSync = true;
		CancelInvoke("_LostConnection");
	}

	private void _SyncOff()
	{
		_ui.WaitingForSynchronization(true);
		_isSync = false;
		Invoke("_LostConnection", 20f);
	}

	private void _LostConnection()
	{
		YDebug.Logmode("_LostConnection");
		DOAgarFFA.i.DisconnectAndExit(true);
	}

	private IEnumerator IESyncCirclePositions()
	{
		while (true)
		{
			_SyncCirclePositions(Time.fixedDeltaTime);
			yield return new WaitForFixedUpdate();
		}
	}
	private void FixedUpdate()
	{
		// Runs only on non-owning clients and smooths each remote circle toward its synced
		// position every physics step.
		if (IsMine() || Network.isServer) return;
		_SyncCirclePositions(Time.fixedDeltaTime);
	}
	private void _SyncCirclePositions(float delta)
	{
		for (int l = _circlesObject.transform.childCount, j = 0; j < l; j ++) {
			_circlesObject.transform.GetChild(j).GetComponent<DOAgarPlayerCircle>().SyncPosition(delta);
		}
	}
	#endregion
	// -----------------------------------
	#region Circles
	public GameObject circlesObject
	{
		get { return this._circlesObject; }
	}
	public GameObject circlePrefab
	{
		get { return this._circlePrefab; }
	}

	private DOAgarPlayerCircle _CreateNewCircle(Vector3 pos, float __weight, RPCMode rpcMode = RPCMode.OthersBuffered)
	{
		// Picks the first empty adapter in list order.
		_curAdapter = -1;
		for (int i = 0; i < this._adapters.Count; i ++)
		{
			if (this._adapters[i].isEmpty)
			{
				_curAdapter = i;
				break;
			}
		}

		if (_curAdapter < 0)
		{
			// A full pool gives null, so callers must null-check the result.
			return null;
		}

		DOAgarPlayerCircleAdapter adapter = this._adapters[_curAdapter];
		DOAgarPlayerCircle ret = adapter.CreateNewCircle(pos, __weight, rpcMode);
		// New circles inherit any running speed bonus and are registered with the black-hole
		// manager.
		ret.AdditionalSpeed(_addSpeed);
		DOAgarBlackHoleManager.i.AddGameObject(ret.gameObject);

		return ret;
	}

	public void AddCircle(DOAgarPlayerCircle __circle)
	{
		__circle.gameObject.transform.parent = _circlesObject.transform;
		// Every circle is parented here, but only circles this client owns go into _circles.
		if (__circle.IsMine())
		{
			_circles.Add(__circle);
		}
	}

	public void Yum (float _yum, float _circleWeight) {
		// Adds only to the total. _circleWeight is unused, and the next _UpdateWeight recomputes
		// the total from circle weights anyway.
		_playerData.weight += _yum;
	}

	#region Split

	public void SplitCircles()
	{
		YDebug.Logmode("SplitCircles: " + _circles.Count);
		// Iterates a copy, so the loop is unaffected if _circles changes while splitting. Each
		// circle is split in two until IsFull stops the pass.
		foreach (DOAgarPlayerCircle circle in _circles.ToArray()) {
			if (IsFull()) {
				break;
			}

			if (circle.weight >= DOAgarGameConfig.i.minMassToSplit && circle.IsValid()) {
	            SplitCircleIntoEqualParts(circle, 2, Vector2.zero, SplitMode.SIMPLE);
	        }
		}
	}

    /// <summary>
    /// SIMPLE uses the joystick direction and RADIUS fans parts out at even angles. RANDOM picks a
    /// new random direction for each part, and NONE keeps the given direction but randomizes it per
    /// part in the loop.
    /// </summary>
    public enum SplitMode {
        SIMPLE = 0,
        RADIUS = 1,
        RANDOM = 2,
        NONE = 3
    }
	
	public void SplitCircleIntoEqualParts (DOAgarPlayerCircle __circle, int number, Vector2 __direction, SplitMode mode = SplitMode.SIMPLE, bool fantom = true) 
    {
        if (number < 1) {
            number = 1;
        }
        // The source circle counts as one part, hence the +1. With a maximum of 16 and 10 circles,
        // the cap is 7, so a request for 2 stays 2.
        int numberOfNewCircles = Mathf.Min(number, DOAgarGameConfig.i.maxCirclePerPlayer - this.circlesNumber + 1);

        float __weight = __circle.weight / numberOfNewCircles;
        // Lowers the part count so each part has at least minWeight. For example, weight 30 in 4
        // parts gives 7.5; with minWeight 10 this becomes 3 parts of 10.
        if (__weight < DOAgarGameConfig.i.minWeight) {
            numberOfNewCircles = (int)(__circle.weight / DOAgarGameConfig.i.minWeight);
            __weight = __circle.weight / numberOfNewCircles;
        }

		_SplitCircleByNumber(__circle, numberOfNewCircles, __weight, __direction, mode, fantom);
	}

    private void _SplitCircleByNumber(DOAgarPlayerCircle __circle, int number, float __weight, Vector2 __dir, SplitMode mode, bool fantom = true)
    {
        __dir = _GetDirectionByMode(mode, __circle, __dir);

        // Fan angle for RADIUS mode; 4 parts gives 90°.
        float angle = 360f / number;
        DOAgarPlayerCircle newCircle = null;
        int made = 0;
        // Only number - 1 new circles are spawned; the source circle stays as the last part and
        // loses the weight of those made at the end of this method.
        for (int k = 0; k < number - 1; k++)
        {
    		// NONE scales the components of _direction by the sine and cosine of a random angle. A
    		// zero _direction therefore gives a zero push.
    		if (mode == SplitMode.NONE) {
                float a = Random.Range(-180f, 180f) * Mathf.Deg2Rad;
                __dir.x = _direction.x * Mathf.Sin(a);
                __dir.y = _direction.y * Mathf.Cos(a);
    		}
            if (mode == SplitMode.RANDOM) {
                __dir = _GetDirectionByMode(mode, __circle, __dir);
            }
            newCircle = _SplitCircleByWeight(__circle, __dir, __weight);
            if (newCircle != null) made++;
            // Rotates after each spawn, so the source circle takes the last direction of the fan.
            if (mode == SplitMode.RADIUS) {
                __dir = __dir.RotateVector2(angle);
            }
        }
        if (mode == SplitMode.RADIUS) {
            __circle.AddVariableVector(__dir, _splitMovementTime);
        }

        // The union countdown starts only if at least one circle was actually created.
        if (made > 0) {
            this._StartUnion();
        }

        // Only spawned parts are subtracted, so weight is kept when the pool runs out. For
        // example, 30 split into 3 parts of 10 with 2 made leaves the source at 10.
        __circle.weight -= made * __weight;
    }

    private float _GetUnionTime()
    {
        // Base time plus extra time for total weight: 10 + 500 / 100 gives 15 seconds.
        return DOAgarGameConfig.i.circleUnionTime + this._playerData.weight / DOAgarGameConfig.i.weightPerExtraUnionTime;
    }
	private void _StartUnion()
	{
		// Every owned circle re-enters union and fantom mode, including ones from earlier splits.
		_unionTime = _GetUnionTime();

		for (int i = 0; i < _circles.Count; i ++)
		{
			DOAgarPlayerCircle circle = _circles[i];
			circle.StartUnion();
			circle.FantomMode(_splitMovementTime);
		}

		if (!this._isUnion)
		{
			StartCoroutine(this.IEUnion());
		}

		this._isUnion = true;
	}

	private IEnumerator IEUnion()
	{
		// Counts down per frame and shows the time left. At zero, every circle currently in
		// _circles switches to union mode.
		while (this._unionTime > 0)
		{
			this._unionTime -= Time.deltaTime;
			this._ui.SetUnionTime(this._unionTime);
			yield return null;
		}

		for (int i = 0; i < this._circles.Count; i ++)
		{
			this._circles[i].SetUnionMode();
		}

		this._isUnion = false;
	}

	public void Union(DOAgarPlayerCircle parent, DOAgarPlayerCircle son)
	{
		Debug.Log("Union huunion");
		// The weight moves to the parent before the son is removed. The parent is still in the
		// list, so RemoveCircle does not end the game here.
		parent.weight += son.weight;
		son.CallDestroy();
		RemoveCircle(son);

        // A player back to a single circle returns it to the "Mine" layer.
        if (this.circlesNumber == 1) {
            parent.gameObject.layer = LayerMask.NameToLayer("Mine");
        }
	}

    private DOAgarPlayerCircle _SplitCircleByWeight(DOAgarPlayerCircle __circle, Vector2 __direction, float __weight) {
        // Instantiate
        DOAgarPlayerCircle newCircle = _CreateNewCircle(__circle.transform.position, __weight);
        // Movement
        if (newCircle != null) newCircle.AddVariableVector(__direction, this._splitMovementTime);

        return newCircle;
    }

	public void SawCircle(DOAgarPlayerCircle __circle, Vector2 __direction, int number = 2)
	{
		if (IsFull() || __circle.weight < DOAgarGameConfig.i.minMassToSplit) {
			return;
		}

		// Divide
        SplitCircleIntoEqualParts(__circle, number, __direction, SplitMode.NONE);
	}

    public void RandomSplit(DOAgarPlayerCircle __circle, float __weight)
    {
        if (IsFull() || __circle.weight < DOAgarGameConfig.i.minMassToSplit) {
            return;
        }

        // Both components lie between 0.1 and 1, so the push always points into the positive
        // quadrant.
        Vector2 __direction = new Vector2(Random.Range(0.1f, 1f), Random.Range(0.1f, 1f));

        __direction = __direction.AdaptVectorToPower(DOAgarGameConfig.i.circleShootPower + this._splitSizePeriod * __circle.Radius());
        // Spawns a single circle of __weight from the source's position.
        this._SplitCircleByWeight(__circle, __direction, __weight);
    }

	private Vector2 _GetDirection(float _power)
	{
		Vector2 direct = _direction;
		// Falls back to a fixed diagonal before any joystick input.
		if (direct == Vector2.zero)
		{
			direct = new Vector2(0.5f, 0.5f);
		}

		return direct.AdaptVectorToPower(_power);
	}
    private Vector2 _GetRandomDirection(DOAgarPlayerCircle __circle, float power)
    {
        return new Vector2(Random.Range(0.1f, 1f), Random.Range(0.1f, 1f)).AdaptVectorToPower(power);
    }

    private Vector2 _GetDirectionByMode(SplitMode mode, DOAgarPlayerCircle __circle, Vector2 __direction)
    {
        float R = __circle.Radius();
        // Split power grows with the source radius; see the coefficients above.
        float power = this._splitSizePeriodFree + this._splitSizePeriod  * R + this._splitSizePeriodSq * R * R;
        switch (mode) {
            case SplitMode.RANDOM: {
                return this._GetRandomDirection(__circle, power);
            }
            case SplitMode.SIMPLE: {
                return this._GetDirection(power);
            }
            case SplitMode.RADIUS: {
                return YMathf.AdaptVectorToPower(YRandom.GetRandomVector2(0.1f, 1), power * this._RadiusSplitCoef);
            }
            // NONE returns the direction unchanged; the split loop then randomizes it.
            default: {
                return __direction;
            }
        }
    }

	#endregion
    // ------------------------
	#region Remove Circle
	public void RemoveCircle(DOAgarPlayerCircle circle)
	{
		_circles.Remove(circle);
		// Losing the last owned circle disconnects and exits.
		if (_circles.Count == 0)
		{
			DOAgarFFA.i.DisconnectAndExit(true);
		}
	}
    #endregion
    #endregion
    // -----------------------------------
    #region Shoot
    public bool IsFull()
	{
		// True once the owned count reaches maxCirclePerPlayer.
		return (this._circles.Count >= DOAgarGameConfig.i.maxCirclePerPlayer);
	}
	public void Shoot()
	{
		for (int i = 0; i < _circles.Count; i ++) {
			DOAgarPlayerCircle c = _circles[i];
			// Shoot power is massShootPower plus _shootSizePeriod × scale. With the default
			// _shootSizePeriod of 0 it is just massShootPower.
			if (c.IsValid())
				c.Shoot(_GetDirection(DOAgarGameConfig.i.massShootPower + this._shootSizePeriod * c.transform.localScale.x), -0.1f);
		}
	}
	#endregion
	// ------------------------
	#region Camera
	public void MinusCamera() {
		// Clamped so zoom never goes below minCameraZoom.
		_cameraZoom = Mathf.Max(DOAgarGameConfig.i.minCameraZoom, _cameraZoom - _dCameraZoom);
	}
	public void PlusCamera()
	{
		_cameraZoom = Mathf.Min(DOAgarGameConfig.i.maxCameraZoom, _cameraZoom + _dCameraZoom);
	}
	#endregion
	// ------------------------
	#region Bonuses
	public float addSpeed
	{
		get { return _addSpeed; }
	}
	void Update()
	{
		// Movement and camera follow run only for the owner, after sync and once control is
		// enabled.
		if (!IsMine() || !_isControlled || !_isSync) return;

		_UpdateMovement();
		_UpdateCamera();
	}
	private void _UpdateMovement()
	{
		Vector2 axis = new Vector2(_joystick.GetAxis("Horizontal"), _joystick.GetAxis("Vertical"));
		// The camera is moved by the raw axis at 10 units per second. _UpdateCamera then recenters
		// it whenever circles exist, so the move only lasts while _circles is empty.
		_UpdateCameraEmpty(axis);
		if (axis != Vector2.zero)
		{
			// Each valid circle gets the same move vector this frame.
			_direction = axis.AdaptVectorToPower(1);
			for (int i = 0; i < _circles.Count; i ++)
			{
				DOAgarPlayerCircle circle = _circles[i];
				if (circle.IsValid())
					circle.AddMoveVector(_direction);
			}
		}
	}
	private void _UpdateCameraEmpty(Vector2 axis)
	{
		axis *= (10 * Time.deltaTime);
		Vector3 camPos = _playerCamera.gameObject.transform.position;
		camPos.x += axis.x;
		camPos.y += axis.y;
		_playerCamera.gameObject.transform.position = camPos;
	}

	private void _UpdateCamera()
	{
		// With no circles the camera stays where _UpdateCameraEmpty left it.
		if (_circles.Count == 0) return;

		// Averages the positions of valid circles; circles at (0,0) and (4,2) give (2,1). If none
		// is valid, it uses the first circle.
		Vector3 mid = Vector3.zero;

		// count valid circles
		int count = 0;
		for (int i = 0; i < _circles.Count; i ++)
		{
			DOAgarPlayerCircle circle = _circles[i];
			if (circle.IsValid())
			{
				count ++;
				mid += circle.gameObject.transform.position;
			}
		}

		//calc
		if (count == 0)
			mid = _circles[0].gameObject.transform.position;
		else
			mid /= count;
		
		// Keeps the camera's own z so it stays in front of the field.
		_playerCamera.gameObject.transform.position = new Vector3 (mid.x, mid.y, _playerCamera.gameObject.transform.position.z);
	}

	private void _UpdatingCameraSize()
	{
		// InvokeRepeating cannot pass arguments, so this wrapper supplies a zero delta.
		_UpdateCameraSize(0);
	}

	private void _UpdateCameraSize(float _zoom = 0)
	{
		// Clamps and stores the sum, so swipe deltas build up in _cameraZoom.
		this._SetZoom(_cameraZoom + _zoom);

		// Camera size grows with the square root of weight above ignoreWeightSpeed. For weight 325
		// and ignore 100, √225 / 15 = 1; with start size 4 and zoom 2, the target zoom is (1 + 4)
		// × 2 = 10 and the scale is (1/4 + 1) × 2 = 2.5.
		float dCameraSize = Mathf.Sqrt(Mathf.Max(0, _playerData.weight - DOAgarGameConfig.i.ignoreWeightSpeed)) / _cameraSizePeriod;
        float minCameraSize = (dCameraSize + _startCameraSize) * _cameraZoom;
        float scaleCam = (dCameraSize / _startCameraSize + 1) * _cameraZoom;

		Vector3 scale = new Vector3 (scaleCam, scaleCam, _playerCamera.transform.localScale.z);
		// Only targets are set here; the interpolator moves the camera toward them.
		_cameraInter.targetScale = scale;
		_cameraInter.targetZoom = minCameraSize;
	}

    private void _SetZoom(float _zoom)
    {
        _cameraZoom = Mathf.Max(DOAgarGameConfig.i.minCameraZoom,
            Mathf.Min(DOAgarGameConfig.i.maxCameraZoom, _zoom));
    }
	#endregion
	#region Bombs

	public void DelayBomb()
	{
		// Short-circuit: no charge is used when there is no main circle.
		if (_mainCircle != null && _CheckAndUse(DOAgarBonuses.Bonus.BOMB))
		{
			_mainCircle.DelayBomb();
		}
	}

	#endregion
	#region Speed

	public void SpeedUp()
	{
		// SPEED is not a key in _bonuses, so _CheckAndUse lets it through without using a charge.
		if (!_CheckAndUse(DOAgarBonuses.Bonus.SPEED))
		{
			return;
		}

		// Picking up speed again while it is active restarts the timer without stacking the bonus.
		if (_activeBonuses.ContainsKey(DOAgarBonuses.Bonus.SPEED))
		{
			CancelInvoke("_SpeedDown");
		    Invoke("_SpeedDown", DOAgarBonuses.i.speedBonusTime);
		}
		else
		{
			_activeBonuses.Add(DOAgarBonuses.Bonus.SPEED, this.gameObject);
		    _addSpeed = DOAgarBonuses.i.speedBonusCoef;
		    for (int i = 0; i < _circles.Count; i ++) {
		    	_circles[i].AdditionalSpeed(_addSpeed);
		    }
		    Invoke("_SpeedDown", DOAgarBonuses.i.speedBonusTime);
		}
	}

	private void _SpeedDown()
	{
		YDebug.Logmode("_SpeedDown");
		_activeBonuses.Remove(DOAgarBonuses.Bonus.SPEED);
	    for (int i = 0; i < _circles.Count; i ++) {
	    	// Removes the same amount from each current circle, then clears it.
	    	_circles[i].AdditionalSpeed(-_addSpeed);
	    }
	    _addSpeed = 0;
	}

	#endregion
	#region Saw

	public void UseSaw()
	{
		if (_mainCircle == null)
		{
			return;
		}

		UseSawOnCircle(_mainCircle);
	}

	public void UseSawOnCircle(DOAgarPlayerCircle __circle, bool useit = false)
	{
		if (_activeBonuses.ContainsKey(DOAgarBonuses.Bonus.SAW))
		{
			// A SAW entry whose GameObject has been destroyed is cleared so a new saw can start. A
			// live saw blocks another one.
			if (_activeBonuses[DOAgarBonuses.Bonus.SAW] == null)
			{
				_SawDeactivateRPC();
			}
			else
			{
				return;
			}
		}

		// useit skips using a stored charge, for a bonus applied straight after pickup.
		if (!useit && !_CheckAndUse(DOAgarBonuses.Bonus.SAW))
		{
			return;
		}

		_activeBonuses.Add(DOAgarBonuses.Bonus.SAW, __circle.gameObject);

		__circle.UseSaw();

		// The saw deactivates itself after sawTime.
		Invoke("_SawDeactivateRPC", DOAgarBonuses.i.sawTime);
	}

	public void SawDeactivate()
	{
		if (test)
		{
			_SawDeactivateRPC();
		}
		else if (Network.isClient)
		{
			// Clients ask the owning player to clear the saw; the server does nothing here.
			_net.RPC("_SawDeactivateRPC", player);
		}
	}

	[RPC]
	private void _SawDeactivateRPC()
	{
		if (_activeBonuses.ContainsKey(DOAgarBonuses.Bonus.SAW))
		{
			_activeBonuses.Remove(DOAgarBonuses.Bonus.SAW);
		}
	}

	#endregion
	#region Pizza

	public void DelayPizza()
	{
        Debug.Log("Delay pizza");

		if (_mainCircle != null && _CheckAndUse(DOAgarBonuses.Bonus.PIZZA))
		{
			_mainCircle.DelayPizza();
		}
	}

	public void UsePizza(bool useit = false)
	{
        // useit is ignored; this always uses a stored charge through DelayPizza.
        DelayPizza();
	}
    public void UsePizzaOnCircle(DOAgarPlayerCircle __circle)
    {
        // Pizza splits the circle radially into pizzaNumber parts, subject to the caps in
        // SplitCircleIntoEqualParts.
        this.SplitCircleIntoEqualParts(__circle, DOAgarBonuses.i.pizzaNumber, Vector2.zero, SplitMode.RADIUS);
    }

	#endregion

    // ------------------------
    public void RefreshBonus(DOAgarBonusToInt bonus)
    {
        PickupBonusForUse(bonus.bonus);
    }

    public void PickupBonus(DOAgarBonuses.Bonus bonus, DOAgarPlayerCircle __circle)
    {
    	_ui.ShowBonus(bonus);
    	// Rolled before the switch, but SPEED returns without using the result.
    	bool store = Random.Range(0, 1f) < _pickupProbability;

    	switch (bonus)
    	{
    		case DOAgarBonuses.Bonus.SPEED: SpeedUp(); return; 
    	}

    	if (store)
    	{
    		PickupBonusForUse(bonus);
    	}
    	else
    	{
            this.UseOnCircle(bonus, __circle);
    	}
    }

    private void PickupBonusForUse(DOAgarBonuses.Bonus bonus)
    {
        _ui.StopTimer(bonus);

        switch (bonus)
        {
            // Every type goes to AddBonus.
            default: AddBonus(bonus); break;
        }
    }

    private void UseOnCircle(DOAgarBonuses.Bonus bonus, DOAgarPlayerCircle __circle)
    {
        YDebug.Logmode("UseOnCircle");
        switch (bonus)
        {
            // An unstored bonus acts directly on the circle that picked it up.
            case DOAgarBonuses.Bonus.BOMB: __circle.BoomRPC(2.0f, -0.1f); break;
            case DOAgarBonuses.Bonus.SAW: this.UseSawOnCircle(__circle, true); break;
            case DOAgarBonuses.Bonus.PIZZA: this.UsePizzaOnCircle(__circle); break;
        }
    }

    public void AddBonus(DOAgarBonuses.Bonus bonus)
    {
        if (_bonuses.ContainsKey(bonus))
        {
            // Sets the count to 1 instead of adding, so at most one charge per type is held. Types
            // that are not keys only refresh the UI.
            _bonuses[bonus] = 1;
        }

        _ui.UpdateUI();
    }

    private bool _CheckAndUse(DOAgarBonuses.Bonus bonus)
    {
    	YDebug.Logmode("Check bonus: " + bonus);
        // Types that are not tracked count as available and use up nothing.
        if (!this._bonuses.ContainsKey(bonus))
        {
            return true;
        }

        if (this._bonuses[bonus] <= 0) {
            return false;
        }

        this._bonuses[bonus]--;
        this._ui.UpdateUI();

        return true;
    }

    public bool HasBonus(DOAgarBonuses.Bonus bonus)
    {
        return this._bonuses.ContainsKey(bonus) && _bonuses[bonus] != 0;
    }
	// ------------------------
	// -----------------------------------
	#region Validation

	public bool IsMine()
	{
		if (this.test) {
			return true;
		}
		// Compares the string forms of the two NetworkPlayers.
		return this.playerID == Network.player.ToString();
	}

	private void _UpdateWeight()
	{
		// With no circles, the last total weight and main circle are kept.
		if (_circles.Count == 0) return;

		DOAgarPlayerCircle maxCircle = null;
		// The total includes invalid circles, but only valid circles can become the main circle.
		_playerData.weight = 0;

		// get weight
		for (int i = 0; i < _circles.Count; i ++)
		{
			DOAgarPlayerCircle circle = _circles[i];
			if (maxCircle == null)
			{
				if (circle.IsValid())
				{
					maxCircle = circle;
				}
			}
			else if (circle.IsValid() && maxCircle.weight < circle.weight)
			{
				maxCircle = circle;
			}

			_playerData.weight += circle.weight;
		}
        // Score is the highest total weight reached so far.
        this.playerData.score = Mathf.Max(this._playerData.weight, this.playerData.score);
		_mainCircle = maxCircle;
		bool isBig = this._mainCircle != null && 
            (_mainCircle.weight >= DOAgarGameConfig.i.minMassToSplit);
		// Shoot buttons are shown only while the main circle can split.
		_ui.SetActiveShootButtons(isBig);

		_ui.SetScore(_playerData.score);

		if (!this.test && Network.isClient)
		{
			// Unbuffered, so players who join later get the weight only on the next refresh.
			_net.RPC("_UpdateWeightRPC", RPCMode.Others, _playerData.weight);
		}
	}

	[RPC]
	private void _UpdateWeightRPC(float __weight)
	{
		this._playerData.weight = __weight;
	}
	// -----------------------------------
	private IEnumerator IESendCirclesPositions(float time)
	{
		while (true)
		{
			YDebug.Logmode("IESendCirclesPositions");
			_SendCirclesPositions();
			yield return new WaitForSeconds(time);
		}
	}

	private void _SendCirclesPositions()
	{
		// Nothing is sent with no circles.
		if (_circles.Count == 0)
		{
			return;
		}

		// encode
		List<float> xs = new List<float>();
		List<float> ys = new List<float>();
		List<NetworkViewID> ids = new List<NetworkViewID>();

		// xs, ys and ids are parallel arrays indexed by circle.
		for (int i = 0; i < _circles.Count; i++)
		{
			DOAgarPlayerCircle circle = _circles[i];
			xs.Add(circle.transform.position.x);
			ys.Add(circle.transform.position.y);
			ids.Add(circle.net.viewID);
		}

		// Positions go to the server through playersSync, tagged with this controller's view ID.
		DOAgarFFA.i.playersSync.SendPlayerDataToServer(xs.ToArray(), ys.ToArray(), ids.ToArray(), _net.viewID);
	}

	[RPC]
	public void UpdateCirclesPositionsRPC(float[] x, float[] y, NetworkViewID[] ids, NetworkMessageInfo info)
	{
		if (x == null || y == null || ids == null) return;

		// Reads only as many entries as the shortest array holds; lengths 3, 3 and 2 give 2.
		int count = Mathf.Min(ids.Length, Mathf.Min(x.Length, y.Length));
		for (int i = 0; i < count; i++)
		{
			NetworkViewID id = ids[i];
			DOAgarPlayerCircle circle = GetCircleByNetID(id);
			if (circle == null) continue;
			
			// Clients get a target to smooth toward. The server sets the position immediately,
			// keeping each circle's z.
			if (Network.isClient)
			{
				circle.SynchronizeTo(new Vector2(x[i], y[i]));
			}
			else
			{
				circle.transform.position = new Vector3(x[i], y[i], circle.transform.position.z);
			}
		}
	}

	// --------
	private void _SendCirclesWeight()
	{
		// Not sent before sync. Only clients broadcast weights and speeds.
		if (!_isSync) return;

		List<float>				weights 	= new List<float>();
		List<float>				speeds 		= new List<float>();
		List<NetworkViewID> 	ids 		= new List<NetworkViewID>();

		if (_circles.Count == 0) return;

		for (int i = 0; i <  _circles.Count; i ++)
		{
			DOAgarPlayerCircle circle = _circles[i];
			weights.Add(circle.weight);
			speeds.Add(circle.velocity);
			ids.Add(circle.net.viewID);
		}

		if (Network.isClient) {
			_net.RPC("_UpdateCirclesWeightRPC", RPCMode.Others, weights.ToArray(), speeds.ToArray(), ids.ToArray());
		}
	}

	[RPC]
	private void _UpdateCirclesWeightRPC(float[] weights, float[] speeds, NetworkViewID[] ids)
	{
		if (weights == null || speeds == null || ids == null) return;

		// Same shortest-array rule as positions. Unknown IDs are skipped.
		int count = Mathf.Min(ids.Length, Mathf.Min(weights.Length, speeds.Length));
		for (int i = 0; i < count; i++)
		{
			NetworkViewID id = ids[i];
			DOAgarPlayerCircle circle = GetCircleByNetID(id);
			if (circle == null) continue;

			circle.weight = weights[i];
			circle.speed = speeds[i];
		}
	}
	// -------------------
	public DOAgarPlayerCircle GetCircleByNetID(NetworkViewID id)
	{
		// Linear search over every child under _circlesObject, remote ones included. Returns null
		// if there is no match.
		for (int l = _circlesObject.transform.childCount, j = 0; j < l; j ++) {
			DOAgarPlayerCircle circle = _circlesObject.transform.GetChild(j).GetComponent<DOAgarPlayerCircle>();
			if (circle.net.viewID == id) {
				return circle;
			}
		}
		return null;
	}

	private IEnumerator IEUpdateCirclesWeight(float time)
	{
		while (true)
		{
			_UpdateCircleWeights();
			yield return new WaitForSeconds(time);
		}
	}

	private void _UpdateCircleWeights()
	{
		for (int i = 0; i < _circles.Count; i ++)
		{
			_UpdateCircleWeight (_circles[i]);
		}

		if (!test)
		{
			// Weights are broadcast after decay and before the total is recomputed.
			_SendCirclesWeight();
		}

		_UpdateWeight();
	}

	private void _UpdateCircleWeight (DOAgarPlayerCircle circle) {
		// Weights at or below startMassDecrease stay the same. Above it, each tick multiplies by 1
		// − massDecrease × weightRefreshPeriod, so 0.002 × 1 loses 0.2%.
		if (circle.weight <= DOAgarGameConfig.i.startMassDecrease) {
			circle.weight *= (1);
		} else {
			circle.weight *= (1 - DOAgarGameConfig.i.massDecrease * DOAgarGameConfig.i.weightRefreshPeriod);
		}
	}
	#endregion

	void OnDestroy()
	{
		// CancelInvoke matches by method name, so these strings must match the names used when
		// invoking.
		CancelInvoke("_SendCirclesWeight");
		CancelInvoke("_SendCirclesPositions");
		CancelInvoke("_UpdatingCameraSize");
		CancelInvoke("_UpdateCircleWeights");
	}
}
