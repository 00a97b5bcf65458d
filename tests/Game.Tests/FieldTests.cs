/*
 * Builds field zones and parts in a reset world, runs the host a frame at a time, and checks
 * scoring, ownership, positions, velocities, on-screen messages and session state after each step.
 * Every test starts with World.Reset, so no object or static choice carries over from another
 * test. Zone adds the component under test to a World.Box cube. Balls from World.Ball carry a
 * HeldObject, and tests set its owner to mark a ball as held elsewhere. Robot tests call
 * World.Level to get cm.currentRobot, then teleport that robot by setting its position between
 * frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Field elements and challenge zones, each set up as a scene holds it and run by frames.</summary>
public class FieldTests
{
    /// <summary>
    /// Makes a ball named "block" with a second small box collider on a child, offset partX along
    /// x. The body then has two colliders that can enter and leave a zone at different times, which
    /// the retain test relies on.
    /// </summary>
    static Rigidbody Block(Vector3 p, float partX)
    {
        var b = World.Ball(p, "block");
        var part = new GameObject("part");
        part.transform.parent = b.transform;
        part.transform.localPosition = new Vector3(partX, 0, 0);
        part.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        return b;
    }

    /// <summary>
    /// Puts component T on a World.Box cube scaled by size and returns the component. With the
    /// default size, the goal tests expect a zone at the origin to end at x 0.5.
    /// </summary>
    static T Zone<T>(string name, Vector3 p, float size = 1) where T : Component
    {
        return World.Box(name, p, Vector3.one * size).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Sets motor 0's power through the program binding, then runs the given number of frames so
    /// the mechanism moves before the next step.
    /// </summary>
    static void Arm(int power, int frames)
    {
        new BinderData.Motor(0).Power.Value = power;
        Host.Frames(frames);
    }

    /// <summary>
    /// Sorts the scored names so the assertions do not depend on the order in which the goal
    /// collects balls.
    /// </summary>
    static string[] Scored(BallGoal g) { return g.ScoredBalls.Select(b => b.name).OrderBy(n => n).ToArray(); }

    [Fact]
    public void BallGoalScoresLooseOrOwnBlocksPullsThemBackAndLetsOthersGo()
    {
        World.Reset();
        var goal = Zone<BallGoal>("goal", Vector3.zero);
        var block = Block(Vector3.zero, 0.2f);
        var own = World.Ball(new Vector3(-0.2f, 0, 0), "own");
        var held = World.Ball(new Vector3(0, 0, 0.2f), "held");
        var post = World.Add<Rigidbody>("post", null, new Vector3(0, 0.2f, 0));
        post.gameObject.AddComponent<BoxCollider>();
        // own is owned by the goal itself, and held is owned by an unrelated body. The expected
        // scores show that only the ball owned elsewhere is left out.
        own.GetComponent<HeldObject>().owner = goal.transform;
        held.GetComponent<HeldObject>().owner = post.transform;
        Host.Frame();
        Assert.Equal(new[] { "block", "own" }, Scored(goal));
        // Both bodies get velocity 50 along x. After two frames the block is expected to stop at x
        // 0.5, the goal's edge, with zero velocity, while held gets no such pull.
        block.velocity = held.velocity = Vector3.right * 50;
        Host.Frames(2);
        Assert.Equal(new Vector3(0.5f, 0, 0), block.position);
        Assert.Equal(Vector3.zero, block.velocity);
        // Clearing the owner makes held loose, yet one frame later it is already past x 2 and
        // still not scored.
        held.GetComponent<HeldObject>().owner = null;
        Host.Frame();
        Assert.Equal(new[] { "block", "own" }, Scored(goal));
        Assert.True(held.position.x > 2);
    }

    [Fact]
    public void BallGoalWithoutRetainKeepsABlockUntilItsLastColliderLeaves()
    {
        World.Reset();
        var goal = Zone<BallGoal>("goal", Vector3.zero);
        // With retain off, the goal never pulls the block back, so only moving the block can take
        // it out.
        goal.retain = false;
        var block = Block(Vector3.zero, 0.3f);
        var ho = block.GetComponent<HeldObject>();
        ho.owner = goal.transform;
        Host.Frame();
        // The body's collider at x -0.6 is outside the zone, but the child collider at -0.6 + 0.3
        // = -0.3 is still inside, so the block stays scored.
        block.position = new Vector3(-0.6f, 0, 0);
        Host.Frame();
        Assert.Equal(new[] { "block" }, Scored(goal));
        // At x -2 both colliders are out. The block is unscored, its owner is cleared, and it is
        // left at -2 rather than pulled back.
        block.position = new Vector3(-2, 0, 0);
        Host.Frame();
        Assert.Empty(goal.ScoredBalls);
        Assert.Null(ho.owner);
        Assert.Equal(-2, block.position.x);
    }

    [Fact]
    public void BallMagicMovesALooseBallToItsTargetOnEnteringAndLeaving()
    {
        World.Reset();
        var magic = Zone<BallMagic>("magic", Vector3.zero, 2);
        magic.target = new GameObject("target").transform;
        // The ball is expected to take the target's x and z but keep its own height of 0.2, so the
        // target's y of 9 goes unused.
        magic.target.position = new Vector3(0.5f, 9, 0.5f);
        var ball = World.Ball(new Vector3(0.9f, 0.2f, 0.9f));
        var held = World.Ball(new Vector3(-0.9f, 0.2f, -0.9f), "held");
        // A ball owned by the zone is expected to stay where it was placed.
        held.GetComponent<HeldObject>().owner = magic.transform;
        Host.Frame();
        Assert.Equal(new Vector3(0.5f, 0.2f, 0.5f), ball.position);
        Assert.Equal(new Vector3(-0.9f, 0.2f, -0.9f), held.position);
        // Sent out along x, the ball is expected to be moved back to the same point when it
        // leaves.
        ball.velocity = new Vector3(50, 0, 0);
        Host.Frame();
        Assert.Equal(new Vector3(0.5f, 0.2f, 0.5f), ball.position);
    }

    [Fact]
    public void AutoHopperPushesEachBallInsideWithItsImpulseEachFrame()
    {
        World.Reset();
        var hopper = Zone<AutoHopper>("hopper", Vector3.zero, 10);
        // With mass 2, the impulse (0, 4, 2) changes velocity by (0, 2, 1) each frame, so y reads
        // 2 and then 4. z is checked by magnitude only.
        hopper.directionForce = new Vector3(0, 4, 2);
        var ball = World.Ball(Vector3.zero);
        ball.mass = 2;
        // At x 20 this ball lies outside the zone of size 10 and must never be pushed.
        var outside = World.Ball(new Vector3(20, 0, 0), "outside");
        Host.Frame();
        Assert.Equal(2, ball.velocity.y);
        Assert.Equal(1, Mathf.Abs(ball.velocity.z));
        Host.Frame();
        Assert.Equal(4, ball.velocity.y);
        Assert.Equal(Vector3.zero, outside.velocity);
        // Once moved outside, the ball keeps y velocity 4 over two frames, which shows the pushes
        // happen only inside.
        ball.position = new Vector3(-20, 0, 0);
        Host.Frames(2);
        Assert.Equal(4, ball.velocity.y);
    }

    [Fact]
    public void DragControlSlowsAFastBallAndClearsTheDragWhenSlow()
    {
        World.Reset();
        Zone<DragControl>("drag", Vector3.zero, 10);
        var ball = World.Ball(Vector3.zero);
        // A speed of 3 counts as fast, so one frame later drag is 10.
        ball.velocity = new Vector3(0, 0, 3);
        Host.Frame();
        Assert.Equal(10, ball.drag);
        // The expected speed 3 × 0.8^5 ≈ 0.983 means five frames at drag 10 each cut the speed by
        // 0.8 before drag is cleared. After four cuts the speed, 1.2288, still counted as fast.
        Host.Frames(5);
        Assert.Equal(0, ball.drag);
        Assert.Equal(3 * Mathf.Pow(0.8f, 5), ball.velocity.z, 4);
        // With drag back at 0, the speed holds over further frames.
        Host.Frames(2);
        Assert.Equal(3 * Mathf.Pow(0.8f, 5), ball.velocity.z, 4);
    }

    [Fact]
    public void AutoLoadZoneHandsOneBlockToAClosedGripperInsideIt()
    {
        World.Reset();
        // The robot is chosen before World.Level builds the level with it.
        RobotInfo.current = RobotInfo.List.Lookup("Tumbler Arm");
        var block = Host.BuildPrefab("Block", b => { b.tag = "Grabbable"; b.AddComponent<Rigidbody>(); b.AddComponent<BoxCollider>(); b.AddComponent<HeldObject>(); });
        var cm = World.Level();
        Zone<AutoLoadZone>("load", new Vector3(1, 0, 0), 2).blockPrefab = block;
        RobotCControl.RunProgram();
        // Power 100 for 15 frames and then 0 for 5 closes the gripper and lets it settle. The
        // robot is still outside the zone, so no HeldObject exists yet.
        Arm(100, 15);
        Arm(0, 5);
        Assert.Empty(Object.FindObjectsOfType(typeof(HeldObject)));
        var robot = cm.currentRobot;
        // Inside the zone, within three frames, exactly one block must be spawned and handed to
        // the gripper, leaving a single HeldObject in the scene.
        robot.transform.position = new Vector3(1, 0, 0);
        Host.Frames(3);
        var gripper = robot.GetComponentInChildren<HoldObject>();
        var held = gripper.Held.Single();
        Assert.Equal("Block(Clone)", held.name);
        Assert.Equal(gripper.transform, held.GetComponent<HeldObject>().owner);
        Assert.Single(Object.FindObjectsOfType(typeof(HeldObject)));
    }

    [Fact]
    public void TurnHandleTurnsTheHandleAndRaiseFlagRaisesItsFlagClamped()
    {
        World.Reset();
        var flag = new GameObject("flag").transform;
        // The handle is built inactive so that the hinge, its axis, and RaiseFlag's flag and max
        // are set before the components wake on SetActive.
        var h = Scenes.Inactive("handle");
        h.transform.parent = new GameObject("field").transform;
        h.AddComponent<Rigidbody>();
        var hinge = h.AddComponent<HingeJoint>();
        hinge.axis = Vector3.forward;
        h.AddComponent<JointHelper>();
        h.AddComponent<BoxCollider>();
        var raise = h.AddComponent<RaiseFlag>();
        raise.flag = flag;
        raise.max = 0.6f;
        h.SetActive(true);
        var turner = Zone<TurnHandle>("turner", Vector3.zero).transform;
        Host.Frame();
        // Makes three quarter turns of the turner about z. After the first, the hinge reads 90 and
        // the flag 0.25. After the third, the hinge reads -90 and the flag sits at max 0.6, below
        // the 0.75 that 0.25 per turn would give.
        for (int k = 1; k <= 3; k++)
        {
            turner.rotation = Quaternion.Euler(0, 0, -90 * k);
            Host.Frames(2);
            if (k == 1)
            {
                Assert.Equal(90, hinge.angle, 3);
                Assert.Equal(0.25f, flag.position.y, 4);
            }
        }
        Assert.Equal(-90, hinge.angle, 3);
        Assert.Equal(0.6f, flag.position.y, 4);
    }

    [Fact]
    public void GoalPhysicTweaksCentresTheMassOnItsSolidColliders()
    {
        World.Reset();
        var g = Scenes.Inactive("goal");
        g.transform.position = new Vector3(5, 0, 0);
        g.transform.rotation = Quaternion.Euler(0, 90, 0);
        var body = g.AddComponent<Rigidbody>();
        var tweaks = g.AddComponent<GoalPhysicTweaks>();
        // The two solid parts at local (1,0,0) and (-1,2,0) average to (0,1,0). The part at z 5 is
        // a trigger and is left out. The result stays local despite the goal's offset and turn.
        foreach (var p in new[] { new Vector3(1, 0, 0), new Vector3(-1, 2, 0), new Vector3(0, 0, 5) })
        {
            var part = new GameObject("part");
            part.transform.parent = g.transform;
            part.transform.localPosition = p;
            part.transform.localRotation = Quaternion.identity;
            part.AddComponent<BoxCollider>().isTrigger = p.z > 0;
        }
        g.SetActive(true);
        // Reset is sent by message before the first frame, and the centre is checked after that
        // frame.
        g.SendMessage("Reset");
        Host.Frame();
        Assert.Equal(new Vector3(0, 1, 0), body.centerOfMass);
        Assert.Equal(new Vector3(0, 1, 0), tweaks.centerOfMass);
    }

    [Fact]
    public void RobotIsPlacedAtItsStartPointAndDetectedWhereItIs()
    {
        World.Reset();
        // The chosen start point. After one frame the robot must take BlueRamp's position and the
        // 90-degree rotation set here.
        LevelInfo.currentStartingPoint = LevelInfo.current.startpoints.Lookup("BlueRamp");
        var cm = World.Level();
        var blue = GameObject.Find("BlueRamp");
        blue.transform.rotation = Quaternion.Euler(0, 90, 0);
        blue.AddComponent<StartPoint>();
        var red = GameObject.Find("RedRamp").GetComponent<RobotDetector>();
        World.Ball(new Vector3(-1, 0, 0));
        Host.Frame();
        var robot = cm.currentRobot.transform;
        Assert.Equal(blue.transform.position, robot.position);
        Assert.Equal(blue.transform.rotation, robot.rotation);
        Assert.True(blue.GetComponent<RobotDetector>().HasRobotCollision());
        Assert.False(red.HasRobotCollision());
        // Moving the robot onto the red ramp shifts detection from blue to red within one frame.
        robot.position = red.transform.position;
        Host.Frame();
        Assert.False(blue.GetComponent<RobotDetector>().HasRobotCollision());
        Assert.True(red.HasRobotCollision());
    }

    [Fact]
    public void EndZoneCompletesTheChallengeOnceEveryCheckpointIsPassed()
    {
        World.Reset();
        Session.current = new GuestSession();
        var cm = World.Level();
        var cp = Zone<Checkpoint>("cp", new Vector3(0, 0, 3));
        // The achievement is given as an opaque string that the session is asked about at the end.
        Zone<EndZone>("end", new Vector3(0, 0, 6)).achievement = "RVW-TT-1-CE-2";
        Host.Frame();
        var robot = cm.currentRobot.transform;
        // Reaching the end before the checkpoint only shows a warning, which is dismissed with OK.
        robot.position = new Vector3(0, 0, 6);
        Host.Frame();
        Assert.True(World.Shows("You have not passed every checkpoint."));
        Assert.True(Host.Click("OK"));
        robot.position = new Vector3(0, 0, 3);
        Host.Frame();
        Assert.True(cp.passed);
        Assert.False(World.Shows("You have not passed every checkpoint."));
        // With the checkpoint passed, reaching the end shows completion and records the
        // achievement in the session.
        robot.position = new Vector3(0, 0, 6);
        Host.Frame();
        Assert.True(World.Shows("Challenge completed!"));
        Assert.True(Session.current.CheckAchievement(new AchievementRef("RVW-TT-1-CE-2")));
    }

    [Fact]
    public void ObstacleFailsTheChallengeOnTheFirstRobotHit()
    {
        World.Reset();
        var cm = World.Level();
        Zone<Obstacle>("wall", new Vector3(0, 0, 3));
        // A ball placed inside the wall shows no message, so only the robot counts as a hit.
        World.Ball(new Vector3(0, 0, 3));
        Host.Frame();
        Assert.False(World.Shows("You hit an Obstacle!"));
        var robot = cm.currentRobot.transform;
        robot.position = new Vector3(0, 0, 3);
        Host.Frame();
        Assert.True(World.Shows("You hit an Obstacle!"));
        Host.Click("OK");
        // Leaving and hitting the wall again after OK shows nothing, so the failure fires once.
        robot.position = Vector3.zero;
        Host.Frame();
        robot.position = new Vector3(0, 0, 3);
        Host.Frame();
        Assert.False(World.Shows("You hit an Obstacle!"));
    }
}
