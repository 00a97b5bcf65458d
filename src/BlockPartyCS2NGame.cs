/*
 * Runs a timed scoring match. Each frame, Update checks whether the robot program stopped outside
 * its base, totals goal, pendulum, flag and hang points, and ends the match once the clock reaches
 * zero. OnGUI draws the score and timer, a window for switching robot and start point that can
 * cost penalty seconds, and the end panel that fetches and submits the score through a CS2N
 * session. Update and OnGUI share state through fields such as matchDuration, wasRunning,
 * switchWndShowing, gameEnded and submitScore. The robot transform arrives through
 * ChallengeManager's RobotLoaded event, or directly in Awake if a robot is already present.
 */
using UnityEngine;
using System.Linq;

public class BlockPartyCS2NGame : MonoBehaviour
{
	/// <summary>
	/// Match length in seconds; matchDuration starts from this value and shrinks by touchPenalty
	/// for each penalised switch.
	/// </summary>
	const float gameDuration = 2*60.0f;
	/// <summary>
	/// Flags and hanging only score while fewer than this many seconds remain.
	/// </summary>
	const float endgameDuration = 30.0f;
	const float touchPenalty = 10;

	const string cs2nCompetitionID = "cs2n-block-party-2013";
	float matchDuration;
	
	public BoxCollider bridgeArea;
	public RobotDetector[] baseZones;
	public Transform[] redHangerLocations;
	public Transform[] blueHangerLocations;
	public BallGoal[] redGoals;
	public BallGoal[] blueGoals;
	public HingeJoint redPendulum;
	public HingeJoint bluePendulum;
	public RaiseFlag redFlag;
	public RaiseFlag blueFlag;

	private ChallengeManager cm;

	private void Awake ()
	{
		cm = (ChallengeManager)FindObjectOfType(typeof(ChallengeManager));
		// Subscribing and also calling OnRobotLoaded directly covers a robot loaded either before
		// or after this Awake.
		cm.RobotLoaded += OnRobotLoaded;
		if (cm.currentRobot)
			OnRobotLoaded(cm.currentRobot.transform);
	}

	private Transform robot;

	private void OnRobotLoaded (Transform robot)
	{
		this.robot = robot;
	}

	/// <summary>
	/// Points per goal index, paired index by index with the per-goal ball counts through
	/// InnerProduct; goal 0 is also the goal left out of the pendulum bonus.
	/// </summary>
	int[] goalPoints = { 1, 3, 2, 2, 3 };

	private bool gameEnded = false;
	private bool prematureRedFlag = false;
	private bool prematureBlueFlag = false;
	private bool prematureHang = false;
	internal bool wasRunning;
	private bool joysticksDenied = false;
	private float matchTime;
	private int score;
	private float submitScore = 0;
	private Vector2 robotsScroll;

	private void Start ()
	{
		gameEnded = false;
		wasRunning = false;
		// These start true, so a flag that is already raised, or a robot already off the floor,
		// when the endgame begins scores nothing until it has first been seen low during the
		// endgame.
		prematureBlueFlag = true;
		prematureRedFlag = true;
		prematureHang = true;
		matchDuration = gameDuration;
		submitScore = 0;
		joysticksDenied = false;
		showSubmitLink = false;
		switchWndShowing = false;
		showSWerror = false;
	}

