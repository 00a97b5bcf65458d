using UnityEngine;

/// <summary>
/// The driving camera: follows the robot at offsets given in the robot's frame, looking at a point
/// on the robot.
/// </summary>
public class SwitchCamera : MonoBehaviour
{
    public Vector3 cameraOffset = new Vector3(0, 1, -1);
    public Vector3 lookOffset = Vector3.zero;

    Transform robot;

    void Start()
    {
        // Subscribes for later robots and also follows a robot loaded before this ran.
        ChallengeManager cm = (ChallengeManager)FindObjectOfType(typeof(ChallengeManager));
        if (cm != null)
        {
            cm.RobotLoaded += OnRobotLoaded;
            if (cm.currentRobot)
                OnRobotLoaded(cm.currentRobot.transform);
        }
    }

    void OnRobotLoaded(Transform robot)
    {
        this.robot = robot;
        var settings = RobotInfo.current.levelsettings == null ? null : RobotInfo.current.levelsettings.camera;
        // A robot file without camera settings keeps the offsets set on this component.
        if (settings != null && settings.cameraoffset != null && settings.lookoffset != null)
            SetCameraOffsets(settings.cameraoffset, settings.lookoffset);
    }

    public void SetCameraOffsets(Vector3 cameraOffset, Vector3 lookOffset)
    {
        this.cameraOffset = cameraOffset;
        this.lookOffset = lookOffset;
    }

    void LateUpdate()
    {
        if (!robot)
            return;
        transform.position = robot.TransformPoint(cameraOffset);
        transform.LookAt(robot.TransformPoint(lookOffset), Vector3.up);
    }
}
