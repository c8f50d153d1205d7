/*
 * Turns mouse input into pitch and yaw for the camera and smoothly pulls the camera to the
 * player's head each frame, but only while the game state is Playing. It also drives the hand
 * animator from the player's movement and freezes that animator on pause and on death through the
 * same static delegates that Player uses. Start depends on Player.instance and its body/head child
 * already existing.
 */
using System.Dynamic;
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    public static PlayerCamera instance;

    /// <summary>
    /// Per-camera factor, multiplied with Data.globalSensetivity.
    /// </summary>
    public float _sens = 2f;
    #region UnityReference

    /// <summary>
    /// Gain of the follow lerp in Update.
    /// </summary>
    [SerializeField] private float _camSpeed = 50f;
    [SerializeField] private Vector3 _offset = new(0f, 0f, 0f);


    #endregion

    #region Other

    private Inputs Inputs;
    private Player player;

    #endregion

    #region Camera

    public float underWaterHeight = -2;

    #endregion

    #region Camera

    public Camera cam;
    public Camera camUI;
    public Camera camHands;
    public Animator animatorInHandContainer;
    public Animator animatorHand;

    private Transform head;

    #endregion

    #region Camera

    [Header("Debug")]
    public Vector2 rot = Vector2.zero;

    #endregion

    private float animSpeedPause = 1;


    private void OnEnable()
    {
        Player.de_Death += DeathAction;
        StatsMain.de_Pause += Pause;
        StatsMain.de_Resume += Resume;
    }

    private void OnDisable()
    {
        Player.de_Death -= DeathAction;
        StatsMain.de_Pause -= Pause;
        StatsMain.de_Resume -= Resume;
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Seeding from the current angles keeps the first mouse frame from snapping the view.
        rot = new Vector2(transform.eulerAngles.x, Player.instance.transform.eulerAngles.y);
        player = Player.instance;
        head = Player.instance.transform.Find("body").Find("head");
    }

    private void Update()
    {
        if (StatsMain.instance.gameState != GameStates.Playing)
        {
            return;
        }

        HandleAnimations();

        // Look
        if (!StatsMain.instance.isLockCursor)
        {
            // Mouse y is negated into pitch. Example: with global 0.5, _sens 2 and mouse x 3, yaw
            // grows by 3 degrees.
            rot += Data.globalSensetivity * _sens * new Vector2(-Inputs.Mouse.y, Inputs.Mouse.x);
            rot = new Vector2(Mathf.Clamp(rot.x, -80, 85), rot.y);

            // Yaw is shifted by 360 once it passes ±360, which keeps it bounded without changing
            // the rotation.
            if (360 < rot.y)
            {
                rot.y -= 360;
            }
            if (rot.y < -360)
            {
                rot.y += 360;
            }

            transform.localRotation = Quaternion.Euler(rot.x, rot.y, 0);
        }

        // Move
        transform.position = Vector3.Lerp(
            transform.position,
            head.position + _offset,
            _camSpeed * Mathf.Pow(Vector3.Distance(transform.position, head.position + _offset), 0.5f) * Time.deltaTime
            );
    }


    /// <summary>
    /// The Walk bool is set only when player.anim changes. While walking, the animator plays at 1.5
    /// speed if canSprint is true.
    /// </summary>
    public void HandleAnimations()
    {
        if (0 < Inputs.WASD.magnitude && player.Controller.isGrounded)
        {
            if (player.anim != EntityAnim.Walk)
            {
                player.anim = EntityAnim.Walk;
                animatorInHandContainer.SetBool("Walk", true);
            }

            if (PlayerController.instance.canSprint)
            {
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

            animatorInHandContainer.speed = 1f;
        }
    }

    /// <summary>
    /// Saves the hand animator speed and zeroes it, and Resume restores it.
    /// </summary>
    void Pause()
    {
        if (animatorInHandContainer != null)
        {
            animSpeedPause = animatorInHandContainer.speed;
            animatorInHandContainer.speed = 0;
        }
    }

    void Resume()
    {
        if (animatorInHandContainer != null)
        {
            animatorInHandContainer.speed = animSpeedPause;
        }
    }

    public void DeathAction()
    {
        if (animatorInHandContainer != null)
        {
            animatorInHandContainer.speed = 0;
        }
    }
}
