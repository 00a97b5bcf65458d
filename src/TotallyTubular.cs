/*
 * Runs one match of the field game. It picks the game type and stage lengths from the level name,
 * sets up the tower and the robot, keeps each alliance's score and the time left, and shows them
 * along with an end-of-match window. Awake fills in the durations, the tower angle and the
 * challenge manager that Update reads every frame. Update moves through the auton, driving and
 * endgame stages by the manager's timer, and each score part keeps its last value once its stage
 * is over. When time runs out, the end handling runs once, guarded by gameEnded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class TotallyTubular : MonoBehaviour {
	
	//Managers
	public GameType gameType;
	private bool autonOnly;
	private ChallengeManager cm;
	
	//Game Elements
	public ParkingZoneScore pzR, pzB;
	public AutoRollingGoalsScore arZ;
	public KickStand ksRed;
	public KickStand ksBlue;
	private RobotScore rs;
	public GameObject ballPrefab;
	private GameObject autonBall;
	
	private Transform robot;
	public Transform towerOfTerror;
	public Transform redBase;
	public Transform blueBase;
	
	public enum GameType { FTC, Driver, CS2N }
	public enum Stage { auton, driving, endgame }
	
	public Stage stage;
	
	public int randomOfThree;
	
	bool robotRedTeam;
	
	float submitScore;
	string submitMessage;
	bool showEndButtons;
	bool showSubmitLink;
	public GUIStyle submitScoreButton;
	public GUIStyle submitScoreMessageStyle;
	
	public Texture2D noJoysticksImageCS2N;
	public Texture2D noJoysticksImageAuto;

	Texture2D noJoysticksImage;
	bool joysticksDenied = false;
	
	bool autonEnded = false;
	bool gameEnded = false;
	
	/// <summary>
	/// The level name picks the game type. If the name matches none of the three, the Inspector
	/// value of gameType stays in force.
	/// </summary>
	void Awake () {
		Debug.Log(LevelInfo.current.name);
		
		autonEnded = false;
		gameEnded = false;
		
		gameEndOverride = false;
		
		if (LevelInfo.current.name == "Cascade Effect")
			gameType = GameType.FTC;
		
		if (LevelInfo.current.name == "Robot Skills")
			gameType = GameType.Driver;

		if (LevelInfo.current.name == "CS2N Mode")
			gameType = GameType.CS2N;
		
		switch (gameType) {
		case GameType.FTC:
			autonDuration = 30.0f;
			drivingDuration = 120.0f;
			endgameDuration = 30.0f;
			noJoysticksImage = noJoysticksImageAuto;
			break;
		case GameType.Driver:
			// Driver mode has no auton, so autonEnded starts true and Update goes straight to the
			// driving branch.
			autonDuration = 0f;
			drivingDuration = 120f;
			endgameDuration = 30f;
			autonEnded = true;
			cs2nCompetitionID = "cascade-effect-skills-2014-15";
			break;
		case GameType.CS2N:
			// In CS2N mode the whole 120 s is auton, and autonOnly keeps the driving branch from
			// ever running.
			autonDuration = 120.0f;
			drivingDuration = 0.0f;
			endgameDuration = 0.0f;
			autonEnded = false;
			autonOnly = true;
			cs2nCompetitionID = "cascade-effect-2014-15";
			noJoysticksImage = noJoysticksImageCS2N;
			break;
		}
		
		if (LevelInfo.TeamColor.ToString() == "Red")
			robotRedTeam = true;
		else
			robotRedTeam = false;
		
		//get random number for location of Tower of Terror
		if (randomOfThree == -1)
			randomOfThree = UnityEngine.Random.Range(0, 3);
		
		//unity physics
		towerOfTerror.rigidbody.isKinematic = false;
		towerOfTerror.GetComponentInChildren<Rigidbody>().isKinematic = false;
		
		// A randomOfThree of -1 has just been replaced by 0, 1 or 2, which turns the tower to 180,
		// 225 or 270 degrees of yaw. Any other value leaves its rotation as it is. The rigidbodies
		// are non-kinematic during the turn and kinematic again afterwards.
		switch (randomOfThree) {
		case 0:
				towerOfTerror.eulerAngles = new Vector3(0,180,0);
			break;
		case 1:
				towerOfTerror.eulerAngles = new Vector3(0,225,0);
			break;
		case 2:
				towerOfTerror.eulerAngles = new Vector3(0,270,0);
			break;
		}
		
		towerOfTerror.rigidbody.isKinematic = true;
		towerOfTerror.GetComponentInChildren<Rigidbody>().isKinematic = true;
		
		// If the robot is already loaded, the handler is called directly, so it still runs even
		// though the event has already fired.
		cm = (ChallengeManager)FindObjectOfType(typeof(ChallengeManager));
		cm.RobotLoaded += OnRobotLoaded;
		if (cm.currentRobot)
			OnRobotLoaded(cm.currentRobot.transform);
	}

	/// <summary>
	/// Gives the robot a RobotScore, which Update reads for platform, parking and floor points. If
	/// the robot has a holder, a ball is spawned at the holder's pose and placed in it.
	/// </summary>
	void OnRobotLoaded (Transform robot)
	{
		this.robot = robot;
		robot.gameObject.AddComponent<RobotScore>();
		rs = robot.GetComponent<RobotScore>();
		
		IHoldObject holder = robot.FindComponentInDescendents<IHoldObject>();
		
		if (holder != null) {
			autonBall = (GameObject)Instantiate (ballPrefab);
			autonBall.transform.position = ((Component) holder).transform.position;
			autonBall.transform.rotation = ((Component) holder).transform.rotation;
			holder.Hold (autonBall.rigidbody);
		}
	}
	
	float autonDuration = 30f;
	float drivingDuration = 120f;
	float endgameDuration = 30f;

	void Update () {	
		// While auton is running, any connected joystick pauses the robot program and raises the
		// warning shown by OnGUI.
		if (!autonEnded && Input.GetJoystickNames().Length > 0) {
			joysticksDenied = true;
			if (BinderData.EmulatorState != TEmulatorState.Paused)
				RobotCControl.PauseProgram();
		} else {
			joysticksDenied = false;
		}

		// The time left counts only auton and driving. For example, in FTC 30 + 120 = 150, so at
		// timer 40 it is 110. The value is clamped at 0, and endgame falls inside the driving
		// period.
		matchTime = Mathf.Max(0f, autonDuration + drivingDuration - cm.getTimer());
		
		// game score
		redScore = autonScoreRed + parkingScoreRed + platformRed + kickstandRed + redTSum + endParkingRed + endParkingRobotRed + offFloorRed + centerRTSum;
		// Each part keeps its last value once its stage is over, so auton points stay frozen in
		// the totals during driving.
		blueScore = autonScoreBlue + parkingScoreBlue + platformBlue + kickstandBlue + blueTSum + endParkingBlue + endParkingRobotBlue + offFloorBlue + centerBTSum;
		
		// make sure you get the right score
		userScore = (LevelInfo.currentStartingPoint.color == AllianceColor.Blue) ? blueScore : redScore;
		
		//Auton Mode
		if (!autonEnded) {
			
			stage = Stage.auton;
			
			autonScoreRed = arZ.getAutoRollScoreRed();
			autonScoreBlue = arZ.getAutoRollScoreBlue();
			
			//parking zone
			parkingScoreRed = pzR.getParkingScore();
			parkingScoreBlue = pzB.getParkingScore();
			
			//platform
			if (robotRedTeam)
				platformRed = rs.getBaseScore();
			else
				platformBlue= rs.getBaseScore();
			
			//kickstands
			kickstandRed = ksRed.getKickStandScore();
			kickstandBlue = ksBlue.getKickStandScore();

			// Once the timer passes autonDuration, the program is paused and auton ends for good.
			if (cm.getTimer() > autonDuration) {
				RobotCControl.PauseProgram();
				autonEnded = true;
			}
		}
		
		//Drive Mode
		else if (!autonOnly && !gameEnded) {
			// The first three rolling goals of each list are summed every driving frame, and index
			// 3 is read only in endgame, so each list needs at least four entries.
			stage = Stage.driving;

			redTSum = rollingRed[0].getDriveRollingScore() + rollingRed[1].getDriveRollingScore() + rollingRed[2].getDriveRollingScore();
			blueTSum = rollingBlue[0].getDriveRollingScore() + rollingBlue[1].getDriveRollingScore() + rollingBlue[2].getDriveRollingScore();
			
			// Endgame begins when less than endgameDuration is left, which is the last 30 s in
			// FTC.
			if (matchTime < endgameDuration) {
				stage = Stage.endgame;
				
				// The parking score is halved with integer division, so 25 becomes 12.
				endParkingRed = pzR.getParkingScore()/2;
				endParkingBlue = pzB.getParkingScore()/2;
				
				if (robotRedTeam) {
					endParkingRobotRed = rs.getRobotParkingScore();
					offFloorRed = rs.getRobotFloorPos() + RollingGoalFloorRed();
				} else {
					endParkingRobotBlue = rs.getRobotParkingScore();
					offFloorBlue = rs.getRobotFloorPos() + RollingGoalFloorBlue();
				}

				centerRTSum = rollingRed[3].getDriveRollingScore();
				centerBTSum = rollingBlue[3].getDriveRollingScore();

			}
		}
		
		// The program is paused whenever time is at 0. Score lookup happens only on the first such
		// frame and never in FTC.
		if (matchTime <= 0.001f) {
			if (RobotCControl.state == TEmulatorState.Running)
				RobotCControl.PauseProgram();
			if (!gameEnded && gameType != GameType.FTC) {
				if (Session.current is CS2N) {
					if (!joysticksDenied) {
						// The server's high score decides the outcome. If there is none, or ours
						// reaches it within 0.0001, the submit link is offered. Otherwise the high
						// score is shown.
						submitMessage = "Please wait...";
						showEndButtons = false;
						((CS2N)Session.current).GetCompetitionScore(cs2nCompetitionID, delegate(float? highScore) {
							showEndButtons = true;
							if (!highScore.HasValue || submitScore > highScore.Value - 0.0001) {
								showSubmitLink = true;
								submitMessage = "SUBMIT SCORE";
							} else {
								submitMessage = "High score is " + Mathf.FloorToInt(highScore.Value);
							}
						}, delegate(string error) {
							Debug.Log ("error");
							showEndButtons = true;
							submitMessage = error;
						});
					} else {
						// If joysticks were used during auton, no score lookup is made and no
						// message is shown.
						submitMessage = string.Empty;
						showEndButtons = true;
					}
				} else {
					submitMessage = "Login to submit.";
					showEndButtons = true;
				}
			}
			
			gameEnded = true;
		}
		else
		{
			// submitScore follows the live score until time runs out, so it keeps the final value.
			submitScore = userScore;
		}
		
	}
	
	//auto for object prefabs on the field
	int raisedGoalPoints;
	/// <summary>
	/// Counts the red single goals whose non-trigger colliders together sit entirely above 0.02 in
	/// y, at 30 points each. For example, two raised goals give 60. The blue version works the same
	/// way and shares raisedGoalPoints.
	/// </summary>
	int RollingGoalFloorRed() {
		raisedGoalPoints = 0;
		foreach(Transform trans in redGoalsSingle) {
			var colliders = trans.FindComponentsInDescendents<Collider>().Where(c => !c.isTrigger).ToArray();
			if (colliders.Select(r => r.bounds).Encapsulate().min.y > 0.02){
				raisedGoalPoints++;
			}
		}
		raisedGoalPoints *= 30;
		return raisedGoalPoints;
	}
	
	int RollingGoalFloorBlue() {
		raisedGoalPoints = 0;
		foreach(Transform trans in blueGoalsSingle) {
			var colliders = trans.FindComponentsInDescendents<Collider>().Where(c => !c.isTrigger).ToArray();
			if (colliders.Select(r => r.bounds).Encapsulate().min.y > 0.02){
				raisedGoalPoints++;
			}
		}
		raisedGoalPoints *= 30;
		return raisedGoalPoints;
	}
	
	
	public List<RollingGoal> rollingRed = new List<RollingGoal>();
	public List<RollingGoal> rollingBlue = new List<RollingGoal>();
	public List<Transform> redGoalsSingle = new List<Transform>();
	public List<Transform> blueGoalsSingle = new List<Transform>();
	
	// Drawing
	public Vector2 position;
	public Texture2D background;
	
	// Score
	public Rect redScoreRect;
	public Rect blueScoreRect;
	public GUIStyle scoreStyle;
	
	// Timer
	public Rect timerRect;
	public GUIStyle timerStyle;
	
	int redScore = 0;
	int blueScore = 0;
	float matchTime = 120;
	
	int parkingScoreRed = 0;
	int parkingScoreBlue = 0;
	int endParkingRed = 0;
	int endParkingBlue = 0;
	int endParkingRobotRed = 0;
	int endParkingRobotBlue = 0;
	
	int redTSum;
	int blueTSum;
	int centerRTSum;
	int centerBTSum;
	
	int autonScoreRed;
	int autonScoreBlue;
	int platformRed;
	int platformBlue;
	int offFloorRed;
	int offFloorBlue;
	int kickstandRed;
	int kickstandBlue;
	
	int userScore;
	
	public GUIStyle matchCompletedWindowStyle;
	public GUIStyle exitButtonStyle;
	public GUIStyle continueButtonStyle;
	bool gameEndOverride;
	
	string cs2nCompetitionID = string.Empty;
	
	void OnGUI () {
		GUI.BeginGroup(new Rect(position.x, position.y, background.width, background.height), background);
		
		GUI.Label(redScoreRect, redScore.ToString(), scoreStyle);
		GUI.Label(blueScoreRect, blueScore.ToString(), scoreStyle);
		
		// Two frame times are added before showing the time. At 60 fps, 59.98 becomes about 60.01
		// and shows 1:00.
		float displayTime = matchTime + 2 * Time.deltaTime;
		
		int timeMinutes = Mathf.FloorToInt(displayTime / 60);
		int timeSeconds = Mathf.FloorToInt(displayTime % 60);
		
		GUI.Label(timerRect, string.Format("{0}:{1:D2}", timeMinutes, timeSeconds), timerStyle);
		
		GUI.EndGroup();
		
		// The end window stays up until Continue is pressed. Exit returns to the menu through the
		// challenge manager.
		if (gameEnded && !gameEndOverride) {
			Rect boxRect = new Rect(
				(Screen.width - matchCompletedWindowStyle.fixedWidth) / 2, 
				(Screen.height - matchCompletedWindowStyle.fixedHeight) / 2, 
				matchCompletedWindowStyle.fixedWidth, 
				matchCompletedWindowStyle.fixedHeight
			);
			
			GUILayout.BeginArea(boxRect, "You scored " + System.Math.Round((double)userScore, 2) + " points", matchCompletedWindowStyle);
			
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginHorizontal();
			{
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(GUIContent.none, continueButtonStyle))
					gameEndOverride = true;
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(GUIContent.none, exitButtonStyle))
					cm.ExitToMenu();
				GUILayout.FlexibleSpace();
			}
			GUILayout.EndHorizontal();
			
			if (gameType != GameType.FTC) {
				if (showSubmitLink) {
					GUILayout.BeginHorizontal();
					{
						// Sends the score, and the server replies with its high score. If ours
						// reaches it within 0.0001, the competition submission page opens.
						if (GUILayout.Button(GUIContent.none, submitScoreButton)) {
							showSubmitLink = false;
							submitMessage = "Submitting score...";
							showEndButtons = false;
							((CS2N)Session.current).SendCompetitionScore(cs2nCompetitionID, submitScore, delegate(float highScore) {
								showEndButtons = true;
								if (submitScore >= highScore - 0.0001) {
									submitMessage = string.Empty;
									((CS2N)Session.current).OpenCompetitionSubmissionPage(cs2nCompetitionID);
								} else {
									submitMessage = "High score is " + Mathf.FloorToInt(highScore);
								}
							}, delegate(string error) {
								showEndButtons = true;
								submitMessage = error;
							});
						}
					}
					GUILayout.EndHorizontal();
				} else {
					GUILayout.Label (submitMessage, submitScoreMessageStyle);
				}
			} else {
				GUILayout.FlexibleSpace();
			}
			
			GUILayout.EndArea();
		}
		
		

		// A centred image is shown over the whole GUI for as long as joysticks are blocked.
		if (joysticksDenied) {
			GUI.Box(
				new Rect(
					(Screen.width - noJoysticksImage.width) / 2,
					(Screen.height - noJoysticksImage.height) / 2,
					noJoysticksImage.width,
					noJoysticksImage.height
				),
				noJoysticksImage,
				GUIStyle.none
			);
		}
	}
}
