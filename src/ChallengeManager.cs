using UnityEngine;
using System;

/// <summary>
/// Runs a challenge level: spawns the chosen robot at the chosen start point, keeps the challenge
/// time, and shows the completed, failed and not-finished messages.
/// </summary>
public class ChallengeManager : MonoBehaviour
{
    /// <summary>
    /// Raised with the robot's transform each time a robot is spawned.
    /// </summary>
    public event Action<Transform> RobotLoaded;

    public GameObject currentRobot { get; private set; }

    public Rect messageRect = new Rect(250, 225, 300, 150);
    public GUIStyle messageWindowStyle;
    public GUIStyle messageTextStyle;
    public GUIStyle messageButtonStyle;

    private float startTime;
    private string message;
    private bool completed;

    void Start()
    {
        startTime = Time.time;
        SpawnRobot();
    }

    /// <summary>
    /// Seconds since the challenge started.
    /// </summary>
    public float getTimer()
    {
        return Time.time - startTime;
    }

    void SpawnRobot()
    {
        var model = RobotInfo.current.model.Load();
        if (model == null)
        {
            Debug.LogError("Could not load the model of robot " + RobotInfo.current.name);
            return;
        }
        var pointName = LevelInfo.currentStartingPoint == null ? null : LevelInfo.currentStartingPoint.name;
        var startObject = pointName == null ? null : GameObject.Find(pointName);
        if (startObject == null)
        {
            Debug.LogError("Could not find start point " + pointName);
            return;
        }
        var startPoint = startObject.GetComponent<StartPoint>();
        Transform start = startPoint != null ? startPoint.GetRobotTransform(model.transform) : startObject.transform;
        currentRobot = (GameObject)Instantiate(model, start.position, start.rotation);
        if (RobotLoaded != null)
            RobotLoaded(currentRobot.transform);
    }

    public void ExitToMenu()
    {
        Application.LoadLevel(ProductInfo.current.menuLevel);
    }

    public void RestartChallenge()
    {
        LevelInfo.current.scene.Load();
    }

    /// <summary>
    /// Replaces the robot with a new one of RobotInfo.current at LevelInfo.currentStartingPoint.
    /// </summary>
    public void ResetRobotToStart()
    {
        if (currentRobot)
            Destroy(currentRobot);
        currentRobot = null;
        SpawnRobot();
    }

    public void CompletedChallenge(string achievement)
    {
        if (!string.IsNullOrEmpty(achievement))
            Session.current.SendAchievements(new AchievementRef(achievement));
        ShowMessage("Challenge completed!", true);
    }

    public void FailedChallenge(string message)
    {
        ShowMessage(message, false);
    }

    public void ShowNotFinishedPopup()
    {
        ShowMessage("You have not passed every checkpoint.", false);
    }

    void ShowMessage(string text, bool done)
    {
        // A completed challenge keeps its message; later ones do not replace it.
        if (completed)
            return;
        message = text;
        completed = done;
    }

    void OnGUI()
    {
        if (message == null)
            return;
        GUILayout.BeginArea(messageRect, messageWindowStyle);
        GUILayout.Label(message, messageTextStyle);
        GUILayout.FlexibleSpace();
        if (completed)
        {
            if (GUILayout.Button("MENU", messageButtonStyle))
                ExitToMenu();
        }
        else if (GUILayout.Button("OK", messageButtonStyle))
        {
            message = null;
        }
        GUILayout.EndArea();
    }
}
