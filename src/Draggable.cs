/*
 * Moves the object to follow the mouse, converting the pointer's screen position to world space on
 * each drag event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Draggable : MonoBehaviour, IDragHandler {
    
    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        DragObject();
    }

    void DragObject()
    {
        var pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        transform.position = Camera.main.ScreenToWorldPoint(pos);
    }
}
