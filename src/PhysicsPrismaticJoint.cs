/*
 * Sliding RobotJoint driven through a ConfigurableJoint x-axis velocity drive, with pinionRadius
 * turning rotary motor commands into linear speed. Position is the offset from the neutral local
 * position along the normalized joint axis, clamped to minPos..maxPos when set. RunJoint updates
 * the drive and smooths velocity, and while the slide isn't moving it holds the slide at lastPos.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(ConfigurableJoint))]
public class PhysicsPrismaticJoint : RobotJoint
{
    /// <summary>
    /// Offset kept while stopped; RunJoint writes it back each step the slide is not moving.
    /// </summary>
    float lastPos;

    float smoothedVelocity;

    public float minPos;
    public float maxPos;

    public bool freeSpin = true;
    public float stickingSpeed = 10.0f;
    public float stickingTorque = 0.03f;

    /// <summary>
    /// Converts degrees per second into linear speed and torque into force, so a larger radius
    /// gives faster but weaker travel.
    /// </summary>
    public float pinionRadius = 1.0f;

    private Vector3 neutralPosition = Vector3.zero;
    private Quaternion neutralRotation = Quaternion.identity;

    override protected void Init()
    {
        base.Init();
        neutralPosition = transform.localPosition;
        neutralRotation = transform.localRotation;
        // Called here so lastPos and the velocity drive mode are set after the neutral pose is
        // captured.
        OnEnable();
    }

    void OnEnable()
    {
        lastPos = Vector3.Dot(transform.localPosition - neutralPosition, Axis);
        JointDrive drive = GetComponent<ConfigurableJoint>().xDrive;
        drive.mode = JointDriveMode.Velocity;
        GetComponent<ConfigurableJoint>().xDrive = drive;
    }

    void OnDisable()
    {
        RunJoint(0, 0);
        if(freeSpin) {
            JointDrive drive = GetComponent<ConfigurableJoint>().xDrive;
            drive.mode = JointDriveMode.None;
            GetComponent<ConfigurableJoint>().xDrive = drive;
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
            return Vector3.Dot(transform.localPosition - neutralPosition, Axis);
        }
        set
        {
            // Clamped, so e.g. 5 with a range of 0..3 places the slide at 3.
            value = Mathf.Clamp(value, minPos, maxPos);
            if (freeSpin && !enablePuppet)
            {
                // A free-spinning dynamic body is moved through its rigidbody, converting the
                // local target into world space with the parent.
                rigidbody.position = transform.parent.TransformPoint(neutralPosition + value * Axis);
            }
            else
            {
                transform.localPosition = neutralPosition + value * Axis;
            }
            lastPos = value;
        }
    }

    public override float Velocity
    {
        get { return smoothedVelocity; }
    }

    public override Vector3 Axis
    {
        // Normalized so Position is a distance along the axis whatever length the configured axis
        // has.
        get { return GetComponent<ConfigurableJoint>().axis.normalized; }
    }

    public override float MinPosition
    {
        get { return minPos; }
    }

    public override float MaxPosition
    {
        get { return maxPos; }
    }

    public override bool IsMoving
    {
        // Motion is judged only by smoothed velocity against stickingSpeed.
        get { return Mathf.Abs(smoothedVelocity) > stickingSpeed; }
    }

    public override RobotJoint.Type JointType
    {
        get
        {
            return RobotJoint.Type.Prismatic;
        }
    }

    override protected void MoveToward(float target)
    {
        Position = Mathf.Lerp(Position, target, Time.fixedDeltaTime * 5);
    }

    override protected void RunJoint(float torque, float speed)
    {
        // Rotation is forced back to neutral every step, so only sliding is possible.
        transform.localRotation = neutralRotation;
        rigidbody.isKinematic = enablePuppet;
        if (rigidbody.isKinematic)
        {
            smoothedVelocity = 0;
            return;
        }
        // Unlike the hinge, the check here is on torque: below stickingTorque the drive targets
        // zero speed with stickingTorque as its force.
        if (Mathf.Abs(torque) < stickingTorque)
        {
            speed = 0;
            torque = stickingTorque;
        }
        
        JointDrive drive = GetComponent<ConfigurableJoint>().xDrive;
        // E.g. torque 1, speed 90, radius 1: 90 * 0.01745 = 1.571 units per second, with maximum
        // force 1.
        float velocity = Mathf.Sign(torque) * speed * Mathf.Deg2Rad * pinionRadius;
        GetComponent<ConfigurableJoint>().targetVelocity = new Vector3(velocity, 0, 0);
        drive.maximumForce = Mathf.Abs(torque) / pinionRadius;
        GetComponent<ConfigurableJoint>().xDrive = drive;

        // Free-spinning joints average the measured velocity along the axis; others use the
        // commanded one.
        smoothedVelocity = smoothedVelocity * 0.5f + ((freeSpin ? Vector3.Dot(transform.InverseTransformDirection(rigidbody.velocity), Axis) : velocity) * 0.5f);

        if (IsMoving)
        {
            lastPos = Position;
            // If the slide drifted past its limits while moving, writing Position clamps it back
            // inside.
            if (lastPos < minPos || lastPos > maxPos)
            {
                Position = lastPos;
            }
        }
        else
        {
            Position = lastPos;
            // Matching the connected body's angular velocity keeps the held slide turning along
            // with it.
            rigidbody.angularVelocity = GetComponent<ConfigurableJoint>().connectedBody.angularVelocity;
        }
    }
}
