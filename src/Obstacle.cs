/*
 * Fails the challenge with a message when IsFirstRobotCollision accepts a colliding or trigger
 * collider.
 */
using UnityEngine;

public class Obstacle : RobotCollisionBehaviour {
    void OnCollisionEnter(Collision c) { OnTriggerEnter(c.collider); }
	void OnTriggerEnter(Collider c)
    {
		if (IsFirstRobotCollision(c))
        {
			((ChallengeManager)FindObjectOfType(typeof(ChallengeManager))).FailedChallenge("You hit an Obstacle!");
		}
	}
}
