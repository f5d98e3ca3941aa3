/*
 * Gains progress while a laser of the required type touches it. Once progress passes 1 it fires
 * its completion event and marks itself completed. In fixed updates, progress decays toward zero
 * and the object is rescaled to match.
 */
using DefaultNamespace;
using UnityEngine;
using UnityEngine.Events;

public class LightTarget : MonoBehaviour, LightInteractable
{
  
    [SerializeField]
    protected float curProgress;
    [SerializeField] private float interactionSpeed = .01f;
    public bool completed;

    public UnityEvent onComplete;

    public LaserType requiredLaserType; //for level design

    private void FixedUpdate()
    {
        // Progress above 1, up to the 1.05 cap, keeps decaying slowly even after completion. Below
        // that, decay runs only while the target is not completed.
        if (curProgress > 1)
        {
            curProgress -= interactionSpeed / 10;
        }else if (curProgress > 0)
        {
            if (completed == false)
            {
                curProgress -= interactionSpeed / 5;
            }
        }else
        {
            return;
        }
        UpdateVisuals();
    }

    public virtual void OnLightTouch(LaserType type)
    {
        if (completed == true || !requiredLaserType.Equals(type))
        {
            return;
        }

        // Each touch adds interactionSpeed, so the default 0.01 needs about 101 touches from zero.
        curProgress = Mathf.Clamp(curProgress + interactionSpeed, 0f, 1.05f);

        if (curProgress > 1)
        {
            onComplete?.Invoke();
            completed = true;
            Debug.Log("Target is completed.");
        }
    }
    protected virtual void UpdateVisuals()
    {
        // Scale goes from 0.5 at zero progress to 1 at progress 1.
        transform.localScale = Vector3.one * curProgress/2 + Vector3.one/2;
    }
}
