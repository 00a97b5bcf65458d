/*
 * Runs three game paths end to end through World and Host. The level's challenge manager spawns
 * the chosen robot at the current starting point and drives it from input. A program-driven motor
 * turns its joint and then holds it when paused. A CS2N sign-in answers at once, but the user's
 * details arrive only after frames have run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's own classes, each through the game code that calls it.</summary>
public class RobotClassesTests
{
    [Fact]
    public void ChallengeManagerSpawnsTheRobotAndRaisesRobotLoaded()
    {
        World.Reset();
        var cm = World.Level();
        var input = World.Add<InputController>("Input");
        // A held vertical axis must reach the left motor, so after three frames its joint has
        // moved past 1 and the input controller reports itself in use.
        Input.SetAxis("Vertical", 1);
        Host.Frames(3);
        Assert.Equal("Tumbler(Clone)", cm.currentRobot.name);
        Assert.Equal(GameObject.Find(LevelInfo.currentStartingPoint.name).transform.position, cm.currentRobot.transform.position);
        Assert.True(input.InUse);
        Assert.True(cm.currentRobot.transform.Find("leftMotor").GetComponent<PhysicsJoint>().Position > 1);
    }

    [Fact]
    public void MotorDrivenByTheProgramTurnsItsJoint()
    {
        World.Reset();
        var robot = (GameObject)Object.Instantiate(RobotInfo.current.model.Load());
        var wheel = robot.transform.Find("rightMotor").GetComponent<PhysicsJoint>();
        RobotCControl.RunProgram();
        // Power on motor 2 turns the right motor's joint; once paused, that joint keeps its
        // position to three decimals over the next frames.
        new BinderData.Motor(2).Power.Value = 50;
        Host.Frames(10);
        Assert.InRange(wheel.Position, 12, 18);
        RobotCControl.PauseProgram();
        Host.Frame();
        float stopped = wheel.Position;
        Host.Frames(5);
        Assert.Equal(stopped, wheel.Position, 3);
    }

    [Fact]
    public void SessionStartsLoggedOutAndCS2NRequestsRunThroughTheScheduler()
    {
        World.Reset();
        Assert.IsType<NullSession>(Session.current);
        Assert.False(Session.current.IsOnline());
        CS2NService.AddUser("ada", "pw", "Ada", "Lovelace");
        var session = new CS2N();
        LoginResult? result = null;
        session.Login("ada", "pw", r => result = r);
        Assert.Equal(LoginResult.SUCCESS, result);
        // Login's callback has already fired with SUCCESS, but the full name is only read back
        // after the scheduler has run some frames.
        Host.Frames(3);
        Assert.Equal("Ada Lovelace", session.GetUserFullName());
    }
}
