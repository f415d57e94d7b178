/*
 * A throwable pickup that is also a BotTarget. Once pickUpCD has run down during play, a collider
 * tagged Player picks it up, adding one to Player.instance.emmiters. Pickup or a bot's Death call
 * destroys it.
 */
using UnityEngine;

public class Emmiter : BotTarget
{
	[Header("Debug")] [SerializeField] 
    private float pickUpCD = 1f;
    [SerializeField] 
    private Transform ps;

    private Rigidbody rb;
    
	private void Awake()
	{
        rb = GetComponent<Rigidbody>();
    }
	private void Update()
	{
        // Keeps the particle child upright in world space whatever the body's rotation.
        ps.rotation = Quaternion.identity;
        if(Stats.instance.gameState == GameStates.Playing)
        {
            pickUpCD -= Time.deltaTime;
        }
    }
	private void FixedUpdate()
	{
        // Refreshes the shareDelay inherited from BotTarget every physics step.
        shareDelay = _shareDelay;
    }
	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" && pickUpCD <= 0f)
		{
            Player.instance.emmiters++;
            SoundManager.PlaySound(global.GetSound("Entity/Sounds/EmmiterPickUp"), transform.position, 0.6f, 0.8f);

            DestroyEmmiter();
		}
	}

    /// <summary>
    /// Moves the particle system to a temporary object that is destroyed after 2 s, so particles
    /// already emitted can fade out instead of vanishing with the emitter.
    /// </summary>
    void DestroyEmmiter()
    {
        var main = GetComponentInChildren<ParticleSystem>().emission;
        main.enabled = false;

		GameObject tmp = new GameObject();
        GetComponentInChildren<ParticleSystem>().transform.parent = tmp.transform;
		Destroy(tmp, 2f);

		Destroy(gameObject);
    }
	
    public override void Death()
    {
		DestroyEmmiter();
    }
}
