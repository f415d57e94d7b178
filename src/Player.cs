/*
 * Acts as the player singleton and BotTarget. During Playing, Update runs footstep sounds and
 * switches the lidar with the left mouse button. It also sets the cursor, throws emitter prefabs
 * with the right mouse button under a cooldown, and raises de_Death on R. The static de_Death and
 * de_Finish events fan out to this object's handlers and to PlayerCamera's. Death raises de_Death,
 * which starts a coroutine that slows the animator, turns the camera into a falling physics body
 * and pauses the AudioListener. Finish fades in the end panel and fades out audio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : BotTarget
{
	public static Player instance;

	public static Action de_Death;
    public static Action de_Finish;

    public GameObject col;
    public GameObject mesh;
    public ParticleSystem lidar_ps;
    public ParticleSystem.EmissionModule lidar_psEm;
    public AudioSource lidar_sound;
    public GameObject emmiter_prf;
    
    [HideInInspector] public PlayerController Controller;
    [HideInInspector] public Camera Cam;
    [HideInInspector] public Camera CamUI;
    [HideInInspector] public Camera CamHand;
    [HideInInspector] public GameObject playerUI;
    [HideInInspector] public Animator animator;
    [HideInInspector] public AudioSource as_footsteps;

    [Header("Debug")]
    public bool godMod;
    public EntityAnim anim = EntityAnim.Idle;
    public Transform sharedPlayer;
    
    public WalkSound walkSound;

    public Dictionary<WalkSound, AudioClipData> footStepsSounds;

	public int emmiters = 0;
	/// <summary>
	/// Length of the throw cooldown; emmiterCD counts it down to exactly 0.
	/// </summary>
	public float _emmiterCD = 0.5f;
	public float emmiterCD = 0f;

	/// <summary>
	/// FixedUpdate resets these to their defaults every physics step.
	/// </summary>
	public float global_speed_Mult = 1f;
	public bool global_canSprint = true;
	public bool global_canJump = true;
	public float global_fov_Mult = 1f;
	public float global_audio_Mult = 1f;

	private bool isLidar;
	private float animSpeedPause = 1f;

	protected virtual void OnEnable()
	{
		instance = this;
		
		StatsMain.de_Pause += LidarDisable;

        de_Death += DeathAction;
		de_Death += LidarDisable;
		
		de_Finish += Finish;
	}

	protected virtual void OnDisable()
	{
		instance = null;

		StatsMain.de_Pause -= LidarDisable;

		de_Death -= DeathAction;
		de_Death -= LidarDisable;

		de_Finish -= Finish;	
	}

	/// <summary>
	/// instance is set here as well as in OnEnable. as_footsteps and lidar_ps must exist on this
	/// object, since both are used right away.
	/// </summary>
	protected virtual void Awake()
	{
		instance = this;
		
		Controller = GetComponent<PlayerController>();
		animator = GetComponent<Animator>();
		
		lidar_psEm = lidar_ps.emission;

		as_footsteps = GetComponent<AudioSource>();
		if(as_footsteps.isPlaying)
		{
			as_footsteps.Pause();
		}

		LidarDisable();
  
	}

	protected virtual void Start()
	{
		// PlayerCamera.instance is assigned in PlayerCamera's Awake.
		Cam = PlayerCamera.instance.cam;
		CamUI = PlayerCamera.instance.camUI;
		CamHand = PlayerCamera.instance.camHands;

        //Sounds
        footStepsSounds = new Dictionary<WalkSound, AudioClipData>
        {
            [WalkSound.Walk] = new AudioClipData(global.GetSound("Entity/Sounds/Walk"), 0.7f),
            [WalkSound.Run] = new AudioClipData(global.GetSound("Entity/Sounds/Run"), 1f),
        };
	}

	protected virtual void Update()
	{
		//GameStates
		switch (StatsMain.instance.gameState)
		{
			case GameStates.Playing:
				//Sounds
				HandleSounds();

				//Animations
				HandleAnimations();

				//Attacks
				if (Input.GetMouseButton(0))
				{
					if(!isLidar)
					{
						LidarEnable();
					}
					// Holding the button refreshes shareDelay every frame.
					shareDelay = _shareDelay;
				}
				else
				{
					if(isLidar)
					{
						LidarDisable();
					}
				}

				//Mouse
				if (!StatsMain.instance.isLockCursor)
				{
                    Cursor.visible = false;
                    Cursor.lockState = CursorLockMode.Locked;
				}
				else
				{
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.None;
				}

				//Emmiter
				if(0f < emmiterCD)
				{
					// The clamp lands exactly on 0, which the == 0f test below depends on.
					// Example: 0.01 left minus a 0.02 s frame clamps to 0.
					emmiterCD = Math.Clamp(emmiterCD - Time.deltaTime, 0f, _emmiterCD);
				}

				if(Input.GetMouseButton(1) && 0 < emmiters && emmiterCD == 0f)
				{
					emmiters--;
					emmiterCD = _emmiterCD;
					GameObject go = Instantiate(emmiter_prf);
					// Spawns half a unit below the camera and launches at 5 along the camera's
					// forward plus one unit along its up.
					go.transform.position =  PlayerCamera.instance.transform.position - 0.5f * Vector3.up;
					go.GetComponent<Rigidbody>().linearVelocity = 5f * PlayerCamera.instance.transform.forward + PlayerCamera.instance.transform.up;
				}

				//Debug
				if(Input.GetKeyDown(KeyCode.R))
				{
					// Raises the event directly, without base.Death.
					de_Death?.Invoke();
				}
				break;

            default:
				break;
		}
	}

	protected virtual void FixedUpdate()
	{
		global_speed_Mult = 1f;
		global_canSprint = true;
		global_canJump = true;
		global_fov_Mult = 1f;
		global_audio_Mult = 1f;

        switch (StatsMain.instance.gameState)
        {
            case GameStates.Playing:
                break;
        }
	}

	protected virtual void LateUpdate()
	{
        
	}

	private void LidarEnable()
	{
		isLidar = true;
	 	lidar_psEm.enabled = true;
		lidar_sound.enabled = true;
	}

	private void LidarDisable()
	{
		isLidar = false;

		lidar_psEm.enabled = false;
		lidar_sound.enabled = false;
	}

	public virtual void HandleAnimations()
	{

	}  

    public virtual void HandleSounds()
    {
        // Switches the clip only when the wanted sound differs from walkSound, so SoundManager is
        // not called every frame.
        bool TryChangeSound(WalkSound target)
        {
            if( walkSound != target)
            {
                walkSound = target;
                SoundManager.ChangeSound(as_footsteps, footStepsSounds[target]);
                return true;
            }
            return false;
        }

        if(0f < Inputs.WASD.magnitude && Controller.isGrounded)
		{
			if(PlayerController.instance.canSprint)
			{
				TryChangeSound(WalkSound.Run);
			}
			else
			{
                TryChangeSound(WalkSound.Walk);
			}
		}
		else
		{
			if(walkSound != WalkSound.na)
			{
				// Resetting to na makes the next movement count as a change, so the clip is
				// applied again.
				walkSound = WalkSound.na;
				as_footsteps.Pause();
			}
		}
	}

    protected virtual void Pause()
    {
        if(animator != null)
        {
            animSpeedPause = animator.speed;
            animator.speed = 0f;
        }
    }

	protected virtual void Resume()
	{
        if(animator != null)
        {
            animator.speed = animSpeedPause;
        }		
	}
	
	//Interatcions
    private void Finish()
    {
        StartCoroutine(IFinish());
    }
    /// <summary>
    /// Over 1 s of frames, the image alpha rises as start/end, AudioListener.volume falls from
    /// Data.globalVolume, and the animator slows. Example: at 0.25 s, alpha is 0.25 and volume is
    /// 0.75 × globalVolume. Afterwards it frees the cursor, restores the volume value and pauses
    /// the listener, so it stays silent.
    /// </summary>
    private IEnumerator IFinish()
	{
		//Screen
		Image image = StatsMain.instance.end_P.GetComponent<Image>();
		image.gameObject.SetActive(true);

		//Stats
		Stats.instance.gameState = GameStates.Finish;

		//Animation
        float speed = 1f;
        if (animator)
        {
            speed = animator.speed;
        }

		//Fo
		float start = 0f, end = 1f;

		// The RGB channels become 0.8 grey, and alpha starts at 0.
		image.color = 0.8f * new Color(1f, 1f, 1f, 0f);

		while (start < end)
		{
			start += Time.deltaTime;

			//Visual
			Color color = image.color;
			color.a = start / end;
			image.color = color;

			//Audio
            AudioListener.volume = Data.globalVolume * (1 - start / end);

			//Time
            if (animator)
            {
                animator.speed = speed * (1 - start / end);
            }

			//Optimize
			yield return null;
		}

        //Game
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        //Audio
        AudioListener.volume = Data.globalVolume;
        AudioListener.pause = true;
		
	}

    public override void Death()
    {
        base.Death();
        de_Death?.Invoke();
    }

    private void DeathAction()
    {
        StartCoroutine(IDeathAction());
    }
    /// <summary>
    /// Setting Cutscene stops the Playing-only input in Update. The animator slows to 0 over 0.5 s.
    /// After that, the end panel shows and the camera gets a BoxCollider if it has none. If it has
    /// a Rigidbody, it takes the player's velocity and a spin. Then the player's own Rigidbody and
    /// the body/collider collider are destroyed.
    /// </summary>
    private IEnumerator IDeathAction()
    {
        Debug.Log("Death");

        //Stats
        Stats.instance.gameState = GameStates.Cutscene;

		//Audio
		SoundManager.PlaySound(global.GetSound("Entity/Sounds/Death"), PlayerCamera.instance.transform.position, 1f, 0.8f, PlayerCamera.instance.transform);

        //Animation
        float speed = 1f;
        if (animator)
        {
            speed = animator.speed;
        }

        //Fo
        float start = 0f, end = 0.50f;

        while (start < end)
        {
            start += Time.deltaTime;

            //Time
            if (animator)
            {
                // Example: at 0.25 of 0.5 s, the animator runs at half its starting speed.
                animator.speed = speed * (1 - start / end);
            }
            
            //Optimize
            yield return null;
        }

        //Game
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        //Screen
        StatsMain.instance.end_P.SetActive(true);

        //Cam
        if(!PlayerCamera.instance.gameObject.TryGetComponent(out BoxCollider boxCollider))
        {
            PlayerCamera.instance.gameObject.AddComponent<BoxCollider>();
        }

        if (PlayerCamera.instance.gameObject.TryGetComponent(out Rigidbody rigidbody))
        {
            rigidbody.angularDamping = 1f;
            // The player's Rigidbody is read here, before it is destroyed below.
            rigidbody.linearVelocity = GetComponent<Rigidbody>().linearVelocity;
            rigidbody.angularVelocity = PlayerCamera.instance.transform.rotation * new Vector3(-5f, 0f, 0f) + 1f * Vector3.up;
        }
        
        //Player
        Destroy(GetComponent<Rigidbody>());
        Destroy(transform.Find("body").Find("collider").GetComponent<Collider>());

        if (animator != null)
        {
            animator.speed = 0f;
            animator.StopPlayback();
        }

        if(as_footsteps != null)
        {
            as_footsteps.Stop();
        }
        

        //Audio
        AudioListener.volume = Data.globalVolume;
        AudioListener.pause = true;


    }
}
