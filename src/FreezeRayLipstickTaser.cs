using UnityEngine;
using System.Linq;

// Hold the robot and its wheels in place while none of the wheels is driven.

[RequireComponent(typeof(Rigidbody))]
public class FreezeRayLipstickTaser : MonoBehaviour
{
	/// <summary>
	/// Each wheel rigidbody gets the same constraints as the body, so none of them drifts while the
	/// robot is idle.
	/// </summary>
	public RobotJoint[] wheels;

	void Update()
	{
		if(wheels.Any(j => j.IsMoving)) {
			rigidbody.constraints = RigidbodyConstraints.None;
			foreach(var wheel in wheels)
				wheel.rigidbody.constraints = RigidbodyConstraints.None;
		} else {
			// Height, pitch and roll stay free, so the robot can still fall and tip while it is
			// frozen in place.
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
			foreach(var wheel in wheels)
				wheel.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
		}
	}
}
