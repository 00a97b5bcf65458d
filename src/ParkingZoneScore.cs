using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Parking zone trigger: points for each body (e.g. a rolling goal) inside it. Balls and the robot
/// do not count; RobotScore scores the robot.
/// </summary>
public class ParkingZoneScore : MonoBehaviour
{
    public int points = 20;

    /// <summary>
    /// Counts colliders per body, so a body with several colliders stays inside until its last
    /// collider leaves.
    /// </summary>
    private Dictionary<Rigidbody, int> contained = new Dictionary<Rigidbody, int>();

    public int getParkingScore()
    {
        return contained.Keys.Count(b => b != null) * points;
    }

    static bool Counts(Collider c)
    {
        var body = c.attachedRigidbody;
        return !c.isTrigger && body != null && !body.CompareTag("Grabbable")
            && c.transform.root.GetComponent<RobotControl>() == null;
    }

    void OnTriggerEnter(Collider c)
    {
        if (!Counts(c))
            return;
        int n;
        contained.TryGetValue(c.attachedRigidbody, out n);
        contained[c.attachedRigidbody] = n + 1;
    }

    void OnTriggerExit(Collider c)
    {
        var body = c.attachedRigidbody;
        int n;
        if (!Counts(c) || !contained.TryGetValue(body, out n))
            return;
        if (n <= 1)
            contained.Remove(body);
        else
            contained[body] = n - 1;
    }
}
