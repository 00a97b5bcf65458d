/*
 * Loads the start and menu scenes on a chosen platform and uses their on-screen controls by key.
 * It then checks what is drawn, which scene is loaded, the session, and the saved player
 * preferences. Load and Click each run two frames so the GUI draws and acts before assertions read
 * ScreenLog, which records each drawn entry's style, text, image and rect. Drawn filters those
 * entries by style and keeps their drawing order, which the sequence assertions compare.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start scene and the menu, as the example builds them, used through their controls.</summary>
public class MenuTests
{
    /// <summary>
    /// Resets the world for the given platform before loading, so platform-dependent drawing and
    /// quitting start from a clean state.
    /// </summary>
    static void Load(string scene, TPlatformType platform = TPlatformType.Windows)
    {
        World.Reset(platform);
        Application.LoadLevel(scene);
        Host.Frames(2);
    }

    /// <summary>
    /// Fails with the key as its message when no control with that key was drawn.
    /// </summary>
    static void Click(string key)
    {
        Assert.True(Host.Click(key), key);
        Host.Frames(2);
    }

    static T Get<T>(string name = "Menu") where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    static ScreenLogEntry[] Drawn(string style) { return ScreenLog.Entries.Where(e => e.style == style).ToArray(); }

    [Fact]
    public void GuestSignInOnWindowsLoadsTheMenu()
    {
        Load("Start");
        // On Windows the version line is not shown.
        Assert.False(World.Shows("VERSION: 1.0.0"));
        Click("buttonSigninGuest");
        Assert.IsType<GuestSession>(Session.current);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Theory]
    [InlineData(TPlatformType.LearningSuite)]
    [InlineData(TPlatformType.IPad)]
    public void SplashShowsBannerAndVersionAndSinglePlayerOnceOnline(TPlatformType platform)
    {
        Load("Start", platform);
        Assert.Contains(ScreenLog.Entries, e => e.image == "gameNameBanner");
        Assert.True(World.Shows("VERSION: 1.0.0"));
        // Before a session exists, the single-player button cannot be clicked, and nothing is
        // logged as an error.
        Assert.False(Host.Click("buttonSinglePlayer"));
        Assert.DoesNotContain(Host.Console, l => l.StartsWith("Error"));
        Session.current = new GuestSession();
        Host.Frame();
        // Once a guest session is set, the banner is gone by the next frame.
        Assert.DoesNotContain(ScreenLog.Entries, e => e.image == "gameNameBanner");
        Click("buttonSinglePlayer");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void PageTogglesShowTheChoicesAndEnableTheirChooserOnly()
    {
        Load("Menu");
        Assert.True(World.Shows("TUMBLER") && World.Shows("CASCADE EFFECT") && World.Shows("RED RAMP") && World.Shows("VERSION: 1.0.0"));
        Assert.True(Get<ChooseRobot>().enabled && Get<RobotPreview>("RobotPreview").enabled);
        // Opening the start-point page enables only ChooseStartingPoint and turns the robot
        // preview off.
        Click("chooseStartPointButton");
        Assert.True(World.Shows("CHOOSE START POINT"));
        Assert.Equal(new[] { false, false, true }, new MonoBehaviour[] { Get<ChooseRobot>(), Get<ChooseGameMode>(), Get<ChooseStartingPoint>() }.Select(c => c.enabled));
        Assert.False(Get<RobotPreview>("RobotPreview").enabled);
    }

    [Fact]
    public void StartLoadsTheLevelSceneAndBackLoadsSceneZero()
    {
        Load("Menu");
        Click("startButton");
        Assert.Equal("CascadeEffect", Application.loadedLevelName);
        // Back is tested from a freshly loaded menu, since the start button has left for the level
        // scene.
        Application.LoadLevel("Menu");
        Host.Frames(2);
        Click("backButton");
        Assert.Equal("Start", Application.loadedLevelName);
    }

    [Theory]
    [InlineData(TPlatformType.LearningSuite, true)]
    [InlineData(TPlatformType.Location, false)]
    public void MenuQuitsOnAPlatformOtherThanWindowsOrMac(TPlatformType platform, bool quits)
    {
        // Of the two cases, only LearningSuite quits on load and logs the wrong-platform error.
        Load("Menu", platform);
        Assert.Equal(quits, Host.Quit);
        Assert.Equal(quits, Host.Console.Contains("Error: Wrong platform"));
    }

    [Fact]
    public void ChoosingARobotSavesItAndShowsItsSizeAndPorts()
    {
        Load("Menu");
        var toggles = Drawn("robotButtonStyle");
        Assert.Equal(new[] { "TUMBLER", "TUMBLER ARM" }, toggles.Select(t => t.text));
        // Both robot toggles are drawn on one row.
        Assert.Equal(toggles[0].rect.y, toggles[1].rect.y);
        // Choosing a robot also swaps the preview model: the Tumbler Arm clone exists and the
        // Tumbler one is gone.
        Click("TUMBLER ARM");
        Assert.Equal("Tumbler Arm", RobotInfo.current.name);
        Assert.Equal("Tumbler Arm", PlayerPrefs.GetString("Selected Robot"));
        Assert.True(World.Shows("TUMBLER ARM") && World.Shows("LENGTH: 45 cm | WIDTH: 46 cm | WHEELS: 10.0 cm diameter"));
        Assert.Equal(new[] { "arm: Motor A", "leftMotor: Motor B", "rightMotor: Motor C", "irSeeker: Sensor Port 1", "touchLED: Sensor Port 2", "armAngle: Sensor Port 3" }, Drawn("anatomyTextStyle").Select(e => e.text));
        Assert.NotNull(GameObject.Find("TumblerArm(Clone)"));
        Assert.Null(GameObject.Find("Tumbler(Clone)"));
    }

    [Fact]
    public void ChoosingAGameModeSavesItAndTheDocumentButtonOpensItsRules()
    {
        Load("Menu");
        Click("chooseGameModeButton");
        Assert.Equal(new[] { "CASCADE EFFECT", "ROBOT SKILLS", "CS2N MODE" }, Drawn("buttonStyle").Select(e => e.text));
        Assert.All(ProductInfo.current.categories[0].levels, l => Assert.True(World.Shows(l.description)));
        Click("ROBOT SKILLS");
        Assert.Equal("Robot Skills", LevelInfo.current.name);
        Assert.Equal("Robot Skills", PlayerPrefs.GetString("Selected Game Mode"));
        Assert.True(World.Shows("RED PARKING ZONE"));
        Click("PDFbuttonStyle");
        // The rules button opens the document path for the game, and that file must exist.
        Assert.EndsWith(Path.Combine("Documents", "CascadeEffect.txt"), Host.OpenedURLs.Single());
        Assert.True(File.Exists(Host.OpenedURLs[0]));
    }

    [Fact]
    public void ChoosingAStartPointSavesItAndHoverShowsItsDescription()
    {
        Load("Menu");
        Click("chooseStartPointButton");
        var field = Get<ChooseStartingPoint>().fieldRect;
        var blue = ScreenLog.Find("BlueParking");
        Assert.Equal("blueButton", blue.style);
        // The blue parking button is centred 240 along each axis from the field rect's origin.
        Assert.Equal(new Vector2(field.x + 240, field.y + 240), blue.rect.center);
        Assert.Equal("redButton", ScreenLog.Find("RedRamp").style);
        // Hovering and then running one frame draws the tooltip in its own style.
        Host.Hover("BlueParking");
        Host.Frame();
        Assert.Equal("tooltipStyle", ScreenLog.Entries.Single(e => e.text == "Blue Parking Zone").style);
        Click("BlueParking");
        Assert.Equal("BlueParking", LevelInfo.currentStartingPoint.name);
        Assert.Equal("BlueParking", PlayerPrefs.GetString("Selected Startpoint"));
        Assert.True(World.Shows("BLUE PARKING ZONE"));
    }

    [Theory]
    [InlineData("Tumbler Arm", "CS2N Mode", "BlueParking", "TUMBLER ARM", "CS2N MODE", "BLUE PARKING ZONE")]
    [InlineData("Gone", "Robot Skills", "RedRamp", "TUMBLER", "ROBOT SKILLS", "RED PARKING ZONE")]
    [InlineData("Gone", "Gone", "Gone", "TUMBLER", "CASCADE EFFECT", "RED RAMP")]
    public void SavedChoicesAreRestoredOrFallBack(string robot, string mode, string point, params string[] shown)
    {
        World.Reset();
        // The Gone rows show that names not in the lists fall back to the first robot, game mode
        // and start point. The saved start point is then rewritten to match the current one.
        PlayerPrefs.SetString("Selected Robot", robot);
        PlayerPrefs.SetString("Selected Game Mode", mode);
        PlayerPrefs.SetString("Selected Startpoint", point);
        Application.LoadLevel("Menu");
        Host.Frames(2);
        Assert.Equal(shown, ScreenLog.Entries.Where(e => e.style.StartsWith("choose")).Select(e => e.text));
        Assert.Equal(LevelInfo.currentStartingPoint.name, PlayerPrefs.GetString("Selected Startpoint"));
    }
}
