/*
 * Runs an enemy bot on a NavMeshAgent through the Idle, Walk, Warn and Danger states. FixedUpdate
 * works only while Stats reports Playing and a navmesh lies within 1 unit. When stateLockT runs
 * out, it asks NextState for a state and applies it through ChangeState, whose ChangeDestination
 * helpers set speed, destination and a new lock time. Each physics step a sphere of warnRadius on
 * maskPlayer can switch the bot to Warn, and it calls Death on targets within killRadius. While
 * dangerLock is set (by BotTrigger), every ChangeState lands in Danger and the timer stops. Awake
 * builds capsule colliders on the skeleton; Pause and Resume, wired to StatsMain events, save and
 * restore the body, agent, animator and sounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[SelectionBase]
public class Bot : MonoBehaviour
{
    //General body
    public Rigidbody rb;
    public Animator animator;

    //All substates
    [Header("Bot")]
    public NavMeshAgent nav;
    public AudioSource s_danger;

    public ParticleSystem lidar_ps;
    /// <summary>
    /// A copy of lidar_ps.emission taken in Awake; setting enabled on it still switches the
    /// particle system's emission.
    /// </summary>
    public ParticleSystem.EmissionModule lidar_psEm;
    public AudioSource lidar_sound;
    public LayerMask maskGround;
    public LayerMask maskPlayer;

    //Activation
    public float walkRange = 5f;
    public float warnRadius = 10f;
    public float dangerRadius = 5f;
    public float killRadius = 1.5f;

    //Debug
    [Header("Debug")]
    public BotState state = BotState.Idle;
    public BotState stateTarget = BotState.Idle;
    /// <summary>
    /// The target chased in Warn. It is cleared only when the sphere check finds no colliders at
    /// all.
    /// </summary>
    public BotTarget warnTarget = null;
    /// <summary>
    /// While true, ChangeState always picks Danger, checkWarn returns false and stateLockT stops
    /// counting down.
    /// </summary>
    public bool dangerLock = false;
    /// <summary>
    /// Fixed buffer for OverlapSphereNonAlloc, so at most 10 colliders are seen per step and any
    /// extra ones are ignored.
    /// </summary>
    public Collider[] cols = new Collider[10];
    public Coroutine workUpdate;
    /// <summary>
    /// Seconds left before FixedUpdate picks the next state. Each ChangeDestination method sets it
    /// again.
    /// </summary>
    public float stateLockT = 0f;
    public Vector3 walkTarget;

    //Pause
    protected bool pausedKinematic;
    /// <summary>
    /// Snapshot taken in Pause and put back in Resume.
    /// </summary>
    protected Vector3 pausedPos;
    protected Vector3 pausedVel;
    protected Vector3 pausedAngVel;

    protected virtual void OnEnable()
    {
        //Pause
        StatsMain.de_Pause += Pause;
        StatsMain.de_Resume += Resume;
    }
    protected virtual void OnDisable()
    {
        //Pause
        StatsMain.de_Pause -= Pause;
        StatsMain.de_Resume -= Resume;
    }
    /// <summary>
    /// lidar_ps must be assigned, and animator must be found by now, because AddSkeleton reads
    /// animator.transform.
    /// </summary>
    private void Awake()
    {
        //Body
        if (rb == null)
        {
            TryGetComponent(out rb);
        }
        if(animator == null)
        {
            TryGetComponent(out animator);
        }

        //Lidar    
        lidar_psEm = lidar_ps.emission;

        //Colliders
        AddSkeleton();
    }

    /// <summary>
    /// Shared hit buffer, filled by the downward raycast in destination().
    /// </summary>
    private RaycastHit hit;

    /// <summary>
    /// Collects every descendant of the animator's transform depth-first (the root itself is left
    /// out) and tries to give each one a capsule.
    /// </summary>
    void AddSkeleton()
    {
        // Рекурсивно обходим всех детей скелета
        void GetAllChildrenRecursive(Transform parent, List<Transform> list)
        {
            foreach (Transform child in parent)
            {
                list.Add(child);
                GetAllChildrenRecursive(child, list);
            }
        }

        Transform root = animator.transform;
        List<Transform> boneList = new List<Transform>();
        GetAllChildrenRecursive(root, boneList);

        // Добавляем коллайдеры в каждую кость
        foreach (Transform bone in boneList)
        {
            AddColliderToBone(bone);
        }
    }

    /// <summary>
    /// Skips leaf bones and bones that already have any collider. The capsule runs in bone-local
    /// space from the bone origin to its first child. Example: first child at local (0, 0.4, 0)
    /// gives center (0, 0.2, 0), height 0.4, radius 0.08 and direction 1 (Y).
    /// </summary>
    void AddColliderToBone(Transform bone)
    {
        //Count
        if (bone.childCount == 0 || bone.GetComponent<Collider>() != null)
            return;

        // Определяем направление к дочерней кости, чтобы реально строить коллайдер по векторам
        Transform child = bone.GetChild(0);
        Vector3 childPos = bone.InverseTransformPoint(child.position); // локальное положение дочерней кости

        Vector3 direction = childPos.normalized;
        float length = childPos.magnitude;

        //Collider
        CapsuleCollider cap = bone.gameObject.AddComponent<CapsuleCollider>();

        //Transform
        cap.center = 0.5f * childPos;
        cap.height = length;
        cap.radius = 0.2f * length;
        // A capsule can lie only along a local axis, so a slanted offset takes the axis of its
        // largest component, while center stays on the true midpoint.
        cap.direction = GetPrimaryDirectionIndex(direction);


    }

    /// <summary>
    /// Returns 0, 1 or 2 for the axis with the largest absolute component. Ties go to the later
    /// axis: (0.5, 0.5, 0) gives 1, and a zero vector gives 2.
    /// </summary>
    int GetPrimaryDirectionIndex(Vector3 dir)
    {
        dir = dir.normalized;
        float absX = Mathf.Abs(dir.x);
        float absY = Mathf.Abs(dir.y);
        float absZ = Mathf.Abs(dir.z);

        if (absX > absY && absX > absZ) return 0; // X
        if (absY > absZ) return 1;                // Y
        return 2;                                 // Z
    }

    private void Start()
    {
        // On a nav mesh the Walk call right after the Idle start makes the bot begin walking.
        if (IsNavMeshAvailable(transform.position, 1))
        {
            ChangeState(BotState.Idle);
            // Walk overwrites the speed, destination and lock time that the Idle call has just
            // set.
            ChangeState(BotState.Walk);
        }
    }

    /// <summary>
    /// True when some navmesh point in any area lies within radius of position.
    /// </summary>
    bool IsNavMeshAvailable(Vector3 position, float radius)
    {
        NavMeshHit hit;
        return NavMesh.SamplePosition(position, out hit, radius, NavMesh.AllAreas);
    }

    private void Update()
    {
        
    }

    public int collidersCount = 0;
    private void FixedUpdate()
    {
        //Check
        switch (Stats.instance.gameState)
        {
            case GameStates.Playing:
                break;
            default:
                return;
        }

        //If navmesh not here
        if (!IsNavMeshAvailable(transform.position, 1))
        {
            return;
        }

        //Transitions
        stateTarget = BotState.na;
        
        if(stateLockT <= 0f)
        {
            ChangeState(NextState());
        }

        //Sphere Checks
        collidersCount = Physics.OverlapSphereNonAlloc(transform.position, warnRadius, cols, maskPlayer);
        for (int i = 0; i < collidersCount; i++)
        {
            // Colliders with no BotTarget are skipped.
            BotTarget other = BotTarget.FindTarget(cols[i]);
            if (other != null)
            {
                //Warn
                if (checkWarn(other))
                {
                    // Each passing target replaces warnTarget, and later ones are compared against
                    // it. With several in range, the last passing one in cols order wins, and
                    // ChangeState may run more than once in a step.
                    warnTarget = other;
                    ChangeState(BotState.Warn);
                }
                //Death
                if (Vector3.Distance(other.transform.position, transform.position) <= killRadius)
                {
                    other.Death();
                }
            }
        }
        
        //Warn
        if (collidersCount == 0)
        {
            warnTarget = null;
        }

        //Reinit
        if(!dangerLock)
        {
            // dangerLock freezes the countdown, so NextState is not consulted while the lock
            // holds.
            stateLockT -= Time.fixedDeltaTime;
        }
        
    }


    /// <summary>
    /// True only within warnRadius, without dangerLock, and when there is no current warnTarget or
    /// the candidate's triggerPower is at least as high. Example: current power 2, candidate 3
    /// passes and candidate 1 fails. Equal power passes, so a target always passes against itself.
    /// </summary>
    bool checkWarn(BotTarget target)
    {
        if (Vector3.Distance(target.transform.position, transform.position) <= warnRadius)
        {
            if (!warnTarget || warnTarget.triggerPower <= target.triggerPower)
                if (!dangerLock)
                    return true;
        }
        return false;
    }

    /// <summary>
    /// Idle and Walk both lead to Walk. Warn holds while warnTarget still passes checkWarn,
    /// otherwise it goes back to Walk. Danger and any other state fall to Idle.
    /// </summary>
    BotState NextState()
    {
        switch (state)
        {
            case BotState.Idle:
            case BotState.Walk:
                {
                    return BotState.Walk;
                }
            case BotState.Warn:
                {
                    if (warnTarget != null && checkWarn(warnTarget))
                    {
                        return BotState.Warn;
                    }
                    return BotState.Walk;
                }
        }
        return BotState.Idle;
    }

    /// <summary>
    /// Applies the state, lets the matching ChangeDestination method set speed, destination and
    /// stateLockT, then sets the animator. Animator speed equals nav.speed: Idle 0 (frozen), Walk
    /// 0.5, Warn 1, Danger 2.
    /// </summary>
    public void ChangeState(BotState newState)
    {
        Debug.Log($"ChangeState: {newState}");

        //Soundss
        bool dangerBegin = false;

        //Data
        if(dangerLock)
        {
            state = BotState.Danger;
        }
        else
        {
            state = newState;
        }
        
        //Nav
        switch (state)
        {
            case BotState.Idle:
                {
                    ChangeDestinationIdle();
                    break;
                }
            case BotState.Walk:
                {
                    ChangeDestinationWalk();
                    break;
                }
            case BotState.Warn:
                {
                    ChangeDestinationWarn();
                    break;
                }
            case BotState.Danger:
                {
                    ChangeDestinationDanger();
                    dangerBegin = true;
                    break;
                }
        }

        //Sounds
        if (dangerBegin)
        {
            // Plays on every call that ends in Danger, not only the first.
            s_danger.Play();
        }

        //Visual
        if (state == BotState.Idle)
        {
            animator.SetBool("Walk", false);
            animator.speed = 1f * nav.speed;
        }
        else
        {
            animator.SetBool("Walk", true);
            animator.speed = 1f * nav.speed;
        }
    }

    /// <summary>
    /// Stops the agent with speed 0 and a destination at its own position, then holds for 2 seconds
    /// plus global.R(3).
    /// </summary>
    void ChangeDestinationIdle()
    {
        //Nav
        nav.speed = 0f;
        nav.SetDestination(transform.position);

        //Reinit
        stateLockT = 2 + global.R(3);
    }

    /// <summary>
    /// On success, the lock is half the path's travel time. Example: path length 6 at speed 0.5
    /// takes 12 s, so the next pick comes after 6 s. If no point is found, it recurses into Idle.
    /// </summary>
    void ChangeDestinationWalk()
    {
        //Nav
        nav.speed = 0.5f;
        
        Vector3? target = destination();
        if(target != null)
        {
            nav.SetDestination((Vector3)target);
            stateLockT = 0.5f * global.NavMeshPathLength(nav) / nav.speed;

            // Spawns a copy of Stats.instance.error_prf at each chosen point.
            Instantiate(Stats.instance.error_prf).transform.position = (Vector3)target;
        }
        else
        {
            ChangeState(BotState.Idle);
        }
    }
    /// <summary>
    /// Needs warnTarget to be set, which every caller in this class does first. The 1 s lock sends
    /// the bot back through NextState to re-aim at the target.
    /// </summary>
    void ChangeDestinationWarn()
    {
        //Nav
        nav.speed = 1f;
        Vector3 target = warnTarget.transform.position;
        nav.SetDestination(target);

        //Reinit
        stateLockT = 1f;
    }
    /// <summary>
    /// Aims once at Player.instance's current position and locks for 1 s.
    /// </summary>
    void ChangeDestinationDanger()
    {
        //Nav
        nav.speed = 2f;
        Vector3 target = Player.instance.transform.position;
        nav.SetDestination(target);

        //Reinit
        stateLockT = 1f;
    }

    /// <summary>
    /// Makes up to 5 attempts with Maze.instance.GetDestination. For each non-null candidate it
    /// casts a 10-unit ray down from height 3 against maskGround and returns the ground point it
    /// hits, or null if all attempts miss.
    /// </summary>
    Vector3? destination()
    {
        for (int i = 0; i < 5; i++)
        {
            Vector3? target = Maze.instance.GetDestination(transform.position);

            if (target != null)
            {
                if (Physics.Raycast(new Vector3(target?.x ?? 0 - Maze.instance.maze.GetLength(0), 3f, target?.z ?? 0 - Maze.instance.maze.GetLength(1)), -Vector3.up, out hit, 10f, maskGround))
                {
                    return hit.point;
                }
            }
        }
        return null;
    }

    //Lifecircle
    void LidarEnable()
    {
        lidar_psEm.enabled = true;
        lidar_sound.enabled = true;
    }

    void LidarDisable()
    {
        lidar_psEm.enabled = false;
        lidar_sound.enabled = false;
    }

    private float animSpeedPause = 1f;
    private NavMeshPath pausedNavPath;
    private Vector3 pausedNavVel;

    /// <summary>
    /// Makes the rigidbody kinematic after storing its velocities and flag. It also freezes the
    /// animator, stores the agent path and velocity before disabling the agent, and pauses s_danger
    /// and the lidar.
    /// </summary>
    private void Pause()
    {
        if(rb != null)
        {
            pausedVel = rb.linearVelocity;
            pausedAngVel = rb.angularVelocity;
            pausedKinematic = rb.isKinematic;
            rb.isKinematic = true;
        }
        pausedPos = transform.position;
        if(animator != null)
        {
            animSpeedPause = animator.speed;
            animator.speed = 0f;
        }
        if(nav != null)
        {
            pausedNavPath = nav.path;
            pausedNavVel = nav.velocity;
            nav.enabled = false;
        }
        if(s_danger != null)
        {
            s_danger.Pause();
        }

        LidarDisable();
    }

    private void Resume()
    {
        if(rb != null)
        {
            rb.isKinematic = pausedKinematic;
            // Velocities are restored only when the body is non-kinematic again, since a kinematic
            // body does not take them.
            if (!rb.isKinematic)
            {
                rb.linearVelocity = pausedVel;
                rb.angularVelocity = pausedAngVel;
            }
        }
        // Snaps back to the stored position, undoing any drift during the pause.
        transform.position = pausedPos;
        if (animator != null)
        {
            animator.speed = animSpeedPause;
        }
        // The agent is re-enabled only on an active object, and the stored path is reapplied to
        // it.
        if (nav != null && nav.gameObject.activeInHierarchy)
        {
            nav.enabled = true;
            nav.SetPath(pausedNavPath);
            nav.velocity = pausedNavVel;
        }
        if (s_danger != null)
        {
            s_danger.UnPause();
        }

        // Turns the lidar on even if it was off before the pause.
        LidarEnable();
    }

    /// <summary>
    /// States without a case keep whatever Gizmos.color was set last.
    /// </summary>
    private void OnDrawGizmos()
    {
        switch (state)
        {
            case BotState.Idle:
                Gizmos.color = Color.grey;
                break;
            case BotState.Walk:
                Gizmos.color = Color.white;
                break;
            case BotState.Danger:
                Gizmos.color = Color.red;
                break;
        }
        Gizmos.DrawWireSphere(transform.position, warnRadius);
    }
}
