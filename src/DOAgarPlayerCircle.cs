/*
 * Runs one networked circle of a player under Unity's legacy networking. The owner is the peer
 * whose Network.player matches playerID, or any peer in test mode. It builds a direction each
 * Update from queued vectors plus a pull toward the camera, and applies that direction as
 * Rigidbody2D velocity in FixedUpdate. Other peers detect hits such as food, saws, bombs and
 * bonuses, and forward them to the owner with _net.RPC(..., player). Spawning networked objects
 * goes to RPCMode.Server, and test mode calls every RPC locally. Weight sets scale, mass and
 * speed, and remote copies follow through SynchronizeTo and SyncPosition.
 */
using UnityEngine;


public class DOAgarPlayerCircle : MonoBehaviour
{
  [SerializeField]
  private bool _test;

  public bool test
  {
    get { return _test; }
  }

#region Net
  [SerializeField]
  private NetworkView _net;

  public NetworkView net 
  {
    get { return _net; }
  }

  /// <summary>
  /// Reads through _playerController, so it throws until InitializePlayer has set the controller.
  /// </summary>
  public string playerID
  {
    get { return _playerController.playerID; }
  }

  /// <summary>
  /// The NetworkPlayer that owner-targeted RPCs such as Yum, SawRPC and BoomRPC are addressed to.
  /// </summary>
  public NetworkPlayer player
  {
    get { return _playerController.player; }
  }

  [SerializeField]
  private SpriteRenderer _face;


  [SerializeField]
  private DOAgarCircleTrigger _trigger;

  [SerializeField]
  private DOAgarPlayerCircleFace _circleFace;

  //Mass and speed
  private DOAgarPlayerController _playerController;
  
  public DOAgarPlayerController playerController
  {
    get { return _playerController; }
  }

  [SerializeField]
  private float _weight;

  public float weight
  {
    get { return _weight; }
    set { _SetWeight(value); }
  }

  [SerializeField]
  private float _speed;

  private Rigidbody2D _rb;

  [SerializeField]
  private DOAgarPlayerCircleAdapter _adapter;
  
  public DOAgarPlayerCircleAdapter adapter
  {
    get { return _adapter;}
  }
  
  [SerializeField]
  private Gartera.YVectorControl _vectorControl;

  /// <summary>
  /// On the owner _speed is only recomputed by _UpdateSpeed, so outside writes reach only non-owned
  /// copies.
  /// </summary>
  public float speed {
    get { return _speed; }
    set {
      // дуже дивно, але клієнт пише в спід ходу
      // ніби він пише в непідконтрольного йому кружка
      if (!IsMine()) 
      {
        _speed = value;
      }
    }
  }

  /// <summary>
  /// Bonus speed summed by AdditionalSpeed and added after the minimum-speed clamp.
  /// </summary>
  private float _addSpeed;
  /// <summary>
  /// Written in Update and read in FixedUpdate, so physics always uses the last frame's direction.
  /// </summary>
  private Vector3 _resultVector;

  public float velocity
  {
    get
    {
      return _rb.velocity.magnitude;
    }
  }

  public DOAgarPlayerCircleFace face
  {
    get { return _circleFace; }
  }

  private float _unionTime;
  private float _curUnionTime;


#endregion Net

  [SerializeField]
  private float _speedPeriod = 15f;

  /// <summary>
  /// Scale is sqrt(weight) / _sizePeriod; weight 400 gives scale 2 and Radius() 1.
  /// </summary>
  [SerializeField]
  private float _sizePeriod = 10f;

  [SerializeField]
  private float _aroundSpeed = 35f;

  /// <summary>
  /// Multiplies the camera-pull vector from _GetCenterVector.
  /// </summary>
  [SerializeField]
  private float _centerPower = 1f;


  private bool _isDestroyed;

  public bool isDestroyed
  {
    get { return _isDestroyed; }
  }


  [SerializeField]
  private GameObject _playerBallObject;


  /// <summary>
  /// Above this weight, Yum ignores food unless it comes from a player ball.
  /// </summary>
  [SerializeField]
  private float _maxWeight4Small = 10000f;

