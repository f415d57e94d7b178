/*
 * Moves a rigidbody player with forces on the physics step. While the game is playing, FixedUpdate
 * runs State, whose IsGrounded casts refresh the ground, coyote, stand and sprint flags and
 * timers, then Move, which turns the body to the camera yaw, pushes horizontal velocity toward a
 * target, crouches and jumps. CheckGround and CheckStand are trigger helpers that write the same
 * grounded and stand flags on the PlayerController at the root of their hierarchy. Pause and
 * Resume, subscribed to StatsMain events, freeze and restore the rigidbody.
 */
using UnityEngine;
using UnityEngine.AI;

using Debug = UnityEngine.Debug;

public class CheckGround : MonoBehaviour
{
    public bool doDebug = false;
    void OnTriggerEnter(Collider collider)
    {
        transform.root.GetComponent<PlayerController>().isGroundedReal = true;
        debug(collider);
    }

    void OnTriggerStay(Collider collider)
    {
        transform.root.GetComponent<PlayerController>().isGroundedReal = true;
        debug(collider);
    }

    void OnTriggerExit(Collider collider)
    {
        transform.root.GetComponent<PlayerController>().isGroundedReal = false;
        debug(collider);
    }

    void debug(Collider collider)
    {
        if (doDebug)
        {
            // Marks the touched collider with a colliderless sphere that is destroyed after one
            // second.
            GameObject debugObj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            debugObj.transform.position = collider.transform.position;
            debugObj.transform.localScale = Vector3.one * 0.5f;
            Destroy(debugObj.GetComponent<Collider>());
            Destroy(debugObj, 1);
        }
    }

}
public class CheckStand : MonoBehaviour
{
    void OnTriggerStay( Collider collider )
    {
        transform.root.GetComponent<PlayerController>().canStand = false;
    }

    void OnTriggerExit( Collider collider )
    {
        transform.root.GetComponent<PlayerController>().canStand = true;
    }
}

