/*
 * Each physics step, resets the body to its neutral local position and keeps only the rotation
 * about the hinge axis, measured from the neutral rotation.
 */
using UnityEngine;

[RequireComponent(typeof(HingeJoint))]
[RequireComponent(typeof(JointHelper))]
[RequireComponent(typeof(Rigidbody))]
public class ConstrainRotation : MonoBehaviour
{
    void FixedUpdate()
    {
        Quaternion q = GetComponent<JointHelper>().LocalNeutralRotation;
        transform.localRotation = q * VectorHelper.AlignedComponent(Quaternion.Inverse(q)*transform.localRotation, hingeJoint.axis);
        transform.localPosition = GetComponent<JointHelper>().LocalNeutralPosition;
    }
}
