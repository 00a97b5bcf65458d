/*
 * Moves the flag up or down with the hinge. On each physics step, the change in hinge angle times
 * scale is added to the flag's height, clamped to min..max. Enabling makes the hinge a
 * non-kinematic Handle; disabling undoes both.
 */
using UnityEngine;

public class RaiseFlag : MonoBehaviour {
	public Transform flag;
	/// <summary>
	/// The default is 1/360, so one full 360-degree turn moves the flag by one unit.
	/// </summary>
	public float scale = 360.0f/129600.0f;
	public float min = -Mathf.Infinity;
	public float max = Mathf.Infinity;
	private float new_enc;

	void OnEnable() {
		// Seeding with the current angle stops the first step from jumping.
		new_enc = hingeJoint.angle;
		tag = "Handle";
		rigidbody.isKinematic = false;
	}

	void OnDisable() {
		tag = string.Empty;
		rigidbody.isKinematic = true;
	}

	void FixedUpdate() {
		float old_enc = new_enc;
		new_enc = hingeJoint.angle;
		// DeltaAngle wraps the change, so crossing 180/-180 counts as a small step rather than a
		// jump of nearly a full turn.
		float diff_enc = Mathf.DeltaAngle(old_enc, new_enc);
		Vector3 pos = flag.position;
		pos.y = Mathf.Clamp(pos.y + diff_enc*scale, min, max);
		flag.position = pos;
	}
}
