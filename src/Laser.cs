using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Traces a laser from this object along its local right axis, bouncing off Reflective colliders,
/// and draws the chain of segments with a LineRenderer.
/// </summary>
public class Laser : MonoBehaviour
{
    [SerializeField] private LaserType laserType;
    [SerializeField] private List<LaserPointData>laserPointDatas;
    [SerializeField] private LaserPointData debugData;
    [SerializeField] private Color laserColor;

    [SerializeField] private GameObject endEffect;
    int curCount;


    LineRenderer lineRenderer;
    
    // Start is called before the first frame update
    void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    void FixedUpdate()
    {
        CalculateLaserEnd();
        
        Visualize();
    }

    void CalculateLaserEnd()
    {
        // Rebuilt every physics step, so Visualize draws the path for the current transform.
        laserPointDatas = new List<LaserPointData>();
        
        Vector2 startPos = transform.position;
        Vector2 dir = transform.right;
        bool isReflective = true;
        int maxReflectCount = 25;
        // Caps the trace at 25 segments so facing mirrors cannot loop forever.
        int curCount = 0;
        while (isReflective && curCount<maxReflectCount)
        {
            LaserPointData laserPointData = CalculateLaserPath(startPos, dir);
            laserPointDatas.Add(laserPointData);
            curCount++;
            
            startPos = laserPointData.EndPos;
            dir = laserPointData.NewDirection;

            // Vector2.one is the stop marker CalculateLaserPath returns for non-reflective hits
            // and for misses.
            if (laserPointData.NewDirection == Vector2.one)
            {
                isReflective = false;
            }
        }
    }

    LaserPointData CalculateLaserPath(Vector3 startPos, Vector3 dir)
    {
        // Nudges the origin 0.1 units forward so the ray does not hit the surface it just
        // reflected from.
        startPos = (Vector2)(startPos + dir * 0.1f);
        //start raycast
        if (Physics.Raycast(startPos, dir, out var raycastHit, 500f))
        {
            if (raycastHit.collider.TryGetComponent(out LightTarget lightTarget))
            {
                // Runs on each physics step, once per segment that touches the target.
                lightTarget.OnLightTouch(laserType);
            }
            
            if (raycastHit.collider.TryGetComponent(out Reflective reflective))
            {
                return new LaserPointData(startPos, raycastHit.point, Vector3.Reflect(dir, raycastHit.normal));
             }
            else
            {
                return new LaserPointData(startPos, raycastHit.point, Vector2.one);

            }
           

        }
        
        Debug.LogError("Couldn't find end point. ");
        // With no hit within 500 units, the segment ends 100 units along the direction and tracing
        // stops.
        return new LaserPointData(startPos, startPos + dir * 100f,  Vector2.one);


    }


    public void Visualize()
    {
        lineRenderer.SetPositions(new []{(Vector3)laserPointDatas[0].StartPos});
        // One point per segment end plus the shared start: three segments give four points, and
        // segment i ends at index i+1.
        lineRenderer.positionCount = laserPointDatas.Count + 1;
        for (int i = 0; i < laserPointDatas.Count; i++)
        {
            lineRenderer.SetPosition(i+1 , laserPointDatas[i].EndPos);
            
            Debug.DrawLine(laserPointDatas[i].StartPos, laserPointDatas[i].EndPos, laserColor);
        }

        moveEndEffect();
        
    }

    void moveEndEffect()
    {
        if (endEffect == null)
        {
            return;
        }
        
        // Keeps the effect at the last segment's end, where the beam stops.
        endEffect.transform.position  = laserPointDatas.Last().EndPos;
    }
    
}
