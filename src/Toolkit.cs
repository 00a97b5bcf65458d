using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The measuring tool on the MeasurementToolkit prefab. While it is on, a left click on the
/// terrain layer places a waypoint, and tapes show distances on the ground plane: user tapes from
/// the robot (the starting waypoint) through the waypoints, and one goal tape from the robot to
/// each tracked goal. ToolKitGUI switches it on and off and between its waypoint modes.
/// </summary>
public class Toolkit : MonoBehaviour
{
	/// <summary>
	/// NONE places no waypoints (those placed stay), SINGLE keeps only the last one, MULTIPLE
	/// chains them.
	/// </summary>
	public enum WPMode { NONE, SINGLE, MULTIPLE }

	/// <summary>
	/// The goals that each get a goal tape from the robot.
	/// </summary>
	public List<GameObject> GoalsToTrack = new List<GameObject>();
	/// <summary>
	/// Waypoints are only placed on colliders of this layer.
	/// </summary>
	public int RVWOTerrainLayerIndex = 8;
	/// <summary>
	/// Style of the length labels drawn at the middle of each tape.
	/// </summary>
	public GUIStyle TapeLabelStyle;

	struct Tape
	{
		public TapeType type;
		public string label;
		public Vector3 start;
		public Vector3 end;
		public float length;
	}

	bool isOn = false;
	WPMode mode = WPMode.NONE;
	WPMode prevMode = WPMode.NONE;
	Transform robot;
	List<Vector3> wayPoints = new List<Vector3>();
	List<Tape> tapes = new List<Tape>();

	/// <summary>
	/// Turning on starts in SINGLE mode; turning off removes the waypoints. The state is kept in
	/// GlobalVarsMeasurementToolKit._IsON for the next scene.
	/// </summary>
	public void TurnONOFF(bool on)
	{
		GlobalVarsMeasurementToolKit._IsON = on;
		if (on == isOn)
			return;
		isOn = on;
		if (on)
		{
			FindRobotForStartingWayPoint();
			SetMode(WPMode.SINGLE);
		}
		else
		{
			SetMode(WPMode.NONE);
			ClearWayPoints();
		}
	}

	/// <summary>
	/// The robot in the scene becomes the starting waypoint of the user tapes and the start of the
	/// goal tapes.
	/// </summary>
	public void FindRobotForStartingWayPoint()
	{
		RobotControl rc = (RobotControl)FindObjectOfType(typeof(RobotControl));
		robot = rc ? rc.transform : null;
		RebuildTapes();
	}

	public WPMode GetMode()
	{
		return mode;
	}

	public WPMode GetPrevMode()
	{
		return prevMode;
	}

	public void SetWPModeNone()
	{
		SetMode(WPMode.NONE);
	}

	public void SetMultipleWPMode()
	{
		SetMode(WPMode.MULTIPLE);
	}

	public void ClearWayPoints()
	{
		wayPoints.Clear();
		RebuildTapes();
	}

	public int getUSERTapeCount()
	{
		return tapes.FindAll(t => t.type == TapeType.USER).Count;
	}

	void SetMode(WPMode m)
	{
		if (m == mode)
			return;
		prevMode = mode;
		mode = m;
	}

	void Update()
	{
		if (!isOn)
			return;
		if (!robot)
			FindRobotForStartingWayPoint();
		if (mode != WPMode.NONE && Input.GetMouseButtonDown(0))
			PlaceWayPoint();
		// The robot moves, so the tapes that start at it are measured again every frame.
		RebuildTapes();
	}

	void PlaceWayPoint()
	{
		// Clicks on the toolkit's own window are button presses, not waypoints.
		ToolKitGUI gui = (ToolKitGUI)FindObjectOfType(typeof(ToolKitGUI));
		if (gui && gui.MouseOver())
			return;
		Camera cam = Camera.main;
		if (!cam)
			return;
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << RVWOTerrainLayerIndex))
			return;
		if (mode == WPMode.SINGLE)
			wayPoints.Clear();
		wayPoints.Add(hit.point);
	}

	void RebuildTapes()
	{
		tapes.Clear();
		if (!isOn)
			return;
		// The chain runs from the robot (when there is one) through the waypoints in order.
		List<Vector3> chain = new List<Vector3>();
		if (robot)
			chain.Add(robot.position);
		chain.AddRange(wayPoints);
		for (int i = 1; i < chain.Count; i++)
			AddTape(TapeType.USER, "", chain[i - 1], chain[i]);
		if (!robot)
			return;
		foreach (GameObject goal in GoalsToTrack)
		{
			if (goal)
				AddTape(TapeType.GOAL, goal.name + ": ", robot.position, goal.transform.position);
		}
	}

	void AddTape(TapeType type, string prefix, Vector3 start, Vector3 end)
	{
		Tape t = new Tape();
		t.type = type;
		t.start = start;
		t.end = end;
		t.length = Measurements.Distance2D(start, end);
		t.label = prefix + t.length.ToString("0.00") + " m";
		tapes.Add(t);
	}

	/// <summary>
	/// Each tape's length is written at its middle, where the main camera sees it.
	/// </summary>
	void OnGUI()
	{
		Camera cam = Camera.main;
		if (!cam)
			return;
		foreach (Tape t in tapes)
		{
			Vector3 screen = cam.WorldToScreenPoint((t.start + t.end) * 0.5f);
			if (screen.z <= 0)
				continue;
			Vector3 pos = GUIUtility2.ScreenToGUIPoint(screen);
			Vector2 size = TapeLabelStyle.CalcSize(new GUIContent(t.label));
			GUI.Label(new Rect(pos.x - size.x / 2, pos.y - size.y / 2, size.x, size.y), t.label, TapeLabelStyle);
		}
	}
}
