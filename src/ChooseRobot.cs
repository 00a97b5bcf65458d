/*
 * Shows the robot picker: a toggle for each entry of RobotInfo.List, two per row, plus a line of
 * size stats for the current robot. Enabling it restores the saved robot, or the first one in the
 * list, and switches on the preview object and camera; disabling it switches them off.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ChooseRobot : MonoBehaviour {
	public GUIStyle robotButtonStyle;
	public GUIStyle whiteTextStyle;
	public Rect robotRect;
	public RobotPreview RobotPreviewObject;
	public Camera PreviewCameraObject;

	string selected_robot {
		get { return PlayerPrefs.GetString("Selected Robot"); }
		set { PlayerPrefs.SetString("Selected Robot", value); }
	}

	RobotStats robotStats;

	void OnEnable() {
		RobotInfo.current = RobotInfo.List.Lookup(selected_robot) ?? RobotInfo.List.First();
		robotStats = new RobotStats(RobotInfo.current);
		RobotPreviewObject.enabled = true;
		PreviewCameraObject.enabled = true;
	}

	void OnDisable() {
		// Unity objects test false once destroyed, so these checks matter if OnDisable runs after
		// the preview objects are gone.
		if(RobotPreviewObject) {
		  RobotPreviewObject.enabled = false;
		}
		if(PreviewCameraObject) {
		  PreviewCameraObject.enabled = false;
		}
	}

	void OnGUI() {
		GUILayout.BeginArea(robotRect);
		int i = 0;
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		foreach(RobotInfo robot in RobotInfo.List) {
			if(GUILayout.Toggle(RobotInfo.current == robot, robot.name.ToUpper(), robotButtonStyle)) {
				RobotInfo.current = robot;
				selected_robot = robot.name;
			}
			// A row is closed after every second button; for example, five robots give rows of 2,
			// 2 and 1.
			if(++i % 2 == 0) {
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
			}
		}
		
		GUILayout.EndHorizontal();

		GUILayout.EndArea();
		
		// Stats are rebuilt only when the selection changes, and robots are compared by name.
		if(robotStats.info.name != RobotInfo.current.name)
			robotStats = new RobotStats(RobotInfo.current);
		GUILayout.BeginArea(new Rect(285.0f, 500.0f, 500.0f, 100.0f));
		// Sizes are multiplied by 100 to show cm, and the first wheel's radius is multiplied by
		// 200 to show its diameter, so the robot needs at least one wheel.
		GUILayout.Label(
		  "LENGTH: " + (robotStats.bounds.size.z * 100.0f).ToString("F0") +
		  " cm | WIDTH: " + (robotStats.bounds.size.x * 100.0f).ToString("F0") +
		  " cm | WHEELS: " + (robotStats.wheels[0].radius * 200.0f).ToString("F1") + " cm diameter",
		  whiteTextStyle);
		GUILayout.EndArea();
	}
}
