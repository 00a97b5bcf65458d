/*
 * Builds a Cascade Effect field by hand and runs TotallyTubular through its autonomous, driving
 * and endgame stages on the host clock. Match creates eight goal openings sharing one
 * AutoRollingGoalsScore, rolling bodies for the side goals, a tower, parking zones, kickstands,
 * bases and a ball prefab. It then hands them all to the game component. Tests drop balls into
 * openings with BallIn, move bodies and the robot into zones and advance time. They then read the
 * board, timer and match-completed window from the screen log, and Login stores a previous best
 * for the end-of-match text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Cascade Effect match: TotallyTubular with its score pieces, run by frames.</summary>
public class CascadeEffectTests
{
    /// <summary>
    /// Competition slugs under which Login stores a best and a submission writes the score.
    /// </summary>
    const string Ftc = "cascade-effect-2014-15", Skills = "cascade-effect-skills-2014-15";
    TotallyTubular game;
    ChallengeManager cm;
    Transform tower;
    /// <summary>
    /// Rolling bodies for the six side goals, red first: goals 0–2 use slots 0–2 and goals 4–6 use
    /// slots 3–5.
    /// </summary>
    Transform[] bodies = new Transform[6];

    /// <summary>
    /// x steps through -3, -1, 1, 3 by i % 4, and z is 3 for red (i &lt; 4) and -3 for blue. So
    /// Goal(5) is (-1, 0, -3), and the centre goals 3 and 7 sit at x = 3.
    /// </summary>
    static Vector3 Goal(int i) { return new Vector3(i % 4 * 2 - 3, 0, i < 4 ? 3 : -3); }

    // Goals 0-2 (red) and 4-6 (blue): a rolling body with an opening trigger; 3 and 7: the centre goals.
    void Match(int level, int point = 0, string robot = "Tumbler Arm")
    {
        World.Reset();
        LevelInfo.current = ProductInfo.current.categories[0].levels[level];
        LevelInfo.currentStartingPoint = LevelInfo.current.startpoints[point];
        RobotInfo.current = RobotInfo.List.First(r => r.name == robot);
        cm = World.Level();
        var arZ = World.Add<AutoRollingGoalsScore>("arZ");
        var rolling = new RollingGoal[8];
        for (int i = 0; i < 8; i++)
        {
            bool red = i < 4, centre = i % 4 == 3;
            // Openings start inactive, so the collider and goal scripts are configured before
            // activation.
            var opening = Scenes.Inactive("opening" + i);
            opening.transform.position = Goal(i) + Vector3.up * (centre ? 1.2f : 0.5f);
            if (!centre)
                opening.transform.parent = bodies[red ? i : i - 1] = World.Add<Rigidbody>("goal" + i, b => b.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.4f, 0.3f), Goal(i) + Vector3.up * 0.2f).transform;
            var box = opening.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 0.3f;
            var auto = opening.AddComponent<AutoRollingGoals>();
            auto.teamColor = red ? AutoRollingGoals.TeamColor.red : AutoRollingGoals.TeamColor.blue;
            // All openings report to one score object, which also receives the two centre goal
            // transforms below.
            auto.args = arZ;
            rolling[i] = opening.AddComponent<RollingGoal>();
            if (centre) rolling[i].pointsPerBall = 60;
            opening.SetActive(true);
        }
        arZ.centerGoalRed = rolling[3].transform;
        arZ.centerGoalBlue = rolling[7].transform;
        // The prefab is tagged Grabbable and given HeldObject, which lets the game preload it into
        // a gripper, as the first test checks.
        var ball = Host.BuildPrefab("Ball", b => { b.tag = "Grabbable"; b.AddComponent<Rigidbody>(); b.AddComponent<BoxCollider>().size = Vector3.one * 0.1f; b.AddComponent<HeldObject>(); });
        // The tower carries a child rigidbody named top; the tests check only the tower's turn and
        // its kinematic flag.
        tower = World.Add<Rigidbody>("tower", b => World.Add<Rigidbody>("top").transform.parent = b.transform).transform;
        game = World.Add<TotallyTubular>("game", g =>
        {
            g.randomOfThree = 2;
            g.towerOfTerror = tower;
            g.arZ = arZ;
            g.pzR = Zone("pzR", -3);
            g.pzB = Zone("pzB", 3);
            g.ksRed = World.Add<KickStand>("ksRed");
            g.ksBlue = World.Add<KickStand>("ksBlue");
            g.redBase = World.Box("redBase", new Vector3(-1, 0, -1.5f), new Vector3(1, 0.1f, 1), false).transform;
            g.blueBase = World.Box("blueBase", new Vector3(1, 0, -1.5f), new Vector3(1, 0.1f, 1), false).transform;
            g.rollingRed = rolling.Take(4).ToList();
            g.rollingBlue = rolling.Skip(4).ToList();
            g.redGoalsSingle = bodies.Take(3).ToList();
            g.blueGoalsSingle = bodies.Skip(3).ToList();
            g.ballPrefab = ball;
            g.background = new Texture2D(300, 60);
            g.redScoreRect = new Rect(0, 0, 100, 30);
            g.blueScoreRect = new Rect(200, 0, 100, 30);
            g.timerRect = new Rect(100, 0, 100, 30);
            g.noJoysticksImageAuto = new Texture2D(200, 100) { name = "auto" };
            Scenes.Size(g.matchCompletedWindowStyle, 400, 200);
            foreach (var s in new[] { g.continueButtonStyle, g.exitButtonStyle, g.submitScoreButton })
                Scenes.Size(s, 100, 30);
        });
        // One frame lets the game's startup run before a test goes on.
        Host.Frame();
    }

    static ParkingZoneScore Zone(string name, float x)
    {
        // A 1.5 by 1 by 1.5 trigger centred on x, so pzR spans x from -3.75 to -2.25 and z from
        // -0.75 to 0.75.
        return World.Add<ParkingZoneScore>(name, z => { var b = z.gameObject.AddComponent<BoxCollider>(); b.isTrigger = true; b.size = new Vector3(1.5f, 1, 1.5f); }, new Vector3(x, 0, 0));
    }

    /// <summary>
    /// Drops the ball at the opening's height: 1.2 for centre goals and 0.5 for side ones.
    /// </summary>
    static Rigidbody BallIn(int goal) { return World.Ball(Goal(goal) + Vector3.up * (goal % 4 == 3 ? 1.2f : 0.5f)); }

    /// <summary>
    /// Returns null when nothing with the style is on screen, which the check after continue relies
    /// on.
    /// </summary>
    static string Text(string style) { return ScreenLog.Entries.FirstOrDefault(e => e.style == style)?.text; }

    // Red/blue on the score board.
    static string Board() { return string.Join("/", ScreenLog.Entries.Where(e => e.style == "scoreStyle").Select(e => e.text)); }

    /// <summary>
    /// Unlike the Block Party sign-in, this always stores a best.
    /// </summary>
    static void Login(string competition, float best)
    {
        CS2NService.AddUser("ann", "pw", "Ann", "Lee");
        CS2NService.SetScore("ann", competition, best);
        var s = new CS2N();
        s.Login("ann", "pw", r => { });
        Session.current = s;
    }

    [Fact]
    public void AwakePicksTheLevelsTimingsTurnsTheTowerAndPreloadsAGripper()
    {
        // Each level has its own clock and starting stage: level 0 is 2:30 in autonomous, level 1
        // is 2:00 in driving, and level 2 is 2:00 in autonomous.
        foreach (var level in new[] { (0, "2:30", TotallyTubular.Stage.auton), (1, "2:00", TotallyTubular.Stage.driving), (2, "2:00", TotallyTubular.Stage.auton) })
        {
            Match(level.Item1);
            Host.Frame();
            Assert.Equal(level.Item2, Text("timerStyle"));
            Assert.Equal(level.Item3, game.stage);
        }
        // These checks run after the last match, level 2. The tower is expected to be turned to
        // 270 degrees about y and made kinematic.
        Assert.Equal(270, tower.eulerAngles.y, 3);
        Assert.True(tower.rigidbody.isKinematic);
        Assert.NotNull(cm.currentRobot.GetComponent<RobotScore>());
        Assert.Equal("Ball(Clone)", cm.currentRobot.GetComponentInChildren<HoldObject>().Held.Single().name);
        // The Tumbler has no gripper to preload, so no HeldObject exists in the scene.
        Match(0, 0, "Tumbler");
        Assert.NotNull(cm.currentRobot.GetComponent<RobotScore>());
        Assert.Empty(Object.FindObjectsOfType(typeof(HeldObject)));
    }

    [Fact]
    public void AutonomousScoresForBothAlliancesAndItsEndPausesTheProgram()
    {
        Match(0, 2);
        RobotCControl.RunProgram();
        BallIn(0); BallIn(4); BallIn(7);
        // bodies[4] is blue goal 5's body, and (3, 0.2, 0) puts it inside pzB at x = 3.
        bodies[4].position = new Vector3(3, 0.2f, 0);
        game.ksRed.transform.rotation = Quaternion.Euler(90, 0, 0);
        // This puts the robot on blueBase, centred at (1, 0, -1.5).
        cm.currentRobot.transform.position = new Vector3(1, 0.05f, -1.5f);
        // The program is still running at 29.9 seconds and paused by 30.1, so autonomous ends
        // between them and the stage becomes driving.
        Host.Seconds(29.9f);
        Assert.Equal("60/130", Board());
        Assert.Equal(TEmulatorState.Running, RobotCControl.state);
        Host.Seconds(0.2f);
        Assert.Equal(TEmulatorState.Paused, RobotCControl.state);
        Assert.Equal(TotallyTubular.Stage.driving, game.stage);
    }

    [Fact]
    public void BallsLeavingSideAndCentreGoalsGiveTheirPointsBack()
    {
        Match(0);
        var side = BallIn(0);
        var centre = BallIn(3);
        Host.Frames(2);
        Assert.Equal("90/0", Board());
        // Lifting both balls to (0, 3, 0), clear of every opening, takes back all 90 points.
        side.position = centre.position = Vector3.up * 3;
        Host.Frames(2);
        Assert.Equal("0/0", Board());
    }

    [Fact]
    public void AJoystickPausesTheProgramOnlyDuringAutonomous()
    {
        foreach (var level in new[] { 0, 1 })
        {
            Match(level);
            RobotCControl.RunProgram();
            Input.SetJoysticks("pad");
            Host.Frames(2);
            // The auto image and the pause come only in level 0, which starts in autonomous;
            // during driving the joystick leaves the program running.
            Assert.Equal(level == 0, ScreenLog.Entries.Any(e => e.image == "auto"));
            Assert.Equal(level == 0 ? TEmulatorState.Paused : TEmulatorState.Running, RobotCControl.state);
        }
    }

    [Fact]
    public void DrivingAndEndgameScoreTheGoalsParkingAndTheRobotThenTheBestIsShown()
    {
        Match(1);
        Login(Skills, 1000);
        BallIn(0); BallIn(1); BallIn(3); BallIn(4);
        // Goal 2's body is moved inside pzR, which spans x from -3.75 to -2.25 and z from -0.75 to
        // 0.75.
        bodies[2].position = new Vector3(-3.3f, 0.2f, -0.4f);
        Host.Seconds(89.9f);
        Assert.Equal("60/30", Board());
        // 120 minus 89.9 leaves 30.1 seconds, shown as 0:30.
        Assert.Equal("0:30", Text("timerStyle"));
        // The robot moves into pzR and goal 2's body is lifted 0.2. Two seconds later the stage is
        // endgame and red has risen from 60 to 180.
        cm.currentRobot.transform.position = new Vector3(-2.6f, 0, 0.3f);
        bodies[2].position += Vector3.up * 0.2f;
        Host.Seconds(2);
        Assert.Equal(TotallyTubular.Stage.endgame, game.stage);
        Assert.Equal("180/30", Board());
        // 89.9 + 2 + 28.2 = 120.1 seconds, just past the two-minute match.
        Host.Seconds(28.2f);
        Assert.Equal("You scored 180 points", Text("matchCompletedWindowStyle"));
        Assert.True(World.Shows("High score is 1000"));
        // Continue only closes the window; the board keeps the final scores.
        Host.Click("continueButtonStyle");
        Host.Frames(2);
        Assert.Null(Text("matchCompletedWindowStyle"));
        Assert.Equal("180/30", Board());
    }

    [Fact]
    public void CS2NModeOffersTheScoreAndSubmitsItThenExitGoesToTheMenu()
    {
        Match(2);
        Login(Ftc, 50);
        RobotCControl.RunProgram();
        BallIn(3);
        // Level 2 stays in autonomous for its whole 2:00, so the end comes at 120.1 seconds with
        // the stage still auton.
        Host.Seconds(120.1f);
        Assert.Equal(TotallyTubular.Stage.auton, game.stage);
        Assert.Equal(TEmulatorState.Paused, RobotCControl.state);
        Assert.Equal("You scored 60 points", Text("matchCompletedWindowStyle"));
        // The stored best of 50 is below the 60 scored. Submitting stores 60 and opens the
        // submission edit page.
        Assert.True(Host.Click("submitScoreButton"));
        Host.Frames(3);
        Assert.Equal(60, CS2NService.Score("ann", Ftc));
        Assert.Equal("https://www.cs2n.org/competitions/" + Ftc + "/submission/edit", Host.OpenedURLs.Single());
        Host.Click("exitButtonStyle");
        Host.Frames(2);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void AGuestIsToldToLogIn()
    {
        // No user signs in here, so the end window asks for a login instead of offering a
        // submission.
        Match(2, 1);
        BallIn(7);
        Host.Seconds(120.1f);
        Assert.Equal("You scored 60 points", Text("matchCompletedWindowStyle"));
        Assert.True(World.Shows("Login to submit."));
    }
}