  /// <summary>
  /// Share of the weight lost in BoomRPC that is shot out as balls.
  /// </summary>
  [SerializeField]
  private float _bombWeightLoss = .8f; 

  private bool _isActive = true;

  /// <summary>
  /// The owner keeps _clientCollider2D and destroys this one in _ClientInitialize.
  /// </summary>
  [SerializeField]
  private CircleCollider2D _collider2D;

  [SerializeField]
  private CircleCollider2D _clientCollider2D;

  //Interpolation
  private float _lastReceiveDelta = 0f;
  private float _lastReceive = 0f;
  private float _curLerp = 0f;
  
  [SerializeField]
  private float _lerpSpeed = 0.13f;

  [SerializeField]
  private float _interpolateSpeed = 0.9f;

  [SerializeField]
  private float _extrapolationSpeed = 1.2f;  


  /// <summary>
  /// Start and target of the remote interpolation that SyncPosition walks between.
  /// </summary>
  private Vector3 _lastPosition = Vector3.zero;
  private Vector3 _newPosition = Vector3.zero;

  private float _syncCurTime = 0f;
  private float _syncStartTime = 0f;

  [SerializeField]
  private DOAgarPlayerCircleInterpolation _inter;

  [SerializeField]
  private bool _isSyncPos;


  /// <summary>
  /// Minimum seconds between hard position snaps when _isSyncPos is on.
  /// </summary>
  [SerializeField]
  private float _syncTime = 1f;

  private float _lastSyncTime = 0f;

  void Awake()
  {
    
  }

  /// <summary>
  /// _Initialize must run before the IsMine check, because IsMine is false while the controller is
  /// null.
  /// </summary>
  public void InitializePlayer(DOAgarPlayerController __playerController, DOAgarPlayerCircleAdapter __adapter)
  {
    _adapter = __adapter;

    _Initialize(__playerController);
    if (IsMine())
    {
      _ClientInitialize();
    }else{
      _OtherInitialize();
    }
  }

  private void _ClientInitialize()
  {
    _clientCollider2D.enabled = true;
    Destroy(_collider2D);

    transform.position = new Vector3(transform.position.x,
    transform.position.y,
    transform.position.z - 0.2f);

    // Broadcasts this circle's active state every 0.2 s, starting after 0.1 s; the broadcast is
    // skipped in test mode.
    if (!_test)
      InvokeRepeating("_SendVisibility", .1f, .2f);
  }

  /// <summary>
  /// The server makes remote circles kinematic and removes their physics collider. Clients treat
  /// teammates as kinematic "Mine" objects and strip physics from all other circles.
  /// </summary>
  private void _OtherInitialize()
  {    
    if (!Network.isServer)
    {      
      // The && makes _OtherTeamInitialize run only in team games; it returns false for another
      // team, which falls through to the FFA setup.
      if (DOAgarApp.i.type == DOAgarGameServerParameters.Type.TEAM
        && _OtherTeamInitialize()) 
      {
      }
      else
      {
        _OtherFFAInitialize();        
      }      
    }else
    {
      Destroy(_collider2D);
      _rb.isKinematic = true;
    }  
    
  }

  private bool _OtherTeamInitialize()
  {
    if (playerController.playerData.config.team !=
      DOAgarFFA.i.playerController.playerData.config.team) 
    {
      return false;
    }

    _rb.simulated = true;
    _rb.isKinematic = true;
    gameObject.layer = LayerMask.NameToLayer("Mine");

    Destroy(_collider2D);

    return true;
  }

  private void _OtherFFAInitialize()
  {
    _rb.simulated = false;
    _trigger.gameObject.SetActive(false);
    Destroy(_collider2D);
    Destroy(_clientCollider2D);
  }

  /// <summary>
  /// _rb must be fetched and the controller stored first, because the layer, color and face setup
  /// all read them.
  /// </summary>
  private void _Initialize(DOAgarPlayerController __playerController)
  {          
    _rb = GetComponent<Rigidbody2D>();     
    _InitializePlayerController(__playerController);  
    _InitializeLayer();
    _InitializeColor();
    _circleFace.Initialize(this);
  }

