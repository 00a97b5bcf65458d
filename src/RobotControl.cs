using UnityEngine;
using System.Linq;

/// <summary>
/// On the robot's root: binds its motors and sensors to their emulator channels, lets its devices
/// run or stops them, and switches the physics of all its bodies.
/// </summary>
public class RobotControl : MonoBehaviour
{
    void Awake()
    {
        if (RobotInfo.current == null || PlatformInfo.current == null)
        {
            Debug.LogWarning("No robot or platform selected; " + name + " is left unbound");
            return;
        }
        foreach (var motor in this.FindComponentsInDescendents<RobotMotor>())
        {
            int channel = FindChannel(motor.name, RobotInfo.current.motors, RobotInfo.Device.Type.motor);
            if (channel >= 0)
                motor.Bind(channel);
        }
        foreach (var sensor in this.FindComponentsInDescendents<RobotSensor>())
        {
            int channel = FindChannel(sensor.name, RobotInfo.current.sensors, RobotInfo.Device.Type.sensor);
            if (channel >= 0)
                sensor.Bind(channel);
        }
    }

    /// <summary>
    /// The binder channel of the device's port on the current platform (the lookup RobotPreview
    /// makes), or -1 when the robot file gives it no config or no connection there.
    /// </summary>
    static int FindChannel<T>(string deviceName, T[] devices, RobotInfo.Device.Type type) where T : RobotInfo.Device
    {
        var config = devices.Lookup(deviceName);
        var connection = config == null || config.connections == null
            ? null
            : config.connections.FirstOrDefault(c => c.platform == PlatformInfo.current.id);
        var port = connection == null || PlatformInfo.current.ports == null
            ? null
            : PlatformInfo.current.ports.Where(p => p.type == type).Lookup(connection.port);
        if (port == null)
        {
            Debug.LogWarning("Robot " + type + " " + deviceName + " has no port on " + PlatformInfo.current.id + "; it stays unbound");
            return -1;
        }
        return port.binderChannel;
    }

    /// <summary>
    /// World bounds of the robot's solid (non-trigger) colliders; also works on the prefab asset.
    /// </summary>
    public Bounds CalculateBounds()
    {
        var colliders = this.FindComponentsInDescendents<Collider>().Where(c => !c.isTrigger).ToArray();
        if (colliders.Length == 0)
            return new Bounds(transform.position, Vector3.zero);
        return colliders.Select(c => c.bounds).Encapsulate();
    }

    /// <summary>
    /// Lets the motors, joints and sensors run again.
    /// </summary>
    public void Activate()
    {
        SetDevicesEnabled(true);
    }

    /// <summary>
    /// Stops the motors, joints and sensors; a disabled joint holds where it is.
    /// </summary>
    public void Deactivate()
    {
        SetDevicesEnabled(false);
    }

    void SetDevicesEnabled(bool on)
    {
        // Hooks and other plain devices keep working, so a hanging robot keeps hanging.
        foreach (var device in this.FindComponentsInDescendents<RobotDevice>())
        {
            if ((device is RobotMotor || device is RobotJoint || device is RobotSensor) && device.enabled != on)
                device.enabled = on;
        }
    }

    public void turnOffPhysics()
    {
        foreach (var body in this.FindComponentsInDescendents<Rigidbody>())
            body.isKinematic = true;
    }

    public void turnOnGravity()
    {
        SetGravity(true);
    }

    public void turnOffGravity()
    {
        SetGravity(false);
    }

    void SetGravity(bool on)
    {
        foreach (var body in this.FindComponentsInDescendents<Rigidbody>())
            body.useGravity = on;
    }
}
