/*
 * Registers two robot prefabs with the host, each filled in by a lambda that receives the prefab's
 * root object. Chassis gives both robots a RobotControl, a Rigidbody, a box collider and two
 * hinged wheels, then returns the body so later hinges can attach to it. Part makes a named child
 * at a local position, and Hinge adds a motor joint to a part about an axis against that body.
 */
using UnityEngine;

/// <summary>
/// The robot prefabs that the robot files name (Robots/Tumbler, Robots/TumblerArm): a chassis with
/// RobotControl, two motor-driven wheels, and the sensors, LED and arm each robot file lists.
/// </summary>
public static class RobotPrefabs
{
    public static void Build()
    {
        Host.BuildPrefab("Robots/Tumbler", root =>
        {
            Chassis(root);
            Part(root.transform, "gyro", new Vector3(0, 0.1f, 0)).AddComponent<GyroSensor>();
            // The chassis box reaches z 0.2 (center 0, depth 0.4), so the sonar at z 0.21 sits
            // just ahead of its front face.
            Part(root.transform, "sonar", new Vector3(0, 0.12f, 0.21f)).AddComponent<SonarSensor>();
        });
        Host.BuildPrefab("Robots/TumblerArm", root =>
        {
            var chassis = Chassis(root);
            var arm = Part(root.transform, "arm", new Vector3(0, 0.2f, 0.1f));
            var joint = Hinge(arm, chassis, Vector3.right);
            // The limits set next, -90 to 90 degrees about the arm's x axis, take effect only
            // while useLimits is on.
            arm.GetComponent<HingeJoint>().useLimits = true;
            arm.GetComponent<HingeJoint>().limits = new JointLimits { min = -90, max = 90 };
            arm.AddComponent<BoxCollider>().size = new Vector3(0.04f, 0.04f, 0.3f);
            // The arm's 0.3-long collider reaches z 0.15, so this 0.1 cube at z 0.2 spans 0.15 to
            // 0.25, just past the arm's end.
            var gripper = Part(arm.transform, "gripper", new Vector3(0, 0, 0.2f));
            gripper.layer = 2;   // Ignore Raycast: the trigger blocks no sensor's sight
            var grip = gripper.AddComponent<BoxCollider>();
            grip.isTrigger = true;
            grip.size = Vector3.one * 0.1f;
            var hold = gripper.AddComponent<HoldObject>();
            hold.holding = new Rigidbody[1];
            hold.grippers = new RobotJoint[] { joint };
            hold.thresholds = new[] { 30f };
            // Placed at the arm's own local position, and reads the same joint that HoldObject
            // uses as its gripper.
            Part(root.transform, "armAngle", new Vector3(0, 0.2f, 0.1f)).AddComponent<Potentiometer>().measuredJoint = joint;
            Part(root.transform, "irSeeker", new Vector3(0, 0.15f, 0.21f)).AddComponent<IRSeeker>();
            var led = Part(root.transform, "touchLED", new Vector3(0, 0.17f, -0.15f)).AddComponent<RGB_LED>();
            led.ledRenderer = led.gameObject.AddComponent<MeshRenderer>();
        });
    }

    static Rigidbody Chassis(GameObject root)
    {
        root.AddComponent<RobotControl>();
        var body = root.AddComponent<Rigidbody>();
        var box = root.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.1f, 0);
        box.size = new Vector3(0.3f, 0.12f, 0.4f);
        foreach (var side in new[] { "left", "right" })
        {
            // At x -0.18 and 0.18, the wheels sit just outside the box's half width of 0.15. A
            // wheel of radius 0.05 centered at height 0.05 reaches down to the root's origin.
            var wheel = Part(root.transform, side + "Motor", new Vector3(side == "left" ? -0.18f : 0.18f, 0.05f, 0));
            Hinge(wheel, body, Vector3.right);
            wheel.AddComponent<SphereCollider>().radius = 0.05f;
        }
        return body;
    }

    static GameObject Part(Transform parent, string name, Vector3 localPosition)
    {
        var part = new GameObject(name);
        // The parent is set before localPosition, so the position is taken relative to the parent.
        part.transform.parent = parent;
        part.transform.localPosition = localPosition;
        return part;
    }

    /// <summary>A motor-driven hinge on the part, turning about the axis against the chassis.</summary>
    static PhysicsJoint Hinge(GameObject part, Rigidbody chassis, Vector3 axis)
    {
        var joint = part.AddComponent<PhysicsJoint>();
        // Reads a HingeJoint off the part right after adding PhysicsJoint, so this line throws if
        // the part still has no HingeJoint at that point.
        part.GetComponent<HingeJoint>().axis = axis;
        part.GetComponent<HingeJoint>().connectedBody = chassis;
        part.AddComponent<RobotMotor>();
        return joint;
    }
}
