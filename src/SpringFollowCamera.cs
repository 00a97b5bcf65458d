/*
 * Pulls this rigidbody camera toward a point behind and above the target with a spring-damper
 * force each physics step, while aiming it at an offset point on the target. OnEnable snaps the
 * camera straight to that point.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class SpringFollowCamera : MonoBehaviour
{
    public Transform Target;
    public Vector3 DesiredOffset;
    public Vector3 LookAtOffset;

    public float Stiffness = 800f;
    public float Damping = 80f;

    public float smoothTime = 0.5f;
    public float scrollSpeed = 100;

	public float distance = 65.0f;
    public float distanceMin = 50f;
    public float distanceMax = 150f;
  
  void OnEnable()
    {
        ResetPosition();
    }
  
   public void ResetPosition()
    {
        if (!enabled) {
            return;
        }
       
        if (Target)
        transform.position = GetDesiredPosition();
    }

   protected Vector3 GetDesiredPosition() {
        distance = Mathf.Clamp (distance - Input.GetAxis("Mouse ScrollWheel") * scrollSpeed, distanceMin, distanceMax);
        // The offset lies 45 degrees up and back in target space, so a distance of 65 gives about
        // (0, 46, -46).
        Vector3 distanceVector = new Vector3(0, 1, -1).normalized * distance;
        Vector3 desiredPosition = DesiredOffset + distanceVector;

        // Make the desired position relative to the followed object
        return Target.position + Target.TransformDirection(desiredPosition);
    }

    void FixedUpdate()
    {
        if (Target == null)
            return;

        // What is the LookAt position
        Vector3 lookAtPosition = Target.position + Target.TransformDirection(LookAtOffset);
        // Using the target's up vector makes the camera roll with the target.
        transform.LookAt(lookAtPosition, Target.up);

        // Take the difference, use that as our spring offset, apply a force (deltaOffset)
        Vector3 deltaOffset = transform.position - GetDesiredPosition();
        // The force grows with the distance from the desired point and is opposed by the current
        // velocity, which damps the motion.
        Vector3 finalForce = -Stiffness * deltaOffset - Damping * rigidbody.velocity;

        rigidbody.AddForce(finalForce, ForceMode.Force);
    }	
}
