/*
 * Draws the smoothed frame rate on screen; for example, a smoothDeltaTime of 0.02 shows 50.00.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    public Rect rect;
    public GUIStyle textStyle;
    
    void OnGUI()
    {
        GUI.Label(rect, string.Format("{0:F2}", (1f / Time.smoothDeltaTime)), textStyle);
    }
}