  /// <summary>
  /// Remote circles go on "OtherPlayer" on the server or in test mode, and on "Enemy" on other
  /// clients; the owner's layer is left unchanged.
  /// </summary>
  private void _InitializeLayer()
  {
    if (!IsMine())
    {
      if (_test || Network.isServer)
      {
        gameObject.layer = LayerMask.NameToLayer("OtherPlayer");
      }else
      {
        gameObject.layer = LayerMask.NameToLayer("Enemy");
      }
    }
  }

  private void _InitializePlayerController(DOAgarPlayerController __playerController)
  {
    _playerController = __playerController;    
    _test = _playerController.test;
  }

  

  private void _InitializeColor()
  {
    _face.color = _playerController.playerData.config.color;    
  }

  /// <summary>
  /// Compares the string form of the local NetworkPlayer with the controller's playerID.
  /// </summary>
  public bool IsMine()
  {
    if (_playerController == null) return false;

    if (_test) return true;
    return Network.player.ToString() == _playerController.playerID;
  }
  
  /// <summary>
  /// The mode is sent as an int and cast back to DOAgarSaw.Mode in SawRPC.
  /// </summary>
  public void SawOnServer(NetworkViewID id, DOAgarSaw.Mode mode = DOAgarSaw.Mode.SAW)
  {
    if (!_test)
    {
      _net.RPC("SawRPC", player, id, (int)mode);
    }else
    {
      SawRPC(id, (int)mode);
    }
  }

  [RPC]
  public void SawRPC(NetworkViewID id, int modenumber)
  {
    NetworkView view = NetworkView.Find(id);
    Vector3 pos = Vector3.zero;
    // If the saw's view is not found, pos stays at the origin and the hit is still handled with
    // that position.
    if (view != null) 
    {
      pos = view.transform.position;
    }else
    {
      Debug.Log("NULL NetID: "+id);
    }
    DOAgarSaw.Mode mode = (DOAgarSaw.Mode)modenumber;

    switch (mode)
    {
      case DOAgarSaw.Mode.SAW:
        _CheckForSawOnCircle(pos.x, pos.y, id);
        break;
      case DOAgarSaw.Mode.BONUSSAW:
        _BonusSawOnCircle(pos.x, pos.y);
        break;
    }
  }

  private void _BonusSawOnCircle(float x, float y)
  {
    // Direction runs from the saw to the circle; a saw at (1,0) and a circle at (3,0) give (2,0).
    Vector2 direction = new Vector2(-x, -y);
    direction.x += transform.position.x;
    direction.y += transform.position.y;
    _playerController.SawCircle(this, direction, 2);
  }

  private void _CheckForSawOnCircle(float x, float y, NetworkViewID sawid)
  {
    // A player already at the circle limit cannot split, so the saw takes a share instead; weight
    // 1000 with yumCoef 0.3 leaves 700 and hands 300 to the saw, or less if minWeight clamps it.
    if (_playerController.IsFull())
    {
      NetworkView view = NetworkView.Find(sawid);
      if (view == null) return;
      DOAgarSaw saw = view.GetComponent<DOAgarSaw>();

      float splittedWeight = _weight;
      _SetWeight(_weight*(1f - saw.yumCoef));
      saw.YumFull(splittedWeight - _weight, transform.position);
    }else
    {
      _SawOnCircle(x, y);
    }
  }

  /// <summary>
  /// Same away-from-saw direction as _BonusSawOnCircle, doubled before the split.
  /// </summary>
  private void _SawOnCircle(float x, float y)
  {    
    Vector2 direction = new Vector2(-x, -y);
    direction.x += transform.position.x;
    direction.y += transform.position.y;
    _playerController.SplitCircleIntoEqualParts(this,
      DOAgarGameConfig.i.maxCirclePerPlayer, 
      2 * direction, DOAgarPlayerController.SplitMode.NONE);
  }

