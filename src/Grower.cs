/*
 * Holds an object flat along one axis until its light target completes. Then it plays an optional
 * effect and grows the object back to full size over time. Also declares the axis choice that both
 * growing and shrinking targets use.
 */
using System;
using System.Collections;
using UnityEngine;

public class Grower : LightTarget
{
    [SerializeField] private Transform objectToGrow;
    [SerializeField] private AxisScale axisScale;
    [SerializeField] private float scaleSpeed;
    [SerializeField] private bool reversed;
    [SerializeField] private ParticleSystem onCompleteFX;

    private void Start()
    {
        onComplete.AddListener(GrowBridge);
        // Collapses the chosen axis to zero before any light arrives.
        ModifyObject(0);
    }

    void GrowBridge()
    {
        onCompleteFX?.Play();
        StartCoroutine(grow());
    }

    IEnumerator grow()
    {
        var progress = 0f;
        while (progress < 1)
        {
            ModifyObject(progress);
            // Progress rises by scaleSpeed per second, so scaleSpeed 0.5 takes about two seconds.
            progress += scaleSpeed * Time.deltaTime;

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
                // Reached only for a value outside x, y and z.
                throw new ArgumentOutOfRangeException();
        }
    }
}

public enum AxisScale
{
    x,
    y,
    z
}
