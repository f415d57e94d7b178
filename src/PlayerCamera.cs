/*
 * Runs the first-person camera singleton. Start needs Player.instance and its body/head child.
 * During Playing, Update applies mouse look while the cursor flag is off and eases toward the head
 * position. HandleAnimations drives the hand animator from movement and writes player.anim. Pause
 * and Resume save and restore the hand animator's speed; death and finish freeze it.
 */
using UnityEngine;


public class PlayerCamera : MonoBehaviour
{
	public static PlayerCamera instance;

	public float _sens = 2f;

	[SerializeField] private float _camSpeed = 50f;
	[SerializeField] private Vector3 _offset = new Vector3(0f, 0f, 0f);

	public Camera cam;
	public Camera camUI;
	public Camera camHands;
	public float underWaterHeight = -2f;

    public Animator animatorInHandContainer;
    public Animator animatorHand;
	
	Inputs Inputs;

	[Header("Debug")]
	public Vector2 rot = Vector2.zero;

    //Other
    Player player;
    private float animSpeedPause = 1f;
    Transform head;

    void OnEnable()
	{
		Player.de_Death += DeathAction;
		Player.de_Finish += FinishAction;
	}
	void OnDisable()
	{
		Player.de_Death -= DeathAction;
		Player.de_Finish -= FinishAction;
	}
	private void Awake()
	{
		instance = this;

		// Pause hooks are added in Awake and removed in OnDestroy, so they stay connected while
		// the component is disabled.
		StatsMain.de_Pause += Pause;
		StatsMain.de_Resume += Resume;
	}
	private void OnDestroy()
	{
		StatsMain.de_Pause -= Pause;
		StatsMain.de_Resume -= Resume;
	}
	void Start()
	{
		// Pitch comes from the camera's own rotation, yaw from the player's.
		rot = new Vector2(transform.eulerAngles.x, Player.instance.transform.eulerAngles.y);

        player = Player.instance;
        head = Player.instance.transform.Find("body").Find("head");
    }
	void Update()
	{
		switch (StatsMain.instance.gameState)
		{
			case GameStates.Playing:
                HandleAnimations();

				if (!StatsMain.instance.isLockCursor)
				{
					rot += Data.globalSensetivity * _sens * new Vector2(-Inputs.Mouse.y, Inputs.Mouse.x);
					// Pitch is clamped to -80..85. Yaw is wrapped once per frame, so 370 becomes
					// 10.
					rot = new Vector2(Mathf.Clamp(rot.x, -80f, 85f), rot.y);

					if (360f < rot.y) rot.y -= 360f;
					if (rot.y < -360f) rot.y += 360f;

					transform.localRotation = Quaternion.Euler(rot.x, rot.y, 0f);
				}
				

				// The Lerp factor is _camSpeed × √distance × deltaTime. Example: at 0.04 units and
				// 0.02 s it is 50 × 0.2 × 0.02 = 0.2, closing 20% of the gap. At 1 unit it reaches
				// 1 and snaps, since Lerp clamps the factor.
				transform.position = Vector3.Lerp(transform.position, head.position + _offset, _camSpeed * Mathf.Pow(Vector3.Distance(transform.position, head.position + _offset), 0.5f) * Time.deltaTime);
                break;
            default:
				break;
		}
    }

	public void HandleAnimations()
	{
        if (0f < Inputs.WASD.magnitude && player.Controller.isGrounded)
        {
            // The Walk flag is set only when player.anim changes.
            if (player.anim != EntityAnim.Walk)
            {
                player.anim = EntityAnim.Walk;
                animatorInHandContainer.SetBool("Walk", true);
            }

            if (PlayerController.instance.canSprint)
            {
                // Sprinting plays the hand animation 1.5 times faster.
                animatorInHandContainer.speed = 1.5f;
            }
			else
			{
                animatorInHandContainer.speed = 1f;
            }
        }
        else
        {
            if (player.anim != EntityAnim.Idle)
            {
                player.anim = EntityAnim.Idle;
                animatorInHandContainer.SetBool("Walk", false);
            }
            animatorInHandContainer.speed = 1;
		}
    }

    private void Pause()
    {
        if (animatorInHandContainer != null)
        {
            animSpeedPause = animatorInHandContainer.speed;
            animatorInHandContainer.speed = 0f;
        }
    }

    private void Resume()
    {
        if (animatorInHandContainer != null)
        {
            animatorInHandContainer.speed = animSpeedPause;
        }
    }

    /// <summary>
    /// Death and finish both freeze the hand animator, and neither path restores it.
    /// </summary>
    public void DeathAction()
	{
        if(animatorInHandContainer != null)
        {
            animatorInHandContainer.speed = 0f;
        }
	}
	    public void FinishAction()
	{
        if(animatorInHandContainer != null)
        {
            animatorInHandContainer.speed = 0f;
        }
	}
}
