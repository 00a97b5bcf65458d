using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Hangs the robot from hang bars caught by the hooks, aligning it to bars above it.
public class FixedHooksHang : RobotDevice
{
	/// <summary>
	/// Maps each hang bar inside the trigger to whether it is locked; only locked bars align or
	/// move the robot.
	/// </summary>
	Dictionary<Collider, bool> contained = new Dictionary<Collider, bool>();
	
	void FixedUpdate()
	{
		var locked = from kvp in contained where kvp.Value select kvp.Key;
		// If any locked hang bars are above the robot, align the robot to those bars.
		var upwards = locked.Where(c => c.transform.position.y > this.transform.position.y);
		if(upwards.Any()) {
			// The bar rotations are averaged so that two bars at slightly different angles give
			// one target orientation.
			var rot = VectorHelper.Average(upwards.Select(c => c.transform.rotation));
			// If the robot faces away from the bars' forward, it is turned 180 degrees about up so
			// that it keeps its heading.
			if(Vector3.Dot(this.transform.root.forward, rot * Vector3.forward) < 0)
				this.transform.root.rotation = Quaternion.AngleAxis(180f, Vector3.up)*rot;
			else
				this.transform.root.rotation = rot;
		}
        // Gravity is turned back on every step and is turned off again below only while some
        // locked bar is above.
        this.transform.root.GetComponent<RobotControl>().turnOnGravity();

		// Constrain the positon of the robot.
		foreach(var kvp in contained.ToList()) {
			var collider = kvp.Key;
			
			// A bar that drops below the hook's center becomes locked, even if it entered
			// unlocked.
			if(collider.transform.position.y < this.collider.bounds.center.y)
				contained[collider] = true;			
			if(!kvp.Value)
				continue;
			
			// Choosing not to reset if too far down is arbitrary.
			if(collider.transform.position.y < this.collider.bounds.min.y)
				continue;

			// Offset = hang bar offset from the robot, ignoring the sideways direction.
			var offset = collider.transform.position - this.transform.position;
				// Sideways offset is dropped so that the robot can slide along the bar.
				offset.x = 0f;
			// If the hang bar is above the robot, solve both forward and height and hold the robot up.
			if(collider.transform.position.y > this.transform.position.y) {
                this.transform.root.GetComponent<RobotControl>().turnOffGravity();
			}
			// If the hang bar is not above the robot, only constrain forward.
			else {
				offset.y = 0f;
			}

			// Add the offset to the robot position, causing the robot to hang.
			this.transform.root.position += offset;
		}
	}

	/// <summary>
	/// A bar that is already tracked is not reset on re-entry, so its lock state survives.
	/// </summary>
	void OnTriggerEnter(Collider c)
	{
		// Track contained hang bars; a bar entering below the hook's center is locked at once.
		if(c.CompareTag("Hang Bar") && !contained.ContainsKey(c)) {
			contained[c] = (c.transform.position.y < this.collider.bounds.center.y);
			Debug.Log("Enter: " + c.name);
		}
	}

	void OnTriggerExit(Collider c)
	{
		// Release bars that leave below the hook or were never locked.
		if(!contained.ContainsKey(c))
			return;
		// A locked bar that leaves above the bottom of the hook is kept, which keeps the robot
		// hanging after the trigger is left.
		if(c.transform.position.y < this.collider.bounds.min.y || !contained[c]) {
			contained.Remove(c);
			Debug.Log("Exit: " + c.name);
		} else {
			Debug.Log("Retaining: " + c.name);
		}
	}
}
