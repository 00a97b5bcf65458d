/*
 * Checks the measurement toolkit through MeasurementToolKitControl. The control instantiates the
 * toolkit prefab into a level of flat terrain under a downward camera. Mouse clicks, projected
 * from world points, place waypoints whose tape lengths and goal distances appear on screen. The
 * global _IsON flag is shared between scenes and tests, so each test sets it first; the last test
 * checks Measurements' geometry on its own.
 */
using UnityEngine;
using Xunit;

public class ToolkitTests
{
    /// <summary>
    /// Set by Level and used by ClickAt to project world points to the screen; it holds the camera
    /// of the last level built.
    /// </summary>
    static Camera cam;

    static GameObject Prefab()
    {
        return Host.BuildPrefab("MeasurementToolkit", g =>
        {
            // ToolKitGUI gets its Toolkit and skin wired on the prefab, so every instance starts
            // with them set.
            var gui = g.AddComponent<ToolKitGUI>();
            gui.MeasurementKit = g.AddComponent<Toolkit>();
            gui.MeasurementKitSkin = new GUISkin();
        });
    }

    static GameObject At(string name, float x, float z)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    // Terrain on the control's layer 9 under a camera looking down, a robot above the origin, a goal.
    static void Level(GameObject prefab)
    {
        // Layer 9 matches RVWOTerrainLayerIndex below; the box is 20 by 20, so the click at (30,
        // 0) in TapesShowTheirGroundLengths misses it and adds no tape.
        World.Box("terrain", new Vector3(0, -0.05f, 0), new Vector3(20, 0.1f, 20), false).gameObject.layer = 9;
        cam = World.Add<Camera>("cam", c => c.transform.rotation = Quaternion.Euler(90, 0, 0), new Vector3(0, 10, 0));
        // The robot at height 1 above the origin is where the tapes start, so a click at (3, 4)
        // measures 5 m along the ground.
        World.Add<RobotControl>("robot", null, Vector3.up);
        World.Add<MeasurementToolKitControl>("ctl", c => { c.ToolkitPref = prefab; c.GoalsToTrack.Add(At("goal", 0, -2)); c.RVWOTerrainLayerIndex = 9; });
        Host.Frames(2);
    }

    static Toolkit Kit { get { return GameObject.Find("MeasurementToolkit(Clone)").GetComponent<Toolkit>(); } }

    static void ClickAt(float x, float z)
    {
        // Down for one frame and up for the next, so the toolkit sees a whole click.
        Input.SetMouse(cam.WorldToScreenPoint(new Vector3(x, 0, z)), true);
        Host.Frame();
        Input.SetMouse(Vector3.zero, false);
        Host.Frame();
    }

    static void Click(string key)
    {
        Assert.True(Host.Click(key));
        Host.Frames(2);
    }

    [Fact]
    public void ControlPutsOneToolkitInTheSceneAndKeepsItOnAcrossScenes()
    {
        World.Reset();
        GlobalVarsMeasurementToolKit._IsON = false;
        var prefab = Prefab();
        Host.RegisterScene("Level", () => Level(prefab));
        Application.LoadLevel("Level");
        // Until ON is pressed, the goal's distance is not shown; the goal at (0, -2) is 2 m from
        // the robot.
        Assert.False(World.Shows("goal: 2.00 m"));
        Click("ON");
        Assert.True(GlobalVarsMeasurementToolKit._IsON && World.Shows("goal: 2.00 m"));
        // Reloading the scene keeps the toolkit on, in SINGLE mode, with its button now reading
        // OFF.
        Application.LoadLevel("Level");
        Assert.Equal(Toolkit.WPMode.SINGLE, Kit.GetMode());
        Assert.True(World.Shows("OFF") && World.Shows("goal: 2.00 m"));
        // A second control adds no second toolkit; the existing one tracks the new goal, 5 m away
        // at (3, 4), in place of the old one.
        World.Add<MeasurementToolKitControl>("ctl2", c => { c.ToolkitPref = prefab; c.GoalsToTrack.Add(At("other", 3, 4)); });
        Host.Frames(2);
        Assert.Single(Object.FindObjectsOfType(typeof(Toolkit)));
        Assert.True(World.Shows("other: 5.00 m") && !World.Shows("goal: 2.00 m"));
    }

