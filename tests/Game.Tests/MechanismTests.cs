/*
 * Builds small robots in code and wakes them only after their joints, motors and mechanism
 * components are set. It then drives motors directly or through a running program and checks joint
 * positions, transforms, constraints and held objects frame by frame. Robot makes the inactive
 * root; Part adds positioned children; Joint<T> adds a joint with its motor and connects any Unity
 * joint to the root's body. The expected numbers fit frames of 0.02 s, as the animation test works
 * out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Robot mechanisms and driver control, on robots built as their prefabs are: inactive, then woken.</summary>
public class MechanismTests
{
    /// <summary>
    /// Returns the root inactive, with a control, a body and a box collider, so components that
    /// callers add are configured before they wake.
    /// </summary>
    static GameObject Robot()
    {
        var r = Scenes.Inactive("robot");
        r.AddComponent<RobotControl>();
        r.AddComponent<Rigidbody>();
        r.AddComponent<BoxCollider>().size = new Vector3(.3f, .1f, .4f);
        return r;
    }

    /// <summary>
    /// Adds an empty child at the given local position. It stays inactive while its parent is.
    /// </summary>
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
        // AnimationJoint parts get a clip that drives a child named "top". Its localPosition.y
        // goes linearly from 1 at time 0 to 2 at time 1, so the child's height shows the sampled
        // time.
        if (typeof(AnimationJoint).IsAssignableFrom(typeof(T)))
        {
            var clip = new AnimationClip();
            clip.SetCurve("top", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, 1, 1, 2));
            var a = p.AddComponent<Animation>();
            a.AddClip(clip, name);
            a.clip = clip;
        }
        var j = p.AddComponent<T>();
        // Connects any Unity joint on the part, including one that adding T may bring with it, to
        // the root's body, so hinges and sliders move relative to the robot.
        foreach (var k in p.GetComponents<UnityEngine.Joint>())
            k.connectedBody = parent.transform.root.rigidbody;
        p.AddComponent<RobotMotor>().maxSpeed = speed;
        return j;
    }

    /// <summary>
    /// Drives the component's RobotMotor at the given power.
    /// </summary>
    static void Run(Component c, float power) { c.GetComponent<RobotMotor>().RunMotor(power); }

    /// <summary>
    /// Passes when the two vectors are within 1e-3 of each other and prints both on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }

    [Fact]
    public void HingeTurnsAboveStickingSpeedAndHoldsBelow()
    {
        World.Reset();
        var r = Robot();
        var arm = Joint<PhysicsJoint>(r, "arm", 180, 0, .2f);
        r.SetActive(true);
        // Half power at maxSpeed 180 is 90 degrees a second, so ten frames give at most 90 × 0.2 =
        // 18. The range allows for the joint speeding up.
        Run(arm, .5f);
        Host.Frames(10);
        Assert.InRange(arm.Position, 14, 18);
        // Power 0.05 is about 9 degrees a second, which the test expects to stick. After three
        // frames of settling, the position must hold.
        Run(arm, .05f);
        Host.Frames(3);
        float held = arm.Position;
        Host.Frames(10);
        Assert.Equal(held, arm.Position, 3);
        // The arm stays at its mounting point, so the hinge turns the part without moving it.
        Near(new Vector3(0, .2f, 0), arm.transform.position);
    }

    [Fact]
    public void SliderDrivenByTheProgramStaysPutAtRestAndStopsAtItsMax()
    {
        World.Reset();
        RobotInfo.current = RobotInfo.List.Lookup("Tumbler Arm");
        var r = Robot();
        var p = Part(r, "arm", 0, .2f, .1f);
        // A prismatic joint limited to 0.1. Its ConfigurableJoint is connected to the body by
        // hand, and a PositionedMotor is used instead of Joint<T>'s RobotMotor.
        var s = p.AddComponent<PhysicsPrismaticJoint>();
        s.maxPos = .1f;
        s.stickingSpeed = .01f;
        s.pinionRadius = .1f;
        p.GetComponent<ConfigurableJoint>().connectedBody = r.rigidbody;
        p.AddComponent<PositionedMotor>();
        r.SetActive(true);
        // After five idle frames the part must not have drifted from where it was placed.
        Host.Frames(5);
        Near(new Vector3(0, .2f, .1f), p.transform.position);
        // Motor 0 runs at power 50 through the running program, and after ten frames the position
        // is expected between 0.02 and 0.035.
        RobotCControl.RunProgram();
        new BinderData.Motor(0).Power.Value = 50;
        Host.Frames(10);
        Assert.InRange(s.Position, .02f, .035f);
        // Forty more frames run the slider to its limit. After pausing, the part rests at x 0.1,
        // its maxPos along x.
        Host.Frames(40);
        RobotCControl.PauseProgram();
        Host.Frames(5);
        Near(new Vector3(.1f, .2f, .1f), p.transform.position);
    }
    [Fact]
    public void AnimationJointSamplesItsClipClampedOrLooping()
    {
        World.Reset();
        var r = Robot();
        var lift = Joint<AnimationJoint>(r, "lift", 5);
        var tread = Joint<AnimationJoint>(r, "tread", 5);
        // Both joints reach 5 × 25 × 0.02 = 2.5. lift stops at 2, the end of its clip at
        // positionScale 2, so top sits at 2. tread loops, so 2.5 / 2 = 1.25 wraps to clip time
        // 0.25, and top sits at 1.25.
        lift.positionScale = tread.positionScale = 2;
        tread.loop = true;
        Part(lift.gameObject, "top");
        Part(tread.gameObject, "top");
        r.SetActive(true);
        Run(lift, 1);
        Run(tread, 1);
        Host.Frames(25);
        Assert.Equal(2, lift.Position);
        Assert.Equal(2, lift.transform.Find("top").localPosition.y, 3);
        Assert.Equal(1.25f, tread.transform.Find("top").localPosition.y, 3);
    }

    [Fact]
    public void ScissorbotWristAndGripperEachStopClosingPastTheOthersLimit()
    {
        World.Reset();
        var r = Robot();
        var wrist = Joint<ScissorbotWrist>(r, "wrist", 180, 0, .2f);
        var grip = Joint<ScissorbotGripper>(wrist.gameObject, "gripper", 180);
        // The gripper starts at 70 of a 90 range. Wrist and gripper reference each other so each
        // can check the other's limit.
        grip.position = 70;
        grip.max = grip.positionScale = 90;
        grip.wrist = wrist;
        wrist.gripper = grip;
        r.SetActive(true);
        // Closing the gripper for ten frames brings it to between 58 and 59.5.
        Run(grip, -1);
        Host.Frames(10);
        Assert.InRange(grip.Position, 58, 59.5f);
        // The wrist then cannot close at all and stays at 0.
        Run(wrist, -1);
        Host.Frames(10);
        Assert.Equal(0, wrist.Position, 2);
        // Opening the wrist for 30 frames takes it past 35, and the gripper is expected to be at
        // 0.
        Run(wrist, 1);
        Host.Frames(30);
        Assert.True(wrist.Position > 35);
        Assert.Equal(0, grip.Position);
    }

    [Fact]
    public void ScissorLiftRaisesTheCentreOfMassCameraAndColliders()
    {
        World.Reset();
        var cam = World.Add<SwitchCamera>("camera");
        var r = Robot();
        var joint = Joint<AnimationJoint>(r, "lift", 1);
        var lift = joint.gameObject.AddComponent<ScissorLift>();
        lift.COM1 = .4f;
        lift.cameraExtension = 1;
        lift.colliderTop = Part(joint.gameObject, "top", 0, 1, 1).transform;
        lift.colliders = new List<Collider> { Part(joint.gameObject, "scissor").AddComponent<BoxCollider>() };
        r.SetActive(true);
        // Runs the lift for 25 frames and then stops it. At the position reached, the body's
        // centre of mass y is 0.2, the camera offsets are moved, and the scissor collider is
        // scaled to 1.5 in y.
        Run(joint, 1);
        Host.Frames(25);
        Run(joint, 0);
        Host.Frames(2);
        Assert.Equal(.2f, r.rigidbody.centerOfMass.y, 3);
        Near(new Vector3(0, 2, -2), cam.cameraOffset);
        Near(new Vector3(0, .7f, .5f), cam.lookOffset);
        Assert.Equal(1.5f, lift.colliders[0].transform.localScale.y, 3);
    }

    [Fact]
    public void ConstrainRotationKeepsTheBodyOnItsHingeAxisAndNeutralPosition()
    {
        World.Reset();
        var r = Robot();
        var p = Part(r, "flap", 0, .2f);
        // A local rotation of 90 degrees about up, set before waking, is taken as neutral.
        var n = p.transform.localRotation = Quaternion.AngleAxis(90, Vector3.up);
        p.AddComponent<ConstrainRotation>();
        r.SetActive(true);
        // After waking, the part is pushed off its place and turned 20 degrees about up and 30
        // about right on top of neutral. One frame later it is back at (0, 0.2, 0), and only the
        // 30-degree turn about local x remains.
        p.transform.localPosition = Vector3.one;
        p.transform.localRotation = n * Quaternion.AngleAxis(20, Vector3.up) * Quaternion.AngleAxis(30, Vector3.right);
        Host.Frame();
        Near(new Vector3(0, .2f, 0), p.transform.localPosition);
        Assert.True(Quaternion.Angle(n * Quaternion.AngleAxis(30, Vector3.right), p.transform.localRotation) < .1f);
    }

    [Fact]
    public void FreezeRayHoldsTheRobotWhileNoWheelMoves()
    {
        World.Reset();
        var r = Robot();
        var wheels = new RobotJoint[] { Joint<PhysicsJoint>(r, "left", 180, -.2f), Joint<PhysicsJoint>(r, "right", 180, .2f) };
        r.AddComponent<FreezeRayLipstickTaser>().wheels = wheels;
        r.SetActive(true);
        var frozen = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY;
        Host.Frame();
        // With no wheel moving, the body is frozen after the first frame.
        Assert.Equal(frozen, r.rigidbody.constraints);
        // Running one wheel frees both the body and the other wheel's body.
        Run(wheels[0], 1);
        Host.Frames(3);
        Assert.Equal(RigidbodyConstraints.None, r.rigidbody.constraints);
        Assert.Equal(RigidbodyConstraints.None, wheels[1].rigidbody.constraints);
        // Five frames after the wheel stops, freezing returns; here it is checked on the idle
        // wheel's body.
        Run(wheels[0], 0);
        Host.Frames(5);
        Assert.Equal(frozen, wheels[1].rigidbody.constraints);
    }
    [Fact]
    public void InputControllerDrivesNamedMotorsWhileTheProgramIsNotRunning()
    {
        World.Reset();
        // Reload gives fresh robot info, so the ghost motor added to the first driver control does
        // not outlast the Reload after the frames.
        RobotInfo.Reload();
        var dc = RobotInfo.current.levelsettings.driverControls[0];
        dc.motors = dc.motors.Concat(new[] { new RobotInfo.Motor { name = "ghost" } }).ToArray();
        var cm = World.Level();
        var ic = World.Add<InputController>("Input");
        // Stick input while no program runs gives torques of ∓102 / 127 on left and right. The
        // ghost motor only logs a warning.
        Input.SetAxis("Vertical", .5f);
        Input.SetAxis("Horizontal", -.8f);
        Host.Frames(2);
        RobotInfo.Reload();
        var motor = cm.currentRobot.transform.Find("leftMotor").GetComponent<RobotMotor>();
        Assert.Contains("Warning: Input Controller could not find motor object for ghost", Host.Console);
        Assert.Equal(-102 / 127f, motor.Torque, 4);
        Assert.Equal(102 / 127f, cm.currentRobot.transform.Find("rightMotor").GetComponent<RobotMotor>().Torque, 4);
        // Input of 0.00005 counts as idle: the controller is not in use, and the last torque
        // stays.
        Input.SetAxis("Vertical", .00005f);
        Input.SetAxis("Horizontal", 0);
        Host.Frame();
        Assert.False(ic.InUse);
        Assert.Equal(-102 / 127f, motor.Torque, 4);
        // With the program running, its motor 1 at power 20 sets torque 0.2. The stick is ignored
        // until allowInputControllerAlways is set.
        RobotCControl.RunProgram();
        new BinderData.Motor(1).Power.Value = 20;
        Input.SetAxis("Vertical", 1);
        Host.Frame();
        Assert.False(ic.InUse);
        Assert.Equal(.2f, motor.Torque, 4);
        ic.allowInputControllerAlways = true;
        Host.Frame();
        Assert.True(ic.InUse);
    }

    [Fact]
    public void HoldObjectGrabsWhenClosedHoldsInItsSlotAndReleasesWhenOpened()
    {
        World.Reset();
        var r = Robot();
        var claw = Joint<AnimationJoint>(r, "claw", 1);
        var hold = Part(r, "hand", 0, .2f, .3f).AddComponent<HoldObject>();
        var box = (BoxCollider)hold.collider;
        box.isTrigger = true;
        box.size = Vector3.one * .2f;
        hold.grippers = new RobotJoint[] { claw };
        // Two slots, one for each tagged ball.
        hold.holding = new Rigidbody[2];
        r.SetActive(true);
        var ball = World.Ball(new Vector3(.05f, .2f, .35f));
        var second = World.Ball(new Vector3(-.08f, .2f, .3f), "second");
        // An untagged ball at the hand's centre is never taken, since only the two tagged balls
        // end up held.
        World.Ball(new Vector3(0, .2f, .3f), "block").tag = "Untagged";
        Assert.True(hold.HasData());
        // Closing the claw for 40 frames grabs both balls in slot order and moves the first to the
        // hand. The claw stops between 0.6 and 0.7, short of the 0.8 that free running would
        // reach.
        Run(claw, 1);
        Host.Frames(40);
        Assert.Equal(new[] { ball, second }, hold.Held);
        Assert.Equal(hold.transform, ball.GetComponent<HeldObject>().owner);
        Near(hold.transform.position, ball.position);
        Assert.InRange(claw.Position, .6f, .7f);
        // Opening the claw releases everything and clears the ball's owner.
        Run(claw, -1);
        Host.Frames(10);
        Assert.Empty(hold.Held);
        Assert.Null(ball.GetComponent<HeldObject>().owner);
    }
    [Fact]
    public void IntakeTakesBallsInShiftsThemAndLetsGoOrEjects()
    {
        World.Reset();
        // A goal around the ball named scored, which the intake is expected to leave alone.
        World.Box("goal", new Vector3(.12f, 0, .35f), Vector3.one * .1f).gameObject.AddComponent<BallGoal>();
        var r = Robot();
        var tread = Joint<AnimationJoint>(r, "tread", 1);
        tread.loop = true;
        var intake = Part(r, "intake", 0, 0, .3f).AddComponent<Intake>();
        var box = (BoxCollider)intake.collider;
        box.isTrigger = true;
        // Places the intake trigger in world z 0.3 to 0.4, just ahead of the part.
        box.center = new Vector3(0, 0, .05f);
        box.size = new Vector3(.3f, .2f, .1f);
        intake.tread = tread;
        intake.treadPositionScale = 1;
        intake.ballWidth = .2f;
        intake.ejectForce = 2;
        intake.holding = new Rigidbody[2];
        r.SetActive(true);
        var ball = World.Ball(new Vector3(0, 0, .35f));
        var scored = World.Ball(new Vector3(.12f, 0, .35f), "scored");
        // Running the tread inward takes the ball at z 0.35 into the second slot and pulls it back
        // to between 0.1 and 0.25 within eight frames.
        Run(tread, 1);
        Host.Frames(8);
        Assert.Equal(new[] { null, ball }, intake.holding);
        Assert.InRange(ball.position.z, .1f, .25f);
        // Ten more frames carry the ball through and out, so it is no longer held or owned.
        Host.Frames(10);
        Assert.Empty(intake.Held);
        Assert.Null(ball.GetComponent<HeldObject>().owner);
        // Put back at the mouth, the ball is taken again within three frames.
        ball.position = new Vector3(0, 0, .35f);
        Host.Frames(3);
        Assert.Equal(intake.transform, ball.GetComponent<HeldObject>().owner);
        // Reversing the tread ejects the ball with velocity (0, 0, 2), the ejectForce along z.
        Run(tread, -1);
        Host.Frames(10);
        Assert.Null(ball.GetComponent<HeldObject>().owner);
        Assert.Equal(new Vector3(0, 0, 2), ball.velocity);
        Assert.Null(scored.GetComponent<HeldObject>().owner);
    }

    [Fact]
    public void FixedHooksLockBarsBelowTheirCentreAndHangTheRobot()
    {
        World.Reset();
        var r = Robot();
        var hook = Part(r, "hook", 0, .3f).AddComponent<FixedHooksHang>().gameObject.AddComponent<BoxCollider>();
        hook.isTrigger = true;
        // Makes the hook trigger span world y 0.3 to 0.5 around a centre at 0.4.
        hook.center = new Vector3(0, .1f, 0);
        hook.size = new Vector3(.4f, .2f, .2f);
        r.SetActive(true);
        // A bar at y 0.45 is inside the trigger but above its centre, so the robot is expected not
        // to move.
        var bar = World.Box("bar", new Vector3(.1f, .45f, .05f), new Vector3(1, .02f, .02f), false);
        bar.tag = "Hang Bar";
        bar.transform.rotation = Quaternion.AngleAxis(10, Vector3.up);
        Host.Frames(3);
        Near(Vector3.zero, r.transform.position);
        // Lowered to y 0.35, below the centre, the bar locks. Within two frames the robot takes
        // the bar's rotation, moves to (0, 0.05, 0.05) and loses gravity.
        bar.transform.position = new Vector3(.1f, .35f, .05f);
        Host.Frames(2);
        Assert.True(bar.transform.rotation == r.transform.rotation);
        Near(new Vector3(0, .05f, .05f), r.transform.position);
        Assert.False(r.rigidbody.useGravity);
        // A push afterwards moves the robot to (0.1, 0.03, 0.05), and gravity stays off.
        r.rigidbody.velocity = new Vector3(1, -1, 0);
        Host.Frames(5);
        Near(new Vector3(.1f, .03f, .05f), r.transform.position);
        Assert.False(r.rigidbody.useGravity);
    }
}