[SelectionBase]
public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;
    [Header( "States" )]
    public LayerMask groundMask = 0;
    public Rigidbody rb;
    public GameObject body;
    public GameObject body1;

    [SerializeField]
    private CapsuleCollider bodyCollider;
    [SerializeField]
    private float isGroundedMargin = 0.02f;
    [SerializeField]
    private float canStandBodySkin = 0.02f;
    /// <summary>
    /// The underscored values are the configured windows; coyoteGroundT and coyoteSideT below are
    /// the running timers.
    /// </summary>
    public float _coyoteGroundT = 0.15f;
    public float _coyoteSideT = 0.1f;

    [Header( "Debug" )]
    public bool isGrounded;
    public bool isGroundedReal;
    public bool isGroundedCoyote;

    public float isGroundedT = 0;
    public float coyoteGroundT = 0;
    public float coyoteSideT = 0;

    public bool isSprinting = false;
    public bool isCrouching = false;
    public bool canStand;
    public bool canSprint;
    public float acceleration = 0;
    [Header( "Move" )]
    public float _speedF = 3.5f;
    public float _speedSide = 3f;
    public float _sprintF_x = 1.5f;
    public float _runSDelay = 0.1f;
    public float _speedAirAffect_x = 0.1f;
    public float _accelerationGround = 10f;
    public float _accelerationAir = 0.01f;
    public float _crouchingSpeed_Mult = 0.4f;
    public float _standingSizeY = 1f;
    public float _crouchingSizeY = 0.4f;

    [Header( "Debug" )]
    public Vector3 speedTarget;

    public float sprintFront_Mult;

    /// <summary>
    /// Fixed buffers for the non-allocating casts; only whether the hit count is zero is used.
    /// </summary>
    private RaycastHit[] isGroundedHits = new RaycastHit[100];
    private RaycastHit[] canStandHits = new RaycastHit[100];
    [SerializeField]
    private float bodyRadius = 0;
    [SerializeField]
    private float bodyHeight = 0;
    [SerializeField]
    private float canStandCenter1 = 0;
    [SerializeField]
    private float canStandCenter2 = 0;
    private int isGroundedHitsCount = 0;
    private int canStandHitsCount = 0;

    [Header( "Jump" )]
    public float _velocityY = 4f;
    public float _velocityExtraXmulti = 0.1f;
    public float _jumpCdT = 0.1f;
    [Header( "Debug" )]
    public bool canJump = false;
    public float jumpedT = 0f;

    public bool doDebug = true;
    [Header( "Pause" )]
    Vector3 pausedPos;
    Vector3 pausedVel;
    Vector3 pausedAngVel;

    private void OnEnable()
    {
        StatsMain.de_Pause += Pause;
        StatsMain.de_Resume += Resume;
    }
    private void OnDisable()
    {
        StatsMain.de_Pause -= Pause;
        StatsMain.de_Resume -= Resume;
    }
    void Awake()
    {
        // The last PlayerController to wake becomes the static instance.
        instance = this;
        rb = GetComponent<Rigidbody>();
        body = transform.Find( "body" ).gameObject;
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        if ( StatsMain.instance.gameState != GameStates.Playing )
            return;

        State();
        Move();
    }

    public void State()
    {

        IsGrounded();

        Vector3 vel = new Vector3( rb.linearVelocity.x, 0, rb.linearVelocity.z );
        // Sprint state changes only while grounded, moving faster than 0.5 × _runSDelay (0.05 with
        // defaults) and holding a direction; otherwise it keeps its last value.
        if ( isGroundedReal && vel.magnitude > 0.5f * _runSDelay && 0 < Inputs.WASD.magnitude)
        {
            if ( canSprint )
            {
                isSprinting = true;
            }
            else
            {
                isSprinting = false;
            }
        }

        if ( isGroundedReal )
        {
            isGroundedT += Time.fixedDeltaTime;
        }
        else
        {
            isGroundedT = 0;
        }

        // Counts the coyote window down toward zero after IsGrounded has refilled or read it.
        coyoteGroundT = Mathf.Clamp( coyoteGroundT - Time.fixedDeltaTime, 0, _coyoteGroundT );
        jumpedT += Time.fixedDeltaTime;

        // After a jump, jumpedT must reach _jumpCdT (0.1 s by default) before another jump is
        // allowed, and only on real ground, not in coyote time.
        canJump = isGroundedReal && _jumpCdT <= jumpedT;

    }
    public bool IsGrounded()
    {
        bodyRadius = bodyCollider.radius;
        bodyHeight = bodyCollider.height;

        // The sphere centre sits bodyRadius − isGroundedMargin above the feet, so its bottom
        // starts isGroundedMargin below them and the cast sweeps 0.01 further; with radius 0.5 the
        // probe reaches from 0.02 to 0.03 below the feet.
        isGroundedHitsCount = Physics.SphereCastNonAlloc(transform.position + ( bodyRadius - isGroundedMargin ) * transform.up, bodyRadius, -transform.up, isGroundedHits, 0.01f, groundMask );
        if ( 0 < isGroundedHitsCount )
        {
            isGroundedReal = true;
        }
        else
        {
            isGroundedReal = false;
        }
        //canStand
        canStandCenter1 = bodyRadius;
        canStandCenter2 = bodyHeight - bodyRadius;

        // The capsule runs from one radius above the feet to one radius below the top, with its
        // radius shrunk by canStandBodySkin, and sweeps 0.01 upward to look for a ceiling.
        canStandHitsCount = Physics.CapsuleCastNonAlloc( transform.position + canStandCenter1 * transform.up, transform.position + canStandCenter2 * transform.up, bodyRadius - canStandBodySkin, transform.up, canStandHits, 0.01f, groundMask );
        if (canStandHitsCount == 0)
        {
            canStand = true;
        }
        else
        {
            canStand = false;

        }


        if ( isGroundedReal )
        {
            isGroundedCoyote = false;
            // Each grounded step refills the coyote timer, so isGrounded stays true for about
            // _coyoteGroundT (0.15 s) after the feet leave the ground.
            coyoteGroundT = _coyoteGroundT;
        }
        else
        {
            isGroundedCoyote = 0 < coyoteGroundT;
        }

        isGrounded = isGroundedReal || isGroundedCoyote;

        // Sprinting needs the global permission, Shift held and forward input.
        canSprint = Player.instance.global_canSprint && Inputs.Actions[InputsEnum.Shift.ToString()].pressed && 0 < Inputs.WASD.y;

        return isGrounded;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position + ( bodyRadius - isGroundedMargin ) * transform.up, bodyRadius);

        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position + canStandCenter1 * transform.up, bodyRadius - canStandBodySkin);
        Gizmos.DrawWireSphere(transform.position + canStandCenter2 * transform.up, bodyRadius - canStandBodySkin);
    }
    private void Move()
    {

        // Keeps the body's own pitch, takes yaw from the camera and zeroes roll.
        transform.rotation = Quaternion.Euler( transform.eulerAngles.x, PlayerCamera.instance.transform.eulerAngles.y, 0 );

        // sprintFront_Mult is the value TryAcceleration set on the previous step, since it runs
        // after this line.
        speedTarget = ( transform.forward * Inputs.WASD.y * _speedF * sprintFront_Mult );
        speedTarget += ( transform.right * Inputs.WASD.x * _speedSide );

        speedTarget *= Player.instance.global_speed_Mult;

        // Diagonal input is scaled down: with WASD (1, 1) and default speeds, 3.5 forward and 3
        // sideways become 2.33 and 2, about 3.07 in total.
        if ( ( Inputs.WASD.x != 0 ) && ( Inputs.WASD.y != 0 ) )
            speedTarget /= 1.5f;

        if ( isCrouching )
        {
            speedTarget *= _crouchingSpeed_Mult;
        }

        // The force is proportional to the horizontal gap between target and current velocity, so
        // the push fades as the body reaches speed; vertical velocity is not touched.
        Vector3 moveForce = new Vector3( speedTarget.x - rb.linearVelocity.x, 0, speedTarget.z - rb.linearVelocity.z );

        TryAcceleration();
        rb.AddForce( moveForce * acceleration );

        if( doDebug )
        Debug.DrawRay( transform.position, 0.1f * moveForce * acceleration, Color.cyan );

        // Crouch holds while the key is down; after release the body stands only once canStand
        // reports room above.
        if ( Inputs.Actions[InputsEnum.Crouch.ToString()].pressed )
        {
            isCrouching = true;
            body.transform.localScale = new Vector3( 1, _crouchingSizeY, 1 );
        }
        else if ( isCrouching && canStand )
        {
            isCrouching = false;
            body.transform.localScale = new Vector3( 1, _standingSizeY, 1 );
        }

        if ( Inputs.Actions[InputsEnum.Jump.ToString()].pressedDown && Player.instance.global_canJump)
        {
            Jump();
        }
    }

    public void TryAcceleration()
    {
        if ( isGrounded )
        {
            TryAccelerationGround();
        }
        else
        {
            TryAccelerationAir();
        }
    }

    public void TryAccelerationGround()
    {
        if ( canSprint )
            sprintFront_Mult = _sprintF_x;
        else
            sprintFront_Mult = 1;

        // Ground acceleration begins after more than five fixed steps on the ground (0.1 s at a
        // 0.02 s step), so a fresh landing still uses air control.
        if ( 5 * Time.fixedDeltaTime < isGroundedT )
        {
            AccelerationGround();
        }
        else
        {
            AccelerationAir();
        }
    }

    public void TryAccelerationAir()
    {
        sprintFront_Mult = 1;

        // For five fixed steps after a jump, full ground acceleration still applies.
        if ( 5 * Time.fixedDeltaTime < jumpedT )
        {
            AccelerationAir();
        }
        else
        {
            AccelerationGround();
        }
    }

    public void AccelerationGround()
    {
        acceleration = _accelerationGround;
    }

    public void AccelerationAir()
    {
        // With no input the air acceleration is tiny (0.01), so momentum is kept; with input it is
        // _speedAirAffect_x × _accelerationGround, 1 with defaults.
        if ( Inputs.WASD.x == 0 && Inputs.WASD.y == 0 )
            acceleration = _accelerationAir;
        else
            acceleration = _speedAirAffect_x * _accelerationGround;
    }
    public void Jump()
    {
        if ( canJump )
        {
            jumpedT = 0;

            TryAccelerationAir();

            // Vertical velocity is cut to a tenth before the impulse is added; the impulse is
            // _velocityY when sprinting and 75% of it otherwise, 4 or 3 with defaults.
            Vector3 vel = rb.linearVelocity;
            vel.y *= 0.1f;
            rb.linearVelocity = vel;

            rb.linearVelocity += new Vector3( 0, _velocityY * ( canSprint ? 1 : 0.75f ), 0 );
        }
    }

    public void Pause()
    {
        pausedPos = rb.transform.position;
        pausedVel = rb.linearVelocity;
        pausedAngVel = rb.angularVelocity;
        // Kinematic mode stops the physics from moving the body while paused.
        rb.isKinematic = true;
    }

    public void Resume()
    {
        // The body is made dynamic again before its velocities are written back, so the saved
        // motion takes effect.
        rb.isKinematic = false;
        rb.transform.position = pausedPos;
        rb.linearVelocity = pausedVel;
        rb.angularVelocity = pausedAngVel;
    }
}
