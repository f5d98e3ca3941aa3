/*
 * Activates the assigned victory object when anything enters this trigger.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    public GameObject Victory;

    private void OnTriggerEnter(Collider other)
    {
        Victory.SetActive(true);
    }
}
