using UnityEngine;

/// <summary>
/// Has no behaviour of its own; it only tags reflecting objects.
/// </summary>
public class Reflective : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