	void Update ()
	{
		var running = RobotCControl.state == TEmulatorState.Running;
		// Sticky flag: set once the program has run with the robot off its starting point, and
		// cleared only by a switch or a warp.
		wasRunning |= running && !GameObject.Find(LevelInfo.currentStartingPoint.name).GetComponent<RobotDetector>().HasRobotCollision();
		// Any joystick connected while the program runs marks the match as denied for good, which
		// later blocks score submission; while a joystick is connected, neither branch below runs.
		if (Input.GetJoystickNames().Length > 0)
		{
			if (running)
			{
				joysticksDenied = true;
			}
		}
		else if (!running && wasRunning)
		{
			// Once the program has stopped after a real run, the start point the robot is now
			// standing on becomes the current one.
			var sp = LevelInfo.current.startpoints.Select(s => GameObject.Find(s.name)).FirstOrDefault(t => t.GetComponent<RobotDetector>().HasRobotCollision());
			if (sp != null && !running)
				LevelInfo.currentStartingPoint = LevelInfo.current.startpoints.Lookup(sp.name);
			// If the robot stopped outside its current start point, it is deactivated and the
			// switch window shows an error; if it is outside every base zone, the switch window is
			// opened.
			if (!GameObject.Find(LevelInfo.currentStartingPoint.name).GetComponent<RobotDetector>().HasRobotCollision())
			{
				robot.GetComponent<RobotControl>().Deactivate();
				showSWerror = true;
			}
			if (!baseZones.Any(t => t.GetComponent<RobotDetector>().HasRobotCollision()))
			{
				switchWndShowing = true;
			}
		}
		else if (!gameEnded)
		{
			// Otherwise the robot is re-enabled every frame until the match ends.
			robot.GetComponent<RobotControl>().Activate();
		}
		
		// Remaining time, clamped at zero; penalties shorten it because they lower matchDuration.
		matchTime = Mathf.Max (0, matchDuration - cm.getTimer ());
		
		// Goal 0 counts only the balls not also scored in a later goal, so a ball sitting in both
		// goal 0 and goal 2 counts once, for goal 2.
		var balanceRed = from g in redGoals.Skip(1) from b in g.ScoredBalls select b;
		var redGoalCounts = redGoals.Select((g, i) => (i == 0 ? g.ScoredBalls.Except(balanceRed) : g.ScoredBalls).Count()).ToList();

		var balanceBlue = from g in blueGoals.Skip(1) from b in g.ScoredBalls select b;
		var blueGoalCounts = blueGoals.Select((g, i) => (i == 0 ? g.ScoredBalls.Except(balanceBlue) : g.ScoredBalls).Count()).ToList();

		if (!gameEnded)
		{
			score = 0;
			int redGoalTotal = goalPoints.InnerProduct(redGoalCounts);
			int blueGoalTotal = goalPoints.InnerProduct(blueGoalCounts);
			score += redGoalTotal;
			score += blueGoalTotal;
			// A pendulum within 8 degrees of angle 0 adds half the points from goals other than
			// goal 0, truncated: a red total of 9 with two balls in goal 0 adds (9 - 2) * 0.5 =
			// 3.5, which becomes 3.
			if (Mathf.Abs(Mathf.DeltaAngle(redPendulum.angle, 0)) < 8)
				score += (int)((redGoalTotal-redGoalCounts[0]*goalPoints[0]) * 0.5f);
			if (Mathf.Abs(Mathf.DeltaAngle(bluePendulum.angle, 0)) < 8)
				score += (int)((blueGoalTotal-blueGoalCounts[0]*goalPoints[0]) * 0.5f);
	
			if (matchTime < endgameDuration)
			{
				redFlag.enabled = blueFlag.enabled = true;
				int redFlagScore = 0;
				int blueFlagScore = 0;
				// Above 1.92 a flag scores 35 and above 1.31 it scores 20; a reading at or below
				// 1.31 clears the premature mark, so later raises count.
				float redFlagHeight = redFlag.flag.position.y;
				if (redFlagHeight > 1.92)
					redFlagScore = 35;
				else if (redFlagHeight > 1.31)
					redFlagScore = 20;
				else
					prematureRedFlag = false;
				if (prematureRedFlag)
					redFlagScore = 0;
				
				float blueFlagHeight = blueFlag.flag.position.y;
				if (blueFlagHeight > 1.92)
					blueFlagScore = 35;
				else if (blueFlagHeight > 1.31)
					blueFlagScore = 20;
				else
					prematureBlueFlag = false;
				if (prematureBlueFlag)
					blueFlagScore = 0;
					
				// Hanging scores 50 when the robot's lowest bound is above 0.05, but only after
				// the robot was seen at or below that height during the endgame.
				var robotBounds = cm.currentRobot.GetComponent<RobotControl>().CalculateBounds();
				int hangScore = 0;
				if (robotBounds.min.y > 0.05)
					hangScore = 50;
				if (hangScore == 0)
					prematureHang = false;
				if (prematureHang)
					hangScore = 0;
				score += redFlagScore;
				score += blueFlagScore;
				score += hangScore;
			}
			// Remaining time divided by 121 adds less than one point, since matchTime never
			// exceeds 120, so more time left breaks ties; for example, 40 points with 60 s left
			// gives about 40.496. Taking the maximum keeps the best value reached even if the
			// score later drops.
			submitScore = Mathf.Max(submitScore, score + matchTime / 121);
			// This block runs only once, because gameEnded is set at its end; that freezes score
			// and submitScore.
			if (matchTime < 0.01f)
			{
				if (RobotCControl.state == TEmulatorState.Running)
					RobotCControl.PauseProgram();
				robot.GetComponent<RobotControl>().Deactivate();
				
				// With a CS2N session and no joystick use, the current high score is fetched
				// asynchronously, and the end buttons stay hidden until one of the callbacks
				// returns.
				if (Session.current is CS2N)
				{
					if (!joysticksDenied)
					{
						submitMessage = "Please wait...";
						showEndButtons = false;
						((CS2N)Session.current).GetCompetitionScore(cs2nCompetitionID,
							delegate (float? highScore)
							{
								showEndButtons = true;
								// If there is no stored high score, or this score matches it
								// within 0.0001, the submit link is offered.
								if (!highScore.HasValue || submitScore > highScore.Value - 0.0001)
								{
									showSubmitLink = true;
									submitMessage = "SUBMIT SCORE";
								}
								else
								{
									submitMessage = "High score is " + Mathf.FloorToInt( highScore.Value );
								}
							},
							delegate (string error)
							{
								showEndButtons = true;
								submitMessage = error;
							});
					}
					else
					{
						// A match that used a joystick gets no submission and no message.
						submitMessage = string.Empty;
						showEndButtons = true;
					}
				}
				else
				{
					submitMessage = "Login to submit.";
					showEndButtons = true;
				}
				gameEnded = true;
			}
		}
	}

