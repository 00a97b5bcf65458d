/*
 * While a robot is inside this trigger, shows a panel naming the start point given by
 * startPointName. Its button moves the ChallengeManager's current robot onto the scene object of
 * that name, copying its position and rotation.
 */
using UnityEngine;

public class WarpZone : RobotCollisionBehaviour {
	public string startPointName;

	public GUIStyle windowStyle;
	public Rect windowRect;
	public GUIStyle textStyle;
	public Rect textRect;
	public GUIStyle buttonStyle;
	public Rect buttonRect;

	void OnGUI() {
		if(HasRobotCollision()) {
			GUI.BeginGroup(windowRect, windowStyle);
			// startPointName must match both one of the level's start points, used for this label,
			// and a GameObject name, used by Find below.
			GUI.Label(textRect, "To " + LevelInfo.current.startpoints.Lookup(startPointName).desc, textStyle);
			if(GUI.Button(buttonRect, GUIContent.none, buttonStyle)) {
				ChallengeManager chman = FindObjectOfType(typeof(ChallengeManager)) as ChallengeManager;
				if(!chman) {
					Debug.LogError("Could not find ChallengeManager");
				} else {
					GameObject startingPoint = GameObject.Find(startPointName);
					// Only the transform is moved; the robot's velocity is not changed here.
					chman.currentRobot.transform.position = startingPoint.transform.position;
					chman.currentRobot.transform.rotation = startingPoint.transform.rotation;
					(FindObjectOfType(typeof(BlockPartyCS2NGame)) as BlockPartyCS2NGame).wasRunning = false;
				}
			}
			GUI.EndGroup();
		}
	}

	void OnTriggerEnter(Collider c) {
		CollisionEnterIsRobot(c);
	}

	void OnTriggerExit(Collider c) {
		CollisionExitIsRobot(c);
	}
}