  /// <summary>
  /// Size is updated on every peer, but mass and speed only on the owner; weight 4000 gives mass 2.
  /// </summary>
  private void _SetWeight(float __weight)
  {
    _weight = Mathf.Max(__weight, DOAgarGameConfig.i.minWeight);  
    _UpdateSize();

    if (!IsMine()) return;

    _rb.mass = Mathf.Sqrt(_weight / 1000f);
    _UpdateSpeed();
  }

  private void _UpdateSize()
  {
    Vector3 scale = transform.localScale;
    
    scale.x = scale.y =
       Mathf.Sqrt(_weight) / _sizePeriod;

    transform.localScale = scale;
  }

  /// <summary>
  /// Below ignoreWeightSpeed the speed is flat; otherwise it falls with sqrt(weight). With
  /// startSpeed 20 and weight 900 the result is 20 - 30/15 = 18, clamped to minSpeed and then
  /// raised by _addSpeed.
  /// </summary>
  private void _UpdateSpeed()
  {
    if (_weight < DOAgarGameConfig.i.ignoreWeightSpeed)
    {
      _speed = DOAgarGameConfig.i.startSpeed + _addSpeed;
      return;
    }

    _speed = DOAgarGameConfig.i.startSpeed - 
      Mathf.Sqrt(_weight) / _speedPeriod;

    if (_speed < DOAgarGameConfig.i.minSpeed)
      _speed = DOAgarGameConfig.i.minSpeed;

    _speed += _addSpeed;
  }

  /// <summary>
  /// Update and FixedUpdate run only on the owner, and only while the circle is active.
  /// </summary>
  void Update()
  {   
    if (!IsMine() || !IsValid()) return;

    _UpdateMovement();    
  }

  void FixedUpdate()
  {
    if (!IsMine() || !IsValid()) return;

    _UpdateMovementFixed(Time.fixedDeltaTime);
  }

  /// <summary>
  /// Takes effect the next time _UpdateSpeed runs, which happens on a weight change.
  /// </summary>
  public void AdditionalSpeed(float __addspeed)
  {
    _addSpeed += __addspeed;
  }

  public void AddMoveVector(Vector3 vector)
  {
    _vectorControl.AddToSum(vector);
  }

  public void AddVariableVector(Vector3 vector, float time)
  {
    // Step is the vector divided by time, so (4,0,0) over 2 gives (2,0,0).
    Vector3 step = new Vector3(vector.x / time, vector.y / time, vector.z / time);
    _vectorControl.AddVariableVector(vector, step);
  }

  /// <summary>
  /// The camera pull both nudges the circle sideways and joins the sum; the result is snapshotted,
  /// then the sum is cleared so each frame starts fresh.
  /// </summary>
  private void _UpdateMovement()
  {  
    Vector3 centerVector = _GetCenterVector(Time.deltaTime);
    _MoveAroundCenter(centerVector, Time.deltaTime, _aroundSpeed);
    _vectorControl.AddToSum(centerVector);
    _resultVector = _vectorControl.result;
    _vectorControl.ResetSum();
  }

  private void _UpdateMovementFixed(float delta)
  {         
    // Velocity is the frame's direction times _speed times the fixed step.
    Vector3 newVelocity = _resultVector * _speed * delta;
    _rb.velocity = new Vector2(newVelocity.x, newVelocity.y); 
    newVelocity.z = 0; 
  }

  /// <summary>
  /// The pull grows with distance from the camera and with frame time; z is dropped so it stays
  /// planar.
  /// </summary>
  private Vector3 _GetCenterVector(float delta)
  {
    Vector3 vector = _playerController.camera.transform.position;
    vector -= transform.position;
    vector.z = 0;

    return vector * _centerPower * delta;
  }

  /// <summary>
  /// Rotates the vector counterclockwise by angle degrees, so (1,0) at 90 becomes (0,1), then
  /// translates the circle by it scaled by delta.
  /// </summary>
  private void _MoveAroundCenter(Vector2 __center, float delta ,float angle = 30f)
  {    
    Vector2 center = __center;  
    float rad = angle * Mathf.Deg2Rad;
    float sin = Mathf.Sin(rad);
    float cos = Mathf.Cos(rad);
    float x =  center.x;
    float y = center.y;
    center.x = x * cos - y * sin;
    center.y = x * sin + y * cos;

    transform.Translate(center * delta);
  }

