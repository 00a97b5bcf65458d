/*
 * Spawns a new blockPrefab instance straight into each robot gripper that is inside this object's
 * collider and reports it is accepting. The gripper list is rebuilt whenever ChallengeManager
 * announces a robot. Update checks it every frame.
 */
using UnityEngine;
using System.Linq;

public class AutoLoadZone : MonoBehaviour
{
	public GameObject blockPrefab;
	public static int GHOST_LAYER = 9;

	/// <summary>
	/// Stays empty if no ChallengeManager is found, so Update then does nothing.
	/// </summary>
	private IHoldObject[] grippers = new IHoldObject[0];
	
	private void Awake ()
	{
		var cm = (ChallengeManager)FindObjectOfType(typeof(ChallengeManager));
		if (cm == null)
		{
			Debug.LogError("Could not find ChallengeManager");
			return;
		}
		cm.RobotLoaded += OnRobotLoad;
		if (cm.currentRobot)
			OnRobotLoad(cm.currentRobot.transform);
	}
	
	private void OnRobotLoad (Transform robot)
	{
		grippers = robot.FindComponentsInDescendents<IHoldObject>().ToArray();
	}
	
	private void Update ()
	{
		foreach (var gripper in grippers)
		{
			if (collider.bounds.Contains(((Component)gripper).transform.position) && gripper.IsAccepting())
				gripper.Hold (((GameObject)Object.Instantiate(blockPrefab)).rigidbody);
		}
	}
}
