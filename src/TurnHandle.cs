/*
 * Turns each Handle-tagged rigidbody inside this trigger to match this object's z rotation about
 * the body's hinge axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurnHandle : MonoBehaviour {

	Dictionary<Rigidbody, int> contained = new Dictionary<Rigidbody, int>();

	void FixedUpdate()
	{
		foreach(var obj in contained.Keys) {
			var targetRotation = obj.GetComponent<JointHelper>().LocalNeutralRotation;	
			
			// The neutral local rotation is lifted to world space through the parent's rotation.
			targetRotation = obj.transform.parent.rotation * targetRotation;
			// Rotating by minus this object's z euler angle makes the handle turn opposite to its
			// reported z angle.
			targetRotation *= Quaternion.AngleAxis(-transform.rotation.eulerAngles.z, obj.hingeJoint.axis);
			
			obj.rotation = targetRotation;
		}
	}
	
	void OnTriggerEnter(Collider c)
	{
		// Entries are counted per rigidbody, since a handle may have several colliders, and
		// removed when the count reaches zero.
		if(c.attachedRigidbody != null && c.attachedRigidbody.CompareTag("Handle")) {
			if(contained.ContainsKey(c.attachedRigidbody)) {
				contained[c.attachedRigidbody]++;
			} else {
				contained.Add(c.attachedRigidbody, 1);
				Debug.Log("Enter: " + c.attachedRigidbody.name);
			}
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		if(c.attachedRigidbody != null && contained.ContainsKey(c.attachedRigidbody)) {
			contained[c.attachedRigidbody]--;
			if(contained[c.attachedRigidbody] <= 0) {
				contained.Remove(c.attachedRigidbody);
				Debug.Log("Exit: " + c.attachedRigidbody.name);
			}
		}
	}
}