	public GUISkin skin;
	public Vector2 position;
	public Texture2D background;
	
	public Rect scoreRect;
	public GUIStyle scoreStyle;
	
	public Rect timerRect;
	public GUIStyle timerStyle;
	
	public Rect switchBtnRect;
	public GUIStyle switchBtnStyle;
	public Texture2D switchBtnTooltip;
	public Rect switchWndRect;
	public GUIStyle switchWndStyle;
	public Rect robotsRect;
	public GUIStyle[] robotButtonStyles;
	public GUIStyle robotButtonStyle;
	public Rect fieldRect;
	public GUIStyle redSPButtonStyle;
	public GUIStyle blueSPButtonStyle;
	public Rect switchErrorLabelRect;
	public Rect warningLabelRect;
	public GUIStyle warningLabelStyle;
	public Rect switchButtonRect;
	public GUIStyle switchButtonStyle;
	public Rect cancelButtonRect;
	public GUIStyle cancelButtonStyle;
	public GUIStyle matchCompletedWindowStyle;
	public GUIStyle matchCompletedTextStyle;
	public GUIStyle matchCompletedLinkStyle;
	public GUIStyle exitButtonStyle;
	public GUIStyle tryAgainButtonStyle;
	public Texture2D submitWarningTooltip;
	public Texture2D noJoysticksImage;
	public Rect framesPerSecondRect;
	public GUIStyle framesPerSecondStyle;

	private bool showSubmitLink = false;
	private string submitMessage = null;
	private bool showEndButtons = false;
	private string selectedRobot;
	private string selectedStartPoint;
	private bool lastSwitchWndShowing;
	private bool switchWndShowing;
	private bool showSWerror;

