using UnityEngine;

/// <summary>
/// ToolKitGUI that shows up on screen to communicate with ToolkitPref (MeasurementKit)
/// </summary>
/// 
public class ToolKitGUI : MonoBehaviour
{
	//------------------Editor Editable
	/// <summary>
	/// The GUI Skin to render the buttons on the screen
	/// </summary>
	public GUISkin MeasurementKitSkin;
	/// <summary>
	/// MeasurementKit whose functions are needed to be called my the GUI
	/// </summary>
	public Toolkit MeasurementKit;
	/// <summary>
	/// On or off?
	/// </summary>
	public bool MeasurementToolON=false;
	/// <summary>
	/// where will this appear on screen
	/// </summary>
	public Rect ToolKitWindowRect = new Rect(542.7f, 516.1f, 300, 50);
	/// <summary>
	/// Will this GUI window be draggable by users
	/// </summary>
	public bool MeasureWindowDraggable = true;
	//---------------
	
	/// <summary>
	/// Checks the state from global var.
	/// </summary>
	void Start ()
	{
		MeasurementToolON = GlobalVarsMeasurementToolKit._IsON;
	}
	
	void Update ()
	{
	
	}
	/// <summary>
	/// Input.mousePosition counts y up from the bottom, while GUI rects count down from the top. On
	/// a 600-pixel-high screen, mouse y 100 becomes 500.
	/// </summary>
	public bool MouseOver()
	{
		Vector2 MousePos = Input.mousePosition;
		MousePos.y = Screen.height - Input.mousePosition.y;
		return ToolKitWindowRect.Contains(MousePos);
	}
	void OnGUI ()
	{
		GUI.skin = MeasurementKitSkin;
		// Window id 999 must not be used by any other GUI.Window. The returned rect is stored so
		// dragging persists between frames.
		ToolKitWindowRect = GUI.Window(999, ToolKitWindowRect, MeasurementWindowLoop, "",MeasurementKitSkin.window);
	}
	/// <summary>
	/// It takes care of the Window being used.
	/// </summary>
	/// <param name="id">Identifier.</param>
	void MeasurementWindowLoop(int id)
	{
		if(MeasurementKit)
		{
			GUILayout.BeginHorizontal();
			
			// The label names the action a click will take, so it reads "OFF" while the tool is
			// on. customStyles needs at least 8 entries (indices 0 to 7).
			if(GUILayout.Button((MeasurementToolON==true)?"OFF":"ON",(MeasurementToolON==true)?MeasurementKitSkin.customStyles[0]:MeasurementKitSkin.customStyles[1]))
			{
				MeasurementToolON = !MeasurementToolON;
				MeasurementKit.TurnONOFF(MeasurementToolON);
			}
			
			//Depending on if the tool is ON and if wp mode is ON then change the color
			GUIStyle multiWPStyle;
			
			if(MeasurementToolON && MeasurementKit.GetMode()==Toolkit.WPMode.MULTIPLE)
				multiWPStyle = MeasurementKitSkin.customStyles[4];
			else if(MeasurementToolON)
				multiWPStyle = MeasurementKitSkin.customStyles[5];
			else
				multiWPStyle = MeasurementKitSkin.customStyles[6];
			
			//Changing the color requires a boolean saving state and custom color changing
			//BUT using the GUISKIN is a alot faster then using a GUI Boolean trick
			
			//Multi waypoint button
			if(GUILayout.Button("MULTIPLE WP",multiWPStyle) && MeasurementToolON)
			{
				// From MULTIPLE, a click goes to NONE and keeps the waypoints. From NONE, it
				// clears the waypoints only if the previous mode was SINGLE. From SINGLE, it
				// always clears.
				if(MeasurementKit.GetMode() == Toolkit.WPMode.MULTIPLE)
					MeasurementKit.SetWPModeNone();
				else if(MeasurementKit.GetMode() == Toolkit.WPMode.NONE)
				{
					if(MeasurementKit.GetPrevMode() == Toolkit.WPMode.SINGLE)
						MeasurementKit.ClearWayPoints();
					MeasurementKit.SetMultipleWPMode();
				}
				else
				{
					MeasurementKit.ClearWayPoints();
					MeasurementKit.SetMultipleWPMode();
				}
			}
			GUIStyle clearWPStyle;
			
			if(MeasurementToolON)
				if(MeasurementKit.getUSERTapeCount() > 0)
					clearWPStyle = MeasurementKitSkin.customStyles[3];
				else
					clearWPStyle = MeasurementKitSkin.customStyles[2];
			else
				clearWPStyle = MeasurementKitSkin.customStyles[7];
			
			// The button is evaluated before the && check, so it is still drawn while the tool is
			// off, but clicks then do nothing.
			if(GUILayout.Button("Clear",clearWPStyle) && MeasurementToolON)
			{
				MeasurementKit.ClearWayPoints();
			}
			
			GUILayout.EndHorizontal();
			
			if(MeasureWindowDraggable)
			{
				// Without a rect, the whole window is the drag area. It comes after the buttons so
				// they get their clicks first.
				GUI.DragWindow();	
			}
		}		
	}
}
