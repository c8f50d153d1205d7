/*
 * Drives the first-person player each frame while the game state is Playing. Holding one action
 * runs a particle-and-sound lidar effect, and pressing another throws a prefab from a limited
 * count on a cooldown. Footstep audio follows movement, and the cursor follows the lock flag. The
 * static de_Death and de_Finish delegates and the pause and resume delegates on StatsMain are
 * subscribed in OnEnable and removed in OnDisable. Raising them starts coroutines that either fade
 * to the end panel or hand physics over to the camera.
 */
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[SelectionBase]
public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in both OnEnable and Awake and cleared in OnDisable, so it is null while the player is
    /// disabled. PlayerCamera.Start reads it.
    /// </summary>
    public static Player instance;

    /// <summary>
    /// Raising it runs DeathAction and LidarDisable here, and DeathAction in PlayerCamera.
    /// </summary>
    public static System.Action de_Death;
    /// <summary>
    /// Raised by the Reset action in Update, which runs Finish.
    /// </summary>
    public static System.Action de_Finish;
    /// <summary>
    /// Collider
    /// </summary>
    public GameObject col;
    /// <summary>
    /// Mesh
    /// </summary>
    public GameObject mesh;
    public ParticleSystem lidar_ps;
    /// <summary>
    /// Copied from lidar_ps in Awake. Unity's module structs drive their particle system, so
    /// toggling enabled on this copy switches the emission.
    /// </summary>
    public ParticleSystem.EmissionModule lidar_psEm;
    public AudioSource lidar_sound;
    public GameObject reverb;
    public GameObject emmiter_prf;



    #region  Body

    [HideInInspector] public PlayerController Controller;

    #endregion

    #region Camera

    [HideInInspector] public Camera Cam;
    [HideInInspector] public Camera CamUI;
    [HideInInspector] public Camera CamHand;
    [HideInInspector] public GameObject playerUI;
    [HideInInspector] public Animator animator;
    [HideInInspector] public AudioSource as_footsteps;
    /// <summary>
    /// Cooldown length in seconds after each throw, and also the upper clamp for emmiterCD.
    /// </summary>
    public float _emmiterCD = 0.5f;
    public EntityAnim anim = EntityAnim.Idle;
    public float global_speed_Mult = 1f;
    public bool global_canSprint = true;
    public bool global_canJump = true;
    public float global_fov_Mult = 1f;
    public float global_audio_Mult = 1f;

    #endregion

    #region Debug

    [Header("Debug")]
    public bool godMod;

    #endregion

    #region Sounds

    public WalkSound walkSound;
    public Dictionary<WalkSound, SoundInfo> footStepsSounds;

    #endregion

    #region Game

    /// <summary>
    /// Throws remaining. A throw requires this to be above 0, so decrementing it never takes it
    /// below 0.
    /// </summary>
    public int emmiters;
    /// <summary>
    /// Remaining cooldown. It counts down in Update and must reach exactly 0 before the next throw.
    /// </summary>
    public float emmiterCD;

    #endregion

    /// <summary>
    /// Holds the animator speed saved by Pause so that Resume can restore it.
    /// </summary>
    private float animSpeedPause = 1f;
    private bool isLidar;

    protected virtual void OnEnable()
    {
        instance = this;

        // Every subscription here is mirrored in OnDisable, so the static delegates never call a
        // disabled player.
        StatsMain.de_Pause += LidarDisable;
        StatsMain.de_Pause += Pause;
        StatsMain.de_Resume += Resume;
        de_Death += DeathAction;
        de_Death += LidarDisable;
        de_Finish += Finish;
    }

    protected virtual void OnDisable()
    {
        instance = null;

        StatsMain.de_Pause -= LidarDisable;
        StatsMain.de_Pause -= Pause;
        StatsMain.de_Resume -= Resume;
        de_Death -= DeathAction;
        de_Death -= LidarDisable;
        de_Finish -= Finish;
    }

    protected virtual void Awake()
    {
        instance = this;

        Controller = GetComponent<PlayerController>();
        animator = GetComponent<Animator>();

        lidar_psEm = lidar_ps.emission;

        as_footsteps = GetComponent<AudioSource>();
        // Paused at startup so that no footstep plays until HandleSounds picks a clip.
        if (as_footsteps.isPlaying)
        {
            as_footsteps.Pause();
        }

        // Starts with the effect off, which matches the default isLidar of false.
        LidarDisable();
    }

    protected virtual void Start()
    {
        // Read in Start instead of Awake because PlayerCamera.instance is only assigned in that
        // class's Awake.
        Cam = PlayerCamera.instance.cam;
        CamUI = PlayerCamera.instance.camUI;
        CamHand = PlayerCamera.instance.camHands;

        // HandleSounds indexes this map when the step type changes. WalkSound.na has no entry, and
        // it is only ever used to mean paused.
        footStepsSounds = new()
        {
            [WalkSound.Walk] = new(global.GetSound("Entity/Sounds/Walk"), 0.7f),
            [WalkSound.Run] = new(global.GetSound("Entity/Sounds/Run"), 1f)
        };
    }

    protected virtual void Update()
    {
        // Outside Playing, the lidar, cursor, throw cooldown and Reset input all stay frozen.
        if (StatsMain.instance.gameState != GameStates.Playing)
        {
            return;
        }

        HandleSounds();
        HandleAnimations();

        // Keeps the reverb object active.
        reverb.SetActive(true);

        // LIDAR
        if (Inputs.Actions[InputsEnum.Act0.ToString()].pressed)
        {
            // The lidar is on only while Act0 is held. The isLidar flag makes enable and disable
            // run once per change rather than every frame.
            if (!isLidar)
            {
                LidarEnable();
            }
        }
        else
        {
            if (isLidar)
            {
                LidarDisable();
            }
        }

        // seCursorVisble
        if (!StatsMain.instance.isLockCursor)
        {
            // When isLockCursor is false the cursor is hidden and locked for mouse look, and when
            // it is true the cursor is freed.
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        // EMMITER
        if (0 < emmiterCD)
        {
            // Example: with _emmiterCD 0.5 and a deltaTime of 0.02, the cooldown goes 0.5, 0.48,
            // and so on. The clamp lands it on exactly 0, which the throw check compares with ==.
            emmiterCD = System.Math.Clamp(emmiterCD - Time.deltaTime, 0, _emmiterCD);
        }

        // pressedDown limits this to one throw per press.
        if (Inputs.Actions[InputsEnum.Act1.ToString()].pressedDown && 0 < emmiters && emmiterCD == 0)
        {
            emmiters--;
            emmiterCD = _emmiterCD;

            var g = Instantiate(emmiter_prf);
            // The throw spawns half a unit below the camera and moves at 5 units per second along
            // the camera's forward, plus 1 along its up.
            g.transform.position = PlayerCamera.instance.transform.position - 0.5f * Vector3.up;
            var rb = g.GetComponent<Rigidbody>();
            rb.linearVelocity = 5 * PlayerCamera.instance.transform.forward + PlayerCamera.instance.transform.up;
        }

        // Reset
        if (Inputs.Actions[InputsEnum.Reset.ToString()].pressedDown)
        {
            de_Finish?.Invoke();
        }
    }

    protected virtual void FixedUpdate()
    {
        // Global
        global_speed_Mult = 1;
        // Each physics step resets the multipliers and sprint permission to their defaults. Both
        // switch branches are empty.
        global_canSprint = true;
        global_fov_Mult = 1;
        global_audio_Mult = 1;

        switch (StatsMain.instance.gameState)
        {
            case GameStates.Playing:
                {
                    break;
                }
            case GameStates.Menu:
                {
                    break;
                }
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

    /// <summary>
    /// Moving and grounded picks Run or Walk by canSprint, and otherwise pauses the source.
    /// walkSound records the current choice so the clip is not restarted every frame.
    /// </summary>
    public virtual void HandleSounds()
    {
        if (0 < Inputs.WASD.magnitude && Controller.isGrounded)
        {
            if (PlayerController.instance.canSprint)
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
            if (walkSound != WalkSound.na)
            {
                walkSound = WalkSound.na;
                as_footsteps.Pause();
            }
        }

        // Returns true only when the target differs. ChangeSound calls Play, which restarts the
        // clip.
        bool TryChangeSound(WalkSound target)
        {
            if (walkSound != target)
            {
                walkSound = target;
                SoundManager.ChangeSound(as_footsteps, footStepsSounds[target]);
                return true;
            }
            return false;
        }
    }

    protected virtual void Pause()
    {
        if (animator != null)
        {
            // The current speed is saved before it is zeroed, so Resume returns the animator to
            // it.
            animSpeedPause = animator.speed;
            animator.speed = 0;
        }
    }

    protected virtual void Resume()
    {
        if (animator != null)
        {
            animator.speed = animSpeedPause;
        }
    }

    void Finish()
    {
        StartCoroutine(IFinish());
    }

    /// <summary>
    /// Shows end_P and sets the Finish state. It then raises the image alpha from 0 to 1 over one
    /// second while lowering listener volume by the same fraction. Example: at 0.5 seconds the
    /// alpha is 0.5 and the volume is half of Data.globalVolume.
    /// </summary>
    IEnumerator IFinish()
    {
        // UI
        Image image = StatsMain.instance.end_P.GetComponent<Image>();
        image.gameObject.SetActive(true);
        Stats.instance.gameState = GameStates.Finish;

        // Animation
        float start = 0, end = 1;
        // Scaling by 0.8 gives RGB 0.8 with alpha 0, so the image starts invisible.
        image.color = 0.8f * new Color(1, 1, 1, 0);
        while (start < end)
        {
            start += Time.deltaTime;

            var c = image.color;
            c.a = start / end;
            image.color = c;
            AudioListener.volume = (1 - start / end) * Data.globalVolume;
            yield return null;
        }

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Restores the configured level but pauses all audio, leaving the listener silent until
        // something unpauses it.
        AudioListener.volume = Data.globalVolume;
        AudioListener.pause = true;
    }
    void DeathAction()
    {
        StartCoroutine(IDeathAction());
    }

    /// <summary>
    /// Plays the death sound parented to the camera and waits half a second before switching to
    /// Cutscene and showing end_P. It then lets the camera fall on its own by giving it a collider
    /// and the player's velocity, and removes the player's Rigidbody and body collider.
    /// </summary>
    IEnumerator IDeathAction()
    {
        Debug.Log("Death");
        SoundManager.PlaySound(global.GetSound("Entity/Sounds/Death"), PlayerCamera.instance.transform.position, 1, 0.8f, PlayerCamera.instance.transform);

        // ожидание полсекунды
        float start = 0, end = 0.5f;
        while (start < end)
        {
            start += Time.deltaTime;
            yield return null;
        }

        Stats.instance.gameState = GameStates.Cutscene;

        // UI
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        StatsMain.instance.end_P.SetActive(true);

        // A BoxCollider is added only when absent. The Rigidbody is configured only if the camera
        // already has one.
        if (!PlayerCamera.instance.gameObject.TryGetComponent<BoxCollider>(out var col))
        {
            PlayerCamera.instance.gameObject.AddComponent<BoxCollider>();
        }

        Debug.Log("death");
        if (PlayerCamera.instance.gameObject.TryGetComponent<Rigidbody>(out var rb))
        {
            rb.angularDamping = 1f;
            // The player's velocity is read here, before its Rigidbody is destroyed below.
            rb.linearVelocity = GetComponent<Rigidbody>().linearVelocity;
            // Spins the camera at 5 rad/s about its own negative x axis, plus 1 rad/s about world
            // up.
            rb.angularVelocity = PlayerCamera.instance.transform.rotation * new Vector3(-5, 0, 0) + 1 * Vector3.up;
        }

        Destroy(GetComponent<Rigidbody>());
        // Requires a child path body/collider with a Collider, otherwise Find returns null and
        // this throws.
        Destroy(transform.Find("body").Find("collider").GetComponent<Collider>());   

        if (animator != null)
        {
            animator.speed = 0;
            animator.StopPlayback();
        }

        if (as_footsteps != null)
        {
            as_footsteps.Stop();
        }

        AudioListener.volume = Data.globalVolume;
        AudioListener.pause = true;
    }
}
