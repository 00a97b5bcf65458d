/*
 * Keeps track of the current user's session and the achievements (badges) that user has earned,
 * behind one abstract Session type held in a static slot. ILocalSession loads the badge catalogue
 * from a game resource, awards meta badges once all their parts are held, and raises
 * AchievementEarned for each new badge. Three subclasses store the earned refs in different
 * places: GuestSession keeps them in memory, LocalSession keeps them in PlayerPrefs under local
 * user accounts, and CS2N keeps them on a remote server through OAuth-signed requests run as
 * Scheduler coroutines. Callers must complete Login before they use any member that reads the
 * user.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public abstract class Session {

    /// <summary>
    /// The signed-in user's session. Logged out (a NullSession) until a login replaces it.
    /// </summary>
    public static Session current = new NullSession();

    /// <summary>
    /// Raised once for each badge that becomes newly held, whether it was sent directly or
    /// completed as a meta badge in ILocalSession.SendAchievements, or reported by the server in
    /// CS2N.
    /// </summary>
    public event Action<Achievement> AchievementEarned;

    /// <summary>
    /// Copies the delegate to a local first, so a handler removed between the null check and the
    /// call cannot cause a null invocation.
    /// </summary>
    protected void OnAchievementEarned(Achievement a) {
        var handler = AchievementEarned;
        if (handler != null) {
            handler(a);
        }
    }

    /// <summary>
    /// Implementations report through callback rather than a return value. Only CS2N calls it
    /// later, from a coroutine; the local sessions call it before returning.
    /// </summary>
    public abstract void Login(string username, string password, Action<LoginResult> callback);
    public abstract bool IsOnline();
    public abstract string GetUserName();
    public abstract string GetUserFullName();
    /// <summary>
    /// True when the ref is already held by the current user. SendAchievements relies on this to
    /// decide which refs are new.
    /// </summary>
    public abstract bool CheckAchievement(AchievementRef achievement);
    public abstract void SendAchievements(params AchievementRef[] achievements);
    public abstract Achievement GetAchievementInfo(string slug);
    public abstract HashSet<Achievement> GetAchievements();
}

public abstract class ILocalSession : Session {
    
    /// <summary>
    /// Field initializers run before this body, so achievementInfo is already an empty array when
    /// the text asset is missing and the early return leaves the catalogue empty rather than null.
    /// The asset is XML with an achievements root holding an array of Achievement.
    /// </summary>
    protected ILocalSession() {
        var bstore = Resources.Load(ProductInfo.current.badgestore, typeof(TextAsset)) as TextAsset;
        if (bstore == null) {
            return;
        }
        var bxs = new XmlSerializer(typeof(Achievement[]), new XmlRootAttribute("achievements"));
        achievementInfo = (Achievement[])bxs.Deserialize(new StringReader(bstore.text));
        //order the array so new badges are rewarded at the higher apex of a badge range (for badges with multiple tiers)
        achievementInfo = achievementInfo.OrderByDescending(ach => ach.slug).ToArray();
    }
    protected abstract void SendAchievementsImpl(params AchievementRef[] achievements);
    private Achievement[] achievementInfo = new Achievement[0];

    /// <summary>
    /// Each ref's held state is recorded before SendAchievementsImpl stores it, so the event fires
    /// only for refs that were new. If a new ref appears twice in the call, both entries were
    /// unheld when checked and the event fires twice.
    /// </summary>
    public override void SendAchievements(params AchievementRef[] achievements) {
        var checks = Array.ConvertAll(achievements, a => CheckAchievement(a));
        SendAchievementsImpl(achievements);

        for (int i = 0; i < achievements.Length; i++) {
            if (!checks[i]) {
                OnAchievementEarned(achievements[i].DeRef());
            }
        }

        // A single pass over the catalogue in its sorted order. An award made here goes through
        // SendAchievementsImpl, so a later entry whose meta includes it can complete in the same
        // pass. An earlier entry that depends on it waits until the next SendAchievements call.
        foreach (Achievement ach in achievementInfo) {
            // A badge with an empty meta list is never awarded here, because All would be true for
            // it.
            if (ach.meta.Any() && !CheckAchievement(ach.Ref()) && ach.meta.All(CheckAchievement)) {
                OnAchievementEarned(ach);
                SendAchievementsImpl(ach.Ref());
            }
        }
    }

    /// <summary>
    /// Returns the cached catalogue instance after setting its passed flag, so every holder of that
    /// object sees the flag from the most recent lookup. An unknown slug returns null.
    /// </summary>
    public override Achievement GetAchievementInfo(string slug) {
        var ach = achievementInfo.FirstOrDefault(a => a.slug == slug);
        if (ach == null) {
            return null;
        }
        ach.passed = CheckAchievement(ach.Ref());
        return ach;
    }

    /// <summary>
    /// Refreshes passed on every catalogue entry before adding it, so the set shows what the
    /// current user holds at the time of the call.
    /// </summary>
    public override HashSet<Achievement> GetAchievements() {
        var result = new HashSet<Achievement>();
        foreach (Achievement ach in achievementInfo) {
            ach.passed = CheckAchievement(ach.Ref());
            result.Add(ach);
        }
        return result;
    }
}

/// <summary>
/// Stores achievements only in memory, so they are lost when Session.current is replaced.
/// </summary>
public class GuestSession : ILocalSession {
    private HashSet<AchievementRef> achievements = new HashSet<AchievementRef>();

    public GuestSession() {
    }

    /// <summary>
    /// Ignores the credentials and always reports SUCCESS at once.
    /// </summary>
    public override void Login(string username, string password, Action<LoginResult> callback) {
        callback(LoginResult.SUCCESS);
    }

    public override bool CheckAchievement(AchievementRef achievement) {
        return achievements.Contains(achievement);
    }

    public override bool IsOnline() {
        return true;
    }

    public override string GetUserName() {
        return "Guest";
    }

    public override string GetUserFullName() {
        return "Guest";
    }

    protected override void SendAchievementsImpl(params AchievementRef[] events) {
        achievements.UnionWith(events);
    }
}

/// <summary>
/// Local accounts shared by all instances through the static root list, which is persisted as one
/// XML string in PlayerPrefs. An instance only selects which entry is logged in.
/// </summary>
public class LocalSession : ILocalSession {
    /// <summary>
    /// Runs before the first use of LocalSession, so root is loaded before IsAvailable, GetUsers or
    /// any login.
    /// </summary>
    static LocalSession() {
        reloadStore();
    }

    /// <summary>
    /// Drops the active user first so the current session no longer points into the list being
    /// cleared, then writes the empty list to PlayerPrefs.
    /// </summary>
    public static void ClearUsers() {
        if (Session.current is LocalSession) {
            ((LocalSession)Session.current).user = null;
        }
        root.Clear();
        syncStore();
    }

    /// <summary>
    /// Returns the live list, not a copy. Changes made by callers are saved by the next syncStore.
    /// </summary>
    public static List<UserInfo> GetUsers() {
        return root;
    }

    const string prefsKey = "localUsers";
    private static List<UserInfo> root;
    /// <summary>
    /// Null until a Login succeeds. CheckAchievement, SendAchievementsImpl, DeleteAchievement,
    /// GetUserName and GetUserFullName all dereference it, so they need a logged-in user.
    /// </summary>
    UserInfo user;

    /// <summary>
    /// UTF-8 bytes are hashed with SHA-1 to a 20-byte digest, and the digest is Base64-encoded to a
    /// 28-character string. That string is what UserInfo.password stores and what Login compares.
    /// </summary>
    static string getPasswordHash(string p) {
        var sha1 = System.Security.Cryptography.SHA1.Create();
        byte[] toHash = Encoding.UTF8.GetBytes(p);
        byte[] hashed = sha1.ComputeHash(toHash);
        return Convert.ToBase64String(hashed);
    }

    /// <summary>
    /// Serializes every user under a users root element and overwrites the single prefs key, so
    /// each change to one user rewrites all users.
    /// </summary>
    protected static void syncStore() {
        var xs = new XmlSerializer(typeof(List<UserInfo>), new XmlRootAttribute("users"));
        var sw = new StringWriter();
        xs.Serialize(sw, root);
        PlayerPrefs.SetString(prefsKey, sw.ToString());
    }

    /// <summary>
    /// When the key is absent or its XML does not parse, the exception is logged and root becomes
    /// an empty list. After this method root is never null.
    /// </summary>
    protected static void reloadStore() {
        var xs = new XmlSerializer(typeof(List<UserInfo>), new XmlRootAttribute("users"));
        try {
            root = (List<UserInfo>)xs.Deserialize(new StringReader(PlayerPrefs.GetString(prefsKey)));
        } catch (Exception ex) {
            Debug.LogError(ex.ToString());
            root = new List<UserInfo>();
        }
    }

    /// <summary>
    /// Creates and saves an account but does not log it in. A username that Lookup already finds
    /// gives ERROR_SEARCH.
    /// </summary>
    public LoginResult NewUser(string username, string password, string section, string firstName, string lastName) {
        try {
            if (root == null) {
                return LoginResult.ERROR_NO_ACCESS;
            }

            if (root.Lookup(username) != null) {
                return LoginResult.ERROR_SEARCH;
            }

            var new_user = new UserInfo();
            new_user.name = username;
            new_user.password = getPasswordHash(password);
            new_user.firstname = firstName;
            new_user.lastname = lastName;
            new_user.section = section;
            // Starts with an empty achievement set so CheckAchievement and UnionWith work on a
            // fresh account.
            new_user.achievements = new Serialization.HashSet<AchievementRef>();

            root.Add(new_user);

            // When saving fails, the new entry is removed again so the in-memory list matches what
            // PlayerPrefs holds.
            try {
                syncStore();
            } catch (Exception ex) {
                Debug.LogError("Error when saving new user: " + ex);
                root.Remove(new_user);
                return LoginResult.ERROR_NO_ACCESS;
            }

            return LoginResult.SUCCESS;

        } catch (Exception ex) {
            Debug.Log(ex.ToString());
            // For any other failure, the list is rebuilt from PlayerPrefs, which discards unsaved
            // in-memory changes.
            reloadStore();
            return LoginResult.ERROR_UNKNOWN;
        }
    }

    public override void Login(string username, string password, Action<LoginResult> callback) {

        // The user is cleared before the lookup, so any failed attempt leaves this session logged
        // out.
        user = null;
        if (root == null) {
            callback(LoginResult.ERROR_NO_ACCESS);
            return;
        }

        var found_user = root.Lookup(username);

        if (found_user == null) {
            callback(LoginResult.ERROR_SEARCH);
            return;
        }

        string stored_hash = found_user.password;
        string pass_hash = getPasswordHash(password);

        // An unknown user and a wrong password both report ERROR_SEARCH, so the caller cannot tell
        // them apart.
        if (!stored_hash.Equals(pass_hash)) {
            callback(LoginResult.ERROR_SEARCH);
            return;
        }

        user = found_user;
        callback(LoginResult.SUCCESS);
    }

    public override bool CheckAchievement(AchievementRef achievement) {
        return user.achievements.Contains(achievement);
    }

    /// <summary>
    /// Every award is saved straight away by rewriting the whole prefs store.
    /// </summary>
    protected override void SendAchievementsImpl(params AchievementRef[] achs) {
        user.achievements.UnionWith(achs);
        syncStore();
    }

    public void DeleteAchievement(AchievementRef achievement) {
        user.achievements.Remove(achievement);
        syncStore();
    }

    public static bool IsAvailable() {
        return root != null;
    }

    public override bool IsOnline() {
        return user != null;
    }

    public override string GetUserName() {
        return user.name;
    }

    /// <summary>
    /// Null names concatenate as empty. For example, an empty firstname and lastname give " ",
    /// which trims to empty, so the username is returned instead.
    /// </summary>
    public override string GetUserFullName() {
        String full = user.firstname + " " + user.lastname;

        if (String.IsNullOrEmpty(full.Trim())) {
            full = this.GetUserName();
        }

        return full;
    }

    /// <summary>
    /// The persisted account record. name is an XML attribute that hides the inherited name member;
    /// the other fields serialize as elements.
    /// </summary>
    public class UserInfo : NamedEntity {
        public String password;
        [XmlAttribute]
        public new String name { get; set; }
        public String firstname;
        public String lastname;
        public String section;
        public Serialization.HashSet<AchievementRef> achievements;
    }
}

/// <summary>
/// Talks to a remote server; every call after Login goes through MakeAuthorizedRequest and reports
/// back through callbacks.
/// </summary>
public class CS2N : ILocalSession {
    const string server = "https://www.cs2n.org";

    const string oauthKey = "YOUR_OAUTH_CONSUMER_KEY";
    const string oauthSecret = "YOUR_OAUTH_CONSUMER_SECRET";

    const string requestTokenUrl = "https://www.cs2n.org/api/remote_authenticate";
    const string userInfoUrl = "https://www.cs2n.org/api/get_user_info";

    const string getAchievementsUrl = "https://www.cs2n.org/api/get_user_milestones.xml";
    const string updateAchievementsUrl = "https://www.cs2n.org/api/update_user_checkpoints";
    const string deleteAchievementsUrl = "https://www.cs2n.org/api/delete_user_milestones";

    const string contentIdUrl = "https://www.cs2n.org/api/get_content_id.xml";
    const string versionCheckUrl = "https://www.cs2n.org/api/get_latest_content_download_version.xml";
    const string downloadUrl = "https://www.cs2n.org/api/get_download_url";
    const string getTimeUrl = "https://www.cs2n.org/api/get_current_time";

    const string getScoreUrl = "https://www.cs2n.org/api/get_user_competition_score.xml";
    const string updateScoreUrl = "https://www.cs2n.org/api/update_user_competition_score.xml";

    static readonly XmlSerializer versionSerializer = new XmlSerializer(typeof(Download[]), new XmlRootAttribute("downloads"));

    /// <summary>
    /// Starts at MinValue so the first IsAvailable call always starts a probe.
    /// </summary>
    static DateTime lastConnectionCheck = DateTime.MinValue;
    static bool offlineMode = true;

    const float kCheckConnDelay = 5f;

    /// <summary>
    /// Probes the server root; any response sets offlineMode to false and an error sets it back to
    /// true.
    /// </summary>
    static IEnumerator checkConnection() {
        Debug.Log("Check");
        yield return WebService.request(server, null, null, resp => {
            offlineMode = false;
        }, error => {
            offlineMode = true;
        });
    }

    private bool loggedIn;
    private bool hasLoaded;
    private HashSet<AchievementRef> achievements = new HashSet<AchievementRef>();
    /// <summary>
    /// Static, so the id fetched once is reused by every instance for the rest of the process.
    /// </summary>
    static string contentId = null;
    private OAuth.Manager oauthManager;
    string username;
    string fullName;

    public override string GetUserName() {
        return username;
    }

    /// <summary>
    /// A fresh OAuth manager is created for each attempt. The access token request sends the
    /// URL-encoded username and password as the form body.
    /// </summary>
    public override void Login(string username, string password, Action<LoginResult> callback) {
        this.loggedIn = false;
        this.oauthManager = new OAuth.Manager();
        this.oauthManager["consumer_key"] = CS2N.oauthKey;
        this.oauthManager["consumer_secret"] = CS2N.oauthSecret;
        this.oauthManager.AcquireAccessToken(CS2N.requestTokenUrl, "username="+OAuth.Manager.UrlEncode(username) + "&password="+OAuth.Manager.UrlEncode(password), resp => {
            // SUCCESS is reported before Refresh and GetUserInfo finish, so achievements and
            // fullName arrive later. HasLoaded reports when the achievements have been read.
            this.loggedIn = true;
            this.username = username;
            Refresh();
            GetUserInfo();
            callback(LoginResult.SUCCESS);
        }, delegate (string error) {
            // Errors are sorted by searching the error text: text containing 404 means the account
            // was not found and a connection failure means no access.
            if (error.Contains("404")) {
                callback(LoginResult.ERROR_SEARCH);
            } else if (error.Contains("couldn't connect to host")) {
                callback(LoginResult.ERROR_NO_ACCESS);
            } else {
                callback(LoginResult.ERROR_UNKNOWN);
            }
        });
    }

    /// <summary>
    /// Returns the cached flag and starts at most one probe every 5 seconds while offline. The
    /// first call starts a probe and returns false, because the probe finishes later. Once a probe
    /// succeeds, no further probe runs.
    /// </summary>
    public static bool IsAvailable() {
        if (offlineMode && TimeSpan.FromSeconds(kCheckConnDelay) < DateTime.Now - lastConnectionCheck) {
            Scheduler.startCoroutine(checkConnection());
            lastConnectionCheck = DateTime.Now;
        }
        return !offlineMode;
    }

    /// <summary>
    /// The shared path for server calls: it checks that Login succeeded, makes sure the content id
    /// is known, prefixes it to the form data, signs the request as a POST and sends it.
    /// </summary>
    IEnumerator MakeAuthorizedRequest(string url, string data = "", WebService.WebResponseHandler callback = null, WebService.WebErrorHandler errorHandler = null) {
        if (!this.loggedIn) {
            Debug.Log("Tried to communicated with CS2N without logging in");
            yield break;
        }

        // When this lookup fails, contentId stays null; the request below is then sent without a
        // content id and the next call tries again.
        if (contentId == null) {
            var content_request = "name="+OAuth.Manager.UrlEncode(ProductInfo.current.CS2Ncontentname);
            var oa = oauthManager.GenerateAuthzHeader(contentIdUrl, content_request, "POST");
            Hashtable headers = new Hashtable();
            headers.Add("Authorization", oa);
            var byteData = System.Text.Encoding.UTF8.GetBytes(content_request);
            yield return WebService.request(contentIdUrl, byteData, headers, xml => {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                contentId = doc.SelectSingleNode("content_id").InnerText;
                Debug.Log("Content id: " + contentId);
            }, null);
        }

        // For example, contentId "42" with data "download_id=7" gives
        // "content_id=42&download_id=7", and null or empty data gives "content_id=42".
        if (contentId != null) {
            if (String.IsNullOrEmpty(data)) {
                data = "content_id=" + contentId;
            } else {
                data = "content_id=" + contentId + "&" + data;
            }
        }

        // The signature is computed before the empty-body substitution below, so it covers the
        // data as it stands here.
        var oauthHeader = oauthManager.GenerateAuthzHeader(url, data, "POST");
        Hashtable newheaders = new Hashtable();
        newheaders.Add("Authorization", oauthHeader);
        if (String.IsNullOrEmpty(data)) {
            data = "\0";
        }
        var bytes = System.Text.Encoding.UTF8.GetBytes(data);
        yield return WebService.request(url, bytes, newheaders, callback, errorHandler);
    }

    [XmlTypeAttribute("download")]
    public class Download {
        [XmlElementAttribute]
        public string id;
        [XmlElementAttribute]
        public string version;
    }

    /// <summary>
    /// Parses a downloads root of download elements into id and version pairs. A blank or
    /// unparseable response is logged, and the callback is not called.
    /// </summary>
    public Coroutine ListVersions(Action<Download[]> callback) {
        return Scheduler.startCoroutine(MakeAuthorizedRequest(versionCheckUrl, null, xml => {
            if (!String.IsNullOrEmpty(xml)) {
                try {
                    using (var reader = new StringReader(xml)) {
                        callback((Download[])versionSerializer.Deserialize(reader));
                    }
                } catch (Exception ex) {
                    Debug.LogWarning("Error getting version data: " + ex.ToString());
                }
            } else {
                Debug.LogWarning("Server returned blank response when requesting product versions");
            }
        }));
    }

    public Coroutine GetDownloadUrl(Download dnl, Action<string> callback) {
        return Scheduler.startCoroutine(MakeAuthorizedRequest(downloadUrl, "download_id=" + dnl.id, value => {
            if (!String.IsNullOrEmpty(value)) {
                callback(value);
            } else {
                Debug.LogWarning("Server returned blank response when requesting download URL for id " + dnl.id);
            }
        }));
    }

    /// <summary>
    /// DateTime.Parse reads the response with the current culture.
    /// </summary>
    public Coroutine GetCS2NTime(Action<DateTime> callback) {
        return Scheduler.startCoroutine(MakeAuthorizedRequest(getTimeUrl, null, response => {
            if (!String.IsNullOrEmpty(response)) {
                try {
                    callback(DateTime.Parse(response));
                } catch (Exception ex) {
                    Debug.LogWarning("Error parsing timestamp: " + ex.ToString());
                }
            } else {
                Debug.LogWarning("Server returned blank response when requesting CS2N date");
            }
        }));
    }

    /// <summary>
    /// An empty score element yields null; a value is parsed with the invariant culture. A parse
    /// failure is only logged and calls neither callback.
    /// </summary>
    public Coroutine GetCompetitionScore(string competitionID, Action<float?> callback, Action<string> errorHandler = null) {
        return Scheduler.startCoroutine(MakeAuthorizedRequest(getScoreUrl, "competition="+competitionID, response => {
            if (!String.IsNullOrEmpty(response)) {
                try {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(response);
                    Debug.Log(response);
                    var scoreString = doc.SelectSingleNode("score").InnerText;
                    if (String.IsNullOrEmpty(scoreString)) {
                        callback(null);
                    } else {
                        callback(float.Parse(scoreString, CultureInfo.InvariantCulture));
                    }
                } catch (Exception ex) {
                    Debug.LogWarning("Error parsing score: " + ex.ToString());
                }
            } else {
                Debug.LogWarning("Server returned blank response when requesting competition score for " + competitionID);
            }
        }, delegate (string error) {
            if (errorHandler != null) {
                if (error.Contains("couldn't connect to host")) {
                    errorHandler("Could not connect");
                } else if (error.Contains("404")) {
                    errorHandler("Not found");
                } else if (error.Contains("500")) {
                    errorHandler("Server error");
                } else {
                    errorHandler("Unknown error");
                }
            }
        }));
    }

    public Coroutine SendCompetitionScore(string competitionID, float score, Action<float> scoreCallback = null, Action<string> errorHandler = null) {
        // The score is written with the invariant culture, so 12.5 is sent as "12.5" in every
        // locale.
        return Scheduler.startCoroutine(MakeAuthorizedRequest(updateScoreUrl, "competition=" + competitionID + "&score=" + score.ToString(CultureInfo.InvariantCulture), response => {
            if (!String.IsNullOrEmpty(response)) {
                // Without a scoreCallback, the returned score is not read.
                if (scoreCallback == null) {
                    return;
                }
                try {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(response);
                    Debug.Log(response);
                    scoreCallback(float.Parse(doc.SelectSingleNode("score").InnerText, CultureInfo.InvariantCulture));
                } catch (Exception ex) {
                    Debug.LogWarning("Error parsing score: " + ex.ToString());
                }
            } else {
                Debug.LogWarning("Server returned blank response when updating competition score for " + competitionID);
            }
        }, error => {
            if (errorHandler != null) {
                if (error.Contains("404")) {
                    errorHandler("Competition not found");
                } else if (error.Contains("403")) {
                    errorHandler("Competition closed");
                } else if (error.Contains("couldn't connect to host")) {
                    errorHandler("Could not connect");
                } else if (error.Contains("500")) {
                    errorHandler("Server error");
                } else {
                    errorHandler("Unknown error");
                }
            }
        }));
    }

    public void OpenCompetitionSubmissionPage(string competitionID) {
        Application.OpenURL("https://www.cs2n.org/competitions/" + competitionID + "/submission/edit");
    }

    public override bool CheckAchievement(AchievementRef achievement) {
        return achievements.Contains(achievement);
    }

    /// <summary>
    /// Returns only milestones that have achieved set to "1", a slug that is in the catalogue, and
    /// that are not already held. Each one is added to the local set as it is found. A failure on
    /// one milestone is logged and the loop moves on to the next.
    /// </summary>
    private List<AchievementRef> parseAchievementsXML(string xml) {
        List<AchievementRef> newAchievements = new List<AchievementRef>();
        if (!String.IsNullOrEmpty(xml)) {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            Debug.Log(xml);
            foreach (XmlNode node in doc.SelectNodes("milestones/milestone")) {
                try {
                    if (node.SelectSingleNode("achieved").InnerText == "1") {
                        string slug = node.SelectSingleNode("slug").InnerText;
                        Achievement badge = this.GetAchievementInfo(slug);
                        if (badge != null && !this.CheckAchievement(badge.Ref())) {
                            newAchievements.Add(badge.Ref());
                            this.achievements.Add(badge.Ref());
                        }
                    }
                } catch (Exception ex) {
                    Debug.LogWarning("Error parsing achievement: " + ex.ToString());
                }
            }
        } else {
            Debug.LogWarning("Server returned blank response, expected achievement data");
        }
        return newAchievements;
    }

    public Coroutine Refresh() {

        return Scheduler.startCoroutine(refreshAchievements());
    }

    /// <summary>
    /// Waits half a second before asking for the user's milestones. hasLoaded is set after any
    /// response, even a blank one that parseAchievementsXML only logs.
    /// </summary>
    private IEnumerator refreshAchievements() {
        yield return new WaitForSeconds(0.5f);
        yield return Scheduler.startCoroutine(MakeAuthorizedRequest(CS2N.getAchievementsUrl, string.Empty, response => {
            parseAchievementsXML(response);
            hasLoaded = true;
        }));
    }

    protected override void SendAchievementsImpl(params AchievementRef[] achievements) {
        // The field is updated before the request starts, so the base class's meta-badge pass sees
        // the new refs straight away. The parameter shadows the field, which is why this is used.
        this.achievements.UnionWith(achievements);
        StringBuilder builder = new StringBuilder("<checkpoints><checkpoint>");
        builder.Append("<events>");
        // Each slug becomes an element name. For slug "maze", the body is
        // "<checkpoints><checkpoint><events><maze>1</maze></events></checkpoint></checkpoints>"
        // before it is URL-encoded.
        foreach (AchievementRef mark in achievements) {
            builder.Append("<").Append(mark.slug).Append(">1</").Append(mark.slug).Append(">");
        }
        builder.Append("</events>");
        builder.Append("</checkpoint></checkpoints>");
        Scheduler.startCoroutine(MakeAuthorizedRequest(updateAchievementsUrl, "checkpoints=" + OAuth.Manager.UrlEncode(builder.ToString()), xml => {
            if (!String.IsNullOrEmpty(xml)) {
                // parseAchievementsXML returns only the badges it has just added locally.
                foreach (AchievementRef badge in parseAchievementsXML(xml)) {
                    this.OnAchievementEarned(badge.DeRef());
                }
            }
            // Refresh runs after every response, blank or not, to load the server's full state
            // again.
            this.Refresh();
        }));
    }

    /// <summary>
    /// The local set is cleared only after the server's delete request succeeds.
    /// </summary>
    public void DeleteAchievements() {
        Scheduler.startCoroutine(MakeAuthorizedRequest(deleteAchievementsUrl, null, _ => {
            this.achievements.Clear();
            this.Refresh();
        }));
    }

    /// <summary>
    /// fullName falls back to the username when the response is blank or its first_name and
    /// last_name nodes cannot be read. It stays null until this callback runs.
    /// </summary>
    Coroutine GetUserInfo() {
        return Scheduler.startCoroutine(MakeAuthorizedRequest(userInfoUrl, null, xml => {
            fullName = username;
            if (!String.IsNullOrEmpty(xml)) {
                try {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(xml);
                    fullName = doc.SelectSingleNode("user/first_name").InnerText + " " + doc.SelectSingleNode("user/last_name").InnerText;
                } catch (Exception ex) {
                    Debug.LogWarning("Error getting user data: " + ex.ToString());
                }
            } else {
                Debug.LogWarning("Server returned blank response, expected user data");
            }
        }));
    }

    public bool HasLoaded() {
        return hasLoaded;
    }

    public override string GetUserFullName() {
        return fullName;
    }

    public override bool IsOnline() {
        return loggedIn;
    }

    public void OpenOnlineProfile() {
        Application.OpenURL("https://www.cs2n.org/u/achievements");
    }
}
