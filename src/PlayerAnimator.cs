/*
 * Drives the player's body Animator from movement input each frame. Update first sets playback
 * speed for sprinting, then crossfades to the state picked by CheckAnimation, and while the game
 * is playing, to Walk or Idle by grounded input. Animator state names come from EntityAnim values,
 * and a crossfade starts only when the requested state differs from currAnim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Debug = UnityEngine.Debug;

public class PlayerAnimator : MonoBehaviour
{
    public Animator animatorHand;
    public string currAnimHand = "Idle";

    protected Animator animator;

    [Header("Debug")]
    public EntityAnim currAnim = EntityAnim.Idle;
    public EntityAnim targetAnim = EntityAnim.Idle;
    /// <summary>
    /// Set by other code to keep targetAnim for one frame; CheckAnimation clears it when it reads
    /// it.
    /// </summary>
    public bool isTargetAnimChanged;

    /// <summary>
    /// While currAnim is one of these, ChangeSpeed leaves animator.speed as it was.
    /// </summary>
    public List<EntityAnim> animToIgnorSpeedUp = new List<EntityAnim>()
    {
        EntityAnim.Act0,
        EntityAnim.Act1,
    };

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();

    }

    protected virtual void Start()
    {
        // Takes the Animator on the first child of the camera hand object, so Player.instance must
        // exist by Start.
        animatorHand = Player.instance.CamHand.transform.GetChild(0).GetComponent<Animator>();
    }

    protected virtual void Update()
    {
        ChangeSpeed();

        ChangeAnimation(CheckAnimation(), 0f);

        if ( StatsMain.instance.gameState == GameStates.Playing)
        {
            if (0 < Inputs.WASD.magnitude && Player.instance.Controller.isGrounded)
            {
                ChangeAnimation(EntityAnim.Walk);
            }
            else
            {
                ChangeAnimation(EntityAnim.Idle);
            }
        }

        void ChangeSpeed()
        {
            for (int i = 0; i < animToIgnorSpeedUp.Count; i++)
            {
                if (currAnim == animToIgnorSpeedUp[i])
                {
                    return;
                }
            }
            if (Input.GetKey(KeyCode.LeftShift))
            {
                animator.speed = 1.5f;
            }
            else
            {
                animator.speed = 1;
            }
        }
    }

    public virtual void ChangeAnimation(EntityAnim name, float crossFade = 0.2f, float time = 0)
    {
        if ( 0 < time )
        {
            StartCoroutine( ChangeAfterDelay() );
        }
        else
        {
            Change();
        }

        IEnumerator ChangeAfterDelay()
        {
            // Waits time minus crossFade so the fade ends at the requested time: time 1 and
            // crossFade 0.2 start it after 0.8 s.
            yield return new WaitForSeconds( time - crossFade );
            Change();
        }

        void Change()
        {
            if ( currAnim != name )
            {
                currAnim = name;

                animator.CrossFade( currAnim.ToString(), crossFade );
            }
        }
    }

    public EntityAnim CheckAnimation()
    {
        if (isTargetAnimChanged)
        {
            isTargetAnimChanged = false;
        }
        else
        {
            targetAnim = EntityAnim.Idle;

            if ( Player.instance.Controller.isGrounded && 0f < Inputs.WASD.magnitude)
            {
                targetAnim = EntityAnim.Walk;
            }
            else
            {
                targetAnim = EntityAnim.Idle;
            }
        }

        return targetAnim;
    }
}
