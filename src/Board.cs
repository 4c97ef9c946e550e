/*
 * Keeps the board riding on the terrain under the steering object. While playing, each frame it
 * samples the ground with five downward rays to get a target height and pitch and roll. The board
 * then either follows that height or moves with its own vertical speed and gravity while airborne.
 * Releasing a touch jumps and pressing one in the air dives; airtime distance becomes a boost on
 * landing if the player is touching. Trigger contacts with gates, flags, obstacles and rocks
 * become static events. Start caches references, detaches the board and subscribes the handlers
 * that OnDisable removes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Board : MonoBehaviour
{
    /// <summary>
    /// The static events carry: the starting vertical speed of a jump, the airtime distance turned
    /// into a boost, the unit direction away from a struck obstacle, and whether a passed gate
    /// counts as a home gate.
    /// </summary>
    public delegate void Jump(float ySpeed);
    public static event Jump OnJump;
    public delegate void LandBoost(float amount);
    public static event LandBoost OnLandBoost;
    public delegate void Rebound(Vector3 vector);
    public static event Rebound OnRebound;
    public delegate void PassGate(bool homeGate);
    public static event PassGate OnPassGate;
    private Quaternion defaultLocalRotation;
    /// <summary>
    /// Gravity in units per second per second applied to ySpeed while airborne; while descending
    /// only 75% of it is used.
    /// </summary>
    private const float FALL_SPEED = 6f;
    private Quaternion steeringRotation = Quaternion.identity;
    /// <summary>
    /// Pitch in degrees, eased toward the slope pitch on the ground and decayed toward zero in the
    /// air; xAngle plays the same role for roll.
    /// </summary>
    public float yAngle;
    float xAngle;
    /// <summary>
    /// While grounded this is the vertical speed that reaches the ground height in one frame; while
    /// airborne it mirrors ySpeed.
    /// </summary>
    public float targetYSpeed { get; private set; }
    /// <summary>
    /// Board height is integrated here separately from the transform, because the horizontal
    /// position is copied from the steering object every frame.
    /// </summary>
    float yPosition;
    /// <summary>
    /// Reused each frame for the five ground samples: indices 0 to 3 are the front and back
    /// corners, index 4 is the centre.
    /// </summary>
    private RaycastHit[] hits = new RaycastHit[5];
    public float ySpeed;
    private Controls controls;
    private Steering steering;
    private Rigidbody rigidbody;
    public bool grounded { get; private set; }
    public float smoothedYSpeed;
    /// <summary>
    /// Horizontal distance travelled since lastGroundPosition during the current airtime; zero
    /// while on the ground.
    /// </summary>
    public float notGroundedDistance;
    private Vector2 lastGroundPosition;
    public float terrainBrightness = 1f;
    public float terrainBumpyness;
    public float terrainFriction;
    public float terrainCliffyness;
    public RaycastHit groundHit;
    Transform parentTransform;
    Vector3 localPosition;

    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        controls = FindObjectOfType<Controls>();
        steering = FindObjectOfType<Steering>();
        parentTransform = transform.parent;
        localPosition = transform.localPosition;
        yPosition = transform.position.y;
        // Once detached, the board's position comes only from this script, not from the former
        // parent.
        transform.SetParent(null);
        Controls.OnStartTouch += OnStartTouch;
        Controls.OnEndTouch += OnEndTouch;
        Game.OnPause += OnPause;
        Game.OnGameOver += OnGameOver;
        Game.OnReset += OnReset;
    }
    /// <summary>
    /// A kinematic body with a trigger collider is not pushed by physics, and its contacts arrive
    /// through OnTriggerEnter and OnTriggerExit.
    /// </summary>
    void OnReset(bool userReset)
    {
        rigidbody.isKinematic = true;
        GetComponent<Collider>().isTrigger = true;
    }
    void OnGameOver()
    {
    }
    void OnEndTouch()
    {
        // A jump needs all of: playing, grounded, and a cliff slide amount below 0.5.
        if (Game.instance.state == Game.State.PLAYING && grounded && steering.cliffSlideAmount < 0.5f)
        {
            grounded = false;
            // Ratio of forward speed to the default. At default speed it is 1, so the board rises
            // 0.5 and ySpeed becomes targetYSpeed plus 1 plus clamp01(yAngle * 0.1). A pitch of 10
            // degrees or more adds the full extra 1.
            float steerMagnitude = steering.speed / Steering.DEFAULT_FORWARD_SPEED;
            yPosition += steerMagnitude * 0.5f;
            ySpeed = (targetYSpeed + (1f + Mathf.Clamp01(yAngle * 0.1f)) * steerMagnitude);
            Vector3 pos = steering.GetParentPosition();
            pos.y = yPosition;
            transform.position = pos;
            OnJump(ySpeed);
        }
    }
    void OnPause(bool paused)
    {
        // Clearing the airtime keeps the first grounded frame after a pause from playing the
        // landing sound or granting a boost.
        notGroundedDistance = 0;
        ySpeed = 0;
    }
    void OnStartTouch()
    {
        if (!grounded)
        {
            // A dive: the airborne branch of Update keeps integrating gravity from this speed.
            ySpeed = -120f;
            targetYSpeed = ySpeed;
        }
    }
    void Update()
    {
        Vector3 targetPosition;
        Vector3 targetAngles;
        Quaternion parentTransformRotation;
        // The target is computed before the state checks because the non-playing branch snaps to
        // it. In GAME_OVER and DIALOG the board stays where it is.
        GetTargetPosition(out targetPosition, out targetAngles, out parentTransformRotation);

        if (Game.instance.state == Game.State.GAME_OVER || Game.instance.state == Game.State.DIALOG)
        {
            
            return;
        }
        if (Game.instance.state == Game.State.PLAYING)
        {
            if (grounded)
            {
                lastGroundPosition = new Vector2(transform.position.x, transform.position.z);
                // A nonzero distance marks the first grounded frame after airtime. Volume is
                // distance / 230, so 115 units plays at 0.5. The boost is granted only while still
                // touching.
                if (notGroundedDistance != 0)
                {
                    float vol = notGroundedDistance / 230f;
                    Sound.instance.PlaySFXId(3, vol);

                    if (controls.touching)
                    {
                        steering.Boost(notGroundedDistance);
                        if (OnLandBoost != null) OnLandBoost(notGroundedDistance);
                    }
                }
                notGroundedDistance = 0f;

            }
            else
            {
                Vector3 p = transform.position;
                // Counting starts only once the board is more than 0.5 above the target, so small
                // hops are ignored; after that it continues at any height.
                if ((p.y - targetPosition.y) > 0.5f || notGroundedDistance > 0f)
                {
                    notGroundedDistance = Vector2.Distance(new Vector2(transform.position.x, transform.position.z), lastGroundPosition);
                }
            }
            if (grounded)
            {
                // Example: ground target 0.2 above the board at deltaTime 0.02 gives +10.
                targetYSpeed = (targetPosition.y - transform.position.y) / Time.deltaTime;
                if (controls.touching)
                {
                    // Touching makes the board follow the terrain exactly. Otherwise ySpeed eases
                    // toward the target at rate 1 per second, so speed gained on a rise lags and
                    // carries past a crest.
                    ySpeed = targetYSpeed;
                }
                else
                {
                    float f = 1f;
                    ySpeed = (1f - Time.deltaTime * f) * ySpeed + Time.deltaTime * f * targetYSpeed;
                }
            }
            else
            {
                // Rising loses 6 units/s each second, falling gains only 4.5.
                if (ySpeed > 0)
                {
                    ySpeed -= Time.deltaTime * FALL_SPEED;
                }
                else
                {
                    ySpeed -= Time.deltaTime * FALL_SPEED * 0.75f;
                }
                targetYSpeed = ySpeed;
            }
            yPosition += ySpeed * Time.deltaTime;

            // The board never sinks below the terrain target, and landing halves the remaining
            // vertical speed.
            if (yPosition < targetPosition.y)
            {
                yPosition = targetPosition.y;
                ySpeed *= 0.5f;
            }
            Vector3 pos = steering.GetParentPosition();
            pos.y = yPosition;
            transform.position = pos;
            if (grounded)
            {
                // Pitch eases fast (30 per second) when below the target pitch and slowly (5)
                // otherwise, plus 10 while touching. The clamp keeps the blend at most 1 on long
                // frames.
                float amount = yAngle < targetAngles.y ? 30 : 5;
                if (controls.touching)
                {
                    amount += 10;
                }
                float f = Mathf.Clamp01(Time.deltaTime * amount);
                yAngle = (1f - f) * yAngle + f * targetAngles.y;

                f = Mathf.Clamp01(Time.deltaTime * 2f);
                xAngle = (1f - f) * xAngle + f * targetAngles.x;
            }
            else
            {
                // In the air the roll decays faster than the pitch.
                xAngle *= (1f - Time.deltaTime);
                yAngle *= (1f - Time.deltaTime * 0.3f);
            }
            // Strafe tilt of rotationInput * -20 degrees, limited to ±20, smoothed at a rate of 5
            // per second.
            Quaternion targetStrafeRotation = Quaternion.Euler(0, 0, Mathf.Clamp(controls.rotationInput * -20, -20f, 20f));
            steeringRotation = Quaternion.Slerp(steeringRotation, targetStrafeRotation, Time.deltaTime * 5f);
            // Composed in order: parent rotation with steering yaw, then pitch and roll, then
            // strafe tilt.
            var targetRotation = (parentTransformRotation * Quaternion.Euler(-yAngle, 0, -xAngle) * steeringRotation);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Mathf.Clamp01(Time.deltaTime * 20));
            UpdateTerrainBumpyness();
            // Grounded is re-decided after moving: within 0.1 above the target.
            grounded = yPosition < targetPosition.y + 0.1f;
            {
                // Time slows with height at 0.06 per unit, down to 0.7 at most: 2 units above
                // gives 0.88, 5 or more gives 0.7.
                float timeScaleAmount = 1f - Mathf.Clamp((yPosition - targetPosition.y) * 0.06f, 0f, 0.3f);
                TimeWarp.instance.timeScale = timeScaleAmount;
            }
        }
        else
        {
            transform.position = targetPosition;
            transform.rotation = parentTransformRotation * Quaternion.Euler(-targetAngles.y, 0, -targetAngles.x);
            // Keeping yPosition in sync lets play resume from the snapped height.
            yPosition = transform.position.y;
        }
    }
    /// <summary>
    /// Returns the current position and zero angles unless all five rays hit; the &amp;&amp; chain
    /// stops at the first miss. The yaw adds rotationInput degrees to the parent rotation. Samples
    /// lie 1.5 ahead and behind and 0.4 to each side in board space, plus the centre.
    /// </summary>
    private void GetTargetPosition(out Vector3 targetPosition, out Vector3 targetAngles, out Quaternion parentTransformRotation)
    {
        parentTransformRotation = parentTransform.rotation;
        targetPosition = transform.position;
        targetAngles = Vector3.zero;

        parentTransformRotation = (parentTransform.rotation * Quaternion.Euler(0f, controls.rotationInput * 1f, 0f));
        float xDistance = 1.5f;
        float yDistance = 0.4f;
        Vector3[] lookDirection = new Vector3[] { 
            transform.forward * (xDistance) - transform.right * (yDistance), 
            transform.forward * (xDistance) + transform.right * (yDistance), 
            -transform.forward * (xDistance) - transform.right * (yDistance), 
            -transform.forward * (xDistance) + transform.right * (yDistance), 
            Vector3.zero };

        Vector3 parentPosition = steering.GetParentPosition();

        if (RaycastHit(parentPosition + lookDirection[0], out hits[0]) &&
            RaycastHit(parentPosition + lookDirection[1], out hits[1]) &&
            RaycastHit(parentPosition + lookDirection[2], out hits[2]) &&
            RaycastHit(parentPosition + lookDirection[3], out hits[3]) &&
            RaycastHit(parentPosition + lookDirection[4], out hits[4]))
        {
            // The highest sample is chosen by height in the board's own space.
            Vector3 targetOffset = new Vector3(0, float.MinValue, 0);
            int highestIndex = 0;
            int j;
            Vector3 hitBoardLocalPos;
            for (j = 0; j < hits.Length; j++)
            {
                hitBoardLocalPos = transform.InverseTransformPoint(hits[j].point);
                Debug.DrawRay(hits[j].point, Vector3.up * 2f, Color.yellow);
                if (hitBoardLocalPos.y > targetOffset.y)
                {
                    targetOffset = hitBoardLocalPos;
                    highestIndex = j;
                }
            }
            Vector3 highestPos = transform.TransformPoint(targetOffset);

            Vector3 worldTargetPoint = steering.GetParentPosition();
            // The world height of the highest hit is shifted by that sample's vertical offset, so
            // it applies at the board centre.
            worldTargetPoint.y = highestPos.y - lookDirection[highestIndex].y + lookDirection[4].y;

            float boardHeight;
            // Horizontal length of the 3-unit span. Pitch is atan2(front average minus back
            // average, length) in degrees, so the front 0.3 higher over 3 gives about 5.7.
            boardHeight = (new Vector2(transform.forward.x, transform.forward.z) * xDistance * 2).magnitude;
            targetAngles.y = (hits[0].point.y + hits[1].point.y) * 0.5f - (hits[2].point.y + hits[3].point.y) * 0.5f;
            targetAngles.y = Mathf.Atan2(targetAngles.y, boardHeight) * Mathf.Rad2Deg;
            // Roll is the left average minus the right average scaled by 100, not an angle: a 0.05
            // difference gives 5.
            targetAngles.x = (hits[0].point.y + hits[2].point.y) * 0.5f - (hits[1].point.y + hits[3].point.y) * 0.5f;
            targetAngles.x *= 100f;


            // The rays drawn here appear only in the scene view for debugging.
            Vector3 ypos = transform.position - transform.forward * xDistance;
            Vector3 vec = ((hits[0].point + hits[1].point) * 0.5f - (hits[2].point + hits[3].point) * 0.5f);
            Debug.DrawRay(ypos, vec.normalized * xDistance * 2, Color.red);

            Vector3 forwardDirecton = transform.forward;
            forwardDirecton.y = 0;
            forwardDirecton = Quaternion.AngleAxis(-targetAngles.y, transform.right) * forwardDirecton;
            Debug.DrawRay(transform.position, forwardDirecton * 3, Color.white);

            // Keeps both angles in the range -180 to 180.
            if (targetAngles.y > 180f) targetAngles.y -= 360f;
            if (targetAngles.x > 180f) targetAngles.x -= 360f;

            // Clearance along the hit normal: 0.35 when playing and not touching, else 0.3. The
            // cinematic camera lowers it by 0.12, steering lowers it by up to 0.05, and pitch
            // raises it: 20 degrees adds 0.08.
            float boardDistanceFromGround = !controls.touching && Game.instance.state == Game.State.PLAYING ? 0.35f : 0.3f;
            if (CameraController.cinematicCamera)
            {
                boardDistanceFromGround -= 0.12f;
            }
            boardDistanceFromGround -= Mathf.Min(Mathf.Abs(controls.rotationInput * 0.02f), 0.05f);
            boardDistanceFromGround += Mathf.Pow(targetAngles.y, 2f) * 0.0002f;
            targetPosition = worldTargetPoint + hits[highestIndex].normal * boardDistanceFromGround;
        }
    }
    /// <summary>
    /// Brightness is sampled every frame. Bumpiness and friction come from World only when grounded
    /// and are zeroed in the air; cliffyness keeps its last value while airborne.
    /// </summary>
    private void UpdateTerrainBumpyness()
    {
        terrainBrightness = World.PositionToGroundBrightness(transform.position, out groundHit);
        if (grounded)
        {
            World.instance.SetBumpynessAndFriction(transform.position, ref terrainBumpyness, ref terrainFriction, ref terrainCliffyness);
        }
        else
        {
            terrainBumpyness = 0f;
            terrainFriction = 0f;

        }

    }
    /// <summary>
    /// Starting 100 above the point still finds terrain that rises above the board; only the
    /// terrain mask is hit.
    /// </summary>
    private bool RaycastHit(Vector3 rayStart, out RaycastHit hit)
    {
        rayStart.y += 100f;
        return Physics.Raycast(rayStart, Vector3.down, out hit, 9999f, World.TERRAIN_MASK);
    }
    /// <summary>
    /// Returns 0 both when touching the ground and when nothing is below.
    /// </summary>
    public float GetDistanceToGround()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 9999f, World.TERRAIN_MASK))
        {
            return hit.distance;
        }
        return 0;
    }



    /// <summary>
    /// The layer branches each return, so a DefaultTrigger fires only for colliders on other
    /// layers.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (Game.instance.state != Game.State.PLAYING)
        {
            return;
        }
        if (other.gameObject.layer == World.GATE_LAYER)
        {
            Gate gate = other.gameObject.GetComponentInParent<Gate>();
            gate.Pass();
            OnPassGate(false);
            return;
        }
        else if (other.gameObject.layer == World.FLAG_LAYER)
        {
            Flag flag = other.GetComponent<Flag>();
            Game.instance.ArriveAtFlag(flag);
            return;
        }
        else if (other.gameObject.layer == World.OBSTACLE_LAYER || other.gameObject.layer == World.ROCK_LAYER)
        {
            // Hitting an obstacle or a rock also knocks 2 off the vertical speed.
            ySpeed -= 2f;
            // Points from the centre of the struck collider's bounds toward the board.
            Vector3 reboundVector = (transform.position - other.GetComponent<Collider>().bounds.center).normalized;
            OnRebound(reboundVector);
            return;
        }
        DefaultTrigger dt = other.gameObject.GetComponent<DefaultTrigger>();
        if (dt != null)
        {
            dt.Trigger();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (Game.instance.state != Game.State.PLAYING)
        {
            return;
        }
        // Leaving a flag trigger is reported as passing a home gate.
        if (other.gameObject.layer == World.FLAG_LAYER)
        {
            OnPassGate(true);
        }
    }
    /// <summary>
    /// Called once per frame, this raises the board by boostAmount units per second.
    /// </summary>
    public void TrickBoostUp(float boostAmount)
    {
        yPosition += boostAmount * Time.deltaTime;
    }
    /// <summary>
    /// Acts as a landing on the spot with zero airtime, so the next grounded frame plays no landing
    /// sound and grants no boost.
    /// </summary>
    public void Stop()
    {
        lastGroundPosition = new Vector2(transform.position.x, transform.position.z);
        grounded = true;
        notGroundedDistance = 0f;
        yAngle = 0f;
        xAngle = 0f;
        ySpeed = 0;
        steeringRotation = Quaternion.identity;
    }
    /// <summary>
    /// Static events would keep calling this component, so the handlers added in Start are removed
    /// here.
    /// </summary>
    void OnDisable()
    {
        Controls.OnStartTouch -= OnStartTouch;
        Controls.OnEndTouch -= OnEndTouch;
        Game.OnPause -= OnPause;
        Game.OnGameOver -= OnGameOver;
        Game.OnReset -= OnReset;
    }
}
