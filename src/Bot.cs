/*
 * Drives a maze creature on a NavMesh that switches between idle, walking to a nearby open maze
 * cell, and chasing the player, each held for a countdown before the next choice. Awake fits
 * capsule colliders to the animator's bones. Update runs only in the Playing or Finish game states
 * and only on the NavMesh; it feeds RandomChangeState into ChangeState, whose ChangeDestination
 * helpers set agent speed, target and lock time before sound and animation are updated. Pause and
 * Resume, subscribed to StatsMain events while enabled, snapshot and restore rigidbody, animator,
 * agent and audio, so Resume depends on a prior Pause.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Bot : MonoBehaviour
{
    /// <summary>
    /// Filled from the same GameObject in Awake when unassigned; it may still be null, which Pause
    /// and Resume check for.
    /// </summary>
    public Rigidbody rb;
    /// <summary>
    /// Awake reads animator.transform at once, so an Animator must be assigned or sit on this
    /// GameObject.
    /// </summary>
    public Animator animator;

    [Header("Bot")]
    public NavMeshAgent nav;
    public AudioSource audioSource;
    public LayerMask maskGround;
    public LayerMask maskPlayer;
    public float walkRange = 5f;
    /// <summary>
    /// Radius of the Update sphere check against maskPlayer, also drawn by OnDrawGizmos.
    /// </summary>
    public float dangerRadius = 5f;
    public Coroutine workUpdate;

    [Header("Debug")]
    public BotState state = BotState.Idle;
    public BotState stateTarget = BotState.Idle;
    /// <summary>
    /// Seconds left before Update picks a new state; every ChangeDestination method resets it and
    /// Update lowers it each frame, so it can go below zero.
    /// </summary>
    public float stateLockT = 0f;
    public Vector3 walkTarget;
    /// <summary>
    /// Subtracted in destination() to undo the 100-unit z shift the maze layout uses.
    /// </summary>
    private Vector3 margin = new(0, 0, 100);
    protected bool pausedKinematic;
    float animSpeedPause = 1.0f;
    protected Vector3 pausedPos;
    protected Vector3 pausedVel, pausedAngVel;
    /// <summary>
    /// Paired with OnDisable so an inactive creature receives no pause or resume events.
    /// </summary>
    protected virtual void OnEnable()
    {
        StatsMain.de_Pause += Pause;
        StatsMain.de_Resume += Resume;
    }

    protected virtual void OnDisable()
    {
        StatsMain.de_Pause -= Pause;
        StatsMain.de_Resume -= Resume;
    }

    void Awake()
    {
        if (rb == null)
            TryGetComponent(out rb);
        if (animator == null)
            TryGetComponent(out animator);

        // Collects every descendant of the animator's transform, depth first and without the root
        // itself, and gives each one a capsule.
        Transform meshRoot = animator.transform;
        List<Transform> boneTransforms = new List<Transform>();
        GetAllChildrenRecursive(meshRoot, boneTransforms);

        foreach (var bone in boneTransforms)
        {
            Debug.Log("Bone: " + bone.name);
            AddColliderToBone(bone);
        }
    }

    void AddColliderToBone(Transform bone)
    {
        // Leaf bones have no end point to span and bones with a collider are kept, so a second
        // pass adds no duplicates.
        if (bone.childCount == 0 || bone.GetComponent<Collider>() != null) return;

        // The capsule spans from the bone to its first child in bone space; a child at local (0,
        // 0.4, 0) gives center (0, 0.2, 0), height 0.4, radius 0.08 and direction 1.
        Transform target = bone.GetChild(0);
        Vector3 localEnd = bone.InverseTransformPoint(target.position);

        Vector3 dir = localEnd.normalized;
        float length = localEnd.magnitude;

        CapsuleCollider cap = bone.gameObject.AddComponent<CapsuleCollider>();
        cap.center = 0.5f * localEnd;
        cap.height = length;
        cap.radius = 0.2f * length;
        cap.direction = GetPrimaryDirectionIndex(dir);
    }

    void GetAllChildrenRecursive(Transform parent, List<Transform> list)
    {
        foreach (Transform child in parent)
        {
            list.Add(child);
            GetAllChildrenRecursive(child, list);
        }
    }

    /// <summary>
    /// Returns the CapsuleCollider axis index (0 x, 1 y, 2 z) of the largest absolute component;
    /// ties go to the later axis, so (0.7, 0.7, 0) gives 1 and a zero vector gives 2.
    /// </summary>
    int GetPrimaryDirectionIndex(Vector3 dir)
    {
        dir = dir.normalized;
        float absX = Mathf.Abs(dir.x);
        float absY = Mathf.Abs(dir.y);
        float absZ = Mathf.Abs(dir.z);

        if (absX > absY && absX > absZ) return 0;
        if (absY > absZ) return 1;
        return 2;
    }

    void Start()
    {
        // Off the mesh no destination is set; state stays Idle with a zero lock, so Update makes a
        // choice once the creature is on the mesh.
        if (IsNavMeshAvailable(transform.position, 1f))
            ChangeState(BotState.Idle);
    }

    bool IsNavMeshAvailable(Vector3 position, float radius)
    {
        return NavMesh.SamplePosition(position, out NavMeshHit _, radius, NavMesh.AllAreas);
    }

    /// <summary>
    /// Runs only while playing or after the finish; the state lock counts down and a new random state is
    /// chosen once it reaches zero or below.
    /// </summary>
    void Update()
    {
        switch (Stats.instance.gameState)
        {
            case GameStates.Playing or GameStates.Finish:
                // Frames off the mesh skip everything, including the lock countdown.
                if (!IsNavMeshAvailable(transform.position, 1))
                    return;
                stateTarget = BotState.na;

                // The player within dangerRadius turns the creature to Danger.
                if (state != BotState.Danger && Physics.CheckSphere(transform.position, dangerRadius, maskPlayer))
                    ChangeState(BotState.Danger);

                // Entering Danger just above sets a one-second lock, so this check cannot replace
                // it in the same frame.
                if (stateLockT <= 0)
                    ChangeState(RandomChangeState());

                stateLockT -= Time.deltaTime;
                break;
        }
    }
    /// <summary>
    /// Idle and Walk go to Walk when R100 falls below 50, else Idle; Danger returns Danger, so once
    /// triggered the creature re-targets the player every second.
    /// </summary>
    BotState RandomChangeState()
    {
        switch (state)
        {
            case BotState.Idle or BotState.Walk:
                if (global.R100() < 50)
                    return BotState.Walk;

                return BotState.Idle;

            case BotState.Danger:
                return BotState.Danger;
        }

        return BotState.Idle;
    }

    void ChangeState(BotState newState)
    {
        state = newState;

        // Sound plays on every state change except about half of Danger entries.
        bool soundPlay = true;
        switch (state)
        {
            case BotState.Idle:
                ChangeDestinationIdle();
                break;

            case BotState.Walk:
                ChangeDestinationWalk();
                break;

            case BotState.Danger:
                ChangeDestinationDanger();

                soundPlay = global.Chance(50);
                break;
        }

        if (soundPlay)
            audioSource.Play();

        if (state == BotState.Idle)
        {
            animator.SetBool("Walk", false);
            animator.speed = 1;
        }
        else
        {
            animator.SetBool("Walk", true);
            // Animation speed follows agent speed: walking at 0.5 gives 0.4, chasing at 2 gives
            // 1.6.
            animator.speed = 0.8f * nav.speed;
        }
    }

    void ChangeDestinationIdle()
    {
        nav.speed = 0f;

        // Holding still at speed zero; the lock is 2 to 4 seconds, as R(3) returns 0, 1 or 2.
        nav.SetDestination(transform.position);
        stateLockT = 2 + global.R(3);
    }
    /// <summary>
    /// Lock time is path length divided by speed, e.g. a 3-unit path at 0.5 gives 6 seconds. A zero
    /// destination leaves the old lock, so a new state is picked on the next frame. The path is
    /// calculated and set at once, as SetDestination may leave it pending with no length yet.
    /// </summary>
    void ChangeDestinationWalk()
    {
        nav.speed = 0.5f;

        Vector3 destination = this.destination();
        if (destination != Vector3.zero)
        {
            NavMeshPath path = new NavMeshPath();
            nav.CalculatePath(destination, path);
            nav.SetPath(path);
            stateLockT = global.NavMeshPathLength(nav) / nav.speed;
        }
    }

    void ChangeDestinationDanger()
    {
        nav.speed = 2f;

        // The player's position is taken once; it is refreshed only when the one-second lock runs
        // out.
        var position = Player.instance.transform.position;
        nav.SetDestination(position);
        stateLockT = 1f;
    }

    /// <summary>
    /// Hold the last offsets tried and the last ground hit of destination().
    /// </summary>
    float offsetX, offsetZ;
    RaycastHit hit;
    /// <summary>
    /// Tries five open cells near the creature, each offset by offsetX and offsetZ, and returns the
    /// ground point under the first; Vector3.zero when none is found, which callers treat as no
    /// destination.
    /// </summary>
    Vector3 destination()
    {
        int width = StatsMain.instance.maze.GetLength(0), height = StatsMain.instance.maze.GetLength(1);
        for (int i = 0; i < 5; i++)
        {
            // R(-2, 3) yields -2 to 2, so the offset is -4 to 4 world units in steps of 2, up to
            // two cells each way.
            offsetX = 2 * global.R(-2, 3);
            offsetZ = 2 * global.R(-2, 3);

            // Cell x, y lies at world (2x - width, 100 + 2y - height), as StatsMain builds it.
            Vector3 node = (transform.position - margin + new Vector3(width + offsetX, 0, height + offsetZ)) / 2;
            int x = (int)Mathf.Round(node.x), y = (int)Mathf.Round(node.z);
            // True marks an open cell; the bounds test keeps offsets past the grid edge from
            // indexing outside the array.
            if (0 <= x && x < width && 0 <= y && y < height && StatsMain.instance.maze[x, y])
            {
                // Casts down 10 units from height 5 to land on the real floor; a cell with no
                // maskGround hit is skipped.
                var pos = new Vector3(2 * x - width, 5f, 100f + 2 * y - height);
                if (Physics.Raycast(pos, -Vector3.up, out hit, 10f, maskGround))
                    return hit.point;
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Reaching the player kills it, unless godMod is on.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !Player.instance.godMod)
        {
            Player.de_Death?.Invoke();
        }
    }

    void Pause()
    {
        if (rb != null)
        {
            pausedVel = rb.linearVelocity;
            pausedAngVel = rb.angularVelocity;
            pausedKinematic = rb.isKinematic;
            // Making the body kinematic freezes physics; its earlier flag is kept so Resume can
            // restore it.
            rb.isKinematic = true;
        }

        pausedPos = transform.position;

        if (animator != null)
        {
            animSpeedPause = animator.speed;
            animator.speed = 0f;
        }

        if (nav != null)
        {
            // Path and velocity are saved before the agent is disabled so Resume can reapply them.
            pausedNavPath = nav.path;
            pausedNavVel = nav.velocity;
            nav.enabled = false;
        }

        if (audioSource != null)
            audioSource.Pause();
    }

    void Resume()
    {
        if (rb != null)
        {
            rb.isKinematic = pausedKinematic;
            // Velocities are written back only when the body is not kinematic.
            if (!rb.isKinematic)
            {
                rb.linearVelocity = pausedVel;
                rb.angularVelocity = pausedAngVel;
            }
        }

        // Snaps back to the paused spot, undoing any drift while paused.
        transform.position = pausedPos;

        if (animator != null)
            animator.speed = animSpeedPause;

        if (nav != null)
        {
            // The agent is enabled first, as setting path and velocity needs an active agent.
            nav.enabled = true;
            nav.SetPath(pausedNavPath);
            nav.velocity = pausedNavVel;
        }

        if (audioSource != null)
            audioSource.UnPause();
    }

    private Vector3 pausedNavPos;
    private NavMeshPath pausedNavPath;
    private Vector3 pausedNavVel;


    void OnDrawGizmos()
    {
        // A state with no case here keeps the previous gizmo colour.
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
        Gizmos.DrawWireSphere(transform.position, dangerRadius);
    }
}
