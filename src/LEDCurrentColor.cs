/*
 * Reports a color name for the loaded robot's RGB_LED by matching the text form of its material
 * color against a fixed table each frame. Awake fills the table and subscribes to robot loads,
 * OnRobotLoad finds the LED, and Update looks up the name that SendColor returns.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;


public class LEDCurrentColor : MonoBehaviour {
	
	ChallengeManager mc;
	RGB_LED touchLED;
	Transform robot;

	
	string incomingColor = null;
	string sendColor;

	/// <summary>
	/// Keys are exact Color.ToString() texts, so a color that differs in any printed digit gets the
	/// not-found message.
	/// </summary>
	Dictionary <string,string> colorValue = new Dictionary<string,string>();


	void Awake(){
		colorValue.Add("RGBA(0.875, 0.375, 0.626, 1.000)","redViolet");
		colorValue.Add("RGBA(0.875, 0.375, 0.375, 1.000)","red");
		colorValue.Add("RGBA(0.875, 0.587, 0.375, 1.000)","darkOrange");
		colorValue.Add("RGBA(0.875, 0.712, 0.375, 1.000)","orange");
		colorValue.Add("RGBA(0.875, 0.800, 0.375, 1.000)","darkYellow");
		colorValue.Add("RGBA(0.875, 0.875, 0.375, 1.000)","yellow");
		colorValue.Add("RGBA(0.626, 0.875, 0.375, 1.000)","limeGreen");
		colorValue.Add("RGBA(0.375, 0.875, 0.375, 1.000)","green");
		colorValue.Add("RGBA(0.375, 0.875, 0.750, 1.000)","blueGreen");
		colorValue.Add("RGBA(0.375, 0.650, 0.875, 1.000)","blue");
		colorValue.Add("RGBA(0.375, 0.375, 0.875, 1.000)","darkBlue");
		colorValue.Add("RGBA(0.875, 0.375, 0.875, 1.000)","violet");
		colorValue.Add("RGBA(0.375, 0.375, 0.375, 1.000)","none");

		ChallengeManager cmAwake = (ChallengeManager)FindObjectOfType(typeof(ChallengeManager));
		if (cmAwake != null)
		{
			cmAwake.RobotLoaded += OnRobotLoad;
		}

	}
	
	void OnRobotLoad(Transform robot)
	{
		this.robot = robot;
		touchLED = robot.GetComponentInChildren<RGB_LED>();

	}
	

	
	void Update () {
		// Until a robot with an LED has loaded nothing is updated, and SendColor returns null.
		if (touchLED == null)
			return;
		incomingColor = touchLED.ledRenderer.material.color.ToString();
		
		if(colorValue.ContainsKey(incomingColor)){
			sendColor = colorValue[incomingColor];
		}
		else
			sendColor = "Color not found in Dictionary";
	}

	public string SendColor(){
		return sendColor;
	}
}
