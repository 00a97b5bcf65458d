using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of zones that react to the robot: keeps the robot colliders inside it (a collider is the
/// robot's when its root has a RobotControl).
/// </summary>
public abstract class RobotCollisionBehaviour : MonoBehaviour
{
    private HashSet<Collider> robotColliders = new HashSet<Collider>();
    private bool hadRobotCollision;

    static bool IsRobot(Collider c)
    {
        return c != null && c.transform.root.GetComponent<RobotControl>() != null;
    }

    /// <summary>
    /// True only for the first robot collider ever to touch this zone.
    /// </summary>
    protected bool IsFirstRobotCollision(Collider c)
    {
        if (!IsRobot(c) || hadRobotCollision)
            return false;
        hadRobotCollision = true;
        return true;
    }

    /// <summary>
    /// Records the collider as inside when it is the robot's; says whether it is.
    /// </summary>
    protected bool CollisionEnterIsRobot(Collider c)
    {
        if (!IsRobot(c))
            return false;
        hadRobotCollision = true;
        robotColliders.Add(c);
        return true;
    }

    /// <summary>
    /// True when a robot collider enters while no robot collider was inside.
    /// </summary>
    protected bool CollisionEnterIsBeginRobot(Collider c)
    {
        bool wasInside = HasRobotCollision();
        return CollisionEnterIsRobot(c) && !wasInside;
    }

    /// <summary>
    /// Forgets the collider; says whether it was a robot collider inside.
    /// </summary>
    protected bool CollisionExitIsRobot(Collider c)
    {
        return robotColliders.Remove(c);
    }

    /// <summary>
    /// Whether some robot collider is inside; destroyed colliders (a respawned robot) do not count.
    /// </summary>
    public bool HasRobotCollision()
    {
        robotColliders.RemoveWhere(c => c == null);
        return robotColliders.Count > 0;
    }
}
