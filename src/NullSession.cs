/*
 * Implements Session for when no one is signed in. Every query answers as if nothing were known,
 * returning false, null or an empty set, and sending achievements does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The logged-out state: no user, nothing earned, and nothing can be sent.
/// </summary>
public class NullSession : Session {

    public NullSession() {
    }

    public override void Login(string username, string password, Action<LoginResult> callback) {
        // Login never succeeds: the callback runs at once, before Login returns, with
        // ERROR_NO_ACCESS.
        callback(LoginResult.ERROR_NO_ACCESS);
    }

    public override bool IsOnline() {
        return false;
    }

    public override string GetUserName() {
        return null;
    }

    public override string GetUserFullName() {
        return null;
    }

    public override bool CheckAchievement(AchievementRef achievement) {
        return false;
    }

    public override void SendAchievements(params AchievementRef[] achievements) {
    }

    public override Achievement GetAchievementInfo(string slug) {
        return null;
    }

    public override HashSet<Achievement> GetAchievements() {
        // A new empty set is made on each call, so callers that add to it share nothing.
        return new HashSet<Achievement>();
    }
}
