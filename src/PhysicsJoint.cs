/*
 * Rotational RobotJoint driven through a HingeJoint motor. RunJoint sets the motor's speed and
 * force, treats slow commands as holding with stickingTorque, and while the joint isn't moving
 * snaps its rotation back to lastRot so it keeps its place. Position reads the hinge angle and
 * writes a rotation about the axis relative to the neutral pose captured in Init.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(HingeJoint))]
public class PhysicsJoint : RobotJoint
{
    /// <summary>
    /// When true the body stays dynamic and the motor is switched off on disable, letting the joint
    /// swing freely.
    /// </summary>
    public bool freeSpin = true;
    /// <summary>
    /// Speeds below this count as stopped, in the hinge's degrees per second.
    /// </summary>
    public float stickingSpeed = 15.0f;
    public float stickingTorque = 0.03f;

    private float smoothedVelocity;
    private bool isMoving;

    private Quaternion lastRot = Quaternion.identity;
    private Quaternion neutralRotation = Quaternion.identity;
    private Vector3 neutralPosition = Vector3.zero;

    override protected void Init()
    {
        base.Init();
        neutralRotation = transform.localRotation;
        neutralPosition = transform.localPosition;
        lastRot = transform.localRotation;
        rigidbody.isKinematic = !freeSpin;

    }
    void OnEnable()
    {
        lastRot = neutralRotation * (VectorHelper.AlignedComponent(Quaternion.Inverse(neutralRotation) * transform.localRotation, Axis));
        hingeJoint.useMotor = true;
    }

    void OnDisable()
    {
        // Zero speed falls under stickingSpeed, so the motor holds with stickingTorque before
        // freeSpin turns it off.
        RunJoint(0, 0);
        if (freeSpin)
        {
            hingeJoint.useMotor = false;
        }
        if (!rigidbody.isKinematic)
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }
    }

    public override float Position
    {
        get
        {
            return hingeJoint.angle;
        }
        set
        {
            setPosition(neutralRotation * Quaternion.AngleAxis(value, Axis));
        }
    }

    protected void setPosition(Quaternion q)
    {
        lastRot = q;
        // A free-spinning dynamic body is turned through its rigidbody in world space; otherwise
        // the local rotation is set directly.
        if (freeSpin && !enablePuppet)
        {
            rigidbody.rotation = transform.parent.rotation * q;
        }
        else
        {
            transform.localRotation = q;
        }
    }

    public override float Velocity
    {
        get { return smoothedVelocity; }
    }

    public override Vector3 Axis
    {
        get { return hingeJoint.axis; }
    }

    public override bool IsMoving
    {
        get { return isMoving; }
    }

    public override float MinPosition
    {
        // Without hinge limits the range is a full turn, -180 to 180.
        get { return hingeJoint.useLimits ? hingeJoint.limits.min : -180; }
    }

    public override float MaxPosition
    {
        get { return hingeJoint.useLimits ? hingeJoint.limits.max : 180; }
    }

    public override RobotJoint.Type JointType
    {
        get
        {
            return RobotJoint.Type.Rotational;
        }
    }

    override protected void MoveToward(float target)
    {
        // Eases toward the target by fixedDeltaTime*5 of the gap per step, 10% at 0.02 s, going
        // the short way round.
        Position = Mathf.LerpAngle(Position, target, Time.fixedDeltaTime * 5);
    }

    override protected void RunJoint(float torque, float speed)
    {
        // In puppet mode the body is kinematic and the motor is not driven.
        rigidbody.isKinematic = enablePuppet;
        if (rigidbody.isKinematic)
        {
            smoothedVelocity = 0;
            return;
        }
        // Equal-weight average of the previous value and the current hinge velocity.
        smoothedVelocity = smoothedVelocity * 0.5f + hingeJoint.velocity * 0.5f;

        float velocity = Mathf.Sign(torque) * speed;

        // Free-spinning joints judge motion by measured velocity, others by commanded velocity.
        isMoving = Mathf.Abs(freeSpin ? smoothedVelocity : velocity) > stickingSpeed;

        // E.g. speed 10 under stickingSpeed 15 becomes target velocity 0 with force 0.03, a small
        // holding force.
        if (Mathf.Abs(velocity) < stickingSpeed)
        {
            velocity = 0;
            torque = stickingTorque;
        }
        
        JointMotor drive = hingeJoint.motor;
        drive.targetVelocity = velocity;
        drive.force = Mathf.Abs(torque);
        hingeJoint.motor = drive;
        // While moving, lastRot follows the pose; otherwise the body is snapped to lastRot and
        // given its connected body's angular velocity so it turns along with it.
        if (IsMoving)
        {
            lastRot = neutralRotation * (VectorHelper.AlignedComponent(Quaternion.Inverse(neutralRotation) * transform.localRotation, Axis));
        }
        else
        {
            setPosition(lastRot);
            rigidbody.angularVelocity = hingeJoint.connectedBody.angularVelocity;
        }
        // Position is reset to neutral every step, so only rotation is free.
        transform.localPosition = neutralPosition;
    }

}