	void OnGUI ()
	{
		GUI.skin = skin;
		GUI.BeginGroup(new Rect(position.x, position.y, background.width, background.height), background);
		GUI.Label(scoreRect, score.ToString(), scoreStyle);
		// Two frame durations are added before flooring, so 59.99 s left at 60 fps reads 1:00
		// rather than 0:59.
		float time = matchTime+2 * Time.deltaTime;
		// Prints m:ss, for example 95 gives 1:35.
		int minutes = Mathf.FloorToInt(time / 60);
		int seconds = Mathf.FloorToInt(time % 60);
		GUI.Label(timerRect, string.Format("{0}:{1:D2}", minutes, seconds), timerStyle);
		GUI.EndGroup();
		GUI.Label(framesPerSecondRect, string.Format("FRAMERATE: {0:F2}", 1.0F / Time.smoothDeltaTime), framesPerSecondStyle);
		
		// The joystick image stays up once a match was denied, even after the joystick is
		// unplugged.
		if (joysticksDenied || Input.GetJoystickNames().Length > 0)
		{
			GUI.Box(new Rect((Screen.width - noJoysticksImage.width) / 2, (Screen.height - noJoysticksImage.height) / 2, noJoysticksImage.width, noJoysticksImage.height), noJoysticksImage, GUIStyle.none);
		}

		// The empty content carries the tooltip key ttSwitchRobot, which the GUI.tooltip check
		// below matches in order to draw switchBtnTooltip.
		switchWndShowing = GUI.Toggle(switchBtnRect, switchWndShowing, new GUIContent("", "ttSwitchRobot"), switchBtnStyle);
		// On the frame the window opens, the selections start from the current robot and start
		// point.
		if (switchWndShowing && !lastSwitchWndShowing)
		{
			selectedRobot = RobotInfo.current.name;
			selectedStartPoint = LevelInfo.currentStartingPoint.name;
		}
		lastSwitchWndShowing = switchWndShowing;
		if (switchWndShowing && !gameEnded)
		{
			GUI.Window(GUIUtility.GetControlID(FocusType.Passive), switchWndRect, id => {
				GUILayout.BeginArea(robotsRect);
				robotsScroll = GUILayout.BeginScrollView(robotsScroll);
				// Each robot style's name works as a prefix: robots whose names start with it are
				// listed as toggles in that style's row.
				foreach (var rs in robotButtonStyles)
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label(GUIContent.none, rs);
					GUILayout.BeginVertical();
					GUILayout.FlexibleSpace();
					foreach (var r in RobotInfo.List.Where(r => r.name.StartsWith(rs.name)))
					{
						if (GUILayout.Toggle(selectedRobot == r.name, r.name.ToUpper(), robotButtonStyle))
						{
							selectedRobot = r.name;
						}
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndVertical();
					GUILayout.EndHorizontal();
				}
				GUILayout.EndScrollView();
				GUILayout.EndArea();
				GUI.BeginGroup(fieldRect, LevelInfo.current.schematic.image.GetImage());
				for (int i = 0; i < LevelInfo.current.startpoints.Length; i++)
				{
					var sp = LevelInfo.current.startpoints[i];
					var posn = LevelInfo.current.schematic.features.Lookup(sp.name).location;
					var spstyle = sp.color == AllianceColor.Red ? redSPButtonStyle : blueSPButtonStyle;
					// Each start point button is centred on its schematic feature location, using
					// the style's fixed width and height.
					var spRect = new Rect(posn.x - spstyle.fixedWidth/2, posn.y - spstyle.fixedHeight/2, spstyle.fixedWidth, spstyle.fixedHeight);
					if (GUI.Toggle(spRect, selectedStartPoint == sp.name, GUIContent.none, spstyle))
					{
						selectedStartPoint = sp.name;
					}
				}
				GUI.EndGroup();

				if (showSWerror)
				{
					GUI.Label(switchErrorLabelRect, "You cannot start a new program when not in base.", warningLabelStyle);
				}
				// A switch costs no penalty only if the robot's position lies inside the selected
				// start point's collider bounds.
				var canProceed = GameObject.Find(selectedStartPoint).collider.bounds.Contains(robot.position);
				if (!canProceed)
				{
					GUI.Label(warningLabelRect, "A touch penalty of " + touchPenalty + " seconds will be given for moving the robot.", warningLabelStyle);
				}
				if (GUI.Button(cancelButtonRect, GUIContent.none, cancelButtonStyle))
				{
					switchWndShowing = false;
				}
				if (GUI.Button(switchButtonRect, GUIContent.none, switchButtonStyle))
				{
					// A penalised switch takes touchPenalty seconds off matchDuration, so the
					// displayed time drops by 10 at once.
					if (!canProceed)
						matchDuration -= touchPenalty;
					RobotInfo.current = RobotInfo.List.Lookup(selectedRobot);
					LevelInfo.currentStartingPoint = LevelInfo.current.startpoints.Lookup(selectedStartPoint);
					// Held blocks are destroyed on a penalised move, so they are not carried to the
					// new start point.
					if (!canProceed)
					{
						var heldObjects = robot.FindComponentsInDescendents<IHoldObject>();
						foreach (var heldObject in heldObjects.SelectMany(g => g.Held))
						{
							Destroy(heldObject.gameObject);
						}
					}
					// Clearing wasRunning stops the stopped-after-running check in Update from
					// reopening the window or deactivating the robot right after the reset.
					cm.ResetRobotToStart();
					switchWndShowing = false;
					wasRunning = false;
				}
			}, GUIContent.none, switchWndStyle);
		}
		else
		{
			// Closing the window, or the match ending, clears the not-in-base error.
			showSWerror = false;
		}
		if (GUI.tooltip == "ttSwitchRobot")
		{
			var tooltip = switchBtnTooltip;
			// The tooltip is centred vertically on the mouse unless it would run past the bottom
			// edge, in which case it is pinned to that edge; it sits 50 px right of the mouse
			// unless it would overflow, in which case it moves 50 px to the left.
			float y = Event.current.mousePosition.y + tooltip.height/2 > Screen.height ? Screen.height - tooltip.height : Event.current.mousePosition.y - tooltip.height/2;
			float x = Event.current.mousePosition.x + 50 + tooltip.width > Screen.width ? Event.current.mousePosition.x - tooltip.width - 50 : Event.current.mousePosition.x + 50;
			GUI.Label(new Rect(x, y, tooltip.width, tooltip.height), tooltip, string.Empty);
		}

		if (gameEnded)
		{
			bool showSubmitTooltip = false;
			// Centres the end panel on screen using the window style's fixed size.
			var r = new Rect((Screen.width - matchCompletedWindowStyle.fixedWidth)/2, (Screen.height - matchCompletedWindowStyle.fixedHeight)/2, matchCompletedWindowStyle.fixedWidth, matchCompletedWindowStyle.fixedHeight);
			
			GUILayout.BeginArea(r, matchCompletedWindowStyle);
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("You scored " + System.Math.Round(submitScore, 2) + " points", matchCompletedTextStyle);
			
			if (showSubmitLink)
			{
				// Pressing the link hides it and the end buttons while the score is sent; the
				// success callback opens the submission page only if the sent score is at least
				// the returned high score minus 0.0001.
				if (GUILayout.Button(submitMessage, matchCompletedLinkStyle))
				{
					showSubmitLink = false;
					submitMessage = "Submitting score...";
					showEndButtons = false;
					((CS2N)Session.current).SendCompetitionScore(cs2nCompetitionID, submitScore, 
						delegate (float highScore)
						{
							showEndButtons = true;
							if (submitScore >= highScore - 0.0001)
							{
								submitMessage = string.Empty;
								((CS2N)Session.current).OpenCompetitionSubmissionPage(cs2nCompetitionID);
							}
							else
							{
								submitMessage = "High score is " + Mathf.FloorToInt(highScore);
							}
						},
						error =>
						{
							showEndButtons = true;
							submitMessage = error;
						});
				}
				
				// The submit warning tooltip shows while the mouse is over the link just drawn.
				showSubmitTooltip = GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition);
			}
			else if (!string.IsNullOrEmpty(submitMessage))
			{
				GUILayout.Label(submitMessage, matchCompletedTextStyle);
			}
			GUILayout.EndHorizontal();
			
			if (showEndButtons)
			{
				GUILayout.BeginHorizontal();
				
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(GUIContent.none, tryAgainButtonStyle))
				{
					cm.RestartChallenge();
				}
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(GUIContent.none, exitButtonStyle))
				{
					cm.ExitToMenu();
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}

			GUILayout.EndArea();
			
			if (showSubmitTooltip)
			{
				GUI.Label(new Rect(Event.current.mousePosition.x + 20, Event.current.mousePosition.y, submitWarningTooltip.width, submitWarningTooltip.height), submitWarningTooltip);
			}
		}
	}
}
