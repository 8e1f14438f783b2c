/*
 * Drives the player character. Each frame, Update reads the Jump button and the horizontal axis
 * and moves a PlayerState machine through idle, walk, charge, jumping, picking, pickhit,
 * pickcharge, stun and faceplant. FixedUpdate then passes the snapped direction, a PlayerInput of
 * one-shot requests and the state to characterController, then clears those requests. The public
 * On* methods let outside events such as landing, leaving the ground, falling, stun, pick hits and
 * pink contact change state and play sounds. ChangeState is where each state's animation and sound
 * are chosen, and HandleAnimation advances the chosen sprite animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if more than one Player exists, the last to wake is the one stored.
    /// </summary>
    public static Player instance;             //Make the class globally accessible, for ease of access

    public CharacterController2D characterController;   //Use the custom physics class
    public SpriteRenderer spriteRenderer;               //Animation controller

    public float movespeed = 40f;
    /// <summary>
    /// Becomes -1, 0 or 1 after dead-zone snapping in Update, and is read by FixedUpdate.
    /// </summary>
    private float horizontalMove;
    [SerializeField] public bool grounded = true;
    /// <summary>
    /// Set when falling starts or when the ground is left mid-faceplant. OnLand reads it to decide
    /// whether stun becomes faceplant, then clears it.
    /// </summary>
    [SerializeField] private bool falling = true;

    [SerializeField] private PlayerState myState;
    /// <summary>
    /// faceplantTimer counts the grounded freeze after a faceplant. chargeTime counts total hold
    /// time and keeps rising after chargeStrength reaches its cap.
    /// </summary>
    private float faceplantTimer, chargeTime;
    [SerializeField] private float faceplantDuration = 2f;
    [SerializeField] private PlayerInput myInput;

    //Animi
    public SpriteAnimation anim_idle, anim_walk;
    public SpriteAnimation anim_prejump, anim_jump;
    public SpriteAnimation anim_pick;
    public SpriteAnimation anim_pickcharge;
    public SpriteAnimation anim_fall, anim_ground;
    public SpriteAnimation anim_sleep_left, anim_sleep_right;
    public AnimatedObject sleep_object_left, sleep_object_right;
    private float sleepTimer;                   //How long the player has been in faceplant
    private bool b_sleeping;                    //Has the player fallen asleep?


    public PlayerAudio playerAudio;

    public AnimatedObject pink_outline_object;
    public SpriteAnimation pink_anim_charge;
    public SpriteAnimation pink_anim_pickcharge;
    public bool touchingPink;


    /// <summary>
    /// A release under minChargeTime cancels the charge, chargeStrength never exceeds
    /// maxChargeTime, and holding for resetChargeTime seconds cancels without jumping.
    /// </summary>
    [SerializeField] private float minChargeTime = .2f, maxChargeTime = 1.5f, resetChargeTime = 5;

    private int i_animFrame;
    private float f_animTime;
    [SerializeField] SpriteAnimation activeAnimation;

    private Vector3 startPosition;

    void Awake()
    {
        activeAnimation = anim_idle;
        instance = this;
    }

    private void Start()
    {
        // A new PlayerInput is built here, replacing any instance set in the Inspector.
        myInput = new PlayerInput();
        startPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Settings.instance.gamePaused)
        {
            return;
        }

        //If we're in faceplant state, add a small timer
        if (myState == PlayerState.faceplant)
        {
            // sleepTimer resets only in OffLand.
            sleepTimer += Time.deltaTime;

            //If we've been in facelant for 8 seconds, go to sleep
            if(!b_sleeping && sleepTimer > 8)
            {
                // A positive x scale means facing right, so that side's sleep object plays.
                if (Mathf.Sign(transform.localScale.x) > 0)
                {
                    sleep_object_right.ChangeAnimation(anim_sleep_right);
                }
                else
                {
                    sleep_object_left.ChangeAnimation(anim_sleep_left);
                }

                b_sleeping = true;
            }

            //Until 2 seconds have passed, freeze movement. ALSO, only do this if we're still on the ground
            if (grounded && faceplantTimer < faceplantDuration)
            {
                faceplantTimer += Time.deltaTime;
                horizontalMove = 0;
                return;
            }
        }
        else if(b_sleeping)
        {
            // Leaving faceplant clears both sleep animations, whichever side had been used.
            b_sleeping = false;
            sleep_object_left.ChangeAnimation(null);
            sleep_object_right.ChangeAnimation(null);
        }

        //Check for spacebar jump input
        if (Input.GetButtonDown("Jump"))
        {
            // On the ground, a press from idle, walk or a finished faceplant starts a charge. In
            // the air, it starts a pick while jumping, or a pick charge after a pick hit. Other
            // states ignore it.
            if (grounded)
            {
                switch (myState)
                {
                    case PlayerState.idle:
                    case PlayerState.walk:
                    case PlayerState.faceplant:
                        ChangeState(PlayerState.charge);
                        myInput.charge = true;
                        break;
                    default: 
                        break;
                }
            }
            else
            {
                switch (myState)
                {
                    case PlayerState.jumping:
                        ChangeState(PlayerState.picking);
                        myInput.pick = true;
                        break;

                    case PlayerState.pickhit:
                        ChangeState(PlayerState.pickcharge);
                        myInput.charge = true;
                        break;
                    default: break;
                }
            }

        }

        //Check for spacebar release
        if (Input.GetButtonUp("Jump"))
        {
            if (grounded)
            {
                switch (myState)
                {
                    case PlayerState.charge:
                        if (myInput.chargeStrength < minChargeTime)
                        {
                            ChangeState(PlayerState.idle);
                            myInput.chargeStrength = 0;
                        }
                        else
                        {
                            ChangeState(PlayerState.jumping);
                            myInput.jump = true;
                        }
                        chargeTime = 0;
                        break;
                    default: break;
                }
            }
            else
            {
                switch (myState)
                {
                    case PlayerState.pickcharge:
                        if (myInput.chargeStrength < minChargeTime)
                        {
                            ChangeState(PlayerState.pickhit);
                            myInput.chargeStrength = 0;
                        }
                        else
                        {
                            ChangeState(PlayerState.jumping);
                            myInput.jump = true;
                        }
                        chargeTime = 0;
                        break;
                    default: break;
                }
            }
        }

        //Check holding
        if (Input.GetButton("Jump"))
        {
            if (grounded)
            {
                switch (myState)
                {
                    case PlayerState.charge:
                        myInput.chargeStrength = Mathf.Min(maxChargeTime, myInput.chargeStrength + Time.deltaTime);
                        chargeTime += Time.deltaTime;

                        if(chargeTime >= resetChargeTime)
                        {
                            ChangeState(PlayerState.idle);
                            myInput.chargeStrength = 0;
                            chargeTime = 0;
                        }
                        break;
                    default: break;
                }
            }
            else
            {
                switch (myState)
                {
                    case PlayerState.pickcharge:
                        myInput.chargeStrength = Mathf.Min(maxChargeTime, myInput.chargeStrength + Time.deltaTime);
                        chargeTime += Time.deltaTime;

                        if (chargeTime >= resetChargeTime)
                        {
                            ChangeState(PlayerState.pickhit);
                            myInput.chargeStrength = 0;
                            chargeTime = 0;
                        }
                        break;
                    default: break;
                }
            }
        }

        horizontalMove = Input.GetAxisRaw("Horizontal");

        // The raw axis is snapped to its sign beyond the x dead zone. With a dead zone of 0.2, an
        // input of 0.3 gives 1 and 0.1 gives 0.
        if(Mathf.Abs(horizontalMove) > Settings.instance.v_controllerDeadZones.x)
        {
            horizontalMove = Mathf.Sign(horizontalMove);
        }
        else
        {
            horizontalMove = 0;
        }
        
        // Stored before the charge case zeroes horizontalMove, so the controller still receives
        // the held direction while the player stands charging.
        myInput.direction = horizontalMove;

        if (horizontalMove != 0)
        {
            if (grounded)
            {
                switch (myState)
                {
                    case PlayerState.idle:
                        ChangeState(PlayerState.walk);
                        break;
                    case PlayerState.charge:
                        horizontalMove = 0;
                        break;
                    case PlayerState.faceplant:
                        ChangeState(PlayerState.walk);
                        break;
                    default: break;
                }
            }
        }
        else if (grounded)
        {
            switch (myState)
            {
                case PlayerState.walk:
                    ChangeState(PlayerState.idle);
                    break;
                default: break;
            }
        }

        // Runs only when Update reaches its end, so animation pauses along with input while the
        // game is paused or during the faceplant freeze.
        HandleAnimation();
    }

    private void FixedUpdate()
    {
        // The distance per step is fixedDeltaTime × movespeed × direction, for example 0.02 × 40 ×
        // 1 = 0.8. Reset runs after Move so the controller sees jump and pick exactly once. The
        // charge flag is not cleared there; OffLand clears it.
        characterController.Move(Time.fixedDeltaTime * movespeed * horizontalMove, myInput, myState);

        myInput.Reset();
        Settings.instance.UpdatePlayerState(myState);
    }

    public void ChangeAnimation(SpriteAnimation newAnim)
    {
        // Reassigning the running animation does not restart it from frame 0.
        if(activeAnimation == newAnim)
        {
            return;
        }

        activeAnimation = newAnim;
        i_animFrame = 0;
        f_animTime = 0;
        spriteRenderer.sprite = activeAnimation.frames[i_animFrame].frameSprite;
    }

    #region Externals
    /// <summary>
    /// A stun landing becomes faceplant, with its sound and a counted fall, if falling was set, or
    /// idle otherwise. A landing while already faceplanted replays only the sound. Any other
    /// landing plays the land sound and returns to idle. In every case, grounded is set and charge
    /// progress is cleared.
    /// </summary>
    public void OnLand()
    {
        switch (myState)
        {
            case PlayerState.stun:
                if (falling)
                {
                    ChangeState(PlayerState.faceplant);
                    playerAudio.a_faceplant.Play();
                }
                else
                {
                    ChangeState(PlayerState.idle);
                }
                break;
            case PlayerState.faceplant:
                playerAudio.a_faceplant.Play();
                break;

            default:
                playerAudio.a_land.Play();
                ChangeState(PlayerState.idle);
                break;
        }

        grounded = true;
        falling = false;
        myInput.chargeStrength = 0;
        chargeTime = 0;

    }

    /// <summary>
    /// Leaving the ground keeps faceplant and sets falling; any other state becomes jumping, which
    /// starts GroundedJumpCheck. Resetting both timers makes the next faceplant freeze and sleep
    /// count start from zero.
    /// </summary>
    public void OffLand()
    {
        switch (myState)
        {
            case PlayerState.faceplant:
                falling = true;
                break;
            default:
                ChangeState(PlayerState.jumping);
                break;
        }

        myInput.charge = false;
        grounded = false;
        faceplantTimer = 0;
        sleepTimer = 0;
    }

    public void OnJump()
    {
        playerAudio.a_jump.Play();
    }

    /// <summary>
    /// Stun is skipped when faceplanted. Setting falling means the next OnLand turns stun into
    /// faceplant.
    /// </summary>
    public void OnFalling()
    {
        switch (myState)
        {
            case PlayerState.faceplant:
                break;
            default:
                ChangeState(PlayerState.stun);
                break;
        }
        falling = true;
    }

    /// <summary>
    /// Unlike OnFalling, this leaves falling unchanged, so a later landing from this stun usually
    /// goes to idle.
    /// </summary>
    public void OnStun()
    {
        switch (myState)
        {
            case PlayerState.stun:
            case PlayerState.faceplant:
                break;
            default:
                ChangeState(PlayerState.stun);
                break;
        }
    }

    /// <summary>
    /// A hit counts only while picking; the pick-start sound stops and the hit sound plays.
    /// </summary>
    public void OnPickHit()
    {
        switch (myState)
        {
            case PlayerState.picking:
                playerAudio.a_pickstart.Stop();
                playerAudio.a_pickhit.Play();
                ChangeState(PlayerState.pickhit);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The outline shows only while charge or pickcharge is active. ChangeState sets it again when
    /// those states are entered and clears it on pickhit.
    /// </summary>
    public void OnTouchingPink(bool touching)
    {
        touchingPink = touching;

        if(touchingPink)
        {
            switch (myState)
            {
                case PlayerState.charge:
                    pink_outline_object.ChangeAnimation(pink_anim_charge);
                    break;
                case PlayerState.pickcharge:
                    pink_outline_object.ChangeAnimation(pink_anim_pickcharge);
                    break;
                default:
                    pink_outline_object.ChangeAnimation(null);
                    break;
            }
        }
        else
        {
            pink_outline_object.ChangeAnimation(null);
        }
    }
    #endregion

    #region Private

    /// <summary>
    /// Counts down five physics steps. If the player is still in jumping and still grounded after
    /// the fifth, it returns to idle. Leaving jumping or the ground ends the check early.
    /// </summary>
    IEnumerator GroundedJumpCheck()
    {
        float timer = 5;

        while(timer > 0)
        {
            timer--;
            yield return new WaitForFixedUpdate();

            if(myState != PlayerState.jumping || grounded == false)
            {
                break;
            }

            if(timer == 0)
            {
                ChangeState(PlayerState.idle);
            }
        }
    }

    /// <summary>
    /// Entering the current state does nothing, so sounds, the jump check and the fall count are
    /// not repeated. myState is set last, after the new state's side effects. Entering faceplant
    /// adds a fall through Settings.
    /// </summary>
    void ChangeState(PlayerState newState)
    {
        if (myState == newState)
        {
            return;
        }

        switch (newState)
        {
            case PlayerState.idle:
                ChangeAnimation(anim_idle);
                break;
            case PlayerState.walk:
                ChangeAnimation(anim_walk);
                break;
            case PlayerState.charge:
                ChangeAnimation(anim_prejump);
                playerAudio.a_charge.Play();
                if (touchingPink)
                {
                    pink_outline_object.ChangeAnimation(pink_anim_charge);
                }
                break;
            case PlayerState.jumping:
                ChangeAnimation(anim_jump);
                StartCoroutine(GroundedJumpCheck());
                break;
            case PlayerState.picking:
                playerAudio.a_pickstart.Play();
                ChangeAnimation(anim_pick);
                break;
            case PlayerState.pickhit:
                ChangeAnimation(anim_pick);
                if (touchingPink)
                {
                    pink_outline_object.ChangeAnimation(null);
                }
                break;
            case PlayerState.stun:
                ChangeAnimation(anim_fall);
                playerAudio.a_stun.Play();
                break;
            case PlayerState.faceplant:
                ChangeAnimation(anim_ground);
                Settings.instance.AddFall();
                break;
            case PlayerState.pickcharge:
                ChangeAnimation(anim_pickcharge);
                playerAudio.a_charge.Play();
                if (touchingPink)
                {
                    pink_outline_object.ChangeAnimation(pink_anim_pickcharge);
                }
                break;
            default: break;
        }

        myState = newState;
    }

    /// <summary>
    /// The frame advances only once time strictly exceeds frameLife, and time then resets to zero.
    /// With speed 1, frameLife 0.1 and 60 fps, each frame shows for about seven updates.
    /// </summary>
    public void HandleAnimation()
    {
        List<AnimFrame> activeFrames = activeAnimation.frames;

        f_animTime += Time.deltaTime * activeAnimation.speed;

        if(f_animTime > activeFrames[i_animFrame].frameLife)
        {
            if(i_animFrame == activeFrames.Count - 1)
            {
                i_animFrame = 0;
            }
            else
            {
                i_animFrame++;
            }

            spriteRenderer.sprite = activeFrames[i_animFrame].frameSprite;
            f_animTime = 0;
        }
    }

    public void OnLoadGame(SaveFile saveFile)
    {
        // A saved faceplant was counted when it happened, so restoring it adds no fall.
        int falls = saveFile.falls;
        ChangeState(saveFile.playerState);
        saveFile.falls = falls;
        // The controller is given the same save object after the state is set, with falls restored
        // to the value read before ChangeState.
        characterController.OnLoadGame(saveFile);
    }
    #endregion
}
