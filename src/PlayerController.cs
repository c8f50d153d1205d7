using UnityEngine;

/// <summary>
/// Moves the player's Rigidbody with W A S D relative to the camera's yaw, faster when sprinting,
/// and jumps when grounded; only while the game is Playing.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;

    [Header("PlayerController")]
    public float speed = 3f;
    public float sprintMult = 2f;
    public float jumpSpeed = 5f;
    public LayerMask maskGround;

    [Header("Debug")]
    public bool isGrounded;
    public bool canSprint;

    private Rigidbody rb;

    private void Awake()
    {
        instance = this;
        rb = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        isGrounded = Physics.CheckSphere(transform.position, 0.2f, maskGround);
        canSprint = Inputs.Actions[InputsEnum.Shift.ToString()].pressed && Player.instance.global_canSprint;

        // The body loses its Rigidbody on death.
        if (rb == null)
        {
            return;
        }

        // Outside Playing the body stands still.
        bool playing = StatsMain.instance.gameState == GameStates.Playing;
        Vector2 wasd = playing ? Inputs.WASD : Vector2.zero;
        Vector3 move = Quaternion.Euler(0, PlayerCamera.instance.rot.y, 0) * new Vector3(wasd.x, 0, wasd.y);
        move *= speed * (canSprint ? sprintMult : 1) * Player.instance.global_speed_Mult;
        rb.linearVelocity = new Vector3(move.x, rb.linearVelocity.y, move.z);

        if (playing && isGrounded && Player.instance.global_canJump && Inputs.Actions[InputsEnum.Jump.ToString()].pressedDown)
        {
            rb.linearVelocity += jumpSpeed * Vector3.up;
        }
    }
}