  /// <summary>
  /// Routes food to the owner, or applies it directly in test mode.
  /// </summary>
  public void ServerYum(float __weight, bool isPlayerBall = false)
  {
    if (_test)
    {
      Yum(__weight, isPlayerBall);
    }
    else
    {
      _net.RPC("Yum", player, __weight, isPlayerBall);
    }
  }

  public void ServerYumPlayer(float __weight)
  {
    if (_test)
    {
      YumPlayer(__weight);
    }
    else
    {
      Gartera.YDebug.Logmode("ServerYumPlayer: "+__weight);
      _net.RPC("YumPlayer", player, __weight);
    }
  }

  [RPC]
  public void Yum(float __weight, bool isPlayerBall = false)
  {
    if (!_test && !IsMine())
    {
      return;
    }
    //слишком большой
    if (_weight > _maxWeight4Small && !isPlayerBall)
    {
      return;
    }

    _weight += __weight;
    _playerController.Yum(__weight, _weight);
  }

  [RPC]
  public void YumPlayer(float __weight)
  {
    if (!_test && !IsMine())
    {
      return;
    }

    Gartera.YDebug.Logmode("Yum player: "+__weight);
    _weight += __weight;
    _UpdateSize();
    _playerController.Yum(__weight, _weight);
  }

  public void StartUnion()
  {
    gameObject.layer = LayerMask.NameToLayer("Mine");
  }

  public void SetUnionMode()
  {
    gameObject.layer = LayerMask.NameToLayer("OtherPlayer");
  }

  /// <summary>
  /// Ignored if either circle is already destroyed, so a merge cannot happen twice.
  /// </summary>
  public void Union(DOAgarPlayerCircle _son)
  {
    if (_isDestroyed || _son.isDestroyed) return; 
    
    _playerController.Union(this, _son);
  }  

  /// <summary>
  /// The flag is set before routing so repeated calls do nothing; a non-owner asks the owner to do
  /// the network destroy.
  /// </summary>
  public void CallDestroy()
  {
    if (_isDestroyed)
    {
      return;
    }

    _isDestroyed = true;
    if (IsMine())
    {
      DestroyCircleOwnerRPC();
    }else
    {
      _net.RPC("DestroyCircleOwnerRPC", player);
    }
  }

  [RPC]
  public void DestroyCircleOwnerRPC()
  {
    Remove();
    if (!_test)
    {      
      _RemoveRPCs();
      Network.Destroy(_net.viewID);
    }else{
      Destroy(gameObject);
    }
  }

  private void _RemoveRPCs()
  {
    Network.RemoveRPCs(_adapter.net.viewID);
    Network.RemoveRPCs(_net.viewID);
  }

  private void Remove()
  {
    _isDestroyed = true;
    _playerController.RemoveCircle(this);
  }
  
  [RPC]
  private void DestroyCircleRPC()
  {    
    Remove();       
    _RemoveRPCs();       
    Network.Destroy(_net.viewID); 
  }

  /// <summary>
  /// Stops the visibility broadcast and marks the adapter empty.
  /// </summary>
  void OnDestroy()
  {
    CancelInvoke("_SendVisibility");    
    _adapter.Empty();
  }

  /// <summary>
  /// A negative coef means the configured shootMass is used; weight 500 with coef 0.1 shoots a ball
  /// of 50.
  /// </summary>
  public void Shoot(Vector3 moveDirect, float coef = -.1f)
  {   
    if (coef < 0)
    {
      coef = DOAgarGameConfig.i.shootMass;
    }

    if (_weight < DOAgarGameConfig.i.minMassToShoot)
    {
      return;
    }

    float ballWeight = _weight * coef;    
    
    ShootMass(moveDirect, ballWeight);
  }

