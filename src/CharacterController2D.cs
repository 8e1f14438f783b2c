using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Player movement: grounding, jumping, gripping walls, stuns and the surface effects, run from
/// FixedUpdate and Move.
/// </summary>
public class CharacterController2D : MonoBehaviour
{
    [System.Serializable]
    public class BoolEvent : UnityEvent<bool> { }

    //Movement
    [SerializeField] private float m_JumpForce = 400f;                          // Amount of force added when the player jumps.
    [SerializeField] private float m_PickForce = 250f;  
    [Range(0, 1)] [SerializeField] private float m_CrouchSpeed = .36f;          // Amount of maxSpeed applied to crouching movement. 1 = 100%
    [Range(0, .3f)] [SerializeField] private float m_MovementSmoothing = .05f;  // How much to smooth out the movement
    [SerializeField] private float m_terminalJumpVelocity = 10000f;
    [SerializeField] private float m_terminalFallVelocity = -10000f;

    //Checks

    [SerializeField] private bool m_AirControl = false; 

    //Not-Ground Checks
    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] private LayerMask m_WhatIsNotGround;
    [SerializeField] private LayerMask m_WhatIsPickable;
    [SerializeField] private LayerMask m_WhatIsCollidable;
    [SerializeField] private Transform m_GroundCheck;                           // A position marking where to check if the player is grounded.
    [SerializeField] private float k_GroundedRadius = .2f;                      // Radius of the overlap circle to determine if grounded
    [SerializeField] private Transform m_CeilingCheck;                          // A position marking where to check for ceilings
    [SerializeField] private Transform m_FrontCheck;                            // Collide in front of player
    [SerializeField] private Transform m_PickCheck;                             // Check for Picking
    [SerializeField] private Transform[] m_PickChecks;                          // Used when Picking check
    [SerializeField] private Collider2D m_CrouchDisableCollider;               // A collider that will be disabled when crouching
    private const float k_CeilingRadius = .2f; // Radius of the overlap circle to determine if the player can stand up
    [SerializeField] private CapsuleCollider2D m_CapsuleCollider;

    //Physics
    private Rigidbody2D m_Rigidbody2D;
    private bool m_FacingRight = true;  // For determining which way the player is currently facing.
    private Vector3 m_Velocity = Vector3.zero;
    [SerializeField] private PlayerAudio playerAudio;

    //Variables for Stuck
    [SerializeField] private float m_MudSlideForce = -8f;

    //Special Things
    private float gravityScale;


    [SerializeField] private bool m_Grounded;            // Whether or not the player is grounded.
    [SerializeField] private bool m_Bounced;             // Whether the player has been in contact with the ground since bouncing
    [SerializeField] private bool m_Picking;             // Used to initialized picking bool
    [SerializeField] private bool m_PickStuck;           // Keeps track if the player is Stuck on Not Ground

    [SerializeField] private Vector2 k_GroundBox;
    [SerializeField] private Vector2 k_FrontBox;
    [SerializeField] private Vector2 k_PickBox;
    [SerializeField] private Vector2 k_GroundedCapsuleSize;
    [SerializeField] private Vector2 k_AirCapsuleSize;

    //Camera Controller
    private CameraController cameraController;

    //pink stuff
    [SerializeField] private float m_PinkJumpForce = 600f;
    [Header("Specials")]
    [Space]
    [SerializeField] private ScriptableTile m_PickedTile;
    private bool m_TouchingPink;

    //ice stuff
    [SerializeField] private float m_IceSlide = 1f;
    [SerializeField] private bool m_TouchingIce;

    //void stuff
    [SerializeField] private float m_VoidGravity = -4.905f;
    [SerializeField] private float m_VoidTerminalJumpVelocity = 5000f;
    [SerializeField] private float m_VoidTerminalFallVelocity = -5000f;
    [SerializeField] private int m_VoidStartScreen = 37;
    [SerializeField] private int m_VoidEndScreen = 47;
    private bool m_InVoid;
    private float m_NormalTerminalJumpVelocity;
    private float m_NormalTerminalFallVelocity;

    //lava stuff
    private bool m_InLava;


    [Header("Events")]
    [Space]
    //Events
    public UnityEvent OnLandEvent;	
	public BoolEvent OnCrouchEvent;
    public UnityEvent OffGroundEvent;
    public UnityEvent JumpEvent;
    public UnityEvent FallingEvent;
    public UnityEvent StunEvent;
    public UnityEvent PickHitEvent;
    public BoolEvent TouchingPinkEvent;
    private bool m_wasCrouching = false;


	private void Awake()
	{
		m_Rigidbody2D = GetComponent<Rigidbody2D>();

        cameraController = FindObjectOfType<CameraController>();

        if (OnLandEvent == null)
			OnLandEvent = new UnityEvent();

		if (OnCrouchEvent == null)
			OnCrouchEvent = new BoolEvent();

        if (OffGroundEvent == null)
            OffGroundEvent = new UnityEvent();

        if (JumpEvent == null)
            JumpEvent = new UnityEvent();

        if (FallingEvent == null)
            FallingEvent = new UnityEvent();

        if (StunEvent == null)
            StunEvent = new UnityEvent();

        if (PickHitEvent == null)
            PickHitEvent = new UnityEvent();

        // Keeps the inspector gravity so it can be restored after void or wall grip set other
        // values.
        gravityScale = m_Rigidbody2D.gravityScale;

        //save the default value for the terminal velocities
        m_NormalTerminalJumpVelocity = m_terminalJumpVelocity;
        m_NormalTerminalFallVelocity = m_terminalFallVelocity;
    }

    private void FixedUpdate()
    {
        //skip while the game is paused
        if (Settings.instance.gamePaused)
        {
            // While paused nothing is checked or clamped, and the player position is not pushed to
            // Settings.
            return;
        }

        //check for void case and update stats
        if ((int)cameraController.currentScreen.y >= m_VoidStartScreen 
            && (int)cameraController.currentScreen.y <= m_VoidEndScreen)
        {
            //set void properties
            if (!m_InVoid)
            {
                m_InVoid = true;

                m_Rigidbody2D.gravityScale = m_PickStuck ? 0f : m_VoidGravity;
                m_terminalJumpVelocity = m_VoidTerminalJumpVelocity;
                m_terminalFallVelocity = m_VoidTerminalFallVelocity;
            }
        }
        //set void properties to false
        else if(m_InVoid)
        {
            m_InVoid = false;

            // Leaving the void restores normal gravity; a gripping player keeps zero until release.
            m_Rigidbody2D.gravityScale = m_PickStuck ? 0f : gravityScale;
            m_terminalJumpVelocity = m_NormalTerminalJumpVelocity;
            m_terminalFallVelocity = m_NormalTerminalFallVelocity;
        }

        bool wasGrounded = m_Grounded;
        // Grounding and ice are worked out anew each physics step from the overlap below.
        m_Grounded = false;
        m_TouchingIce = false;

        // The player is grounded if a box around the groundcheck position collides with anything that is groundable
        Collider2D[] colliders = Physics2D.OverlapBoxAll(m_GroundCheck.position, k_GroundBox, 0f, m_WhatIsGround);
        //bool = whether to ground
        bool ground = false;
        //bool = whether to stun
        bool lava = false;

        for (int i = 0; i < colliders.Length; i++)
        {
            GameObject cObject = colliders[i].gameObject;

            //check lava and ground 
            if(cObject.layer == Constants.LAYER_PLATFORM_LAVA)
            {
                // Lava never counts as ground.
                lava = true;
            }
            else if (cObject != gameObject)
            {
                ground = true;

                if (cObject.layer == Constants.LAYER_PLATFORM_PINK || cObject.layer == Constants.LAYER_PLATFORM_PINK_NONPICK)
                {
                    // Pink state follows whichever ground collider is checked last in the array.
                    UpdateTouchingPink(true);
                }
                else
                {
                    UpdateTouchingPink(false);
                }

                if (cObject.layer == Constants.LAYER_PLATFORM_ICE || cObject.layer == Constants.LAYER_PLATFORM_ICE_NONPICK)
                {
                    m_TouchingIce = true;
                }
            }
        }

        //check lava then ground if not in lava
        if (!m_InLava)
        {
            //bounce off the lava and stun
            if (lava)
            {
                Vector2 velocity = m_Rigidbody2D.velocity;
                // Throws the player up at 4 and adds 0.5 to horizontal speed in its present
                // direction.
                m_Rigidbody2D.velocity = new Vector2(velocity.x + (Mathf.Sign(velocity.x) * 0.5f), 4f);

                if(!playerAudio.a_lavabounce.isPlaying)
                {
                    playerAudio.a_lavabounce.Play();
                }

                UpdateTouchingLava(true);

                StunEvent.Invoke();
            }
            //Ground
            else if (ground)
            {
                m_Grounded = true;

                if (!wasGrounded)
                {
                    OnLandEvent.Invoke();
                }
            }
        }

        //extra stuff for pick check
        if (!m_PickStuck && colliders.Length == 0)
        {
            // When fully still with nothing groundable below, a nudge pushes the player off the
            // edge of a non-ground surface they are resting on.
            if (m_Rigidbody2D.velocity.magnitude <= .01f)
            {
                colliders = Physics2D.OverlapBoxAll(m_GroundCheck.position, k_GroundBox, 0f, m_WhatIsNotGround);
                for (int i = 0; i < colliders.Length; i++)
                {
                    if (colliders[i].gameObject != gameObject && !m_Grounded && m_Rigidbody2D.velocity == Vector2.zero)
                    {
                        Debug.Log(colliders[i].ClosestPoint(m_GroundCheck.position).x - m_GroundCheck.position.x);
                        float dir = Mathf.Sign(colliders[i].ClosestPoint(m_GroundCheck.position).x - m_GroundCheck.position.x);
                        // Pushes toward the closest point of that collider, 20 sideways and 50 up.
                        m_Rigidbody2D.AddForce(new Vector2(dir * 20, 50f));
                    }
                }
            }
        }

        if (wasGrounded && !m_Grounded)
        {
            OffGroundEvent.Invoke();
            UpdateTouchingPink(false);
        }

        if (!m_Grounded)
        {
            //NOTGROUND Check
            if (!m_PickStuck)
            {
                // Wall contact in front while airborne: lava stuns harder than an ordinary wall.
                bool stun = false;
                bool lavaStun = false;

                colliders = Physics2D.OverlapBoxAll(m_FrontCheck.position, k_FrontBox, 0f, m_WhatIsCollidable);
                for(int i = 0; i < colliders.Length; i++)
                {
                    GameObject cObject = colliders[i].gameObject;
                    if(cObject != gameObject)
                    {
                        //check for lava and foreground
                        if(cObject.layer == Constants.LAYER_PLATFORM_LAVA)
                        {
                            lavaStun = true;
                        }
                        else
                        {
                            stun = true;
                        }
                    }
                }
                //check lava then stun
                if(lavaStun && !m_InLava)
                {
                    UpdateTouchingLava(true);
                    CharacterStunEvent(-4f, 4f);
                }
                else if(stun)
                {
                    CharacterStunEvent(-2f, 0f);
                }
                
            }

            PickCheck();
            if (m_PickStuck)
            {
                // A gripping player is held still; Move then decides the jump off the wall.
                m_Rigidbody2D.velocity = Vector2.zero;
            }
        }

        if (!m_Grounded)
        {
            // Speed limits apply only in the air; falling past the limit also cancels the grip
            // attempt and counts as a bounce.
            if (m_Rigidbody2D.velocity.y > m_terminalJumpVelocity)
            {
                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, m_terminalJumpVelocity);
            }
            else if(m_Rigidbody2D.velocity.y < m_terminalFallVelocity)
            {
                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, m_terminalFallVelocity);
                UpdatePicking(false);
                UpdateBounced(true);
                FallingEvent.Invoke();
            }
        }

        // Sends position, velocity and facing to Settings every physics step, presumably for
        // saving.
        Settings.instance.UpdatePlayerPosition(transform.position, m_Rigidbody2D.velocity, transform.localScale.x);

    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawCube(m_FrontCheck.position, new Vector3(k_FrontBox.x, k_FrontBox.y, 0.01f));

        Vector3 scale = new Vector3(k_PickBox.x, k_PickBox.y, .01f);

        for (int i = 0; i < m_PickChecks.Length; i++)
        {
            Gizmos.DrawCube(m_PickChecks[i].position, scale);
        }

        Gizmos.DrawCube(m_GroundCheck.position, new Vector3(k_GroundBox.x, k_GroundBox.y, 0.01f));
    }


    public void Move(float move, PlayerInput playerInput, PlayerState playerState)
    {
        // Move the character by finding the target velocity
        if (m_Grounded || m_AirControl)
        {
            // And then smoothing it out and applying it to the character
            Vector3 targetVelocity = new Vector2(move * 10f, m_Rigidbody2D.velocity.y);
            // On ice the smoothing time is m_IceSlide rather than m_MovementSmoothing, so speed
            // changes more slowly.
            if (!m_TouchingIce)
            {
                m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);
            }
            else
            {
                m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_IceSlide);
            }

            //Flip character looking direction 
            if (move > 0 && !m_FacingRight)
            {
                // ... flip the player.
                Flip();
            }
            // Otherwise if the input is moving the player left and the player is facing right...
            else if (move < 0 && m_FacingRight)
            {
                // ... flip the player.
                Flip();
            }
        }

        // Regular Jump
        if (m_Grounded || m_PickStuck)
        {
            if (playerInput.jump)
            {
                // Jump strength scales with chargeStrength; pink surfaces use the larger force.
                float jumpModifier = m_TouchingPink ? m_PinkJumpForce : m_JumpForce;
                // On ice the jump also adds the run input, times 10, to sideways speed.
                float iceBoost = m_TouchingIce? move * 10f : 0f;
                // Add a vertical force to the player.
                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x + iceBoost, m_Rigidbody2D.velocity.y + (playerInput.chargeStrength * jumpModifier));
                JumpEvent.Invoke();

                if (m_PickStuck)
                {
                    Vector3 targetVelocity = new Vector2(move * 10f, m_Rigidbody2D.velocity.y);
                    m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);

                    //Flip character looking direction 
                    if (move > 0 && !m_FacingRight)
                    {
                        // ... flip the player.
                        Flip();
                    }
                    // Otherwise if the input is moving the player left and the player is facing right...
                    else if (move < 0 && m_FacingRight)
                    {
                        // ... flip the player.
                        Flip();
                    }
                }

                //Update Bools
                UpdatePickStuck(false);
                UpdateTouchingPink(false);

                // Returning after a jump stops the same call from starting a grip.
                return;
            }
        }

        //Picking
        if (!m_Grounded && playerInput.pick)
        {
            UpdatePicking(true);

            // When no wall is within reach, grip input lunges the player sideways by m_PickForce
            // in the facing direction.
            if (!PickCheck())
            {
                float force = m_PickForce * (m_FacingRight ? 1 : -1);

                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x + force, m_Rigidbody2D.velocity.y);
            }
        }
    }


    private void Flip()
    {
        // Switch the way the player is labelled as facing.
        m_FacingRight = !m_FacingRight;

        // Multiply the player's x local scale by -1.
        Vector3 scale = transform.localScale;
        // Facing is stored in the sign of scale x, which PickCheck reads to place the player
        // against the wall.
        scale.x *= -1;
        transform.localScale = scale;
    }


    //For when character needs to stick to a wall and sling off
    private bool PickCheck()
    {
        //Ceiling and Pick
        if (m_Picking || m_PickStuck)
        {
            //check pick box position for any picks
            bool stuckToPick = false;

            Collider2D[] colliders = Physics2D.OverlapBoxAll(m_PickCheck.position, k_PickBox, 0f, m_WhatIsPickable);

            for (int i = 0; i < colliders.Length; i++)
            {
                GameObject cObject = colliders[i].gameObject;
                if (cObject != gameObject)
                {
                    stuckToPick = true;

                    Collider2D pickedCollider = colliders[i];

                    if (m_Picking)
                    {
                        Vector2 adjustedClosestPoint = pickedCollider.ClosestPoint(m_PickCheck.position);

                        //find correct y pos
                        for (int j = 1; j < m_PickChecks.Length; j++)
                        {
                            Vector2 secondaryPoint = m_PickChecks[j].position;

                            if (pickedCollider.OverlapPoint(secondaryPoint))
                            {
                                adjustedClosestPoint = secondaryPoint;
                                continue;
                            }
                            break;
                        }

                        // Places the player so the pick check point sits on the contact point, the
                        // x offset mirrored for facing.
                        Vector3 moveTo = new Vector3(adjustedClosestPoint.x - Mathf.Sign(transform.localScale.x) * m_PickCheck.localPosition.x,
                                                        adjustedClosestPoint.y - (m_PickCheck.localPosition.y),
                                                        transform.position.z);

                        transform.position = moveTo;

                        UpdatePicking(false);
                        UpdatePickStuck(true);
                    }

                    //extras for ground
                    if (m_PickStuck)
                    {
                        //slide if mud
                        switch (cObject.layer)
                        {
                            // Mud drags a gripping player down; pink sets the pink flag.
                            case Constants.LAYER_PLATFORM_MUD:
                                m_Rigidbody2D.AddForce(new Vector2(0, m_MudSlideForce));
                                break;
                            case Constants.LAYER_PLATFORM_PINK:
                                UpdateTouchingPink(true);
                                break;
                            default: 
                                break;
                        }
                    }

                    return true;
                }
            }

            // Nothing left to grip means the player falls and off-ground handling runs.
            if (m_PickStuck && !stuckToPick)
            {
                UpdatePickStuck(false);
                OffGroundEvent.Invoke();
                UpdateTouchingPink(false);
            }
        }

        return false;
    }

    private void UpdateBounced(bool val)
    {
        if (val)
        {
            StunEvent.Invoke();
        }

        m_Bounced = val;
    }

    private void UpdatePicking(bool val)
    {
        m_Picking = val;
    }

    private void UpdatePickStuck(bool val)
    {
        if (val)
        {
            // Gravity is zero while gripping so the player hangs; release restores void or normal
            // gravity.
            m_Rigidbody2D.gravityScale = 0f;
            PickHitEvent.Invoke();
        }
        else
        {
            float gravity = m_InVoid ? m_VoidGravity : gravityScale;
            m_Rigidbody2D.gravityScale = gravity;
        }

        m_PickStuck = val;
    }

    private void UpdateTouchingPink(bool val)
    {
        TouchingPinkEvent.Invoke(val);
        m_TouchingPink = val;
    }

    private void UpdateTouchingLava(bool val)
    {
        if(val)
        {
            UpdatePicking(false);
            UpdatePickStuck(false);
            // Each lava touch starts a 0.1 second timer that clears m_InLava; more touches in that
            // time start more timers.
            StartCoroutine(LavaTimer());
            if(!playerAudio.a_lavabounce.isPlaying)
            {
                playerAudio.a_lavabounce.Play();
            }
        }

        m_InLava = val;
    }

    //on off-ground update some collider things
    public void CharacterOffLandEvent()
    {
        m_CapsuleCollider.size = k_AirCapsuleSize;
    }

    //on land update some collider things
    public void CharacterLandEvent()
    {
        m_CapsuleCollider.size = k_GroundedCapsuleSize;
        UpdateBounced(false);
        UpdatePicking(false);
        UpdatePickStuck(false);
    }

    //when stunned, bounce in direction
    public void CharacterStunEvent(float xForce = 0, float yForce = 0)
    {
        if (!m_Bounced)
        {
            float xVel = m_Rigidbody2D.velocity.x;

            Debug.Log(xVel);

            bool stun = false;
            float dir = 0;

            // Slow sideways speed, 0.2 up to 0.7, bounces the player back; faster speed bounces
            // forward. Exactly 0.7 or under 0.2 gives no stun.
            if (Mathf.Abs(xVel) >= .2f && Mathf.Abs(xVel) < 0.7f)
            {
                stun = true;
                dir = Mathf.Sign(xVel) * -1;
            }
            else if (Mathf.Abs(xVel) > 0.7f)
            {
                stun = true;
                dir = Mathf.Sign(xVel);

            }

            if (stun)
            {
                // m_Bounced blocks another stun until CharacterLandEvent clears it.
                m_Rigidbody2D.velocity = new Vector2(xForce * dir, m_Rigidbody2D.velocity.y + yForce);
                UpdateBounced(true);
                UpdatePicking(false);
                UpdatePickStuck(false);
            }
        }
    }

    public void OnLoadGame(SaveFile saveFile)
    {
        //position
        transform.position = saveFile.playerPosition.toVector2();

        //velocity
        m_Rigidbody2D.velocity = saveFile.playerVelocity.toVector2();

        //direction
        if(Mathf.Sign(saveFile.playerDirection) < 0)
        {
            Flip();
        }

        //state
        PlayerState state = saveFile.playerState;
        switch (state)
        {
            case PlayerState.equipped:
                m_Bounced = true;
                break;
            case PlayerState.unequipped:
                m_Bounced = true;
                break;
            case PlayerState.picking:
                m_Picking = true;
                break;
            default:
                break;
        }
    }

    IEnumerator LavaTimer()
    {
        yield return new WaitForSeconds(0.1f);

        UpdateTouchingLava(false);

        yield return null;
    }
}
