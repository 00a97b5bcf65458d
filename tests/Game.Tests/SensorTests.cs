/*
 * Checks each sensor along the path RobotControl gives it. A robot model is instantiated, a frame
 * binds its sensors to BinderData channels, and later frames move the scene and read the channel
 * values back. Helpers pick the current robot by name, read private fields by reflection and place
 * tagged IR beacons. Each test starts from World.Reset, so channel values and scene objects do not
 * carry over between tests, and some switch the platform type before spawning.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Sensors bound by RobotControl to their channels, and their display.</summary>
public class SensorTests
{
    /// <summary>
    /// Sets RobotInfo.current before instantiating, so the spawned model is the named robot and
    /// later reads of the current robot agree with it.
    /// </summary>
    static GameObject Robot(string name)
    {
        RobotInfo.current = RobotInfo.List.Lookup(name);
        return (GameObject)Object.Instantiate(RobotInfo.current.model.Load());
    }

    static T Field<T>(object o, string name)
    {
        // Reads a non-public instance field by name; a wrong name makes GetField return null and
        // the call throw, and a wrong T fails the cast.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static Transform Beacon(Vector3 at)
    {
        var b = new GameObject("beacon").transform;
        // The tag is what marks this bare object as an emitter for the seeker.
        b.tag = "IR Emitter";
        b.position = at;
        return b;
    }

    [Fact]
    public void GyroReportsWholeStepsCarryingFractionsAndWrapping()
    {
        World.Reset();
        var gyro = new BinderData.Gyro(1);
        // Set before the robot spawns; the first reading of 4, not a value near 99, shows that
        // binding starts the count again.
        gyro.Position.Value = 99;
        var robot = Robot("Tumbler");
        Host.Frame();
        var seen = new List<string>();
        // Each yaw is absolute, and 359 then 1 crosses zero: the expected readings go to -10 and
        // then back to 10 rather than jumping by about 358 degrees.
        foreach (var yaw in new[] { 0.37f, 0.74f, 1.11f, 359f, 1f })
        {
            robot.transform.rotation = Quaternion.AngleAxis(yaw, Vector3.up);
            Host.Frame();
            seen.Add(gyro.Position.Value + "/" + gyro.Rate.Value);
        }
        Assert.Equal(new[] { "4/80", "7/140", "11/220", "-10/-280", "10/60" }, seen);

        // On rapiROBO the gyro is channel 0 and reads in whole degrees with the opposite sign, so
        // a 2-degree yaw gives -2 where the default platform gives positive tenths.
        World.Reset(TPlatformType.rapiROBO);
        robot = Robot("Tumbler");
        Host.Frame();
        robot.transform.rotation = Quaternion.AngleAxis(2, Vector3.up);
        Host.Frame();
        Assert.Equal(-2, new BinderData.Gyro(0).Position.Value);
    }

    [Fact]
    public void SonarReportsTheNearestHitInCmOrFullRange()
    {
        World.Reset();
        Robot("Tumbler");
        var sonar = new BinderData.AnalogSensor(3);
        Host.Frame();
        // With nothing in front, the sonar channel reports its full range of 100.
        Assert.Equal(100, sonar.Value);
        // A wall in front of the robot brings the reading down to the nearest hit in cm.
        World.Box("wall", new Vector3(0.3f, 0.12f, 0.8f), new Vector3(0.6f, 0.5f, 0.1f), false);
        Host.Frame();
        Assert.Equal(54, sonar.Value);
    }

    [Fact]
    public void IRSeekerGivesDirectionAndStrengthsOfAVisibleBeacon()
    {
        World.Reset();
        Robot("Tumbler Arm");
        var ir = new BinderData.IRSeeker(0);
        // With the beacon about 1.2 m ahead at seeker height, the reading is direction 5, with
        // strength peaking on the third sensor and falling off evenly on either side.
        var beacon = Beacon(new Vector3(0, 0.15f, 1.21f));
        Host.Frame();
        var read = new[] { ir.Direction, ir.Strength1, ir.Strength2, ir.Strength3, ir.Strength4, ir.Strength5 };
        Assert.Equal(new[] { 5, 0, 24, 217, 24, 0 }, read.Select(c => c.Value));
        // A box between the seeker and the beacon blocks it, and every value drops to 0.
        World.Box("wall", new Vector3(0, 0.15f, 0.7f), new Vector3(0.1f, 0.3f, 0.1f), false);
        Host.Frame();
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, read.Select(c => c.Value));
        // The beacon is moved to one spot behind the robot and one farther off to the side, and
        // both give direction 0.
        foreach (var outside in new[] { new Vector3(0.3f, 0.15f, -1), new Vector3(-0.5f, 0.15f, 3) })
        {
            beacon.position = outside;
            Host.Frame();
            Assert.Equal(0, ir.Direction.Value);
        }
    }

    [Fact]
    public void PotentiometerReadsTheJointPastItsZeroWrappedAndScaled()
    {
        World.Reset();
        var robot = Robot("Tumbler Arm");
        var pot = robot.GetComponentInChildren<Potentiometer>();
        // Zero at -30 and scale 2: a joint angle of 20 is 50 past the zero, and 50 times 2 gives
        // 100; -40 is -10 past it, which wraps to 350 and gives 700.
        pot.zeroPoint = -30;
        pot.scale = 2;
        var arm = robot.transform.Find("arm").GetComponent<PhysicsJoint>();
        var channel = new BinderData.AnalogSensor(2);
        Host.Frame();
        arm.Position = 20;
        Host.Frame();
        // Read now because the channel holds only the latest frame's value.
        int above = channel.Value;
        arm.Position = -40;
        Host.Frame();
        Assert.Equal(100, above);
        Assert.Equal(700, channel.Value);
    }

    [Fact]
    public void LEDShowsTheChannelColourAndItsName()
    {
        World.Reset();
        // Set before World.Level, so the level spawns this robot, which carries the RGB LED.
        RobotInfo.current = RobotInfo.List.Lookup("Tumbler Arm");
        var cm = World.Level();
        var names = World.Add<LEDCurrentColor>("LEDColor");
        var channel = new BinderData.LED(1);
        Host.Frame();
        var led = cm.currentRobot.GetComponentInChildren<RGB_LED>();
        var seen = new List<string>();
        // The four mixes are pure red, all off, red with green, and a mix with no entry;
        // LEDCurrentColor names the first three and returns its not-found text for the last.
        foreach (var rgb in new[] { new[] { 255, 0, 0 }, new[] { 0, 0, 0 }, new[] { 255, 255, 0 }, new[] { 1, 2, 3 } })
        {
            channel.Red.Value = rgb[0]; channel.Green.Value = rgb[1]; channel.Blue.Value = rgb[2];
            Host.Frame();
            seen.Add(names.SendColor());
        }
        channel.Green.Value = 255;
        // The asserted colour keeps the order of the last 1, 2, 3 mix instead of taking the new
        // green of 255, so a value written under NoAccess does not reach the LED.
        channel.Green.NoAccess = true;
        Host.Frame();
        Assert.Equal(new[] { "red", "none", "yellow", "Color not found in Dictionary" }, seen);
        Assert.Equal("RGBA(0.377, 0.379, 0.381, 1.000)", led.ledRenderer.material.color.ToString());
    }

    [Fact]
    public void EV3LEDShowsTheProgramsLightPattern()
    {
        World.Reset();
        var ev3 = World.Add<EV3_LED>("ev3", e => e.ledRenderer = e.gameObject.AddComponent<MeshRenderer>());
        // Element 1 of this binder variable is the light pattern the EV3 LED shows.
        var light = new BinderData.Variable(default(TBinderVariableKey), 0)[1];
        var seen = new List<Color>();
        // Each look can write a pattern, then lets time pass, runs a frame and records the colour
        // of the LED's first material.
        void Look(int value = -1, float wait = 0)
        {
            if (value >= 0) light.Value = value;
            Host.Seconds(wait);
            Host.Frame();
            seen.Add(ev3.ledRenderer.materials[0].color);
        }
        Look();
        Look(0);
        Look(3);
        Look(5);
        // With no new value, pattern 5 shows grey after 0.3 s where it showed red before.
        Look(wait: 0.3f);
        // Entering csExecuting sets the pattern to 7, which shows green.
        BinderData.EmulatorState = TEmulatorState.csExecuting;
        Look();
        Assert.Equal(7, light.Value);
        Look(wait: 0.1f);
        Look(2);
        // Stopping sets the pattern to 1, which shows green again.
        BinderData.EmulatorState = TEmulatorState.csStopping;
        Look();
        Assert.Equal(new[] { Color.green, Color.grey, new Color(1, 0.501f, 0), Color.red, Color.grey, Color.green, Color.grey, Color.red, Color.green }, seen);
        Assert.Equal(1, light.Value);
    }

    [Fact]
    public void SensorVizDrawsTheSensorsLinesAndTheCompass()
    {
        World.Reset();
        World.Add<Camera>("camera", null, new Vector3(0, 2, -2));
        var cm = World.Level();
        // A material without a shader and an empty compass prefab fill the two references
        // SensorViz draws with.
        var viz = World.Add<SensorViz>("viz", v => { v.lineMaterial = new Material((Shader)null); v.compassDisplay = Host.BuildPrefab("compass", c => { }); });
        World.Box("wall", new Vector3(-1.3f, 0.12f, 0.8f), new Vector3(0.6f, 0.5f, 0.1f), false);
        Host.Frame();
        // The first frame must draw without logging any error line.
        Assert.DoesNotContain(Host.Console, l => l.StartsWith("Error"));
        var lines = Field<List<LineMesh>>(viz, "lineMeshes");
        var meshes = lines.Select(l => Field<Mesh>(l, "mesh")).ToList();
        // There are two line meshes, each with 80 vertices and 120 triangle indices.
        Assert.Equal(new[] { 80, 120, 80, 120 }, meshes.SelectMany(m => new[] { m.vertices.Length, m.triangles.Length }));
        Assert.Equal(Color.blue, Field<Material>(lines[0], "mat").color);
        cm.currentRobot.transform.rotation = Quaternion.AngleAxis(30, Vector3.up);
        // With the robot yawed 30 and a heading of 90, the compass turns to 120, so the two are
        // added.
        viz.SetCompassDisplay(90);
        var compass = GameObject.Find("compass(Clone)").transform;
        Assert.Equal("(-1.0, 1.1, 0.0)", compass.position.ToString());
        Assert.Equal(120, compass.eulerAngles.y, 3);
        Host.Frame();
        // The following frame turns the compass off again.
        Assert.False(compass.gameObject.activeSelf);
    }

    [Fact]
    public void FiltersAverageAsTheirCommentsSay()
    {
        World.Reset();
        // Window of 2: empty it gives NaN, and after 1, 2 and 6 the mean of the last two is 4.
        var fir = new Filters.FIR(2);
        Assert.True(double.IsNaN(fir.get()));
        foreach (var d in new[] { 1.0, 2, 6 })
            fir.push(d);
        // A timed window of 0.05 s: a sample of 3 reads as 60, that is 3 / 0.05, and after 0.5 s
        // with no new samples it reads 0.
        var timed = new Filters.TimedFIR(0.05);
        var weighted = new Filters.WeightedFIR(1);
        // Weight 0.9 on the old value, starting from 0: 0.9 * 0 + 0.1 * 10 = 1.
        var iir = new Filters.IIR(0.9);
        // Half-life of 0.1 s: a 0 pushed with no time elapsed leaves 8, and a 0 pushed after 0.5
        // s, five half-lives, brings 8 down to 0.25.
        var halving = new Filters.TimedIIR(0.1);
        timed.push(3);
        weighted.push(2);
        iir.push(10);
        halving.push(8);
        halving.push(0);
        Assert.Equal(new[] { 4.0, 60, 1, 8 }, new[] { fir.get(), timed.get(), iir.get(), halving.get() }.Select(v => System.Math.Round(v, 3)));
        Host.Seconds(0.5f);
        halving.push(0);
        Assert.Equal(new[] { 0.0, 1.5, 0.25 }, new[] { timed.get(), weighted.get(), halving.get() }.Select(v => System.Math.Round(v, 3)));
    }

    [Fact]
    public void SensorWithNoConnectionForThePlatformStaysUnbound()
    {
        World.Reset();
        // With no platform, the gyro has no port, so it logs a warning and keeps channel -1;
        // turning the robot then leaves the gyro and sonar channels at 0.
        BinderData.PlatformType = TPlatformType.None;
        var robot = (GameObject)Object.Instantiate(RobotInfo.current.model.Load());
        Host.Frame();
        robot.transform.rotation = Quaternion.AngleAxis(10, Vector3.up);
        Host.Frame();
        Assert.Contains("Warning: Robot sensor gyro has no port on None; it stays unbound", Host.Console);
        Assert.Equal(-1, robot.GetComponentInChildren<GyroSensor>().Channel);
        Assert.Equal(0, new BinderData.Gyro(1).Position.Value);
        Assert.Equal(0, new BinderData.AnalogSensor(3).Value);
    }
}
