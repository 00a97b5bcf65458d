using UnityEngine;

/// <summary>
/// A motor-driven joint: every physics step it runs with the command of the RobotMotor on its own
/// object, or eases toward the position it is sent while it is a puppet (replay).
/// </summary>
public abstract class RobotJoint : RobotDevice, PositionedDevice, ComponentSerializer, ComponentPuppet
{
    public enum Type { Rotational, Prismatic }

    public abstract float Position { get; set; }
    public abstract float Velocity { get; }
    /// <summary>
    /// In local space.
    /// </summary>
    public abstract Vector3 Axis { get; }
    public abstract float MinPosition { get; }
    public abstract float MaxPosition { get; }
    public abstract bool IsMoving { get; }
    public abstract Type JointType { get; }

    protected bool enablePuppet;
    private float puppetTarget;
    private float sentPosition = float.NaN;

    private bool initialised;
    private RobotMotor motor;

    /// <summary>
    /// Runs once before the first step; subclasses capture their neutral pose here.
    /// </summary>
    protected virtual void Init()
    {
    }

    protected abstract void RunJoint(float torque, float speed);
    protected abstract void MoveToward(float target);

    void Start()
    {
        EnsureInit();
    }

    void EnsureInit()
    {
        // Also reached from FixedUpdate, since a subclass with its own Start hides this one.
        if (initialised)
            return;
        initialised = true;
        motor = GetComponent<RobotMotor>();
        Init();
    }

    void FixedUpdate()
    {
        EnsureInit();
        if (enablePuppet)
        {
            MoveToward(puppetTarget);
            // With no drive the subclasses only apply the pose (and go kinematic).
            RunJoint(0, 0);
        }
        else if (motor)
        {
            RunJoint(motor.Torque, motor.Speed);
        }
        else
        {
            RunJoint(0, 0);
        }
    }

    public string GetDataName()
    {
        return name + ":Joint";
    }

    public bool HasData()
    {
        return Position != sentPosition;
    }

    public object GetData()
    {
        sentPosition = Position;
        return sentPosition;
    }

    /// <summary>
    /// Makes this joint a puppet that follows the positions sent by GetData.
    /// </summary>
    public void PutData(object data)
    {
        enablePuppet = true;
        puppetTarget = System.Convert.ToSingle(data);
    }
}
