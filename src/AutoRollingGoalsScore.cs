/*
 * Keeps the red and blue scores by subscribing to the ballIn and ballOut events of the goals. A
 * centre goal adds 60 for each ball that enters, and any other registered goal adds 30. Before
 * Start runs, both centre transforms must have an AutoRollingGoals component and the goal lists
 * must already be filled by those goals' Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoRollingGoalsScore : MonoBehaviour {
	public Transform centerGoalBlue;
	public Transform centerGoalRed;

	private int scoreR;
	private int scoreB;
	
	private int scoreCenterRed;
	private int scoreCenterBlue;

	public List<Transform> goalItemsR = new List<Transform>();
	public List<Transform> goalItemsB = new List<Transform>();

	void Start () {
		scoreR = 0;
		scoreB = 0;
		// A ball leaving a centre goal gives its 60 points back.
		centerGoalRed.GetComponent<AutoRollingGoals>().ballIn += ballInCenterRed;
		centerGoalRed.GetComponent<AutoRollingGoals>().ballOut += ballOutCenterRed;
		centerGoalBlue.GetComponent<AutoRollingGoals>().ballIn += ballInCenterBlue;
		centerGoalBlue.GetComponent<AutoRollingGoals>().ballOut += ballOutCenterBlue;

		// Centre goals register in these lists too; they score only their 60 above.
		foreach (Transform goal in goalItemsR) {
			if (goal == centerGoalRed || goal == centerGoalBlue) continue;
			// The score a goal feeds depends only on the list it sits in, which is set by its
			// teamColor.
			goal.GetComponent<AutoRollingGoals>().ballIn += ballInR;
			goal.GetComponent<AutoRollingGoals>().ballOut += ballOutR;
		}

		foreach (Transform goal in goalItemsB) {
			if (goal == centerGoalRed || goal == centerGoalBlue) continue;
			goal.GetComponent<AutoRollingGoals>().ballIn += ballInB;
			goal.GetComponent<AutoRollingGoals>().ballOut += ballOutB;
		}
	}

	/// <summary>
	/// A ball leaving undoes what its entry added, so the totals count the balls inside goals right
	/// now; for example, two balls in a red side goal and one in the red centre give 2*30 + 60 =
	/// 120.
	/// </summary>
	public int getAutoRollScoreBlue() {
		return scoreB;
	}

	public int getAutoRollScoreRed() {
		return scoreR;
	}

	void ballInCenterRed (AutoRollingGoals c) {
		scoreR = scoreR + 60;
	}

	void ballOutCenterRed (AutoRollingGoals c) {
		scoreR = scoreR - 60;
	}

	void ballInCenterBlue (AutoRollingGoals c) {
		scoreB = scoreB + 60;
	}

	void ballOutCenterBlue (AutoRollingGoals c) {
		scoreB = scoreB - 60;
	}

	void ballInR (AutoRollingGoals c) {
		scoreR = scoreR + 30;
	}

	void ballOutR (AutoRollingGoals c) {
		scoreR = scoreR - 30;
	}

	void ballInB (AutoRollingGoals c) {
		scoreB = scoreB + 30;
	}

	void ballOutB (AutoRollingGoals c) {
		scoreB = scoreB - 30;
	}
}
