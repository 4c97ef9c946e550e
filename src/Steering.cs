using UnityEngine;

/// <summary>
/// The board's parent: moves over the ground while playing, forward at a speed the slope, the
/// ground's friction and boosts set, turned by the player's drag. It rebounds off obstacles and goes
/// back to the last flag reached on a reset.
/// </summary>
public class Steering : MonoBehaviour
{
    public const float DEFAULT_FORWARD_SPEED = 20f;
    const float MIN_FORWARD_SPEED = 5f;
    /// <summary>
    /// Speed change per degree of slope: downhill speeds up, uphill slows down.
    /// </summary>
    const float SLOPE_SPEED = 0.5f;
    const float FRICTION_SPEED = 1f;
    /// <summary>
    /// Degrees per second at full steering input.
    /// </summary>
    const float TURN_SPEED = 90f;
    const float MAX_BOOST = 10f;
    const float BOOST_PER_DISTANCE = 0.05f;
    const float BOOST_DECAY = 1f;
    const float TRICK_BOOST = 3f;
    const float TRICK_MOVE_SPEED = 5f;
    const float CLIFF_SLIDE_SPEED = 8f;
    /// <summary>
    /// How far inside the terrain's edge the ride stays.
    /// </summary>
    const float EDGE_MARGIN = 5f;

    public float speed;
    /// <summary>
    /// Speed along the heading, negative while a rebound carries the board backwards.
    /// </summary>
    public float speedSigned;
    public float speedBoostMagnitude;
    public float cliffSlideAmount;

    Board board;
    Controls controls;
    float forwardSpeed;
    Vector3 reboundVelocity;

    void Start()
    {
        board = FindObjectOfType<Board>();
        controls = FindObjectOfType<Controls>();
        Board.OnRebound += OnRebound;
        Game.OnReset += OnReset;
        GoToFlag(World.instance.lastFlag);
    }

    void Update()
    {
        if (Game.instance.state != Game.State.PLAYING)
        {
            return;
        }
        float dt = Time.deltaTime;
        transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y + controls.rotationInput * TURN_SPEED * dt, 0f);

        float targetSpeed = Mathf.Max(MIN_FORWARD_SPEED, DEFAULT_FORWARD_SPEED - board.yAngle * SLOPE_SPEED - board.terrainFriction * FRICTION_SPEED);
        forwardSpeed += (targetSpeed - forwardSpeed) * Mathf.Clamp01(dt);
        speedBoostMagnitude = Mathf.MoveTowards(speedBoostMagnitude, 0f, dt * BOOST_DECAY);
        speed = forwardSpeed + speedBoostMagnitude;
        cliffSlideAmount = Mathf.Lerp(cliffSlideAmount, board.grounded ? board.terrainCliffyness : 0f, Mathf.Clamp01(dt * 5f));

        Vector3 downhill = board.groundHit.normal;
        downhill.y = 0f;
        Vector3 velocity = transform.forward * speed + reboundVelocity + downhill * cliffSlideAmount * CLIFF_SLIDE_SPEED;
        speedSigned = Vector3.Dot(velocity, transform.forward);
        reboundVelocity = Vector3.MoveTowards(reboundVelocity, Vector3.zero, dt * DEFAULT_FORWARD_SPEED);
        Move(velocity * dt);
    }

    public Vector3 GetParentPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// A landing while touching: the longer the air stretch, the bigger the boost.
    /// </summary>
    public void Boost(float distance)
    {
        speedBoostMagnitude = Mathf.Min(speedBoostMagnitude + distance * BOOST_PER_DISTANCE, MAX_BOOST);
    }

    public void TrickBoost()
    {
        speedBoostMagnitude = Mathf.Min(speedBoostMagnitude + TRICK_BOOST, MAX_BOOST);
    }

    /// <summary>
    /// A spin's push: moves along direction and turns by rotation, both per second.
    /// </summary>
    public void TrickMove(Vector3 direction, float rotation)
    {
        Move(direction * TRICK_MOVE_SPEED * Time.deltaTime);
        transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y + rotation * TURN_SPEED * Time.deltaTime, 0f);
    }

    void Move(Vector3 delta)
    {
        Terrain terrain = World.instance.GetComponent<Terrain>();
        Vector3 corner = terrain.transform.position;
        Vector3 size = terrain.terrainData.size;
        Vector3 p = transform.position + delta;
        p.x = Mathf.Clamp(p.x, corner.x + EDGE_MARGIN, corner.x + size.x - EDGE_MARGIN);
        p.z = Mathf.Clamp(p.z, corner.z + EDGE_MARGIN, corner.z + size.z - EDGE_MARGIN);
        transform.position = World.instance.GetGroundAt(p);
    }

    /// <summary>
    /// Knocked back from an obstacle: the forward run stops and the board slides away from it.
    /// </summary>
    void OnRebound(Vector3 vector)
    {
        vector.y = 0f;
        reboundVelocity = vector.normalized * Mathf.Max(speed, MIN_FORWARD_SPEED);
        forwardSpeed = 0f;
        speedBoostMagnitude = 0f;
    }

    void OnReset(bool userReset)
    {
        GoToFlag(World.instance.lastFlag);
    }

    /// <summary>
    /// Stands at the flag, facing the flags still to visit.
    /// </summary>
    void GoToFlag(Flag flag)
    {
        transform.position = World.instance.GetGroundAt(flag.transform.position);
        Vector3 toFlags = World.instance.GetCenterOfFlags() - transform.position;
        toFlags.y = 0f;
        if (toFlags.sqrMagnitude > 0.01f) transform.rotation = Quaternion.LookRotation(toFlags);
        speed = speedSigned = forwardSpeed = speedBoostMagnitude = cliffSlideAmount = 0f;
        reboundVelocity = Vector3.zero;
        board.Stop();
    }

    void OnDisable()
    {
        Board.OnRebound -= OnRebound;
        Game.OnReset -= OnReset;
    }
}