  /// <summary>
  /// The shooter loses the weight locally first; the ball itself is always spawned on the server,
  /// or locally in test mode.
  /// </summary>
  public void ShootMass(Vector3 moveDirect, float _ballWeight) 
  {   
    _SetWeight(_weight - _ballWeight);
    
    if (!_test && Network.isClient)
    {
      _net.RPC("OnServerShootRPC", RPCMode.Server, moveDirect, _ballWeight);
    }else{
      OnServerShootRPC(moveDirect, _ballWeight);
    }
  }

  [RPC]
  public void OnServerShootRPC(Vector3 moveDirect, float weight)
  {    
    GameObject ballGO = null;
    Vector3 pos = transform.position;
    if (_test)
    {
      ballGO = Instantiate(_playerBallObject, pos, Quaternion.identity) as GameObject;      
    }else
    {
      ballGO = Network.Instantiate(_playerBallObject, pos, Quaternion.identity, 0) as GameObject;      
    }  
    
    // Launches the ball along moveDirect; when it comes to rest, _OnBallVelocityZero moves its
    // trigger to "SmallBall".
    ballGO
     .GetComponent<Gartera.YRigidbodyTranslate>()
     .Translate(moveDirect, _OnBallVelocityZero);

     ballGO.GetComponent<DOAgarPlayerBall>().SetWeight(weight);
  }

  private void _OnBallVelocityZero(GameObject ball)
  {
    ball.GetComponent<DOAgarPlayerBall>()
      .trigger.gameObject.layer = LayerMask.NameToLayer("SmallBall");
  }

  public void PickupBonus(DOAgarBonuses.Bonus bonus)
  {
    if (_test)
    {
      _PickupBonusRPC((int)bonus);
    }else
    {
      _net.RPC("_PickupBonusRPC", player, (int)bonus);
    }
  }

  [RPC]
  private void _PickupBonusRPC(int bonusNumber)
  {
    DOAgarBonuses.Bonus bonus = (DOAgarBonuses.Bonus)bonusNumber;
    _playerController.PickupBonus(bonus, this);
  }

  public void DelayBomb()
  {
    if (_test)
    {
      _InstantiateBombRPC();
    }else
    {
      _net.RPC("_InstantiateBombRPC", RPCMode.Server);
    }
  }

  public void Boom(float __power, float shootPower = -.1f)
  {
    if (_test)
    {
      BoomRPC(__power, shootPower);
    }else
    {
      _net.RPC("BoomRPC", player, __power, shootPower);
    }
  }

  /// <summary>
  /// Example: weight 1000 and power 4 give newWeight 250, so (750 × 0.8) = 600 is shed. It is split
  /// into maxBoomNumber balls, or into fewer balls of minShootMass if each would be smaller. Each
  /// ball's weight comes off through ShootMass.
  /// </summary>
  [RPC]
  public void BoomRPC(float power, float shootPower = -.1f)
  {    
    if (shootPower < 0)
    {
      shootPower = DOAgarGameConfig.i.massShootPower;
    }
    
    float newWeight = Mathf.Max(DOAgarGameConfig.i.minWeight, _weight / power);

    float disWeight = Mathf.Max((_weight - newWeight)*_bombWeightLoss, 
      DOAgarGameConfig.i.minShootMass);

    int number = DOAgarBonuses.i.maxBoomNumber;

    float ballWeight = disWeight / number;

    float minShootWeight = DOAgarGameConfig.i.minShootMass;

    if (ballWeight <  minShootWeight)
    {
      number = (int)(disWeight / minShootWeight);
      ballWeight = minShootWeight;
    }

    if (number == 0) return;

    _ShootBoomMass(number, ballWeight, shootPower);
  }

  /// <summary>
  /// Spreads balls evenly around the circle, starting straight up (sin for x, cos for y); each is
  /// pushed at 75–100% of the power plus the diameter.
  /// </summary>
  private void _ShootBoomMass(int __number, float __weight, float __power)
  {
    float spread = 360f / __number;
    Vector2 axis = new Vector2(1,0);
    for (int i = 0 ; i < __number ; i++)
    {
      axis = new Vector2(Mathf.Sin(Mathf.Deg2Rad*spread*i),
       Mathf.Cos(Mathf.Deg2Rad*spread*i));
      axis = Gartera.YMathf.AdaptVectorToPower(axis, 
        __power * Random.Range(0.75f, 1f) + 2*Radius());
      //Приходится учитывать радиус
      //иначе может попадать на оболочку мяча
      ShootMass(axis, __weight);
    }
  }    
 
