using UnityEngine;
using System.Linq;

/// <summary>
/// Size figures of a robot for the chooser, measured on its model prefab.
/// </summary>
public class RobotStats
{
    public RobotInfo info;
    public Bounds bounds;
    /// <summary>
    /// The model's sphere colliders, which are its wheels, ordered by name.
    /// </summary>
    public SphereCollider[] wheels;

    public RobotStats(RobotInfo info)
    {
        this.info = info;
        var model = info.model.Load();
        bounds = model.GetComponent<RobotControl>().CalculateBounds();
        wheels = model.FindComponentsInDescendents<SphereCollider>().OrderBy(w => w.name).ToArray();
    }
}
