/*
 * Checks camera scripts and GUI helpers one frame at a time after a fresh world. Camera tests
 * place a target with At, add the camera, advance the host and compare its position and aim
 * against offsets worked out from the target. GUI tests add a small component whose OnGUI draws
 * the controls. They feed mouse events through GUIRunner or Host.Click and read the resulting
 * rectangles and text from the screen log. The last test checks that the Options settings reach
 * the audio listener and the quality level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraAndGuiTests
{
    /// <summary>
    /// Creates a bare transform at p, turned yaw degrees about y; with a yaw of 90 its forward
    /// points along +x.
    /// </summary>
    static Transform At(Vector3 p, float yaw = 0)
    {
        var t = new GameObject("p").transform;
        t.position = p;
        t.rotation = Quaternion.Euler(0, yaw, 0);
        return t;
    }

    [Fact]
    public void DriverCameraTakesTheAlliancePosition()
    {
        World.Reset();
        Transform red = At(new Vector3(-5, 2, 0), 90), blue = At(new Vector3(5, 2, 0), -90);
        // Start points 0 and 2 are expected to select the red and the blue position. The camera is
        // added after the start point is set and is checked without a frame, so it must place
        // itself when created.
        foreach (int i in new[] { 0, 2 })
        {
            LevelInfo.currentStartingPoint = LevelInfo.current.startpoints[i];
            var cam = World.Add<DriverCamera>("cam", c => { c.redPosition = red; c.bluePosition = blue; });
            var want = i == 0 ? red : blue;
            Assert.Equal(want.position, cam.transform.position);
            // Unity's Quaternion == compares within a small tolerance, so rounding in the rotation
            // does not fail the check.
            Assert.True(want.rotation == cam.transform.rotation);
        }
    }

    [Fact]
    public void MouseOrbitDragsZoomsAndClamps()
    {
        World.Reset();
        var target = At(new Vector3(1, 0, 1));
        var orbit = World.Add<MouseOrbitImproved>("cam", o => o.Target = target);
        // The mouse is held down for the first frame, so both axes drag the orbit.
        Input.SetMouse(new Vector3(400, 300), true);
        Input.SetAxis("Mouse X", 1);
        Input.SetAxis("Mouse Y", 1);
        Input.SetAxis("Mouse ScrollWheel", 0.1f);
        Host.Frame();
        Assert.Equal(-87.4f, orbit.x, 3);
        Assert.Equal(38.7f, orbit.y, 3);
        Assert.Equal(55f, orbit.distance, 3);
        Assert.Equal(55f, Vector3.Distance(orbit.transform.position, target.position), 3);
        Assert.True(Vector3.Angle(orbit.transform.forward, target.position - orbit.transform.position) < 0.01f);
        // The orthographic size tracks the distance: 55 × tan(π/6), the tangent of 30 degrees, is
        // about 31.75.
        Assert.Equal(55f * Mathf.Tan(Mathf.PI / 6), orbit.camera.orthographicSize, 3);
        // A large downward drag and a full scroll push y and distance to the bounds the test
        // expects, 80 and 50.
        Input.SetAxis("Mouse Y", -100);
        Input.SetAxis("Mouse ScrollWheel", 1);
        Host.Frame();
        Assert.Equal(80f, orbit.y);
        Assert.Equal(50f, orbit.distance);
        // With the button released, Mouse X still moves x, from -87.4 to -85.2.
        Input.SetMouse(new Vector3(400, 300), false);
        Input.SetAxis("Mouse X", 5);
        Host.Frame();
        Assert.Equal(-85.2f, orbit.x, 3);
    }

    [Fact]
    public void SpringCameraSettlesBehindAndAboveAndZooms()
    {
        World.Reset();
        var target = At(Vector3.zero, 90);
        var cam = World.Add<SpringFollowCamera>("cam", c => { c.Target = target; c.distance = 2; c.distanceMin = 1; c.distanceMax = 4; });
        // The target at yaw 90 faces +x, so behind means -x. (-1, 1, 0) × √2 has length 2, the set
        // distance, at 45 degrees above the target.
        var behind = new Vector3(-1, 1, 0) * Mathf.Sqrt(2);
        Assert.True(behind == cam.transform.position);
        target.position = new Vector3(0, 0, 3);
        Host.Frame();
        // After one frame the camera has only partly followed the target from z 0 to z 3, so it
        // springs rather than jumps.
        Assert.True(cam.transform.position.z > 0 && cam.transform.position.z < 3);
        Host.Frames(100);
        Assert.True(Vector3.Distance(behind + target.position, cam.transform.position) < 0.01f, cam.transform.position.ToString());
        Assert.True(Vector3.Angle(cam.transform.forward, target.position - cam.transform.position) < 0.5f);
        Input.SetAxis("Mouse ScrollWheel", 0.005f);
        Host.Frame();
        Input.SetAxis("Mouse ScrollWheel", 0);
        Host.Frames(100);
        // A single frame of scroll leaves a distance of 1.5, and the offset shrinks by 1.5 / 2 =
        // 0.75.
        Assert.Equal(1.5f, cam.distance, 3);
        Assert.True(Vector3.Distance(behind * 0.75f + target.position, cam.transform.position) < 0.01f);
    }

    [Fact]
    public void SwitchCameraFollowsTheRobotAtTheLiftedOffsets()
    {
        World.Reset();
        var cm = World.Level();
        var cam = World.Add<SwitchCamera>("cam");
        Host.Frames(2);
        var robot = cm.currentRobot.transform;
        // The camera sits at (0, 1.5, -2) in the robot's space and looks at (0, 0.2, 0.5). Vector3
        // == compares within a small tolerance.
        Assert.True(robot.TransformPoint(new Vector3(0, 1.5f, -2)) == cam.transform.position);
        Assert.True(Vector3.Angle(cam.transform.forward, robot.TransformPoint(new Vector3(0, 0.2f, 0.5f)) - cam.transform.position) < 0.01f);
        // The lift is built inactive, so its clip, joint position and camera extension are set
        // before its components wake on SetActive.
        var lift = Scenes.Inactive("lift");
        lift.transform.parent = robot;
        lift.AddComponent<Animation>().clip = new AnimationClip { name = "up" };
        lift.AddComponent<AnimationJoint>().position = 0.5f;
        lift.AddComponent<ScissorLift>().cameraExtension = 2;
        lift.SetActive(true);
        Host.Frames(2);
        // With the lift, the camera rises from 1.5 to 2.5 in the robot's space and keeps the same
        // depth.
        Assert.True(robot.TransformPoint(new Vector3(0, 2.5f, -2)) == cam.transform.position);
    }

    class Painter : MonoBehaviour
    {
        public Matrix4x4 matrix; public Color color;
        /// <summary>
        /// Sets GUI.color before drawing and records GUI.matrix and GUI.color afterwards, so the
        /// test can tell whether DrawLine put both back.
        /// </summary>
        void OnGUI()
        {
            GUI.color = Color.green;
            Drawing.DrawLine(new Vector2(100, 100), new Vector2(130, 140), Color.red, 2);
            matrix = GUI.matrix; color = GUI.color;
        }
    }

    [Fact]
    public void FpsShowsTheFrameRateAndDrawLineRestoresTheGui()
    {
        World.Reset();
        World.Add<FPS>("fps", f => f.rect = new Rect(0, 0, 60, 20));
        var p = World.Add<Painter>("p");
        Host.Frame();
        // One host frame is expected to read 50.00 frames per second.
        Assert.True(World.Shows("50.00"));
        // The line runs from (100, 100) to (130, 140), a 30 by 40 span. The drawn texture is
        // expected to measure 31.6 by 41.2, centred at (114.6, 120.3).
        var r = ScreenLog.Entries.Single(e => e.kind == "Texture").rect;
        Assert.Equal(31.6f, r.width, 3);
        Assert.Equal(41.2f, r.height, 3);
        Assert.Equal(114.6f, r.center.x, 3);
        Assert.Equal(120.3f, r.center.y, 3);
        Assert.Equal(Matrix4x4.identity, p.matrix);
        Assert.Equal(Color.green, p.color);
    }

    class Controls : MonoBehaviour
    {
        public int combo, side, clicks, layoutClicks; public bool tog, ltog;
        static GUIContent[] Items(params string[] s) { return s.Select(t => new GUIContent(t)).ToArray(); }
        void OnGUI()
        {
            if (GUI2.Button(new Rect(500, 10, 80, 20), new GUIContent("btn"))) clicks++;
            tog = GUI2.Toggle(new Rect(500, 40, 80, 20), tog, new GUIContent("tog"));
            if (GUI2.LayoutButton(new GUIContent("lbtn"))) layoutClicks++;
            ltog = GUI2.LayoutToggle(ltog, new GUIContent("ltog"));
            combo = GUI2.ComboBox(new Rect(200, 10, 100, 20), combo, "pick", Items("a", "b", "c"));
            side = GUI2.HorizontalComboBox(new Rect(200, 300, 100, 20), side, "side", Items("x", "y", "z"));
        }
    }

    /// <summary>
    /// Centre of the logged rectangle for a key, used as the press point.
    /// </summary>
    static Vector2 At(string key) { return ScreenLog.Find(key).rect.center; }

    /// <summary>
    /// Both events are queued before one frame, so OnGUI sees the down and then the up within it.
    /// </summary>
    static void Press(Vector2 down, Vector2 up)
    {
        GUIRunner.Enqueue(new Event { type = EventType.MouseDown, mousePosition = down });
        GUIRunner.Enqueue(new Event { type = EventType.MouseUp, mousePosition = up });
        Host.Frame();
    }

    [Fact]
    public void Gui2ControlsFireOnlyOnAReleaseInside()
    {
        World.Reset();
        var g = World.Add<Controls>("g");
        Host.Frame();
        foreach (var k in new[] { "btn", "tog", "lbtn", "ltog" })
        {
            // Each control is pressed inside and released at the far corner, then pressed at the
            // corner and released inside; neither counts as a click.
            Press(At(k), new Vector2(790, 590));
            Press(new Vector2(790, 590), At(k));
        }
        // A release on the combo box that did not start there leaves its list closed, so option b
        // is not shown.
        Press(new Vector2(790, 590), At("pick"));
        Assert.Equal(0, g.clicks + g.layoutClicks);
        Assert.False(g.tog || g.ltog || World.Shows("b"));
        foreach (var k in new[] { "btn", "tog", "lbtn", "ltog" })
            Press(At(k), At(k));
        // Only btn and lbtn count clicks, so a full press on all four gives 2, while the two
        // toggles turn on.
        Assert.Equal(2, g.clicks + g.layoutClicks);
        Assert.True(g.tog && g.ltog);
        Host.Click("pick");
        Host.Frame();
        Assert.True(World.Shows("b"));
        Host.Click("b");
        Host.Frame();
        // Picking b, the second item, sets index 1 and closes the list.
        Assert.Equal(1, g.combo);
        Assert.False(World.Shows("b"));
        Host.Click("side");
        Host.Frame();
        Host.Click("z");
        Host.Frame();
        Assert.Equal(2, g.side);
        Assert.False(World.Shows("z"));
    }

    [Fact]
    public void OptionsKeepAndApplySoundAndQuality()
    {
        World.Reset();
        // Setting enableSound writes straight through to AudioListener.volume.
        Options.enableSound = false;
        Assert.Equal(0f, AudioListener.volume);
        Options.enableSound = true;
        Options.graphicsQualityLevel = 4;
        AudioListener.volume = 0.5f;
        QualitySettings.SetQualityLevel(0);
        // Init(true) puts back the stored settings: volume returns to 1 over the 0.5 set directly,
        // and quality returns to 4 over 0.
        Options.Init(true);
        Assert.True(Options.enableSound);
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(4, QualitySettings.GetQualityLevel());
    }
}
