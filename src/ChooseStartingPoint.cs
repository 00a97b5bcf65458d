using System.Linq;
using UnityEngine;

/// <summary>
/// Start point picker drawn as coloured buttons over the field schematic, with a hover tooltip.
/// </summary>
public class ChooseStartingPoint : MonoBehaviour {
	public GUIStyle autonomousCheckboxStyle;

	public Rect descriptionRect;
	public GUIStyle descriptionTextStyle;
	public GUIStyle labelTextStyle;

	public GUIStyle blueButton;
	public GUIStyle redButton;

	public Rect fieldRect;
	public GUIStyle tooltipStyle;

	string selected_startpoint {
		get { return PlayerPrefs.GetString("Selected Startpoint"); }
		set { PlayerPrefs.SetString("Selected Startpoint", value); }
	}

	/// <summary>
	/// Falls back to the first start point when the saved one is not in this level, then saves the
	/// name actually in use.
	/// </summary>
	void Awake() {
		// Here we're setting LevelInfo.currentStartingPoint (a global variable) to the startpoint that has the name `selected_startpoint` in `LevelInfo.current.startpoints` and then setting selected_startpoint to `LevelInfo.currentStartingPoint.name`
        LevelInfo.currentStartingPoint = LevelInfo.current.startpoints.Lookup(selected_startpoint) ?? LevelInfo.current.startpoints.First();
        selected_startpoint = LevelInfo.currentStartingPoint.name;
	}

	void OnGUI() {
		// creating a rectangle with the dimensions of the field image and then drawing it
		GUI.BeginGroup(fieldRect, LevelInfo.current.schematic.image.GetImage());

		// checking the x and y positions of the possible start points
		// and then drawing the accurate blue/red button based on  color at that position
        for(int i = 0; i < LevelInfo.current.startpoints.Length; i++) {
          LevelInfo.StartingPoint sp = LevelInfo.current.startpoints[i];
		  // Each start point name must also name a schematic feature; its location is the button
		  // centre in field-image pixels.
		  Serialization.Vector2 pos = LevelInfo.current.schematic.features.Lookup(sp.name).location;
		  GUIStyle b = sp.color == AllianceColor.Red ? redButton : blueButton;
		  // The tooltip carries sp.name so the hovered point can be found again after the group
		  // ends.
		  if(GUI.Toggle(new Rect(pos.x - b.fixedWidth/2.0f, pos.y - b.fixedHeight/2.0f,
			 b.fixedWidth, b.fixedHeight), LevelInfo.currentStartingPoint == sp, new GUIContent(string.Empty, sp.name), b)) {
			  selected_startpoint = sp.name;
			  LevelInfo.currentStartingPoint = sp;
          }
        }
        GUI.EndGroup();

        GUI.Label(descriptionRect, "Click on a Start Point above to choose it.\n\nYou will be able to manually adjust the robot's position\nand orientation using the WASD keys once the game loads.", descriptionTextStyle);

	    // GUI.tooltip holds the hovered button's tooltip text, and an empty one matches no start
	    // point.
	    LevelInfo.StartingPoint hovered = LevelInfo.current.startpoints.Lookup(GUI.tooltip);
		if(hovered != null) {
            Vector2 mp = Event.current.mousePosition;
            GUIContent label = new GUIContent(hovered.desc);
            Vector2 textsize = tooltipStyle.CalcSize(label);
            // If the tooltip would overrun the right screen edge it is placed left of the cursor
            // instead.
            if(mp.x + tooltipStyle.margin.left + textsize.x > Screen.width)
                mp.x -= textsize.x + tooltipStyle.margin.right;
            else
                mp.x += tooltipStyle.margin.left;
            mp.y += tooltipStyle.margin.top;
            GUI.Label(new Rect(mp.x, mp.y, textsize.x, textsize.y), label, tooltipStyle);
        }
    }
}
