using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads the MeasurementToolkit prefab (ToolkitPref) into the scene if it is not there yet,
/// and passes it the goals to track, its on/off state and the terrain layer index.
/// </summary>
public class MeasurementToolKitControl : MonoBehaviour
{
	//edit
	/// <summary>
	/// The toolkit prefab that is instantiated when no measurement toolkit exists in the scene.
	/// </summary>
	public GameObject ToolkitPref;
	/// <summary>
	/// The goals to track. You can change / add goals to track.
	/// </summary>
	public List<GameObject> GoalsToTrack = new List<GameObject>();
	/// <summary>
	/// The rvwo terrain layer index. 8 is the Terrain Layer number of RVW objects in the Terrain.
	/// </summary>
	public int RVWOTerrainLayerIndex = 8;
	
	//private:
	/// <summary>
	/// Set when the toolkit already exists, so the robot gets attached to its starting way point later.
	/// </summary>
	bool shallIAttachRobotToWayPoint = false;
	
	// Use this for initialization
	void Start ()
	{
		// The lookup relies on the name Instantiate gives a copy of the prefab. If that name
		// changes, this lookup fails and a second toolkit is created.
		GameObject MeasurementKit = GameObject.Find("MeasurementToolkit(Clone)");
		
		if(!MeasurementKit){
			MeasurementKit = Instantiate(ToolkitPref) as GameObject;
		}else
		{
			// When the toolkit already exists, attaching the robot is left to Update, which does
			// it once and then clears the flag.
			shallIAttachRobotToWayPoint = true;
		}
		
		// Settings go to either the new or the existing toolkit. An existing one has its goal list
		// replaced.
		MeasurementKit.GetComponent<Toolkit>().GoalsToTrack = GoalsToTrack;
		MeasurementKit.GetComponent<Toolkit>().TurnONOFF(GlobalVarsMeasurementToolKit._IsON);
		MeasurementKit.GetComponent<Toolkit>().RVWOTerrainLayerIndex = RVWOTerrainLayerIndex;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(shallIAttachRobotToWayPoint)
		{
			if(GameObject.Find("MeasurementToolkit(Clone)"))
			{
				shallIAttachRobotToWayPoint = false;
				GameObject.Find("MeasurementToolkit(Clone)").GetComponent<Toolkit>().FindRobotForStartingWayPoint();
			}
		}
	}
}
