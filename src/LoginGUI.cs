/*
 * Runs the sign-in flow and manages Session.current before the menu level loads. Start loads
 * product info if absent and, when the prompt is disabled, installs a guest session in place of a
 * NullSession. Whenever no window is open and the session is offline, OnGUI reopens the login
 * window through doLogin, then draws either the welcome window or the login window. A successful
 * login or a guest sign-in loads the product's menu level. CredsStore keeps remembered credentials
 * in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class LoginGUI : MonoBehaviour
{
    private enum Window { None, CS2NLogin };

    public GUISkin skinCS2N;
    public GUISkin skinLocal;
    public GUISkin skinDebug;
    
    public Texture tabCS2N;
    public Texture tabLocal;
    
    public GUIStyle buttonSigninCS2N;
    public Texture buttonSigninLocal;
    public GUIStyle buttonSigninGuest;
    public GUIStyle buttonCreateCS2N;
    public GUIStyle buttonLogout;
    
    public Texture buttonCreateLocal;
    public Texture buttonNewUser;

    public Texture backgroundCS2N;
    public Texture backgroundCS2NDisabled;
    public Texture backgroundLocal;
    public Texture backgroundLocalDisabled;
    
    public Texture backgroundNewUser;
    
    public GUIStyle messageStyle;
    public GUIStyle welcomeTextStyle;
    public GUIStyle playerTextStyle;
    
    private string username = string.Empty;
    private string password = string.Empty;
    private string cs2n_message = string.Empty;
    private string local_message = string.Empty;
    private bool available = true;
    
    /// <summary>
    /// Backed by the PlayerPrefs key EnableLogin and enabled by default; setting it also toggles
    /// this component, so OnGUI stops or resumes with it.
    /// </summary>
    public bool enableLoginPrompt
    {
        get { return PlayerPrefs.GetInt("EnableLogin", 1) != 0; }
        set
        {
            enabled = value;
            PlayerPrefs.SetInt("EnableLogin", value ? 1 : 0);
        }
    }
    
    private bool pressedEnter;
    private bool enterDown;
    private Window activeWindow;
    
    void Start()
    {
        if (ProductInfo.current == null)
            ProductInfo.current = ProductInfo.ReadFromResource("totallyTubular");
        enabled = enableLoginPrompt;
        // Only a NullSession is replaced, so a session already signed in survives a reload of this
        // scene.
        if (!enableLoginPrompt && Session.current is NullSession)
        {
            Session.current = new GuestSession();
        }
    }

    /// <summary>
    /// Turns Return into a one-shot press: pressedEnter is true only for the first KeyDown after a
    /// KeyUp, so key repeat does not resubmit, and it is reset on every GUI event, so only the
    /// event carrying that KeyDown sees true.
    /// </summary>
    void DetectEnterKey()
    {
        pressedEnter = false;
        if (Event.current.keyCode == KeyCode.Return)
        {
            switch (Event.current.type)
            {
                case EventType.KeyDown:
                    pressedEnter = enterDown ? false : true;
                    enterDown = true;
                    break;
                case EventType.KeyUp:
                    enterDown = false;
                    break;
            }
        }
    }
    
    void OnGUI()
    {
        // This runs before the switch, so a window reopened by doLogin is drawn in the same event.
        if (!isWindowOpen() && !Session.current.IsOnline())
            doLogin();

        DetectEnterKey();
        switch (activeWindow)
        {
            case Window.None:
                GUI.skin = skinCS2N;
                // The window is refocused on every event to keep it in front.
                int w1 = GUIUtility.GetControlID(FocusType.Passive);
                GUI.Window(w1, new Rect(480,  0, 320, 275), DoWelcomeWindow, string.Empty);
                GUI.FocusWindow(w1);
                if (enableDebug)
                {
                    GUI.skin = this.skinDebug;
                    GUILayout.Window(GUIUtility.GetControlID(FocusType.Passive), debugWindow, DoDebugWindow, "Debug Window");
                }
                break;
            case Window.CS2NLogin:
                GUI.skin = this.skinCS2N;
                int w2 = GUIUtility.GetControlID(FocusType.Passive);
                GUI.Window(w2, new Rect(480, 0, 320, 275), DoCS2NLoginWindow, string.Empty);
                GUI.FocusWindow(w2);
                break;
        }
    }

    /// <summary>
    /// Prefills the fields from remembered credentials, picks the tab, then resets the session; the
    /// session type must be read before Session.current is replaced. A NullSession restores the tab
    /// saved under ActiveLoginTab (login tab by default), and any other type opens the login tab.
    /// </summary>
    public void doLogin()
    {
        enabled = true;
        cs2n_message = string.Empty;
        local_message = string.Empty;

        username = CredsStore.remember ? CredsStore.username : string.Empty;
        password = CredsStore.remember ? CredsStore.password : string.Empty;

        switch (Session.current.GetType().Name)
        {
            case "NullSession":
                activeWindow = (Window)PlayerPrefs.GetInt("ActiveLoginTab", (int)Window.CS2NLogin);
                break;
            case "CS2N":
            default:
                activeWindow = Window.CS2NLogin;
                break;
        }

        Session.current = new NullSession();
    }

    private bool enableDebug;
    private Vector2 debugMessageScroll;
    private List<Achievement> debugAchList = new List<Achievement>();
    private string[] debugMessage = new string[0];
    private Rect debugWindow = new Rect(165, 375, 470, 200);
    private string debugAch = "RVW-A1-A2B2A";
    public void toggleDebug()
    {
        enableDebug = !enableDebug;
    }

    public bool isWindowOpen()
    {
        return activeWindow != Window.None;
    }

    /// <summary>
    /// The password is stored XOR-ed byte by byte with the repeating key, byte i using key[i %
    /// key.Length], so with a 5-byte key byte 7 uses key byte 2; crypt is its own inverse, so the
    /// same call encodes on set and decodes on get.
    /// </summary>
    private static class CredsStore
    {
        private static readonly byte[] key = Encoding.Default.GetBytes(
            "REPLACE_WITH_CREDENTIAL_KEY");

        private static string crypt(string s)
        {
            byte[] bytes = Encoding.Default.GetBytes(s);
            for (int i = 0; i < bytes.Length; ++i)
                bytes[i] ^= key[i % key.Length];
            return Encoding.Default.GetString(bytes);
        }
        public static string password 
        { 
            get { return crypt(PlayerPrefs.GetString("RememberedPassword", string.Empty)); }
            set { PlayerPrefs.SetString("RememberedPassword", crypt(value)); }
        }
        public static string username 
        {
            get { return PlayerPrefs.GetString("RememberedUser", string.Empty); }
            set { PlayerPrefs.SetString("RememberedUser", value); }
        }
        public static bool remember 
        {
            get { return PlayerPrefs.GetInt("RememberCreds", 0) != 0; }
            set { PlayerPrefs.SetInt("RememberCreds", value ? 1 : 0); }
        }
    }

    private void DoCS2NLoginWindow(int windowID)
    {
        // Clears the offline notice left by the previous event before availability is checked
        // again, so the notice disappears once the service is reachable.
        if (!available)
            cs2n_message = string.Empty;
        available = CS2N.IsAvailable();
        GUI.Label(new Rect(0, 0, 320, 275), available ? backgroundCS2N : backgroundCS2NDisabled);

        GUI.enabled = available;
        if (!available)
        {
            cs2n_message = "Connecting to CS2N...\nMake sure you are connected to the Internet or use a guest account";
        }

        bool cs2n = Session.current is CS2N;
        // The credential fields are read-only while a CS2N session exists, including during a
        // pending login.
        GUI.enabled &= !cs2n;

        GUI.SetNextControlName("textUsername");
        username = GUI.TextField(new Rect(111, 17, 195, 20), username);
        GUI.SetNextControlName("textPassword");
        password = GUI.PasswordField(new Rect(111, 50, 195, 20), password, '*');

        GUI.enabled = available;
        // Enter submits like the button, and because cs2n is then true, a login already in
        // progress is not restarted.
        if (GUILayout.Button(new GUIContent(), buttonSigninCS2N) || pressedEnter)
        {
            if (!cs2n)
            {
                cs2n_message = "Logging in...";

                // The new session is installed before Login so the fields lock at once; every
                // failure result replaces it with a NullSession.
                Session.current = new CS2N();

                Session.current.Login(username, password, delegate(LoginResult result)
                {
                    switch (result)
                    {
                        case LoginResult.SUCCESS:
                            // Credentials are saved only on success and only when remember is
                            // checked, and the login tab is recorded for the next doLogin.
                            if (CredsStore.remember)
                            {
                                CredsStore.username = username;
                                CredsStore.password = password;
                            }
                            Debug.Log("CS2N Login Successful");
                            cs2n_message = string.Empty;
                            activeWindow = Window.None;
                            PlayerPrefs.SetInt("ActiveLoginTab", (int)(Window.CS2NLogin));
                            Application.LoadLevel(ProductInfo.current.menuLevel);
                            break;

                        case LoginResult.ERROR_SEARCH:
                            Debug.Log("Login Unsuccessful");
                            cs2n_message = "Could not log into CS2N. Check your username and password.";
                            Session.current = new NullSession();
                            break;

                        case LoginResult.ERROR_NO_ACCESS:
                            Debug.Log("CS2N Unreachable");
                            cs2n_message = "Could not connect to CS2N. Please check that you are connected to the Internet.";
                            Session.current = new NullSession();
                            break;

                        case LoginResult.ERROR_UNKNOWN:
                            Debug.Log("CS2N Unknown Login Error");
                            cs2n_message = "An unknown error occurred when trying to log in to CS2N. Please try again.";
                            Session.current = new NullSession();
                            break;
                    }
                });
            }
        }

        // The toggle is written back on every event, and unchecking it erases any saved username
        // and password.
        CredsStore.remember = GUI.Toggle(new Rect(296, 82, 10, 10), CredsStore.remember, string.Empty);
        if (!CredsStore.remember)
        {
            CredsStore.username = string.Empty;
            CredsStore.password = string.Empty;
        }

        if (GUILayout.Button(new GUIContent(), buttonCreateCS2N))
            Application.OpenURL("http://www.cs2n.org/signup");

        GUI.enabled = true;
        // Guest sign-in stays usable when the service is unreachable because GUI.enabled was reset
        // just before.
        if (GUILayout.Button(new GUIContent(), buttonSigninGuest))
        {
            Session.current = new GuestSession();
            activeWindow = Window.None;
            Application.LoadLevel(ProductInfo.current.menuLevel);
        }
        GUI.Label(new Rect(0, 100, 100, 200), cs2n_message, messageStyle);
    }

    private void DoWelcomeWindow(int windowID)
    {
        GUI.Label(new Rect(10, 10, 300, 200), "WELCOME!", welcomeTextStyle);
        GUI.Label(new Rect(10, 55, 300, 200), Session.current.GetUserFullName(), playerTextStyle);

        // Logging out drops an online session, clears only the password and opens the login tab;
        // with a window open, the next OnGUI does not call doLogin.
        if (GUILayout.Button(new GUIContent(), buttonLogout))
        {
            if (Session.current.IsOnline())
                Session.current = new NullSession();

            password = string.Empty;
            activeWindow = Window.CS2NLogin;
        }
    }

    private void DoDebugWindow(int windowid)
    {
        GUILayout.BeginHorizontal();

        debugAch = GUILayout.TextField(debugAch, GUILayout.ExpandWidth(false), GUILayout.Width(180));
        if (GUILayout.Button("Add Achievement"))
        {
            Session.current.SendAchievements(new AchievementRef[] { new AchievementRef(debugAch) });
        }
        // Removal works only for a LocalSession and the reset below only for a CS2N session; with
        // any other session the click does nothing.
        if (GUILayout.Button("Remove Achievement") && Session.current is LocalSession)
        {
            ((LocalSession)Session.current).DeleteAchievement(new AchievementRef(debugAch));
        }

        GUILayout.EndHorizontal();

        debugMessageScroll = GUILayout.BeginScrollView(debugMessageScroll);
        // Passing -1 each time reports a click only once, copying that entry's slug into the text
        // field; debugMessage and debugAchList stay index-aligned because both come from the same
        // fetch.
        int selection = GUILayout.SelectionGrid(-1, debugMessage, 1, GUILayout.ExpandHeight(true));
        if (selection >= 0)
            debugAch = debugAchList[selection].slug;
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();

        if (GUILayout.Button("Get Achievements"))
        {
            debugAchList = new List<Achievement>(Session.current.GetAchievements());
            debugMessage = debugAchList.ConvertAll(ach => (ach.passed ? "Passed: " : "Unpassed: ") + ach.name + " [" + ach.slug + "]").ToArray();
        }
        if (GUILayout.Button("Reset Achievements") && Session.current is CS2N)
        {
            ((CS2N)Session.current).DeleteAchievements();
        }

        GUILayout.EndHorizontal();
    }
}
