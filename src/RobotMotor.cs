using UnityEngine;

/// <summary>
/// A motor: holds a power command (-1..1) that the RobotJoint on the same object turns into torque
/// and speed. While the emulated program runs, the command comes from the motor's channel.
/// </summary>
public class RobotMotor : RobotDevice
{
    public float maxTorque = 1f;
    /// <summary>
    /// Degrees per second at full power.
    /// </summary>
    public float maxSpeed = 180f;

    private float power;
    private BinderData.Motor channel;
    private bool programDriven;

    public float Torque { get { return power * maxTorque; } }
    public float Speed { get { return Mathf.Abs(power) * maxSpeed; } }

    public void RunMotor(float power)
    {
        this.power = Mathf.Clamp(power, -1f, 1f);
    }

    /// <summary>
    /// Called by RobotControl with the channel of this motor's port.
    /// </summary>
    public void Bind(int channelIndex)
    {
        channel = new BinderData.Motor(channelIndex);
    }

    void FixedUpdate()
    {
        if (channel == null)
            return;
        if (RobotCControl.state == TEmulatorState.Running)
        {
            // The program's power is -100..100.
            RunMotor(channel.Power.Value / 100f);
            programDriven = true;
        }
        else if (programDriven)
        {
            // A paused or stopped program leaves its motors still.
            RunMotor(0);
            programDriven = false;
        }
    }

    void OnDisable()
    {
        power = 0;
    }
}
