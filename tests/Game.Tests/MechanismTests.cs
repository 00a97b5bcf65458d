using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Robot mechanisms and driver control, on robots built as their prefabs are: inactive, then woken.</summary>
public class MechanismTests
{
    static GameObject Robot()
    {
        var r = Scenes.Inactive("robot");
        r.AddComponent<RobotControl>();
        r.AddComponent<Rigidbody>();
        r.AddComponent<BoxCollider>().size = new Vector3(.3f, .1f, .4f);
        return r;
    }

    static GameObject Part(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        var p = new GameObject(name);
        p.transform.parent = parent.transform;
        p.transform.localPosition = new Vector3(x, y, z);
        return p;
    }

    /// <summary>A joint of type T with a motor of maxSpeed; hinges and sliders join the robot's body.</summary>
    static T Joint<T>(GameObject parent, string name, float speed, float x = 0, float y = 0, float z = 0) where T : RobotJoint
    {
        var p = Part(parent, name, x, y, z);
        if (typeof(AnimationJoint).IsAssignableFrom(typeof(T)))
        {
            var clip = new AnimationClip();
            clip.SetCurve("top", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, 1, 1, 2));
            var a = p.AddComponent<Animation>();
            a.AddClip(clip, name);
            a.clip = clip;
        }
        var j = p.AddComponent<T>();
        foreach (var k in p.GetComponents<UnityEngine.Joint>())
            k.connectedBody = parent.transform.root.rigidbody;
        (p.GetComponent<RobotMotor>() ?? p.AddComponent<RobotMotor>()).maxSpeed = speed;
        return j;
    }

    static void Run(Component c, float power) { c.GetComponent<RobotMotor>().RunMotor(power); }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

    [Fact]
    public void HingeTurnsAboveStickingSpeedAndHoldsBelow()
    {
        World.Reset();
        var r = Robot();
        var arm = Joint<PhysicsJoint>(r, "arm", 180, 0, .2f);
        r.SetActive(true);
        Run(arm, .5f);
        Host.Frames(10);
        Assert.InRange(arm.Position, 14, 18);
        Run(arm, .05f);
        Host.Frames(3);
        float held = arm.Position;
        Host.Frames(10);
        Assert.Equal(held, arm.Position, 3);
        Near(new Vector3(0, .2f, 0), arm.transform.position);
    }

    [Fact]
    public void SliderDrivenByTheProgramStaysPutAtRestAndStopsAtItsMax()
    {
        World.Reset();
        RobotInfo.current = RobotInfo.List.Lookup("Tumbler Arm");
        var r = Robot();
        var p = Part(r, "arm", 0, .2f, .1f);
        var s = p.AddComponent<PhysicsPrismaticJoint>();
        s.maxPos = .1f;
        s.stickingSpeed = .01f;
        s.pinionRadius = .1f;
        p.GetComponent<ConfigurableJoint>().connectedBody = r.rigidbody;
        p.AddComponent<PositionedMotor>();
        r.SetActive(true);
        Host.Frames(5);
        Near(new Vector3(0, .2f, .1f), p.transform.position);
        RobotCControl.RunProgram();
        new BinderData.Motor(0).Power.Value = 50;
        Host.Frames(10);
        Assert.InRange(s.Position, .02f, .035f);
        Host.Frames(40);
        RobotCControl.PauseProgram();
        Host.Frames(5);
        Near(new Vector3(.1f, .2f, .1f), p.transform.position);
    }
}
