/*
 * Rotates the object about world z while dragged; the drag direction and length set the turn.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Rotatable : MonoBehaviour, IDragHandler  {
    public float rotationSpeed = 100;

    private Vector2 currentPos;
    private Vector2 startPos;
   
    
    
    public void OnDrag(PointerEventData eventData)
    {
        
        currentPos = eventData.delta;
 
        var speed = currentPos.magnitude * rotationSpeed * Time.deltaTime;
        // For a pure rightward drag this is -90, and it is multiplied by speed without clamping.
        var angle = Vector2.SignedAngle(Vector2.up, currentPos);

        transform.Rotate(Vector3.forward,  angle* speed, Space.World);
        Debug.Log("Dragging");
        

    }
   
}
