/*
 * Moves a character controller along x from horizontal input and applies its own gravity. Keeps
 * the body on the z = 0 plane and resets it to the start position after a fall. Its grounded flag
 * is written from outside, and the animator gets the input each frame.
 */
using Cinemachine;
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float jumpForce = 10f;
    private readonly float gravity = 9.8f;
    public bool isGrounded;

    private CharacterController characterController;
    private Vector3 velocity;
    private Vector3 StartPosition;
    public Animator anim;

    private void Start()
    {
        characterController = GetComponent<CharacterController>();
        if (Camera.main != null)
            Camera.main.GetComponent<CinemachineVirtualCamera>().m_Follow = transform;
        StartPosition = transform.position;
    }

    private void Update()
    {
        // Movement
        var horizontal = Input.GetAxis("Horizontal");
        Vector3 move = new Vector3(horizontal, 0, 0);
        characterController.Move(move * (moveSpeed * Time.deltaTime));

        // Gravity
        if (isGrounded)
            velocity.y = 0;
        // Applied after the grounded reset, so a grounded character still gets one frame of pull;
        // airborne, fall speed grows by 9.8 per second.
        velocity.y -= gravity * Time.deltaTime;
        characterController.Move(velocity * Time.deltaTime);
        
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        // Dropping below y = -2 resets both position and vertical speed.
        if (transform.position.y < -2)
        {
            transform.position = StartPosition;
            velocity.y = 0;
        }
        
        // Rotation
        transform.rotation = Quaternion.identity;
        
        anim.SetFloat("sp",move.x);
        anim.SetBool("Idle", move.x == 0);
    }
}