  /// <summary>
  /// Runs on the server so the bomb is network-instantiated once.
  /// </summary>
  [RPC]
  private void _InstantiateBombRPC()
  {
    DOAgarBomb bomb = _CreateBomb();
    bomb.Initialize(this);
  }

  private DOAgarBomb _CreateBomb()
  {
    GameObject go = null;

    if (_test)
    {
      go = Instantiate(DOAgarBonuses.i.bombPrefab, 
        transform.position,
       Quaternion.identity) as GameObject;
    }else
    {
      go = Network.Instantiate(DOAgarBonuses.i.bombPrefab, 
        transform.position, 
        Quaternion.identity, 0) as GameObject;
    }

    return go.GetComponent<DOAgarBomb>();
  }

  public void UseSaw()
  {
    if (_test)
    {
      _InstantiateBonusSawRPC();
    }else
    {
      _net.RPC("_InstantiateBonusSawRPC", RPCMode.Server);
    }
  }

  [RPC]
  private void _InstantiateBonusSawRPC()
  {
    Vector3 pos = transform.position;
    // Uses the prefab's depth instead of the circle's.
    pos.z = DOAgarBonuses.i.sawPrefab.transform.position.z;
    DOAgarBonusSaw saw = _CreateBonusSaw(pos);
    saw.Initialize(this);
  }

  private DOAgarBonusSaw _CreateBonusSaw(Vector3 pos)
  {
    GameObject go = null;

    if (_test)
    {
      go = Instantiate(DOAgarBonuses.i.sawPrefab,
        pos, Quaternion.identity) as GameObject;
    }else
    {
      go = Network.Instantiate(DOAgarBonuses.i.sawPrefab, 
        pos, 
        Quaternion.identity, 0) as GameObject;
    }

    return go.GetComponent<DOAgarBonusSaw>();
  }

  public void SawDeactivate()
  {
    if (_test)
    {
      _SawDeactivateRPC();
    }else
    {
      _net.RPC("_SawDeactivateRPC", player);
    }
  }

  [RPC] 
  private void _SawDeactivateRPC()
  {
    _playerController.SawDeactivate();
  }

  /// <summary>
  /// Routes itself: a non-owner forwards the same RPC to the owner, which applies the pizza.
  /// </summary>
  [RPC]
  public void PizzaPRC()
  {
    if (IsMine())
    {
      _playerController.UsePizzaOnCircle(this);
    }else
    {
      _net.RPC("PizzaPRC", player);
    }
  }

  public void DelayPizza() 
  {
    Debug.Log("DelayPizza circle");
    if (_test)
    {
      _InstantiatePizzaRPC();
    }else{
      _net.RPC("_InstantiatePizzaRPC", RPCMode.Server);
    }
  }

  private DOAgarPizza _CreatePizza()
  {
    GameObject go = null;

    if (_test)
    {
      go = Instantiate(DOAgarBonuses.i.pizzaPrefab, 
        transform.position,
       Quaternion.identity) as GameObject;
    }else
    {
      go = Network.Instantiate(DOAgarBonuses.i.pizzaPrefab, 
        transform.position, 
        Quaternion.identity, 0) as GameObject;
    }

    return go.GetComponent<DOAgarPizza>();
  }

  [RPC]
  private void _InstantiatePizzaRPC()
  {
    DOAgarPizza pizza = _CreatePizza();
    pizza.Initialize(this);
  }

  /// <summary>
  /// After time seconds the layer returns to "Mine", whatever it was before.
  /// </summary>
  public void FantomMode(float time)
  {
    gameObject.layer = LayerMask.NameToLayer("PlayerBall");
    Invoke("_FantomModeOff", time);
  }

  private void _FantomModeOff()
  {
    gameObject.layer = LayerMask.NameToLayer("Mine");
  }

