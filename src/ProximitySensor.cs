/*
 * Base for sensors that sweep a fan of raycasts across the horizontal plane in front of the
 * transform. InitRays builds numRays local directions spread evenly over beamWidth degrees.
 * GetReading casts each one in world space and yields hits, with misses filled in at maxDistance,
 * and DrawViz and the editor gizmo draw those readings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ProximitySensor : RobotSensor
{
    Vector3[] rays;

    public float maxDistance = 1.0f;
    public float beamWidth = 50;
    public int numRays = 40;

    protected override void Init(int channelIndex)
    {
        base.Init(channelIndex);
        InitRays();
    }

    void InitRays()
    {
        rays = new Vector3[numRays];
        for (int i = 0; i < numRays; i++)
        {
            // Rays run from -beamWidth/2 to +beamWidth/2; with 50 degrees and 40 rays the step is
            // 50/39, about 1.28 degrees. The spacing assumes at least two rays.
            float angle = i * (beamWidth / (numRays - 1)) - beamWidth / 2;
            Quaternion rot = Quaternion.AngleAxis(angle, Vector3.up);
            rays[i] = rot * Vector3.forward;
        }
    }

    protected IEnumerable<RaycastHit> GetReading()
    {
        // Readings are lazy: each raycast runs as it is enumerated, and rays must already be
        // built.
        foreach (Vector3 vr in rays)
        {
            Ray r = new Ray(transform.position, transform.TransformDirection(vr));
            RaycastHit hit;
            if (! Physics.Raycast(r, out hit, maxDistance))
            {
                // A miss is reported as a hit at maxDistance, so callers tell misses by a distance
                // not below maxDistance.
                hit.distance = maxDistance;
                hit.point = r.origin + r.direction * maxDistance;
            }
            yield return hit;
        }
    }

    public void DrawViz(SensorViz graphics)
    {
        List<IEnumerable<Vector3>> clear = new List<IEnumerable<Vector3>>(numRays);
        List<IEnumerable<Vector3>> hit = new List<IEnumerable<Vector3>>(numRays);
        foreach (var reading in GetReading())
        {
            if (reading.distance < maxDistance)
            {
                hit.Add(new Vector3[]{ transform.position, reading.point });
            }
            else
            {
                clear.Add(new Vector3[]{ transform.position, reading.point });
            }
        }
        // Hit lines are drawn solid blue, clear ones in quarter-opacity blue.
        graphics.DrawLines(hit, Color.blue, 0.005f);
        graphics.DrawLines(clear, new Color(0,0,1,0.25f), 0.005f);
    }

    void OnDrawGizmosSelected()
    {
        // In the editor Init may not have run, so rays are built on demand.
        if (rays == null)
        {
            InitRays();
        }
        foreach (var reading in GetReading())
        {
            if (reading.distance < maxDistance)
            {
                // Closer hits shade toward red and farther ones toward yellow.
                Gizmos.color = Color.Lerp(Color.yellow, Color.red, 1 - reading.distance / maxDistance);
            }
            else
            {
                Gizmos.color = Color.white;
            }
            Gizmos.DrawLine(transform.position, reading.point);
        }
    }
}
