/*
 * Resets and configures the host for one platform, restarts the CS2N service, builds the robot
 * prefabs and registers builders for the start scene and the menu scene. Each builder makes its
 * objects through Inactive, sets every field the added components need, and activates them last.
 * Size fixes a GUI style's width and height and returns the same style, so it can be used inline.
 */
using UnityEngine;

/// <summary>
/// The host's part: the platform setting, the CS2N service stand-in, the robot prefabs, and the
/// scenes the code loads by name, each built with the start components that scene holds.
/// </summary>
public static class Scenes
{
    public const string Start = "Start";

    /// <summary>Resets the engine and registers everything; the game starts with Application.LoadLevel(0).</summary>
    public static void Setup(TPlatformType platform)
    {
        Host.Reset();
        BinderData.PlatformType = platform;
        // Reset comes before Start, so the service answers from empty user, token, content and
        // download tables.
        CS2NService.Reset();
        CS2NService.Start();
        RobotPrefabs.Build();
        Host.RegisterScene(Start, BuildStart);
        // The menu scene is registered under whatever name the totallyTubular product info gives
        // as its menu level.
        Host.RegisterScene(ProductInfo.ReadFromResource("totallyTubular").menuLevel, BuildMenu);
    }

    /// <summary>A new object held inactive, so its components wake only once their fields are set, as a loaded scene's do.</summary>
    public static GameObject Inactive(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    public static GUIStyle Size(GUIStyle style, float width, float height)
    {
        style.fixedWidth = width;
        style.fixedHeight = height;
        return style;
    }

    static void BuildStart()
    {
        var login = Inactive("Login");
        var gui = login.AddComponent<LoginGUI>();
        // Size changes each style in place, so its return value can be dropped here.
        foreach (var style in new[] { gui.buttonSigninCS2N, gui.buttonCreateCS2N, gui.buttonSigninGuest, gui.buttonLogout })
            Size(style, 100, 30);
        // The splash is added only on the LearningSuite and IPad platforms; on the other platforms
        // the login GUI is shown alone.
        if (BinderData.PlatformType == TPlatformType.LearningSuite || BinderData.PlatformType == TPlatformType.IPad)
        {
            var splash = login.AddComponent<TTSplash>();
            splash.RVWBanner = new Texture2D(296, 291) { name = "RVWBanner" };
            splash.gameNameBanner = new Texture2D(531, 82) { name = "gameNameBanner" };
        }
        // Activated only after every field above is set, so the components wake on a filled-in
        // object.
        login.SetActive(true);
    }

    static void BuildMenu()
    {
        var cameraObject = Inactive("PreviewCamera");
        var camera = cameraObject.AddComponent<Camera>();
        var orbit = cameraObject.AddComponent<MouseOrbitImproved>();

        var previewObject = Inactive("RobotPreview");
        var preview = previewObject.AddComponent<RobotPreview>();
        preview.previewCamera = orbit;
        preview.rect = new Rect(10, 310, 300, 220);
        // The arrow prefabs are built with a lambda that adds nothing to them.
        preview.forwardArrow = Host.BuildPrefab("Arrows/Forward", a => { });
        preview.backwardArrow = Host.BuildPrefab("Arrows/Backward", a => { });
        preview.doubleArrow = Host.BuildPrefab("Arrows/Double", a => { });
        preview.anatomyHighlight = new Texture2D(16, 16);
        preview.rotateOverlay = new Texture2D(300, 220);

        var menu = Inactive("Menu");
        var nav = menu.AddComponent<MenuNavigation>();
        nav.RVWBanner = new Texture2D(296, 291) { name = "RVWBanner" };
        // The three top buttons run from x 320 to 470, 475 to 625 and 630 to 790, which leaves
        // 5-pixel gaps between them.
        nav.chooseRobotButtonRect = new Rect(320, 40, 150, 30);
        nav.chooseGameModeButtonRect = new Rect(475, 40, 150, 30);
        nav.chooseStartPointButtonRect = new Rect(630, 40, 160, 30);
        nav.chooseStartButtonRect = new Rect(640, 550, 150, 40);
        nav.backButtonRect = new Rect(480, 550, 150, 40);
        nav.versionRect = new Rect(10, 575, 200, 20);

        var robots = menu.AddComponent<ChooseRobot>();
        robots.RobotPreviewObject = preview;
        robots.PreviewCameraObject = camera;
        robots.robotRect = new Rect(320, 90, 470, 300);
        Size(robots.robotButtonStyle, 200, 30);

        var modes = menu.AddComponent<ChooseGameMode>();
        modes.rect = new Rect(320, 90, 470, 400);
        Size(modes.buttonStyle, 200, 30);
        Size(modes.PDFbuttonStyle, 30, 30);

        var points = menu.AddComponent<ChooseStartingPoint>();
        points.fieldRect = new Rect(320, 90, 400, 300);
        points.descriptionRect = new Rect(320, 400, 470, 100);
        Size(points.redButton, 20, 20);
        Size(points.blueButton, 20, 20);

        // The camera and the preview are activated before the menu, whose components hold
        // references to them, so they wake first.
        cameraObject.SetActive(true);
        previewObject.SetActive(true);
        menu.SetActive(true);
    }
}
