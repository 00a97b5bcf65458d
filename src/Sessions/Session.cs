using System;
using System.Collections.Generic;
using UnityEngine;

// Lives in Sessions/ because src/Session.cs already holds the session subclasses.
public abstract class Session {

    /// <summary>
    /// The signed-in user's session. Logged out (a NullSession) until a login replaces it.
    /// </summary>
    public static Session current = new NullSession();

    public event Action<Achievement> AchievementEarned;

    protected void OnAchievementEarned(Achievement a) {
        var handler = AchievementEarned;
        if (handler != null) {
            handler(a);
        }
    }

    public abstract void Login(string username, string password, Action<LoginResult> callback);
    public abstract bool IsOnline();
    public abstract string GetUserName();
    public abstract string GetUserFullName();
    public abstract bool CheckAchievement(AchievementRef achievement);
    public abstract void SendAchievements(params AchievementRef[] achievements);
    public abstract Achievement GetAchievementInfo(string slug);
    public abstract HashSet<Achievement> GetAchievements();
}
