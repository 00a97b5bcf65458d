/*
 * Passes robots entering and leaving this trigger to the inherited collision tracking.
 */
using UnityEngine;

public class RobotDetector : RobotCollisionBehaviour {
	void OnTriggerEnter(Collider c) {
		CollisionEnterIsRobot(c);
	}

	void OnTriggerExit(Collider c) {
		CollisionExitIsRobot(c);
	}
}
