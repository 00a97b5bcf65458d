/*
 * Each physics step, this stretches the lift colliders toward colliderTop. It moves the robot's
 * center of mass height between COM0 and COM1 by the lift's normalized extension. It also raises
 * the camera offsets from the level settings by cameraExtension times that extension.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AnimationJoint))]
public class ScissorLift : MonoBehaviour
{
	public float COM0;
	public float COM1;

	public Transform colliderTop;
	public List<Collider> colliders;

    public float cameraExtension;
    private SwitchCamera cameraSettings;

    void Start()
    {
        cameraSettings = (SwitchCamera) Object.FindObjectOfType (typeof(SwitchCamera));
    }

	void FixedUpdate()
	{
		foreach(var c in colliders) {
			var scale = c.transform.localScale;
			var p = c.transform.InverseTransformPoint(colliderTop.position);
			// Multiplying by colliderTop's local position rescales each collider so it reaches the
			// top, e.g. a top at local y 2 doubles its y scale.
			scale.y *= p.y;
			scale.z *= p.z;
			c.transform.localScale = scale;
		}
		// Dividing by positionScale normalizes extension; 0 gives COM0 and 1 gives COM1, and Lerp
		// clamps values outside that range.
		var pos = GetComponent<AnimationJoint>().Position / GetComponent<AnimationJoint>().positionScale;
		var com = transform.root.rigidbody.centerOfMass;
		com.y = Mathf.Lerp(COM0, COM1, pos);
		transform.root.rigidbody.centerOfMass = com;

        if (cameraSettings != null)
        {
            RobotInfo.LevelSettings.CameraSettings camSettings = RobotInfo.current.levelsettings.camera;
            cameraSettings.SetCameraOffsets(
                camSettings.cameraoffset + Vector3.up * this.cameraExtension * pos,
                camSettings.lookoffset + Vector3.up * this.cameraExtension * pos);
        }
	}
}
