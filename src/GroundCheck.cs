/*
 * Sets the character's grounded flag when any collider enters this trigger and clears it when any
 * collider leaves.
 */
using UnityEngine;

public class GroundCheck : MonoBehaviour
{
    [SerializeField] private GameObject movement;
    private CharacterMovement controller;

    private void Awake()
    {
        controller = movement.GetComponent<CharacterMovement>();
    }


    private void OnTriggerEnter(Collider other)
    {
        controller.isGrounded = true;
    }

    private void OnTriggerExit(Collider other)
    {
        controller.isGrounded = false;
    }
}
