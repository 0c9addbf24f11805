using UnityEngine;

/// <summary>
/// The singleton ball on the "Ball" object: passes the player's touches on to EventManager, turns a
/// swipe into a push, dies when it falls out of the level and respawns at the SpawnPoint.
/// </summary>
public class BallBehaviour : MonoBehaviour
{
    public delegate void BallEventHandler();
    public static event BallEventHandler BallWillDieEvent;
    public static event BallEventHandler BallFirstMoveEvent;

    static BallBehaviour instance;
    static GameObject parentObject;

    // Dropping this far below the height it spawned at counts as falling out (as DestroyOnFall).
    public float fallDistance = 20f;

    [HideInInspector]
    public bool processTouch = true;
    [HideInInspector]
    public bool dying = false;

    Rigidbody body;
    bool active = false;
    bool moved = false;
    bool manual = false;
    float spawnHeight;

    bool touching = false;
    Vector3 touchStart;
    float touchStartTime;

    // Touch begin/end kept for the recorder until its next physics step reads them.
    bool recordBegin, recordEnd;
    Vector3 recordBeginPosition, recordEndPosition;

    public static BallBehaviour GetInstance()
    {
        if (!instance)
        {
            parentObject = GameObject.Find("Ball");

            if (parentObject != null)
            {
                instance = parentObject.GetComponent<BallBehaviour>();
            }
        }
        return instance;
    }

    public bool isActive
    {
        get { return active; }
    }

    // No collisions here, so the ball counts as airborne while it moves up or down.
    public bool isAirborne
    {
        get { return Mathf.Abs(body.velocity.y) > 0.1f; }
    }

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        StopMovement();
    }

    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            Vector3 position = touch.position;

            if (touch.phase == TouchPhase.Began)
            {
                EventManager.FireOneTouchBegin(position);
                touching = CanPush();
                touchStart = position;
                touchStartTime = Time.time;
                if (touching)
                {
                    recordBegin = true;
                    recordBeginPosition = position;
                }
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                EventManager.FireOneTouchMove(position);
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                EventManager.FireOneTouchEnd(position);
                if (touching && touch.phase == TouchPhase.Ended && CanPush())
                {
                    Swipe(position);
                }
                touching = false;
            }
        }
        else if (Input.touchCount == 2)
        {
            Touch a = Input.GetTouch(0);
            Touch b = Input.GetTouch(1);
            Vector3 middle = (a.position + b.position) / 2f;
            float distance = Vector2.Distance(a.position, b.position);

            if (a.phase == TouchPhase.Began || b.phase == TouchPhase.Began)
                EventManager.FireTwoTouchBegin(middle, distance);
            else if (a.phase == TouchPhase.Ended || b.phase == TouchPhase.Ended)
                EventManager.FireTwoTouchEnd(middle, distance);
            else
                EventManager.FireTwoTouchMove(middle, distance);
            touching = false;
        }

        if (active && !dying && !manual && spawnHeight - transform.position.y > fallDistance)
        {
            dying = true;
            touching = false;
            if (BallWillDieEvent != null)
                BallWillDieEvent();
        }
    }

    bool CanPush()
    {
        return processTouch && active && !dying && !manual && Time.timeScale > 0f && UserInterface.touchActive;
    }

    /// <summary>
    /// The swipe in screen pixels, as a share of the screen height, is laid on the ground plane as
    /// the camera looks (screen up = away from the camera) and pushes the ball by the tuning values.
    /// </summary>
    void Swipe(Vector3 touchEnd)
    {
        Vector3 swipe = (touchEnd - touchStart) / Screen.height;
        if (swipe.magnitude < 0.02f) // A tap, not a swipe
            return;

        Quaternion yaw = Quaternion.Euler(0f, OrbitCamera.GetInstance().transform.eulerAngles.y, 0f);
        Vector3 direction = yaw * new Vector3(swipe.x, 0f, swipe.y) * ConfigParams.touchSensitivity;

        bool air = isAirborne;
        float force = (air ? ConfigParams.forcePowerAir : ConfigParams.forcePower) * ConfigParams.swipeForce;
        float torque = air ? ConfigParams.torquePowerAir : ConfigParams.torquePower;

        if (ConfigParams.applyGesturePower)
        {
            // A quick swipe pushes harder: a quarter second swipe gives gesturePower, clamped to 0.5..2 of it.
            float gesture = ConfigParams.gesturePower * Mathf.Clamp(0.25f / Mathf.Max(Time.time - touchStartTime, 0.01f), 0.5f, 2f);
            force *= gesture;
            torque *= gesture;
        }

        if (ConfigParams.applyForce)
            body.AddForce(direction * force, ForceMode.VelocityChange);
        if (ConfigParams.applyTorque)
            body.AddTorque(Vector3.Cross(Vector3.up, direction) * torque, ForceMode.VelocityChange);

        recordEnd = true;
        recordEndPosition = touchEnd;

        if (!moved)
        {
            moved = true;
            if (BallFirstMoveEvent != null)
                BallFirstMoveEvent();
        }
    }

    public void StopMovement()
    {
        CancelInvoke("Spawn");
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
        body.isKinematic = true;
        active = false;
        touching = false;
    }

    public void ResumeMovement()
    {
        body.isKinematic = false;
        active = true;
        manual = false;
    }

    public void SetToNeutralPosition()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        spawnHeight = 0f;
    }

    /// <summary>
    /// Stops the ball now and puts it at the SpawnPoint once the delay (the giro's appearance) is over.
    /// </summary>
    public void Reset(float delay)
    {
        StopMovement();
        dying = false;

        if (delay > 0f)
            Invoke("Spawn", delay);
        else
            Spawn();
    }

    void Spawn()
    {
        transform.position = SpawnPoint.position;
        transform.rotation = SpawnPoint.rotation;
        spawnHeight = SpawnPoint.position.y;
        body.mass = ConfigParams.ballMass;
        body.drag = ConfigParams.ballDrag;
        moved = false;
        processTouch = true;
        ResumeMovement();
    }

    public void GetRecordData(out Vector3 position, out Quaternion rotation, out Vector3 velocity, out Vector3 angularVelocity, out bool touched, out Vector3 touchPosition, out Utils.TouchState touchState)
    {
        position = transform.position;
        rotation = transform.rotation;
        velocity = body.velocity;
        angularVelocity = body.angularVelocity;
        touched = recordBegin || recordEnd;
        touchState = recordBegin ? Utils.TouchState.touchBegin : Utils.TouchState.touchEnd;
        touchPosition = recordBegin ? recordBeginPosition : recordEndPosition;

        if (recordBegin)
            recordBegin = false;
        else
            recordEnd = false;
    }

    /// <summary>
    /// A replay drives the ball step by step; touches do nothing until ResumeMovement.
    /// </summary>
    public void SetManualData(Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity)
    {
        if (IsInvoking("Spawn")) // A replay that starts with a respawn: spawn now, not in its midst
        {
            CancelInvoke("Spawn");
            Spawn();
        }
        manual = true;
        body.isKinematic = false;
        transform.position = position;
        transform.rotation = rotation;
        body.velocity = velocity;
        body.angularVelocity = angularVelocity;
    }
}
