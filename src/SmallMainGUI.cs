/*
 * Draws two buttons side by side in a fixed screen area on each GUI pass and sends MENU and
 * RESTART clicks to the scene's ChallengeManager, which is looked up once in Start.
 */
using UnityEngine;

/// <summary>
/// The in-game buttons: back to the menu and restart the challenge.
/// </summary>
public class SmallMainGUI : MonoBehaviour
{
    public Rect rect = new Rect(10, 10, 220, 40);
    public GUIStyle menuButtonStyle;
    public GUIStyle restartButtonStyle;

    private ChallengeManager cm;

    void Start()
    {
        cm = (ChallengeManager)FindObjectOfType(typeof(ChallengeManager));
    }

    void OnGUI()
    {
        // If no ChallengeManager was found at Start, nothing is drawn, and the lookup is never
        // retried.
        if (cm == null)
            return;
        GUILayout.BeginArea(rect);
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("MENU", menuButtonStyle))
            cm.ExitToMenu();
        if (GUILayout.Button("RESTART", restartButtonStyle))
            cm.RestartChallenge();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }
}
