/*
 * Each goal adds its transform to the scorer's red or blue list when it wakes. It raises ballIn or
 * ballOut whenever a Grabbable collider enters or leaves its trigger, and AutoRollingGoalsScore
 * subscribes to those events.
 */
using UnityEngine;
using System;

public class AutoRollingGoals : MonoBehaviour {
	public AutoRollingGoalsScore args;

	public TeamColor teamColor;
	public enum TeamColor {
		red,
		blue
	}

	public Action<AutoRollingGoals> ballIn;
	public Action<AutoRollingGoals> ballOut;

	void Awake () {
		switch(teamColor) {
		case TeamColor.red:
			args.goalItemsR.Add(this.transform);
			break;
		case TeamColor.blue:
			args.goalItemsB.Add(this.transform);
			break;
		}
	}

	void OnTriggerEnter(Collider c) {
			if(c.CompareTag("Grabbable")) {
				// With no subscriber the delegate is null, so the check stops a goal that was
				// never hooked up from throwing.
				if(ballIn != null) {
					ballIn(this);
				}
			}
	}

	void OnTriggerExit(Collider c) {
		if(c.CompareTag("Grabbable")) {
			if(ballOut != null) {
				ballOut(this);
			}
		}
	}
}
