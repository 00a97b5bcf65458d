/*
 * Couples a scissorbot gripper and wrist. While the wrist angle is under 35° and the gripper
 * position is under 59.5, a negative torque command on either joint runs at zero speed. The wrist
 * also turns off collisions between its own colliders and the rest of the robot.
 */
using UnityEngine;
using System.Linq;

public class ScissorbotGripper : AnimationJoint
{
	public ScissorbotWrist wrist;
	public const float wristThreshold = 35f;
	public const float gripperLimit = 59.5f;
	
	protected override void RunJoint(float torque, float speed)
	{
		var wristAngle = wrist.Position;
		// Angles below -90 wrap by 360, so -100 becomes 260 and no longer passes the threshold
		// test.
		if(wristAngle < -90)
			wristAngle += 360;

		//HACK closing is a few degrees from 0 so account for that
		if(wristAngle < wristThreshold && Position < gripperLimit && torque < 0)
			speed = 0;
		base.RunJoint(torque, speed);
	}
}

public class ScissorbotWrist : PhysicsJoint
{
	public ScissorbotGripper gripper;
	
	/// <summary>
	/// Only enabled colliders on both sides are paired, and they are paired once at Start, so
	/// colliders enabled later still collide.
	/// </summary>
	void Start()
	{
		var parts = transform.FindComponentsInDescendents<Collider>();
		var robot = transform.root.FindComponentsInDescendents<Collider>();

		var others = robot.Except(parts);
		foreach(var o in others) {
			if(!o.enabled)
				continue;
			foreach(var p in parts) {
				if(!p.enabled)
					continue;
					Physics.IgnoreCollision(o, p);			
			}
		}
	}
	const float wristThreshold = 35f;
	const float gripperLimit = 59.5f;
	protected override void RunJoint(float torque, float speed)
	{
		var wristAngle = Position;
		if(wristAngle < -90)
			wristAngle += 360;

		//HACK closing is a few degrees from 0 so account for that
		if(wristAngle < wristThreshold && gripper.Position < gripperLimit && torque < 0)
			speed = 0;
		base.RunJoint(torque, speed);
	}
}
