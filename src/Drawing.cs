using UnityEngine;

/// <summary>
/// Eazy draw types
/// </summary>
public class Drawing
{
	/// <summary>
	/// One shared 1x1 texture, created on the first draw and reused by every line.
	/// </summary>
	public static Texture2D lineTex;
	/// <summary>
	/// Draws the line.
	/// </summary>
	/// <param name="rect">Line Rect</param>
	public static void DrawLine(Rect rect)
	{ DrawLine(rect, GUI.contentColor, 1.0f); }
	
	/// <summary>
	/// Draws the line
	/// </summary>
	/// <param name="rect">Line rect</param>
	/// <param name="color">Line color</param>
	public static void DrawLine(Rect rect, Color color)
	{ DrawLine(rect, color, 1.0f); }
	
	/// <summary>
	/// Draws the line
	/// </summary>
	/// <param name="rect">Line rect</param>
	/// <param name="width">Line width</param>
	public static void DrawLine(Rect rect, float width)
	{ DrawLine(rect, GUI.contentColor, width); }
	
	/// <summary>
	/// Draws the line
	/// </summary>
	/// <param name="rect">Line rect</param>
	/// <param name="color">Line color</param>
	/// <param name="width">Line width</param>
	public static void DrawLine(Rect rect, Color color, float width)
	{ DrawLine(new Vector2(rect.x,rect.y), new Vector2(rect.x + rect.width, rect.y + rect.height), color, width); }
	
	/// <summary>
	/// Draws the line
	/// </summary>
	/// <param name="pointA">Starting point</param>
	/// <param name="pointB">Ending point</param>
	public static void DrawLine(Vector2 pointA, Vector2 pointB)
	{ DrawLine(pointA, pointB, GUI.contentColor, 1.0f); }
	
	/// <summary>
	/// Draws the line
	/// </summary>
	/// <param name="pointA">Starting point</param>
	/// <param name="pointB">Ending point</param>
	/// <param name="color">Line color</param>
	public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color)
	{ DrawLine(pointA, pointB, color, 1.0f); }
	
	/// <summary>
	/// Draws the line
	/// </summary>
	/// <param name="pointA">Starting point</param>
	/// <param name="pointB">Ending point</param>
	/// <param name="width">Line width</param>
	public static void DrawLine(Vector2 pointA, Vector2 pointB, float width)
	{ DrawLine(pointA, pointB, GUI.contentColor, width); }
	
	/// <summary>
	/// Draws the line
	/// </summary>
	/// <param name="pointA">Starting Point</param>
	/// <param name="pointB">Ending Point</param>
	/// <param name="color">Line Color</param>
	/// <param name="width">Line width</param>
	public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width)
	{
		//Save the current GUI matrix, since we're going to make changes to it.
		Matrix4x4 matrix = GUI.matrix;
		
		// Generate a single pixel texture if it doesn't exist
		if (!lineTex) { lineTex = new Texture2D(1, 1); }
		
		//Store current GUI color, so we can switch it back later,
		//and set the GUI color to the color parameter
		Color savedColor = GUI.color;
		GUI.color = color;
		
		//Determine the angle of the line.
		float angle = Vector3.Angle(pointB-pointA, Vector2.right);
		// Vector3.Angle is unsigned (0 to 180). GUI y grows downward, so a line rising on screen
		// gets a negative angle. For example, A(0,10) to B(10,0) gives -45.
		if (pointA.y > pointB.y) { angle = -angle; }
		
		//Set the rotation for the line.
		//The angle was calculated with pointA as the origin.
		GUIUtility.ScaleAroundPivot(new Vector2((pointB - pointA).magnitude, width), new Vector2(pointA.x,pointA.y + 0.5f));
		// Each call multiplies into GUI.matrix, so scaling is applied to the drawn pixel before
		// the rotation about pointA. For example, A(0,0), B(30,40) with width 2 becomes a 50x2 bar
		// turned about 53 degrees.
		GUIUtility.RotateAroundPivot(angle, pointA);
		
		//Finally, draw the actual line.
		//We're really only drawing a 1x1 texture from pointA.
		//The matrix operations done with ScaleAroundPivot and RotateAroundPivot will make this
		//render with the proper width, length, and angle.
		GUI.DrawTexture(new Rect(pointA.x, pointA.y, 1, 1), lineTex);
		
		//We're done.  Restore the GUI matrix and GUI color to whatever they were before.
		GUI.matrix = matrix;
		// Both must be restored, or every later GUI call in the same OnGUI would be rotated,
		// scaled and tinted.
		GUI.color = savedColor;
	}
}
