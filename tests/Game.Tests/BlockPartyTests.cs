/*
 * Sets up a Block Party match on a generated field and drives it frame by frame through the host's
 * clock, input and screen log. Match resets the world, picks the level and robot, then calls
 * Build. Build creates the goals, pendulums, flags, base zones and game component, and stores the
 * pieces in the fields that tests and helpers read. Helpers move the robot, click labelled screen
 * entries, turn joints and sign a user in. Each test then checks the score, timer and windows
 * through the logged entries.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockPartyTests
{
    /// <summary>
    /// Every Build overwrites these fields, so after a scene rebuild they point at the newly built
    /// pieces, not the first ones.
    /// </summary>
    ChallengeManager cm;
    HingeJoint redPendulum;
    RaiseFlag redFlag, blueFlag;

    /// <summary>
    /// goals sets how many red and blue goals Build creates. The default of five gives one wide
    /// goal and four narrow ones per side.
    /// </summary>
    void Match(int goals = 5)
    {
        World.Reset();
        LevelInfo.current = ProductInfo.current.categories[1].levels[0];
        RobotInfo.current = RobotInfo.List.Lookup("Tumbler Arm");
        // Registering Build under the scene name lets the host rebuild the same field when that
        // scene loads again. The try-again check in MatchEndOffersSubmissionBySession expects a
        // fresh 2:00 clock from that rebuild.
        Host.RegisterScene("BlockParty", () => Build(goals));
        Build(goals);
        // Two frames let the newly added components run their start-up before a test acts on them.
        Host.Frames(2);
    }

    void Build(int goals)
    {
        cm = World.Level();
        // Both pendulums hinge about the z axis, the same axis that Turn rotates about.
        var pendulums = new[] { "red", "blue" }.Select(n => World.Add<HingeJoint>(n + "Pendulum", h => h.axis = Vector3.forward)).ToArray();
        redPendulum = pendulums[0];
        redFlag = Flag("red");
        blueFlag = Flag("blue");
        World.Add<BlockPartyCS2NGame>("Game", g =>
        {
            // Base zones sit at x = -1 and x = 1 and measure 2 by 1 by 2, so each covers z from -1
            // to 1. A robot at (-1, 0, 0.7) is inside one, and a robot at (0, 0, 3) is in neither.
            g.baseZones = new[] { -1, 1 }.Select(x => World.Box("base" + x, new Vector3(x, 0, 0), new Vector3(2, 1, 2)).gameObject.AddComponent<RobotDetector>()).ToArray();
            g.redGoals = Goals(5, goals);
            g.blueGoals = Goals(-5, goals);
            g.redPendulum = redPendulum;
            g.bluePendulum = pendulums[1];
            g.redFlag = redFlag;
            g.blueFlag = blueFlag;
            g.background = new Texture2D(200, 50);
            g.noJoysticksImage = new Texture2D(100, 100) { name = "noJoysticks" };
            g.switchBtnTooltip = g.submitWarningTooltip = new Texture2D(100, 30);
            g.scoreRect = g.timerRect = new Rect(0, 0, 100, 50);
            g.switchBtnRect = new Rect(700, 10, 80, 30);
            g.switchWndRect = new Rect(100, 100, 600, 400);
            g.robotsRect = new Rect(10, 10, 250, 300);
            g.fieldRect = new Rect(300, 10, 300, 300);
            g.warningLabelRect = g.switchErrorLabelRect = new Rect(10, 320, 500, 20);
            g.switchButtonRect = new Rect(300, 360, 80, 30);
            g.cancelButtonRect = new Rect(400, 360, 80, 30);
            g.robotButtonStyles = new[] { new GUIStyle { name = "Tumbler" } };
            foreach (var s in new[] { g.redSPButtonStyle, g.blueSPButtonStyle })
                Scenes.Size(s, 20, 20);
            foreach (var s in new[] { g.tryAgainButtonStyle, g.exitButtonStyle })
                Scenes.Size(s, 80, 30);
            Scenes.Size(g.matchCompletedWindowStyle, 400, 200);
        });
    }

    /// <summary>
    /// Goal i sits at x = i on the given z. Goal 0 is a 3-unit cube spanning x from -1.5 to 1.5 and
    /// the rest are 0.5-unit cubes, so a ball at x = 1 lies in both goal 0 and goal 1.
    /// </summary>
    static BallGoal[] Goals(float z, int n)
    {
        return Enumerable.Range(0, n).Select(i => World.Box("goal" + z + i, new Vector3(i, 0, z), Vector3.one * (i == 0 ? 3 : 0.5f)).gameObject.AddComponent<BallGoal>()).ToArray();
    }

    /// <summary>
    /// The handle is a hinged rigidbody carrying a disabled RaiseFlag. Its flag is a separate
    /// transform, so a test can move the flag directly, as MatchRunsToItsEnd does for the blue one.
    /// </summary>
    static RaiseFlag Flag(string side)
    {
        var flag = new GameObject(side + "Flag").transform;
        return World.Add<HingeJoint>(side + "Handle", h =>
        {
            h.axis = Vector3.forward;
            h.gameObject.AddComponent<Rigidbody>();
            var f = h.gameObject.AddComponent<RaiseFlag>();
            f.flag = flag;
            f.scale = 0.01f;
            f.enabled = false;
        }).GetComponent<RaiseFlag>();
    }

    /// <summary>
    /// First throws when no entry has the style, so a missing label fails the test instead of
    /// yielding null.
    /// </summary>
    static string Label(string style) { return ScreenLog.Entries.First(e => e.style == style).text; }
    Transform Robot { get { return cm.currentRobot.transform; } }
    /// <summary>
    /// All returns true when the robot has no RobotMotor at all.
    /// </summary>
    bool Active { get { return Robot.GetComponentsInChildren<RobotMotor>().All(m => m.enabled); } }

    static void Click(string key)
    {
        // The key doubles as the assertion message, so a failed click names the label it could not
        // find.
        Assert.True(Host.Click(key), key);
        Host.Frames(2);
    }

    /// <summary>
    /// Opens the switch window and confirms it without changing any choice.
    /// </summary>
    static void Switch()
    {
        Click("switchBtnStyle");
        Click("switchButtonStyle");
    }

    /// <summary>
    /// Rotation accumulates: Turn(c, 20, 8) turns c 160 degrees about z in total, with a frame
    /// after each step.
    /// </summary>
    static void Turn(Component c, float degrees, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            c.transform.Rotate(new Vector3(0, 0, degrees));
            Host.Frame();
        }
    }

    /// <summary>
    /// A negative best skips storing a previous score, leaving the user with no high score on
    /// record.
    /// </summary>
    static void SignIn(int best)
    {
        CS2NService.AddUser("ann", "pw", "Ann", "Lee");
        if (best >= 0)
            CS2NService.SetScore("ann", Competition, best);
        var s = new CS2N();
        s.Login("ann", "pw", r => { });
        Session.current = s;
    }

    /// <summary>
    /// Releasing first empties the gripper, so the returned ball is the only one it holds. A later
    /// switch then shows whether that ball survives.
    /// </summary>
    Rigidbody Held()
    {
        var ball = World.Ball(Vector3.zero);
        var grip = Robot.GetComponentInChildren<HoldObject>();
        grip.Release();
        grip.Hold(ball);
        return ball;
    }

    const string Competition = "cs2n-block-party-2013", Penalty = "A touch penalty of 10 seconds will be given for moving the robot.";
    static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

    [Fact]
    public void BlocksAndPendulumsScore()
    {
        Match();
        // By the goal sizes in Goals, the balls at x = -1 and x = 1 land in red goal 0 and the one
        // at x = 4 in red goal 4. The ball at x = 2, z = -5 lands in blue goal 2.
        foreach (var x in new[] { -1, 1, 4 })
            World.Ball(new Vector3(x, 0, 5));
        World.Ball(new Vector3(2, 0, -5));
        Host.Frame();
        Assert.Equal("13", Label("scoreStyle"));
        // Seven degrees on the red pendulum leaves the score as it was. Two more, nine in all,
        // bring it down from 13 to 10.
        Turn(redPendulum, 7, 1);
        Assert.Equal("13", Label("scoreStyle"));
        Turn(redPendulum, 2, 1);
        Assert.Equal("10", Label("scoreStyle"));
    }

    [Fact]
    public void MatchRunsToItsEnd()
    {
        Match(goals: 2);
        SignIn(-1);
        RobotCControl.RunProgram();
        // With only two goals, the ball at x = 1 lies inside both red goal 0 and red goal 1.
        World.Ball(new Vector3(1, 0, 5));
        Host.Frame();
        Assert.Equal("4", Label("scoreStyle"));
        // The robot is moved outside both base zones before the switch, and the clock then reads
        // 1:49.
        Robot.position = new Vector3(0, 0, 3);
        Switch();
        Assert.Equal("1:49", Label("timerStyle"));
        blueFlag.flag.position = Vector3.up * 2;
        // 1:49 less 80 seconds leaves about 29 on the clock, so the final Host.Seconds(30) runs
        // past the end.
        Host.Seconds(80);
        // Eight 20-degree steps turn the red handle 160 degrees. Two more make 200 before the
        // robot is lifted 0.1 and the score is read again.
        Turn(redFlag, 20, 8);
        Assert.Equal("24", Label("scoreStyle"));
        Turn(redFlag, 20, 2);
        Robot.position += Vector3.up * 0.1f;
        Host.Frame();
        Assert.Equal("89", Label("scoreStyle"));
        Host.Seconds(30);
        Assert.Equal(TEmulatorState.Paused, RobotCControl.state);
        Assert.False(Active);
        // The window shows two decimals while the board shows 89, and the stored score is compared
        // with 89.25 to two places.
        Assert.Equal("You scored 89.25 points", Label("matchCompletedTextStyle"));
        Click("SUBMIT SCORE");
        Host.Frames(3);
        Assert.Equal(89.25f, CS2NService.Score("ann", Competition).Value, 2);
        Assert.Contains(Host.OpenedURLs, u => u.Contains(Competition + "/submission"));
        Click("exitButtonStyle");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void StoppingOffTheStartPointDeactivatesTheRobot()
    {
        Match();
        // This position is inside the base zone at x = -1, so pausing there deactivates the robot
        // without opening the switch window. Pausing at (0, 0, 3), outside every base, shows the
        // no-start warning instead.
        Robot.position = new Vector3(-1, 0, 0.7f);
        Host.Frame();
        Assert.True(Active);
        RobotCControl.RunProgram();
        Host.Frame();
        RobotCControl.PauseProgram();
        Host.Frames(2);
        Assert.False(Active);
        Assert.DoesNotContain(ScreenLog.Entries, e => e.style == "switchWndStyle");
        RobotCControl.RunProgram();
        Host.Frame();
        Assert.True(Active);
        Robot.position = new Vector3(0, 0, 3);
        Host.Frame();
        RobotCControl.PauseProgram();
        Host.Frames(2);
        Assert.True(World.Shows("You cannot start a new program when not in base."));
        // Moving onto BlueStart makes it the current starting point.
        Robot.position = At("BlueStart");
        Host.Frame();
        Assert.Equal("BlueStart", LevelInfo.currentStartingPoint.name);
    }

    [Fact]
    public void SwitchRespawnsTheChosenRobotAtTheChosenStartPoint()
    {
        Match();
        var lost = Held();
        Click("switchBtnStyle");
        Assert.True(World.Shows("TUMBLER"));
        Assert.True(ScreenLog.Entries.Single(e => e.text == "TUMBLER ARM").on);
        Assert.False(World.Shows(Penalty));
        // The touch penalty notice appears only once a start point other than the current one is
        // picked. Choosing only a robot leaves it hidden.
        Click("blueSPButtonStyle");
        Assert.True(World.Shows(Penalty));
        Click("switchButtonStyle");
        Assert.Equal("1:49", Label("timerStyle"));
        Assert.Equal(At("BlueStart"), Robot.position);
        var kept = Held();
        Click("switchBtnStyle");
        Assert.False(World.Shows(Penalty));
        Click("TUMBLER");
        Click("switchButtonStyle");
        Assert.Equal("1:49", Label("timerStyle"));
        Assert.Equal("Tumbler(Clone)", Robot.name);
        Assert.Equal(At("BlueStart"), Robot.position);
        // Unity objects compare false once destroyed. So the ball held across the start-point
        // change is gone, while the one held across the robot-only change survived.
        Assert.True(kept);
        Assert.False(lost);
    }

    [Fact]
    public void WarpZoneMovesTheRobotToItsStartPoint()
    {
        Match();
        // The warp trigger sits at (0, 0, 3), where the robot is then moved, so one frame of
        // overlap brings up its window.
        World.Add<WarpZone>("warp", w =>
        {
            w.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            w.startPointName = "BlueStart";
            w.windowRect = new Rect(0, 100, 200, 100);
            w.textRect = new Rect(0, 0, 200, 30);
            w.buttonRect = new Rect(0, 40, 80, 30);
        }, new Vector3(0, 0, 3));
        Robot.position = new Vector3(0, 0, 3);
        Host.Frame();
        Assert.True(World.Shows("To Blue Start"));
        Click("buttonStyle");
        Assert.Equal(At("BlueStart"), Robot.position);
        Assert.False(World.Shows("To Blue Start"));
    }

    [Theory]
    [InlineData(false, -1, false, "Login to submit.")]
    [InlineData(true, 500, false, "High score is 500")]
    [InlineData(true, -1, true, "")]
    public void MatchEndOffersSubmissionBySession(bool cs2n, int best, bool joystick, string message)
    {
        Match();
        if (cs2n)
            SignIn(best);
        RobotCControl.RunProgram();
        // Joysticks are present for a single frame right after the program starts, and are cleared
        // again before the switches.
        Input.SetJoysticks(joystick ? new[] { "pad" } : new string[0]);
        Host.Frame();
        Input.SetJoysticks();
        // Twelve off-base switches bring the match to its end; the checks that follow read the
        // match-completed window.
        for (int i = 0; i < 12; i++)
        {
            Robot.position = new Vector3(0, 0, 3);
            Switch();
        }
        Host.Frames(3);
        Assert.Equal(joystick, ScreenLog.Entries.Any(e => e.image == "noJoysticks"));
        // Joins every match-completed text except the "You scored" line, so the message is empty
        // when a signed-in user has no previous score.
        Assert.Equal(message, string.Concat(ScreenLog.Entries.Where(e => e.style.StartsWith("matchCompleted") && !e.text.StartsWith("You")).Select(e => e.text)));
        Click("tryAgainButtonStyle");
        // Try again restarts with the full 2:00 clock.
        Assert.Equal("2:00", Label("timerStyle"));
    }
}
