/*
 * Creates a player's circles on every peer. CreateNewCircle allocates view IDs, builds the circle
 * locally, then replays the same creation on the other peers through an RPC that is buffered by
 * default. On every peer, CreateAndInitCircle instantiates the prefab, marks it justCreated,
 * assigns the view ID and weight, initializes it and registers it with the controller. Initialize
 * must run first, and the circle's OnDestroy marks the adapter empty again.
 */
using UnityEngine;

public class DOAgarPlayerCircleAdapter : MonoBehaviour
{
  [SerializeField]
  private bool _test;

  public bool test
  {
    get { return _test; }
  }

  [SerializeField]
  private NetworkView _net;

  public NetworkView net
  {
    get { return _net; }
  }

  private DOAgarPlayerController _playerController;
  private DOAgarPlayerCircle _circle;
  private bool _isEmpty;

  public bool isEmpty 
  {
    get { return _isEmpty; }
  }

  public DOAgarPlayerCircle circle 
  {
    get { return _circle; }
  }

  public void Initialize(DOAgarPlayerController __playerController)
  {
    _playerController = __playerController;
    _test = _playerController.test;
    _isEmpty = true;
  }

  public void Empty()
  {
    _isEmpty = true;
  }

  public DOAgarPlayerCircle CreateNewCircle(Vector3 pos, 
  float __weight, RPCMode rpcMode = RPCMode.OthersBuffered)
  {    
    _isEmpty = false;
    // In test mode both IDs are unassigned; only localID is applied to the circle.
    NetworkViewID netID = _test ? NetworkViewID.unassigned : Network.AllocateViewID();
    NetworkViewID localID = _test ? NetworkViewID.unassigned : Network.AllocateViewID();
    DOAgarPlayerCircle circle = 
      _InstantiateCircle(pos, __weight, netID, localID);
    
    if (!_test)
    {
      _net.RPC("_InstantiateCircle", rpcMode, pos, __weight, netID, localID); 
    }    
    return _circle = circle;    
  }

  [RPC]
  private DOAgarPlayerCircle _InstantiateCircle(Vector3 pos,  
    float __weight, NetworkViewID netID, NetworkViewID localID)
  {    
    return CreateAndInitCircle(pos, 
      __weight, localID);
  }

  public DOAgarPlayerCircle CreateAndInitCircle(Vector3 pos,
   float __weight, NetworkViewID localID)
  { 
    DOAgarPlayerCircle circle = _CreateCircle(pos);
    circle.justCreated = true;
    circle.net.viewID = localID;          
       
    // Runs before InitializePlayer, while IsMine is still false, so only the scale is set here.
    circle.weight = __weight;    
      
    circle.InitializePlayer(
      _playerController, 
      this);
   
    _playerController.AddCircle(circle);    
    return circle;
  }

  private DOAgarPlayerCircle _CreateCircle(Vector3 pos)
  {
    GameObject go = 
       Instantiate(_playerController.circlePrefab, 
       pos, 
       Quaternion.identity) as GameObject;
    
    return go.GetComponent<DOAgarPlayerCircle>();
  }  
}
