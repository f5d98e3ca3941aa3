/*
 * Shrinks a chosen transform along one axis, frame by frame from full size toward zero, once the
 * inherited light target fires its completion event. An empty visuals override stops the base
 * class from rescaling this object while its progress changes.
 */
using System;
using System.Collections;
using UnityEngine;

public class Burnable : LightTarget
{
    [SerializeField] private Transform objectToGrow;
    [SerializeField] private AxisScale axisScale;
    [SerializeField] private float scaleSpeed;

    private void Start()
    {
        onComplete.AddListener(Burned);
    }

    void Burned()
    {
        StartCoroutine(shrink());
    }

    /// <summary>
    /// Left empty so the base FixedUpdate progress changes never touch this object's scale.
    /// </summary>
    protected override void UpdateVisuals()
    {
    }

    IEnumerator shrink()
    {
        var progress = 1f;
        while (progress > 0)
        {
            ModifyObject(progress);
            // Progress falls by scaleSpeed per second; with scaleSpeed 2 at 60 fps it drops about
            // 0.033 per frame. A scaleSpeed of zero never ends the loop.
            progress -= scaleSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    void ModifyObject(float progress)
    {
        switch (axisScale)
        {
            case AxisScale.x:
                objectToGrow.localScale = new Vector3(progress, 1, 1);
                return;
            case AxisScale.y:
                objectToGrow.localScale = new Vector3(1, progress, 1);

                return;
            case AxisScale.z:
                objectToGrow.localScale = new Vector3(1, 1, progress);
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
