/*
 * Moves the player to a fixed respawn point on a collision with a Player-tagged collider. It does
 * the same when a trigger entrant has a movement component.
 */
using UnityEngine;
using UnityEngine.Events;

public class Respawner : MonoBehaviour
{
    [SerializeField] private CharacterMovement player;
    [SerializeField] private Transform respawnPos;

    private void Start()
    {
        // Replaces any inspector-assigned player with the first one found in the scene.
        player = FindObjectOfType<CharacterMovement>();
    }

    public void Respawn()
    {
        player.transform.position = respawnPos.position;
    }
    
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            Respawn();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<CharacterMovement>())
        {
            Respawn();
        }
    }
}
