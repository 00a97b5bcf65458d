using UnityEngine;

/// <summary>
/// Base of the robot's working parts (joints, motors, sensors, hooks), so RobotControl can find
/// them under the robot and switch them together.
/// </summary>
public abstract class RobotDevice : MonoBehaviour
{
}
