/*
 * Sets the rigidbody's centre of mass to a stored local point when play starts, and draws that
 * point as a small yellow cube while the object is selected. Resetting the component fills the
 * point with the centre of the combined bounds of the non-trigger colliders that
 * FindComponentsInDescendents returns.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(Rigidbody))]
public class GoalPhysicTweaks : MonoBehaviour {
	public Vector3 centerOfMass;

	void Reset() {
		//compute bounds!
		Collider[] colliders = transform.FindComponentsInDescendents<Collider>().Where((c) => { return !c.isTrigger; }).ToArray();
		Bounds bounds = colliders.Select((r) => { return r.bounds; }).Encapsulate();
		centerOfMass = transform.InverseTransformPoint(bounds.center);

	}

	void Start() {
		Debug.Log("RobotPhysicsTweaks active on " + gameObject.name);
		rigidbody.centerOfMass = centerOfMass;
	}

	void OnDrawGizmosSelected() {
		if(enabled) {
			Gizmos.color = Color.yellow;
			// In play mode this shows the rigidbody's live value, and in the editor the stored
			// field.
			Gizmos.DrawCube(transform.TransformPoint(Application.isPlaying ? rigidbody.centerOfMass : centerOfMass), Vector3.one * 0.02f);
		}
	}
}
