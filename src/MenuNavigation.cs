/*
 * Runs the menu. Three tabs switch between the robot, game mode and start point screens by
 * enabling only the matching component on this object. Two buttons either load the current level's
 * scene or go back to scene 0. Awake swaps the Location platform for Windows, loads the product
 * info if it is missing, and picks the first level only once per run. Update quits on any platform
 * other than Windows or Mac.
 */
using UnityEngine;

public class MenuNavigation : MonoBehaviour {
  public GUIStyle chooseRobotButton;
  public Rect chooseRobotButtonRect;

  public GUIStyle chooseGameModeButton;
  public Rect chooseGameModeButtonRect;

  public GUIStyle chooseStartPointButton;
  public Rect chooseStartPointButtonRect;

  public GUIStyle startButton;
  public Rect chooseStartButtonRect;

  public GUIStyle backButton;
  public Rect backButtonRect;

  public GUIStyle versionTextStyle;
  public Rect versionRect;

  enum Page {
    Robot,
    GameMode,
    StartPoint
  }
  
  /// <summary>
  /// Starts as Robot, the enum's default value.
  /// </summary>
  Page page;
  public GUIStyle topRightTitleStyle;
  public Texture2D RVWBanner;
  public GUIStyle gameTitleText;

  /// <summary>
  /// Being static, the flag outlives scene reloads, so coming back to this menu keeps the level
  /// already chosen instead of resetting it.
  /// </summary>
  static bool once = false;
  void Awake() {
    if(PlatformInfo.current.id == TPlatformType.Location) {
      PlatformInfo.current = PlatformInfo.Find(TPlatformType.Windows);
    }
    if(ProductInfo.current == null) {
      ProductInfo.current = ProductInfo.ReadFromResource("totallyTubular");
    }
    if(!once) {
      LevelInfo.current = ProductInfo.current.categories[0].levels[0];
      once = true;
    }
    // Caps the menu at 60 frames per second.
    Application.targetFrameRate = 60;
  }

  void Update() {
    if(PlatformInfo.current.id != TPlatformType.Windows && PlatformInfo.current.id != TPlatformType.Mac) {
	    Debug.LogError("Wrong platform");
	    Application.Quit();
    }
  }

  void OnGUI() {
    GUI.Label(new Rect(10.0f, 10.0f, 296.0f, 291.0f), RVWBanner);
    string pagetext;
    switch(page) {
    case Page.Robot:
      pagetext = "CHOOSE ROBOT";
      break;
    case Page.GameMode:
      pagetext = "CHOOSE GAME MODE";
      break;
    case Page.StartPoint:
      pagetext = "CHOOSE START POINT";
      break;
    default:
      pagetext = string.Empty;
      break;
    }
    GUI.Label(new Rect(485.0f, 5.0f, 300.0f, 200.0f), pagetext, topRightTitleStyle);

    if(GUI.Toggle(chooseRobotButtonRect, page == Page.Robot, RobotInfo.current.name.ToUpper(), chooseRobotButton)) {
      page = Page.Robot;
    }
    // Each screen's enabled state is reassigned on every GUI pass, so exactly one screen is
    // active, and its OnEnable or OnDisable runs when the page changes.
    GetComponent<ChooseRobot>().enabled = (page == Page.Robot);

    if(GUI.Toggle(chooseGameModeButtonRect, page == Page.GameMode, LevelInfo.current == null ? "NOT SET" : LevelInfo.current.name.ToUpper(), chooseGameModeButton)) {
      page = Page.GameMode;
    }
    GetComponent<ChooseGameMode>().enabled = (page == Page.GameMode);

    if(GUI.Toggle(chooseStartPointButtonRect, page == Page.StartPoint, LevelInfo.currentStartingPoint == null ? "O ZONE" : LevelInfo.currentStartingPoint.desc.ToUpper(), chooseStartPointButton)) {
      page = Page.StartPoint;
    }
    GetComponent<ChooseStartingPoint>().enabled = (page == Page.StartPoint);

    GUI.Label(new Rect(12.0f, 535.0f, 300.0f, 100.0f), "FTC CASCADE EFFECT!", gameTitleText);

    if(GUI.Button(chooseStartButtonRect, GUIContent.none, startButton)) {
      // Loads the scene of whichever level is current, whether set by ChooseGameMode or by Awake.
      LevelInfo.current.scene.Load();
    }

    if(GUI.Button(backButtonRect, GUIContent.none, backButton)) {
      Application.LoadLevel(0);
    }

    GUI.Label(versionRect, "VERSION: " + ProductInfo.current.version, versionTextStyle);
  }
}
