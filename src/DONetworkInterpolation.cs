using UnityEngine;

/// <summary>
/// Smooths a remote player's body by rendering it netInterp seconds in the past. It interpolates
/// between buffered states, or extrapolates when no state is new enough.
/// </summary>
public class DONetworkInterpolation : MonoBehaviour
{
    public bool simulatePhysics = true;
    public bool updatePosition = true;
    public float physInterp = 0.1f;
    public float netInterp = 0.2f;

    public float ping;
    public float jitter;
    public string netCode = " (No Connection)";

    public GameObject localPlayer;

    private Rigidbody2D _localRB;

    public bool isResponding = false;

    public NetworkView net;
    public Rigidbody2D rb;

    public DOAgarPlayerCircle circle;

    private int _sendIntervalMs = 0;
    private float _lastSendTime = 0;

    private Vector3 p;
    private Quaternion r;
    private int stateCount = 0;
    /// <summary>
    /// Newest state is at index 0, and older states follow in order.
    /// </summary>
    private State[] states = new State[15];

    void Start()
    {
        _localRB = localPlayer.GetComponent<Rigidbody2D>();

        if (circle.IsMine())
        {
            // Sends every 1/15 s, about 66.7 ms, starting after 0.1 s.
            InvokeRepeating("_SendData", 0.1f, 1f / 15f);
            _lastSendTime = (float)Network.time;
        }
    }

    void FixedUpdate()
    {
        // Destroy takes effect at the end of the frame, so the rest of this step still runs.
        if (circle == null)
            Destroy(this.gameObject);

        if (Network.isServer)
            return;

        //Only update the cached position if so desired
        if (!updatePosition)
            return;

        // Smoothing waits until at least 11 states have arrived.
        if (states[10] == null)
            return;

        //Update network oriented latency readings
        float curPing = ping - ((float)Network.time - states[0].t);
        // Both readings move 0.3 * deltaTime of the way toward the new sample each step, so single
        // spikes are damped.
        jitter = Mathf.Lerp(jitter, Mathf.Abs(curPing), Time.deltaTime * 0.3f);
        ping = Mathf.Lerp(ping, ((float)Network.time - states[0].t), Time.deltaTime * 0.3f);

        // Kinematic, so forces never move it and only the values set below do.
        _localRB.isKinematic = true;
        _localRB.interpolation = RigidbodyInterpolation2D.Interpolate;
        _localRB.simulated = true;

        // With netInterp 0.2 and Network.time 10.0, the target time is 9.8.
        float cacheTime = (float)Network.time - netInterp;

        //If the most recent packet received is newer than the time to cache to, pick between states
        if (states[0].t > cacheTime)
        {

            // The loop stops at the first state at or before the target time, or at the oldest
            // one.
            for (int i = 0; i < stateCount; i++)
            {
                if (states[i] == null)
                    continue;

                // Find and interpolate between the most recent and previous states to your cache time
                if (states[i].t <= cacheTime || i == stateCount - 1)
                {

                    //Lerp the last update to newest received messages until we catch up
                    State lhs = states[Mathf.Max(i - 1, 0)];
                    State rhs = states[i];

                    // lhs is the newer state and rhs the older one. Example: lhs.t 1.0, rhs.t 0.9,
                    // target 0.95 give t 0.5.
                    float length = lhs.t - rhs.t;
                    float t = 0.0F;

                    // Near-equal timestamps keep t at 0 instead of dividing by almost zero.
                    if (length > 0.0001f)
                        t = (cacheTime - rhs.t) / length;

                    //Simulate physics while lerping the remote player's position
                    if (simulatePhysics)
                    {
                        // Moves only physInterp (10%) of the way from rb toward the target each
                        // step.
                        _localRB.position = Vector3.Lerp(rb.position, Vector3.Lerp(rhs.p, lhs.p, t), physInterp);
                        // Velocity comes from lhs and the next older state.
                        _localRB.velocity = ((lhs.p - states[i + 1].p) / (lhs.t - states[i + 1].t));
                    }

                    //Or simply update the cached player position without simulating physics
                    else
                    {
                        _localRB.position = Vector3.Lerp(rhs.p, lhs.p, t);
                    }

                    //We have a response yay!
                    isResponding = true;

                    //Clear out the network code
                    netCode = string.Empty;

                    return;
                }
            }

        }

        //Otherwise extrapolate from the most recent states
        else
        {
            //Predict what the next state should be
            float extrapTime = cacheTime - states[0].t;

            //If the current time minus the most recent packet is less then extrapolate
            if (extrapTime < 1.0F && states[0] != null && states[1] != null)
            {
                // With physics simulated, position is not set here.
                if (!simulatePhysics)
                {
                    // Continues along the line through the two newest states for extrapTime
                    // seconds.
                    _localRB.position = states[0].p + ((states[0].p - states[1].p) / (states[0].t - states[1].t) * extrapTime);
                }

                // We are responding, yay!
                isResponding = true;

                if (extrapTime < 0.50f)
                {
                    netCode = ">";
                }

                //Show a network code if the start latency is increasing
                else
                {
                    netCode = " (Delayed)";
                }

            }
            else
            {
                // Show a big fat network code that we're not responding, extrapolating for the time allotted only!
                netCode = " (Not Responding)";

                // Not responding because of the extrapolation allotted time
                isResponding = false;
            }
        }

        // The time check skips division by zero or by a negative interval.
        if (simulatePhysics && states[0].t > states[2].t)
        {
            rb.velocity = ((states[0].p - states[2].p) / (states[0].t - states[2].t));
        }
    }

    public void UpdatePosition()
    {
    }

    /// <summary>
    /// _sendIntervalMs is updated only where this runs. While it stays 0, received timestamps are used unchanged.
    /// </summary>
    private void _SendData()
    {
        if (circle == null)
            return;

        _sendIntervalMs = (int)((Network.time - _lastSendTime) * 1000);
        _lastSendTime = (float)Network.time;

        net.RPC("_SyncData", RPCMode.Others, circle.transform.position);
    }

    [RPC]
    private void _SyncData(Vector3 __p, NetworkMessageInfo info)
    {
        if (Network.isServer)
            return;

        // A state no newer than states[0] is dropped, though stateCount still grows.
        State newState = new State(__p, Quaternion.identity, (float)info.timestamp - (this._sendIntervalMs > 0 ? (this._sendIntervalMs / 1000f) : 0f));
        if (stateCount == 0)
            states[0] = newState;
        else if (newState.t > states[0].t)
        {
            // Shifts everything one slot older, which discards the oldest state.
            for (int i = states.Length - 1; i > 0; i--)
                states[i] = states[i - 1];
            states[0] = newState;
        }
        stateCount = Mathf.Min(stateCount + 1, states.Length);
    }
    
    private class State
    {
	    public Vector3 p;
	    public Quaternion r;
	    public float t;
        public State(Vector3 __p, Quaternion __r, float __t) { p = __p; r = __r; t = __t; }
    }
}