  public bool isActive 
  {
    get { return _isActive; }
    set { SetIsActive(value); }
  }

  /// <summary>
  /// Half the x scale, matching the sqrt(weight)/_sizePeriod sizing.
  /// </summary>
  public float Radius()
  {
    return transform.localScale.x / 2;
  }

  /// <summary>
  /// The face toggles on every peer. The owner also toggles the trigger and physics, clearing
  /// movement when hiding, and the server toggles the client collider.
  /// </summary>
  public void SetIsActive(bool active)
  {
    _isActive = active;
    _face.gameObject.SetActive(active);
    if (IsMine())
    {
      _trigger.gameObject.SetActive(active);
      if (!active)
      {    
        _ResetMovement();    
        _rb.simulated = false;
      }else
      {
        _rb.simulated = true;
      }
    }

    if (Network.isServer)
    {
      if (!active)
      {
        _clientCollider2D.enabled = false;
      }else
      {       
        _clientCollider2D.enabled = true;
      }
    }
  }
  
  public bool IsValid()
  {
    return gameObject.activeSelf && _isActive;
  }

  private void _ResetMovement()
  {
    Gartera.YDebug.Logmode("ResetMovement");
    _vectorControl.Reset();
    _rb.velocity = Vector2.zero;
  }

  /// <summary>
  /// A non-owner forwards the request to the owner.
  /// </summary>
  public void SetVisible(bool visible)
  {    
    if (_test || IsMine())
    {
      _SetVisibleRPC(visible);
    }else
    {    
      _net.RPC("_SetVisibleRPC", player, visible);
    }
  }

  [RPC]
  private void _SetVisibleRPC(bool visible)
  {
    isActive = visible;
  }

  /// <summary>
  /// Snaps straight to pos on the first update, or on each _syncTime period when _isSyncPos is set.
  /// Otherwise it sets an overshooting target: last (0,0) and received (10,0) with 1.2 give (12,0).
  /// The lerp step is the fixed step divided by the refresh interval times _interpolateSpeed, so
  /// 0.02 s over 0.1 s times 0.9 gives 0.18.
  /// </summary>
  public void SynchronizeTo(Vector2 pos)
  {
    if ((_isSyncPos && Time.time - _lastSyncTime >= _syncTime) 
      || justCreated)
    {
      transform.position = _newPosition = _lastPosition = 
        new Vector3(
            pos.x, 
            pos.y, 
            transform.position.z
        );
       _lastSyncTime = Time.time;
      justCreated = false;
      return;
    }   
    _lastPosition = transform.position;
    
    _newPosition = 
      new Vector3(
        pos.x, 
        pos.y, 
        transform.position.z
    );
    Vector3 dis = (_newPosition - _lastPosition) * _extrapolationSpeed;
    
    _newPosition = _lastPosition + dis;
    
    _lastReceiveDelta = Time.time - _lastReceive;
    _lastReceive = Time.time;
    
    _lerpSpeed = Time.fixedDeltaTime/(1/DOAgarGameConfig.i.positionRefreshRate) * _interpolateSpeed;    
    _curLerp = 0f;    
  }

  /// <summary>
  /// Set by the adapter so the first SynchronizeTo snaps instead of interpolating.
  /// </summary>
  public bool justCreated
  {
    get;
    set;
  } 
 
  public void SyncPosition(float delta)
  {
    // _curLerp keeps growing, but Vector3.Lerp clamps it to 1, so the circle rests at the target
    // until the next SynchronizeTo resets it.
    _curLerp += _lerpSpeed;
    transform.position = Vector3.Lerp(
      _lastPosition, 
      _newPosition, 
      _curLerp);    
  }  

  private void _SendVisibility()
  {
    if (_test || _playerController == null || _isDestroyed) 
      return;
    
    // Only clients broadcast, so the server never echoes visibility.
    if (Network.isClient)
    {
      _net.RPC("_UpdateVisibilityRPC", RPCMode.Others, _isActive);
    }
  }

  [RPC]
  private void _UpdateVisibilityRPC(bool visible)
  {    
    isActive = visible;
  }
}