    static void Is(Toolkit.WPMode mode, int tapes, string clearStyle = null)
    {
        Assert.Equal(mode, Kit.GetMode());
        Assert.Equal(tapes, Kit.getUSERTapeCount());
        if (clearStyle != null) Assert.Equal(clearStyle, ScreenLog.Find("Clear").style);
    }

    [Fact]
    public void GuiSwitchesModesByItsRules()
    {
        World.Reset();
        GlobalVarsMeasurementToolKit._IsON = false;
        Level(Prefab());
        // While the toolkit is off, MULTIPLE WP and clicks change nothing: the mode stays NONE and
        // Clear is drawn with custom7.
        Click("MULTIPLE WP");
        ClickAt(3, 4);
        Is(Toolkit.WPMode.NONE, 0, "custom7");
        Click("ON");
        ClickAt(3, 4);
        Is(Toolkit.WPMode.SINGLE, 1, "custom3");
        // Switching to MULTIPLE drops the single tape.
        Click("MULTIPLE WP");
        Is(Toolkit.WPMode.MULTIPLE, 0, "custom2");
        ClickAt(3, 4);
        ClickAt(3, -2);
        // Leaving MULTIPLE keeps its two tapes, but the next click adds none.
        Click("MULTIPLE WP");
        ClickAt(0, 5);
        Is(Toolkit.WPMode.NONE, 2);
        Click("MULTIPLE WP");
        Is(Toolkit.WPMode.MULTIPLE, 2);
        // Clear empties the tapes and stays in MULTIPLE.
        Click("Clear");
        Is(Toolkit.WPMode.MULTIPLE, 0);
        Click("OFF");
        Assert.True(!GlobalVarsMeasurementToolKit._IsON && World.Shows("ON"));
    }

    [Fact]
    public void TapesShowTheirGroundLengths()
    {
        World.Reset();
        GlobalVarsMeasurementToolKit._IsON = true;
        Level(Prefab());
        ClickAt(3, 4);
        Assert.True(World.Shows("5.00 m"));
        // In SINGLE mode a new click replaces the tape: (0, -3) gives 3 m, and the off-terrain
        // click changes nothing.
        ClickAt(0, -3);
        ClickAt(30, 0);
        Assert.Equal(1, Kit.getUSERTapeCount());
        Assert.True(World.Shows("3.00 m") && !World.Shows("5.00 m"));
        Click("MULTIPLE WP");
        ClickAt(3, 4);
        ClickAt(3, -2);
        // In MULTIPLE the tapes chain: the origin to (3, 4) is 5 m, and (3, 4) to (3, -2) is 6 m.
        Assert.True(World.Shows("5.00 m") && World.Shows("6.00 m") && World.Shows("goal: 2.00 m"));
    }

    [Fact]
    public void MeasurementsGiveDistancesVisionAndAngles()
    {
        World.Reset();
        Assert.Equal(5f, Measurements.Distance3D(Vector3.zero, new Vector3(0, 3, 4)));
        // Distance2D drops y, so (0, 5, 0) to (3, 0, 4) is 5.
        Assert.Equal(5f, Measurements.Distance2D(new Vector3(0, 5, 0), new Vector3(3, 0, 4)));
        Assert.Equal(5f, Measurements.Distance2D(Vector2.zero, new Vector2(3, 4)));
        // From (0, 1, 0), the point (1, 1, 1) lies 45 degrees off forward, so a limit of 46
        // includes it and 44 does not.
        Assert.True(Measurements.IsInFieldOfVision(Vector3.up, new Vector3(1, 1, 1), Vector3.forward, 46));
        Assert.False(Measurements.IsInFieldOfVision(Vector3.up, new Vector3(1, 1, 1), Vector3.forward, 44));
        Assert.Equal(90f, Measurements.AngleWithDirection(Vector3.forward, Vector3.right, Vector3.up), 3);
        // The angle is signed about up and ignores the vertical part: right gives 90 and (-1, 5,
        // 1) gives -45.
        Assert.Equal(-45f, Measurements.AngleWithDirection(Vector3.forward, new Vector3(-1, 5, 1), Vector3.up), 3);
    }
}
