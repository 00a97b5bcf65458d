/*
 * Completes the challenge when the robot reaches this zone after every Checkpoint in the scene has
 * been passed, and otherwise shows a not-finished popup. Collisions and trigger contacts share one
 * handler.
 */
using UnityEngine;

using System.Linq;

public class EndZone : RobotCollisionBehaviour
{
    public string achievement;

    private bool triggered;

    void Start()
    {
        triggered = false;
    }

    void OnCollisionEnter(Collision c) { OnTriggerEnter(c.collider); }
    void OnTriggerEnter(Collider c)
    {
        // Completion fires at most once. A failed checkpoint check leaves this false, so a later
        // entry tries again.
        if (triggered) return;
        if (CollisionEnterIsBeginRobot(c))
        {
            // All is true over an empty set, so a scene with no Checkpoint objects completes on
            // first entry.
            if (FindObjectsOfType(typeof(Checkpoint)).Cast<Checkpoint>().All(x => x.passed))
            {
                triggered = true;
                ((ChallengeManager)FindObjectOfType(typeof(ChallengeManager))).CompletedChallenge(this.achievement);
            }
            else
            {
                ((ChallengeManager)FindObjectOfType(typeof(ChallengeManager))).ShowNotFinishedPopup();
            }
        }
    }

    void OnCollisionExit(Collision c) { OnTriggerExit(c.collider); }
    void OnTriggerExit(Collider c) { CollisionExitIsRobot(c); }
}
