using UnityEngine;

public static class GUIUtility2
{
    /// <summary>
    /// Screen coordinates count y up from the bottom, GUI coordinates down from the top: on a
    /// 600-pixel-high screen, screen y 100 becomes GUI y 500. x and z are kept.
    /// </summary>
    public static Vector3 ScreenToGUIPoint(Vector3 screen)
    {
        return new Vector3(screen.x, Screen.height - screen.y, screen.z);
    }
}
