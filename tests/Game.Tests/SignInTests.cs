/*
 * Drives sign-in, sessions and badges through the screens and services the game itself uses.
 * Clicks and typed text go through Host and GUIRunner, drawn widgets are read back from ScreenLog,
 * and CS2NService holds users, milestones, scores and downloads. Session.current is the shared
 * state every test sets, either through LoginGUI or directly. Badge tests build a small level with
 * the HUD, camera and BadgeNotifier, so each kind of badge's effects can be checked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Sign-in, sessions and badges through LoginGUI, the sessions, BadgeNotifier and the CS2N service stand-in.</summary>
public class SignInTests : IDisposable
{
    // CS2N keeps its connection state in statics; every test starts and leaves it offline and unchecked.
    public SignInTests() { Offline(); }
    /// <summary>
    /// xUnit disposes each test-class instance after its test, so the statics are reset after every
    /// test as well as before it.
    /// </summary>
    public void Dispose() { Offline(); }

    static void Offline()
    {
        // The names must match CS2N's private static fields, or GetField returns null and SetValue
        // throws.
        var s = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(CS2N).GetField("offlineMode", s).SetValue(null, true);
        typeof(CS2N).GetField("lastConnectionCheck", s).SetValue(null, DateTime.MinValue);
    }

    static void Start()
    {
        World.Reset();
        CS2NService.AddUser("ada", "pw", "Ada", "Lovelace");
        Level0();
    }

    /// <summary>
    /// Level 0 is the sign-in scene; two frames let its GUI draw, so ScreenLog holds the widgets.
    /// </summary>
    static void Level0() { Application.LoadLevel(0); Host.Frames(2); }

    /// <summary>
    /// Host.Click returns false when no widget with that key was drawn, which fails the test; three
    /// frames then let the click's effects, such as a level load, take place.
    /// </summary>
    static void Click(string key) { Assert.True(Host.Click(key)); Host.Frames(3); }

    // The two text fields share a style and may be empty: clicked at their place on the screen.
    static ScreenLogEntry Field(string kind) { return ScreenLog.Entries.First(e => e.kind == kind); }
    static void Type(string kind, string text)
    {
        // A mouse-down and mouse-up at the field's centre focus it before the keystrokes arrive.
        var at = Field(kind).rect.center;
        GUIRunner.Enqueue(new Event { type = EventType.MouseDown, mousePosition = at });
        GUIRunner.Enqueue(new Event { type = EventType.MouseUp, mousePosition = at });
        Host.Type(text);
        Host.Frames(2);
    }

    static void Fill(string user, string password) { Type("TextField", user); Type("PasswordField", password); }
    /// <summary>
    /// The status text LoginGUI draws with messageStyle.
    /// </summary>
    static string Message { get { return ScreenLog.Find("messageStyle").text; } }
    static string Menu { get { return ProductInfo.current.menuLevel; } }
    /// <summary>
    /// Prefixes the seven characters RVW-TT-, which Substring(7) strips again in the handlers and
    /// the badge row.
    /// </summary>
    static AchievementRef R(string s) { return new AchievementRef("RVW-TT-" + s); }
    /// <summary>
    /// Earns through whichever session is current at the time.
    /// </summary>
    static void Earn(params string[] s) { Session.current.SendAchievements(s.Select(R).ToArray()); }

    [Fact]
    public void CS2NSignInLoadsTheMenuAndTheWelcomeWindowShowsTheFullName()
    {
        Start();
        Fill("ada", "pw");
        Click("buttonSigninCS2N");
        Assert.Equal(Menu, Application.loadedLevelName);
        Assert.True(Session.current is CS2N && Session.current.IsOnline());
        // Back from the menu, the sign-in screen now shows the welcome and the signed-in user's
        // name.
        Click("backButton");
        Assert.True(World.Shows("WELCOME!") && World.Shows("Ada Lovelace"));
    }

    [Fact]
    public void AWrongPasswordIsRefused()
    {
        Start();
        Fill("ada", "bad");
        Click("buttonSigninCS2N");
        Assert.Equal("Could not log into CS2N. Check your username and password.", Message);
        Assert.IsType<NullSession>(Session.current);
        // A failed sign-in leaves the player on the start scene with no session.
        Assert.Equal(Scenes.Start, Application.loadedLevelName);
    }

    [Fact]
    public void WithNoServiceTheWindowSaysConnectingAndSignInCannotConnect()
    {
        World.Reset();
        CS2N.IsAvailable();
        Host.Frame();
        Host.Reset();
        World.Add<LoginGUI>("Login", g => Scenes.Size(g.buttonSigninCS2N, 100, 30));
        Host.Frames(2);
        Click("buttonSigninCS2N");
        Assert.Equal("Could not connect to CS2N. Please check that you are connected to the Internet.", Message);
        Assert.IsType<NullSession>(Session.current);
        // Putting the statics back to offline and unchecked makes the window start a new check,
        // during which it shows Connecting and disables the username field and the CS2N button.
        Offline();
        Host.Frames(2);
        Assert.StartsWith("Connecting to CS2N...", Message);
        Assert.False(Field("TextField").enabled || ScreenLog.Find("buttonSigninCS2N").enabled);
    }

    [Fact]
    public void GuestSignInKeepsBadgesForTheRunAndLogoutReturnsToTheSignInWindow()
    {
        Start();
        Click("buttonSigninGuest");
        Assert.Equal(Menu, Application.loadedLevelName);
        Earn("1-CE-1");
        Click("backButton");
        // The guest session still holds the badge after leaving the menu, and the welcome names
        // Guest.
        Assert.True(World.Shows("Guest") && Session.current.CheckAchievement(R("1-CE-1")));
        Click("buttonLogout");
        Assert.IsType<NullSession>(Session.current);
        Assert.NotNull(ScreenLog.Find("buttonSigninCS2N"));
    }

    [Fact]
    public void RememberMeRestoresTheUsernameAndPasswordForTheNextSignIn()
    {
        Start();
        // This toggle is the remember-me option; it is on before the sign-in that stores the
        // credentials.
        Click("toggle");
        Fill("ada", "pw");
        Click("buttonSigninCS2N");
        Level0();
        Click("buttonLogout");
        Level0();
        // The restored password shows as two masked characters, yet signing in with it still
        // succeeds.
        Assert.Equal("ada**", Field("TextField").text + Field("PasswordField").text);
        Click("buttonSigninCS2N");
        Assert.True(Session.current.IsOnline());
        Level0();
        Click("buttonLogout");
        // Turning the toggle off after logout clears what was saved, so the next load shows both
        // fields empty.
        Click("toggle");
        Level0();
        Assert.Equal("", Field("TextField").text + Field("PasswordField").text);
    }

    [Fact]
    public void TheEnterKeySignsIn()
    {
        Start();
        Fill("ada", "pw");
        // Return, pressed while the password field is focused, submits like the CS2N button.
        Host.Key(KeyCode.Return);
        Host.Frames(2);
        Assert.Equal(Menu, Application.loadedLevelName);
    }

    [Fact]
    public void TheDebugWindowAddsRemovesListsAndResetsAchievements()
    {
        Start();
        // Clears stored local users so that bo is created fresh.
        LocalSession.ClearUsers();
        var local = new LocalSession();
        local.NewUser("bo", "pw", "", "Bo", "Diddley");
        local.Login("bo", "pw", r => { });
        // Installed directly, not through LoginGUI, so the debug window acts on this local
        // session.
        Session.current = local;
        // After the reload, toggleDebug opens the debug window, whose buttons are then clicked by
        // their labels.
        Application.LoadLevel(0);
        ((LoginGUI)UnityEngine.Object.FindObjectOfType(typeof(LoginGUI))).toggleDebug();
        Host.Frame();
        Click("Get Achievements");
        // Selecting an entry from the list makes it the one Add and Remove act on.
        Click("Unpassed: Kickoff [RVW-TT-1-CE-1]");
        Click("Add Achievement");
        Click("Get Achievements");
        Assert.True(World.Shows("Passed: Kickoff [RVW-TT-1-CE-1]"));
        Click("Remove Achievement");
        Click("Get Achievements");
        Assert.True(World.Shows("Unpassed: Kickoff [RVW-TT-1-CE-1]"));
        CS2NService.AddMilestone("ada", "RVW-TT-1-CE-1");
        var cs = new CS2N();
        cs.Login("ada", "pw", r => { });
        // With a CS2N session current, Reset Achievements clears the user's milestones on the
        // service.
        Session.current = cs;
        Click("Reset Achievements");
        Assert.Empty(CS2NService.Milestones("ada"));
    }

    [Fact]
    public void SendAchievementsRaisesEachNewOneOnceAndEarnsTheMetaWhenAllItsPartsAreHeld()
    {
        World.Reset();
        var s = new GuestSession();
        Session.current = s;
        var earned = new List<string>();
        // The handler cuts the RVW-TT- prefix.
        s.AchievementEarned += a => earned.Add(a.slug.Substring(7));
        Earn("1-CE-1", "1-CE-2");
        // 1-CE-1 is already held, so it is not raised again; once 1-CE-1 to 1-CE-5 are all held,
        // the meta badge 2-CE-1 is raised after them.
        Earn("1-CE-1", "1-CE-3", "1-CE-4", "1-CE-5");
        Assert.Equal(new[] { "1-CE-1", "1-CE-2", "1-CE-3", "1-CE-4", "1-CE-5", "2-CE-1" }, earned);
        // Of all the achievements, only 3-CE-1 is still unpassed.
        Assert.Equal("RVW-TT-3-CE-1", s.GetAchievements().Single(a => !a.passed).slug);
    }

    [Fact]
    public void LocalSessionKeepsUsersAndAchievementsInPlayerPrefs()
    {
        World.Reset();
        LocalSession.ClearUsers();
        var s = new LocalSession();
        Session.current = s;
        var results = new List<LoginResult>();
        results.Add(s.NewUser("bo", "pw", "A", "Bo", "Diddley"));
        // A second user with the same name returns ERROR_SEARCH, and so does the wrong password
        // below.
        results.Add(s.NewUser("bo", "other", "B", "", ""));
        s.Login("bo", "bad", results.Add);
        s.Login("bo", "pw", results.Add);
        Assert.Equal("SUCCESS ERROR_SEARCH ERROR_SEARCH SUCCESS", string.Join(" ", results));
        Assert.Equal("Bo Diddley", s.GetUserFullName());
        Earn("1-CE-1", "1-CE-2");
        s.DeleteAchievement(R("1-CE-2"));
        var users = LocalSession.GetUsers();
        // A null password gives ERROR_UNKNOWN, and GetUsers afterwards returns a different object
        // from the one read before.
        Assert.Equal(LoginResult.ERROR_UNKNOWN, s.NewUser("x", null, "", "", ""));
        Assert.NotSame(users, LocalSession.GetUsers());
        // A new session logged in as bo sees what the first one stored: 1-CE-1 kept and 1-CE-2
        // deleted.
        var again = new LocalSession();
        again.Login("bo", "pw", results.Add);
        Assert.True(again.CheckAchievement(R("1-CE-1")) && !again.CheckAchievement(R("1-CE-2")));
        // After ClearUsers, bo's login fails with ERROR_SEARCH.
        LocalSession.ClearUsers();
        Assert.False(s.IsOnline());
        again.Login("bo", "pw", results.Add);
        Assert.Equal(LoginResult.ERROR_SEARCH, results.Last());
    }

    [Fact]
    public void CS2NSessionReachesEveryServiceCall()
    {
        World.Reset();
        CS2NService.AddUser("ada", "pw", "Ada", "Lovelace");
        CS2NService.AddMilestone("ada", "RVW-TT-1-CE-1");
        CS2NService.SetScore("ada", "c1", 12.5f);
        CS2NService.AddDownload("7", "1.2.0", "http://dl.example/rvw.zip");
        var cs = new CS2N();
        Session.current = cs;
        cs.Login("ada", "pw", r => Assert.Equal(LoginResult.SUCCESS, r));
        // A second of host time lets the login's follow-up requests finish, so the name and
        // milestones have loaded.
        Host.Seconds(1);
        Assert.Equal("Ada Lovelace", cs.GetUserFullName());
        Assert.True(cs.HasLoaded() && cs.CheckAchievement(R("1-CE-1")));
        float? score = null, sent = null;
        string version = null, url = null;
        var time = DateTime.MinValue;
        var earned = new List<string>();
        cs.AchievementEarned += a => earned.Add(a.slug.Substring(7));
        // Added on the service directly; the next exchange brings it in and raises it after the
        // newly sent 1-CE-2.
        CS2NService.AddMilestone("ada", "RVW-TT-1-CE-3");
        Earn("1-CE-2");
        // A decimal-comma culture on the player's machine: scores still go and come back as 20.5.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        cs.GetCompetitionScore("c1", f => score = f);
        cs.SendCompetitionScore("c1", 20.5f, f => sent = f);
        cs.ListVersions(d => version = d.Single().version);
        cs.GetDownloadUrl(new CS2N.Download { id = "7" }, u => url = u);
        cs.GetCS2NTime(t => time = t);
        Host.Frames(3);
        // Restored before any assert runs, so a failed check cannot leave the de-DE culture in
        // place.
        CultureInfo.CurrentCulture = culture;
        Assert.Contains("RVW-TT-1-CE-2", CS2NService.Milestones("ada"));
        Assert.Equal(new[] { "1-CE-2", "1-CE-3" }, earned);
        // The first score is the 12.5 set on the service; the sent 20.5 comes back in the callback
        // and is stored on the service.
        Assert.Equal(new float?[] { 12.5f, 20.5f, 20.5f }, new[] { score, sent, CS2NService.Score("ada", "c1") });
        Assert.Equal("1.2.0 http://dl.example/rvw.zip", version + " " + url);
        Assert.InRange((DateTime.Now - time).TotalSeconds, 0, 60);
        // DeleteAchievements needs host time before 1-CE-1 reads as not held.
        cs.DeleteAchievements();
        Host.Seconds(1);
        Assert.False(cs.CheckAchievement(R("1-CE-1")));
    }

    static BadgeNotifier Badges()
    {
        World.Reset();
        Session.current = new GuestSession();
        World.Add<SmallMainGUI>("HUD");
        World.Add<SwitchCamera>("DriverCamera");
        World.Add<AudioSource>("Camera");
        // The four styles get sizes so the windows and buttons have rects; the motivation window
        // is 120 high, matching the popup's starting y of -120.
        var b = World.Add<BadgeNotifier>("Challenge", n =>
        {
            Scenes.Size(n.motivationWindowStyle, 400, 120);
            Scenes.Size(n.progressWindowStyle, 300, 400);
            Scenes.Size(n.continueButtonStyle, 100, 30);
            Scenes.Size(n.exitButtonStyle, 100, 30);
        });
        Host.Frame();
        return b;
    }

    static float PopupY { get { return ScreenLog.Find("motivationWindowStyle").rect.y; } }
    /// <summary>
    /// Each earned-badge icon carries its slug as its tooltip; the row lists them with the prefix
    /// cut and their x position.
    /// </summary>
    static string[] Row() { return ScreenLog.Entries.Where(e => e.tooltip.StartsWith("RVW-")).Select(e => e.tooltip.Substring(7) + "@" + e.rect.x).ToArray(); }

    [Fact]
    public void AMotivationBadgeSlidesInWithItsNameAndTheRowOfEarnedOnes()
    {
        Badges();
        Earn("1-CE-5");
        Host.Frame();
        // The popup starts one window height above the screen and has slid to y 0 after a second.
        Assert.Equal(-120, PopupY);
        Host.Seconds(1);
        Assert.Equal(0, PopupY);
        Assert.True(World.Shows("Kickstand"));
        Assert.Equal(new[] { "1-CE-5@480" }, Row());
        // A second motivation badge takes over the popup, and the row then holds only that badge,
        // at a different x.
        Earn("1-CE-2");
        Host.Frames(2);
        Assert.True(World.Shows("Skills Run"));
        Assert.Equal(new[] { "1-CE-2@320" }, Row());
        // Five seconds later, the popup is back above the screen.
        Host.Seconds(5);
        Assert.Equal(-120, PopupY);
    }

    [Fact]
    public void AProgressBadgeShowsItsWindowWithContinueAndExit()
    {
        var b = Badges();
        // Earning all five parts raises the progress badge 2-CE-1, whose window shows its name
        // until Continue closes it.
        Earn("1-CE-1", "1-CE-2", "1-CE-3", "1-CE-4", "1-CE-5");
        Host.Frame();
        Assert.True(World.Shows("Cascade Effect Veteran"));
        Click("continueButtonStyle");
        Assert.False(World.Shows("Cascade Effect Veteran"));
        // Queued directly so the window shows again, this time to check that Exit loads the menu.
        b.EnqueueAchievement(Session.current.GetAchievementInfo("RVW-TT-2-CE-1"));
        Host.Frame();
        Click("exitButtonStyle");
        Assert.Equal(Menu, Application.loadedLevelName);
    }

    [Fact]
    public void AMasteryBadgeStopsTheHudAndCameraPlaysItsMovieThenExitsToTheMenu()
    {
        Badges();
        // 3-CE-1 is a mastery badge: it disables the HUD and camera switcher, draws the
        // MasterMovie texture and starts the audio on Camera.
        Earn("3-CE-1");
        Host.Frame();
        Assert.False(((Behaviour)UnityEngine.Object.FindObjectOfType(typeof(SmallMainGUI))).enabled);
        Assert.False(((Behaviour)UnityEngine.Object.FindObjectOfType(typeof(SwitchCamera))).enabled);
        Assert.Equal("Badges/MasterMovie", ScreenLog.Entries.Single(e => e.kind == "Texture").image);
        Assert.True(GameObject.Find("Camera").GetComponent<AudioSource>().isPlaying);
        // The menu loads between 0.9 and 1.1 seconds after the badge.
        Host.Seconds(0.9f);
        Assert.NotEqual(Menu, Application.loadedLevelName);
        Host.Seconds(0.2f);
        Assert.Equal(Menu, Application.loadedLevelName);
    }
}
