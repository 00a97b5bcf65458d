/*
 * Orbits this camera around an offset point on the target. Dragging with the left mouse button
 * changes yaw and pitch, and the scroll wheel changes distance; both are clamped before the camera
 * is placed and aimed each LateUpdate.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MouseOrbitImproved : MonoBehaviour {

	public Transform Target;
	public Vector3 LookAtOffset;
	
    public float xSpeed = 2.0f;
    public float ySpeed = -1.0f;
	public float scrollSpeed = 100;

	public float distance = 65.0f;
    public float distanceMin = 50f;
    public float distanceMax = 150f;
	
	public float yMinLimit = 10;
    public float yMaxLimit = 80f;
	
	public float x = -90;
	public float y = 40;

    // Use this for initialization
    void Start () {
    }

	void OnEnable() {
		
		// Make the rigid body not change rotation
   		if (rigidbody)
			rigidbody.freezeRotation = true;

	}

    public void LateUpdate () {
        if (!Target)
			return;

		if (enabled) {
			if (Input.GetMouseButton (0)) {
            // Drag speed scales with distance, so a farther camera turns more per unit of mouse
            // movement.
            x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
            y += Input.GetAxis("Mouse Y") * ySpeed * distance * 0.02f;
            }

			distance -= Input.GetAxis("Mouse ScrollWheel") * scrollSpeed;
        }
        
        y = Mathf.Clamp(y, yMinLimit, yMaxLimit);
		distance = Mathf.Clamp (distance, distanceMin, distanceMax);
						
        Quaternion rotation = Quaternion.Euler(y, x, 0);
		Vector3 lookAtPosition = Target.position + Target.TransformDirection(LookAtOffset);
		
		transform.position = rotation * -Vector3.forward * distance + lookAtPosition;
        transform.rotation = rotation;
		
		// Sets orthographicSize to the half height a perspective view shows at that distance, e.g.
		// about 37.5 for a 60° field of view at distance 65.
		camera.orthographicSize = distance * Mathf.Tan(Mathf.Deg2Rad * camera.fieldOfView / 2f);
    }
}
