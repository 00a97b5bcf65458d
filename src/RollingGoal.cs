using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Trigger in a rolling goal's opening: points for each ball inside, pointsPerBall set per goal
/// height (60 on the centre goal).
/// </summary>
public class RollingGoal : MonoBehaviour
{
    public int pointsPerBall = 30;

    /// <summary>
    /// Counts colliders per ball, so a ball stays inside until its last collider leaves.
    /// </summary>
    private Dictionary<GameObject, int> contained = new Dictionary<GameObject, int>();

    public int getDriveRollingScore()
    {
        return contained.Keys.Count(b => b != null) * pointsPerBall;
    }

    static GameObject Ball(Collider c)
    {
        GameObject go = c.attachedRigidbody != null ? c.attachedRigidbody.gameObject : c.gameObject;
        return go.CompareTag("Grabbable") ? go : null;
    }

    void OnTriggerEnter(Collider c)
    {
        var ball = Ball(c);
        if (ball == null)
            return;
        int n;
        contained.TryGetValue(ball, out n);
        contained[ball] = n + 1;
    }

    void OnTriggerExit(Collider c)
    {
        var ball = Ball(c);
        int n;
        if (ball == null || !contained.TryGetValue(ball, out n))
            return;
        if (n <= 1)
            contained.Remove(ball);
        else
            contained[ball] = n - 1;
    }
}
