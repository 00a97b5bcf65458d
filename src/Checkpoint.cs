using UnityEngine;

/// <summary>
/// A zone the robot must pass before the end zone completes the challenge.
/// </summary>
public class Checkpoint : RobotCollisionBehaviour
{
    public bool passed;

    void OnCollisionEnter(Collision c) { OnTriggerEnter(c.collider); }
    void OnTriggerEnter(Collider c)
    {
        if (CollisionEnterIsRobot(c))
            passed = true;
    }

    void OnCollisionExit(Collision c) { OnTriggerExit(c.collider); }
    void OnTriggerExit(Collider c) { CollisionExitIsRobot(c); }
}
